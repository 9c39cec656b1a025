/*
 * Holds a versioned set of keys that is read from and written to JSON, with the keys dictionary
 * protected by an HMAC-SHA256 signature. Parse deserializes a document and runs Validate, which
 * checks every entry, the container's own fields and the signature recomputed with the container's
 * Version. ToString goes the other way: it re-signs with version 2, sets Version to 2 and writes
 * indented JSON, so any version-1 document it writes comes out upgraded. The signature covers only
 * the serialized Keys dictionary, not Key, Id, Timestamp or Version. Both signing keys are derived
 * deterministically from fixed arithmetic, so the same bytes result on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace RalviRio.Common.Security
{
    internal sealed class SerializableKeyContainer
    {
        /// <summary>
        /// Chooses which derived key Validate uses for the signature check; only 1 and 2 are
        /// accepted by ComputeSignature.
        /// </summary>
        private int version;

        /// <summary>
        /// Must be non-null for Validate to pass.
        /// </summary>
        private string key;

        private DateTime timestamp;

        private Guid id;

        /// <summary>
        /// Base64 text of the HMAC-SHA256 over the compact JSON of Keys.
        /// </summary>
        private string signature;

        private Dictionary<string, SerializableKeyContainer.SerializableKey> keys;

        /// <summary>
        /// Newtonsoft.Json serializes these internal members because they carry JsonProperty; the
        /// names given here are the JSON field names.
        /// </summary>
        [JsonProperty("version")]
        internal int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        [JsonProperty("key")]
        internal string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        [JsonProperty("timestamp")]
        internal DateTime Timestamp
        {
            get
            {
                return timestamp;
            }
            set
            {
                timestamp = value;
            }
        }

        [JsonProperty("id")]
        internal Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        [JsonProperty("signature")]
        internal string Signature
        {
            get
            {
                return signature;
            }
            set
            {
                signature = value;
            }
        }

        [JsonProperty("keys")]
        internal Dictionary<string, SerializableKeyContainer.SerializableKey> Keys
        {
            get
            {
                return keys;
            }
            set
            {
                keys = value;
            }
        }

        /// <summary>
        /// Also shapes the bytes that get signed: because nulls are dropped, an entry whose
        /// PassphraseKind or Checksum is null is omitted from the signed text, and changing these
        /// settings changes every signature.
        /// </summary>
        private JsonSerializerSettings serializerSettings = new JsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat
        };

        /// <summary>
        /// A new container starts empty at version 2, matching what ToString writes.
        /// </summary>
        internal SerializableKeyContainer()
        {
            Keys = new Dictionary<string, SerializableKeyContainer.SerializableKey>();
            Version = 2;
        }

        /// <summary>
        /// Entries are copied with SerializableKey.Clone, so changing a key in the copy leaves this
        /// container's entries untouched.
        /// </summary>
        internal SerializableKeyContainer Clone()
        {
            Dictionary<string, SerializableKeyContainer.SerializableKey> clonedKeys = new Dictionary<string, SerializableKeyContainer.SerializableKey>();
            foreach (KeyValuePair<string, SerializableKeyContainer.SerializableKey> keyValuePair in Keys)
            {
                clonedKeys[keyValuePair.Key] = keyValuePair.Value.Clone();
            }
            return new SerializableKeyContainer()
            {
                Version = Version,
                Key = Key,
                Timestamp = Timestamp,
                Id = Id,
                Signature = Signature,
                Keys = clonedKeys
            };
        }

        /// <summary>
        /// Throws on the first failed rule: any invalid entry, an empty Id, a MinValue Timestamp, a
        /// null Key or, when asked, a stored Signature that differs from one recomputed from the
        /// current Keys. An empty Keys dictionary passes the entry check. A Version other than 1 or
        /// 2 with checkSignature set surfaces as the ArgumentException from ComputeSignature.
        /// </summary>
        internal void Validate(bool checkSignature)
        {
            if (!Enumerable.All<SerializableKeyContainer.SerializableKey>(this.Keys.Values, (SerializableKeyContainer.SerializableKey serializableKey) => serializableKey.IsValid) || Id == Guid.Empty || Timestamp == DateTime.MinValue || Key == null || (checkSignature && Signature != ComputeSignature(Version)))
            {
                throw new Exception(af.afv.ogz(39827));
            }
        }

        /// <summary>
        /// Unknown JSON fields are ignored, and the signature is always checked here. Input that
        /// deserializes to null, such as the literal null, throws instead of returning.
        /// </summary>
        internal static SerializableKeyContainer Parse(string json)
        {
            SerializableKeyContainer serializableKeyContainer;
            serializableKeyContainer = JsonConvert.DeserializeObject<SerializableKeyContainer>(json, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                MissingMemberHandling = MissingMemberHandling.Ignore
            });
            if (serializableKeyContainer != null)
            {
                serializableKeyContainer.Validate(true);
            }
            else
            {
                throw new Exception(af.afv.ogz(39852));
            }
            return serializableKeyContainer;
        }

        /// <summary>
        /// Produces the 256-byte HMAC key for version 1. Bytes whose index is a multiple of the
        /// combined part length use the exponential branch, the rest use i to the power pi, each
        /// reduced modulo 255.
        /// </summary>
        private static byte[] GetSignatureKeyV1()
        {
            byte[] array = new byte[256];
            // Only the combined length of these parts enters the key; their content is never used.
            Func<string[]> getParts = delegate
            {
                string[] parts = new string[3];
                for (int j = 0; j < 2; j++)
                {
                    switch (j)
                    {
                        case 0:
                        parts[j] = af.afv.ogz(97001);
                        break;
                        case 1:
                        parts[j] = af.afv.ogz(97006);
                        break;
                        case 2:
                        parts[j] = af.afv.ogz(97006);
                        break;
                    }
                }
                return parts;
            };
            Func<int> getLength = delegate
            {
                return string.Concat(getParts()).Length;
            };
            Func<int> getModulus = delegate
            {
                return 255;
            };
            Func<int, int, int> remainder = delegate(int dividend, int divisor)
            {
                return dividend % divisor;
            };
            // value / getLength() is integer division before Exp, so the exponent is a whole
            // number: index 0 gives e^0 = 1, and an index equal to the length gives e^1, truncated
            // to 2.
            Func<int, double> exponential = (int value) => Math.Exp((double)(value / getLength()));
            Func<int, double> power = (int value) => Math.Pow((double)value, 3.141592653589793);
            for (int i = 0; i < array.Length; i++)
            {
                // Worked values: index 0 gives byte 1; if the length exceeds 2, index 2 takes the
                // power branch, 2^pi ≈ 8.82, giving byte 8.
                array[i] = ((remainder(i, getLength()) == 0) ? ((byte)remainder((int)exponential(i), getModulus())) : ((byte)remainder((int)power(i), getModulus())));
            }
            return array;
        }

        /// <summary>
        /// Produces the version-2 key with the same layout as version 1 but six parts and a
        /// different exponent in the power branch.
        /// </summary>
        private static byte[] GetSignatureKeyV2()
        {
            byte[] array = new byte[256];
            Func<string[]> getParts = delegate
            {
                string[] parts = new string[6];
                for (int j = 0; j < 6; j++)
                {
                    switch (j)
                    {
                        case 0:
                        parts[j] = af.afv.ogz(97001);
                        break;
                        case 1:
                        parts[j] = af.afv.ogz(97006);
                        break;
                        case 2:
                        parts[j] = af.afv.ogz(97006);
                        break;
                        case 3:
                        parts[j] = af.afv.ogz(97011);
                        break;
                        case 4:
                        parts[j] = af.afv.ogz(32590);
                        break;
                        case 5:
                        parts[j] = af.afv.ogz(97016);
                        break;
                    }
                }
                return parts;
            };
            Func<int> getLength = delegate
            {
                return string.Concat(getParts()).Length;
            };
            Func<int> getModulus = delegate
            {
                return 255;
            };
            Func<int, int, int> remainder = delegate(int dividend, int divisor)
            {
                return dividend % divisor;
            };
            Func<double, double> sine = (double value) => Math.Sin(value);
            Func<int, double> exponential = (int value) => Math.Exp((double)(value / getLength()));
            // exponential(getLength()) is always e^1, so the exponent is the constant sin(e) ≈
            // 0.411; index 100, for example, gives 100^0.411 ≈ 6.6, truncated to 6.
            Func<int, double> power = (int value) => Math.Pow((double)value, sine(exponential(getLength())));
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = ((remainder(i, getLength()) == 0) ? ((byte)remainder((int)exponential(i), getModulus())) : ((byte)remainder((int)power(i), getModulus())));
            }
            return array;
        }

        /// <summary>
        /// Serializes Keys compactly, signs the UTF-8 bytes with the key for the requested version
        /// and returns Base64. Any change to how Keys serializes, such as entry order or settings,
        /// changes the result.
        /// </summary>
        private string ComputeSignature(int signatureVersion)
        {
            string text = JsonConvert.SerializeObject(Keys, Formatting.None, serializerSettings);
            byte[] array;
            switch (signatureVersion)
            {
                case 1:
                array = GetSignatureKeyV1();
                break;
                case 2:
                array = GetSignatureKeyV2();
                break;
                default:
                // Any version other than 1 or 2 is rejected here, which also makes Validate fail
                // for such containers.
                throw new ArgumentException(af.afv.ogz(39885), af.afv.ogz(39954));
            }
            string result;
            using (HMACSHA256 hmacsha = new HMACSHA256(array))
            {
                result = Convert.ToBase64String(hmacsha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
            return result;
        }

        /// <summary>
        /// Mutates the container while formatting it: the signature is computed with the version-2
        /// key before Version is set to 2. serializerSettings carries no JsonProperty and so is not
        /// written.
        /// </summary>
        public override string ToString()
        {
            Signature = ComputeSignature(2);
            Version = 2;
            return JsonConvert.SerializeObject(this, Formatting.Indented, serializerSettings);

        }

        /// <summary>
        /// One entry of the container, identified in Keys by its dictionary key.
        /// </summary>
        internal sealed class SerializableKey
        {
            private string key;

            /// <summary>
            /// Must be a defined, nonzero KeyMode for IsValid.
            /// </summary>
            private KeyMode mode;

            private Guid id;

            private DateTime timestamp;

            /// <summary>
            /// Copied and serialized but not checked by IsValid.
            /// </summary>
            private string checksum;

            /// <summary>
            /// Written as "kind"; omitted from JSON, and from the signed text, when null.
            /// </summary>
            private PassphraseKind? passphraseKind;

            [JsonProperty("key")]
            internal string Key
            {
                get
                {
                    return key;
                }
                set
                {
                    key = value;
                }
            }

            [JsonProperty("mode")]
            internal KeyMode Mode
            {
                get
                {
                    return mode;
                }
                set
                {
                    mode = value;
                }
            }

            [JsonProperty("id")]
            internal Guid Id
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }

            [JsonProperty("timestamp")]
            internal DateTime Timestamp
            {
                get
                {
                    return timestamp;
                }
                set
                {
                    timestamp = value;
                }
            }

            [JsonProperty("checksum")]
            internal string Checksum
            {
                get
                {
                    return checksum;
                }
                set
                {
                    checksum = value;
                }
            }

            [JsonProperty("kind")]
            internal PassphraseKind? PassphraseKind
            {
                get
                {
                    return passphraseKind;
                }
                set
                {
                    passphraseKind = value;
                }
            }

            /// <summary>
            /// Mode != 0 rejects the zero value of KeyMode even when it is a defined member;
            /// Enum.IsDefined then rejects any other number with no named member.
            /// </summary>
            internal bool IsValid
            {
                get
                {
                    return Id != Guid.Empty && Timestamp != DateTime.MinValue && Key != null && Mode != 0 && Enum.IsDefined(typeof(KeyMode), Mode);
                }
            }

            /// <summary>
            /// Copies each member into a new entry; the strings are shared, which is harmless
            /// because strings are immutable.
            /// </summary>
            internal SerializableKeyContainer.SerializableKey Clone()
            {
                return new SerializableKeyContainer.SerializableKey
                {
                    Key = Key,
                    Mode = Mode,
                    Id = Id,
                    Timestamp = Timestamp,
                    Checksum = Checksum,
                    PassphraseKind = this.PassphraseKind
                };
            }
        }
    }
}
