/*
 * Converts elliptic-curve keys between an ASN.1 ECPrivateKey or raw uncompressed point and a
 * CNG-style key blob, and maps BCryptAsymmetricAlgorithmTag values between their signing,
 * key-agreement, public, private and generic variants. The tag lists and maps are filled once in
 * the static constructor and only read afterwards, so the tag extension methods are plain lookups.
 * Encoding writes a 32-bit header whose low byte holds a size tag from GetSizeTag for non-generic
 * tags (zero for generic ones), then a key-size byte, three zero bytes, X and Y, and for private
 * keys the scalar. Decoding checks that header, rebuilds the 0x04-prefixed point and rejects
 * trailing bytes. The curve OID is chosen from the key size alone, with separate tables for
 * generic and non-generic blobs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Cng;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Cryptography.Asn1;
using Rebex.IO;

namespace Rebex.Security.Cryptography.Asymmetric
{
    /// <summary>
    /// Represents a helper class for rebuilding EC keys respecting the their private/public Cng blob format.
    /// </summary>
    internal static class ECCngHelper
    {
        #region Private fields

        /// <summary>
        /// Tags treated as generic; isBlobForGenericAlg tests membership here, and membership
        /// decides whether a size tag is written or checked.
        /// </summary>
        private static List<BCryptAsymmetricAlgorithmTag> _genericTags;
        /// <summary>
        /// Tags for which IsDsaTag returns true; it holds the generic algorithm tag, the generic
        /// public and private variants and the concrete DsaTag.
        /// </summary>
        private static List<BCryptAsymmetricAlgorithmTag> _dsaTags;
        /// <summary>
        /// Tags for which IsDHTag returns true, mirroring _dsaTags on the key-agreement side.
        /// </summary>
        private static List<BCryptAsymmetricAlgorithmTag> _dhTags;
        private static Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag> _privateKeyTagsMap;
        private static Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag> _publicKeyTagsMap;
        private static Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag> _concreteToGenericTagsMap;
        private static Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag> _complementTagsMap;

        #endregion

        /// <summary>
        /// Fills every lookup table before any extension method can run; the dictionaries cover
        /// None and the eight listed tags only, so the dictionary-backed methods throw
        /// KeyNotFoundException for any other tag value.
        /// </summary>
        static ECCngHelper()
        {
            _genericTags = new List<BCryptAsymmetricAlgorithmTag>()
                {
                    BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag,
                    BCryptAsymmetricAlgorithmTag.GenericPublicDSATag,
                    BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag,  
                    BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag,
                    BCryptAsymmetricAlgorithmTag.GenericDsaTag,
                    BCryptAsymmetricAlgorithmTag.GenericECDHTag
                };

            _dsaTags = new List<BCryptAsymmetricAlgorithmTag>()
                {
                    BCryptAsymmetricAlgorithmTag.GenericDsaTag,
                    BCryptAsymmetricAlgorithmTag.DsaTag,
                    BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag,
                    BCryptAsymmetricAlgorithmTag.GenericPublicDSATag
                };

            _dhTags = new List<BCryptAsymmetricAlgorithmTag>()
                {
                    BCryptAsymmetricAlgorithmTag.GenericECDHTag,
                    BCryptAsymmetricAlgorithmTag.DiffieHellmanTag,
                    BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag,
                    BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag
                };

            // Swaps each tag with its counterpart on the other algorithm side while keeping its
            // form: generic stays generic, public stays public, private stays private, and None
            // maps to itself.
            _complementTagsMap = new Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag>()
                {
                    { BCryptAsymmetricAlgorithmTag.None, BCryptAsymmetricAlgorithmTag.None },

                    { BCryptAsymmetricAlgorithmTag.GenericDsaTag, BCryptAsymmetricAlgorithmTag.GenericECDHTag },
                    { BCryptAsymmetricAlgorithmTag.GenericECDHTag, BCryptAsymmetricAlgorithmTag.GenericDsaTag },

                    { BCryptAsymmetricAlgorithmTag.GenericPublicDSATag, BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag, BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag },
                    
                    { BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag, BCryptAsymmetricAlgorithmTag.GenericPublicDSATag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag, BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag },
                    
                    { BCryptAsymmetricAlgorithmTag.DiffieHellmanTag, BCryptAsymmetricAlgorithmTag.DsaTag },
                    { BCryptAsymmetricAlgorithmTag.DsaTag, BCryptAsymmetricAlgorithmTag.DiffieHellmanTag }
                };

            // Strips the public or private form from a generic tag; the concrete DiffieHellmanTag
            // and DsaTag have no generic form here and map to themselves.
            _concreteToGenericTagsMap = new Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag>()
                {
                    { BCryptAsymmetricAlgorithmTag.None, BCryptAsymmetricAlgorithmTag.None },

                    { BCryptAsymmetricAlgorithmTag.GenericDsaTag, BCryptAsymmetricAlgorithmTag.GenericDsaTag },
                    { BCryptAsymmetricAlgorithmTag.GenericECDHTag, BCryptAsymmetricAlgorithmTag.GenericECDHTag },

                    { BCryptAsymmetricAlgorithmTag.GenericPublicDSATag, BCryptAsymmetricAlgorithmTag.GenericDsaTag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag, BCryptAsymmetricAlgorithmTag.GenericDsaTag },

                    { BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag, BCryptAsymmetricAlgorithmTag.GenericECDHTag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag, BCryptAsymmetricAlgorithmTag.GenericECDHTag },

                    { BCryptAsymmetricAlgorithmTag.DiffieHellmanTag, BCryptAsymmetricAlgorithmTag.DiffieHellmanTag },
                    { BCryptAsymmetricAlgorithmTag.DsaTag, BCryptAsymmetricAlgorithmTag.DsaTag }
                };

            // Turns a generic or generic public tag into the matching generic private tag; the
            // concrete tags and None are returned unchanged, as they have no separate private
            // variant in this table.
            _privateKeyTagsMap = new Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag>()
                {
                    { BCryptAsymmetricAlgorithmTag.None, BCryptAsymmetricAlgorithmTag.None },

                    { BCryptAsymmetricAlgorithmTag.GenericDsaTag, BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag },
                    { BCryptAsymmetricAlgorithmTag.GenericECDHTag, BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag },

                    { BCryptAsymmetricAlgorithmTag.GenericPublicDSATag, BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag, BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag },

                    { BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag, BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag, BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag },

                    { BCryptAsymmetricAlgorithmTag.DiffieHellmanTag, BCryptAsymmetricAlgorithmTag.DiffieHellmanTag },
                    { BCryptAsymmetricAlgorithmTag.DsaTag, BCryptAsymmetricAlgorithmTag.DsaTag }
                };

            // Counterpart of _privateKeyTagsMap, giving the generic public variant and leaving the
            // concrete tags and None unchanged.
            _publicKeyTagsMap = new Dictionary<BCryptAsymmetricAlgorithmTag, BCryptAsymmetricAlgorithmTag>()
                {
                    { BCryptAsymmetricAlgorithmTag.None, BCryptAsymmetricAlgorithmTag.None },

                    { BCryptAsymmetricAlgorithmTag.GenericDsaTag, BCryptAsymmetricAlgorithmTag.GenericPublicDSATag },
                    { BCryptAsymmetricAlgorithmTag.GenericECDHTag, BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag },

                    { BCryptAsymmetricAlgorithmTag.GenericPublicDSATag, BCryptAsymmetricAlgorithmTag.GenericPublicDSATag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag, BCryptAsymmetricAlgorithmTag.GenericPublicDSATag },

                    { BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag, BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag },
                    { BCryptAsymmetricAlgorithmTag.GenericPrivateECDHTag, BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag },

                    { BCryptAsymmetricAlgorithmTag.DiffieHellmanTag, BCryptAsymmetricAlgorithmTag.DiffieHellmanTag },
                    { BCryptAsymmetricAlgorithmTag.DsaTag, BCryptAsymmetricAlgorithmTag.DsaTag }
                };
        }

        #region Tag methods

        /// <summary>
        /// Returns the complement algorithm tag for the specified tag.
        /// (ex. for BCryptAsymmetricAlgorithmTag.GenericECDHTag returns BCryptAsymmetricAlgorithmTag.GenericDsaTag)
        /// </summary>
        public static BCryptAsymmetricAlgorithmTag ToComplementTag(
            this BCryptAsymmetricAlgorithmTag tag)
        {
            return _complementTagsMap[tag];
        }

        /// <summary>
        /// Returns the generic algorithm tag corresponding to the specified tag.
        /// </summary>
        public static BCryptAsymmetricAlgorithmTag ToGenericTag(
            this BCryptAsymmetricAlgorithmTag tag)
        {
            return _concreteToGenericTagsMap[tag];
        }

        /// <summary>
        /// Returns a boolean indicating whether the specified algorithm tag belongs to the algorithms used for signing.
        /// </summary>
        public static bool IsDsaTag(
            this BCryptAsymmetricAlgorithmTag tag)
        {
            // A linear search over a four-item list; GenericECDHTag and DiffieHellmanTag give
            // false.
            return _dsaTags.Contains(tag);
        }

        /// <summary>
        /// Returns a boolean indicating whether the specified algorithm tag belongs to the algorithms used for key deriving.
        /// </summary>
        public static bool IsDHTag(
            this BCryptAsymmetricAlgorithmTag tag)
        {
            return _dhTags.Contains(tag);
        }

        /// <summary>
        /// Returns the algorithm tag corresponding to the specified algorithm tag that could be used in the private key blob.
        /// (ex. for BCryptAsymmetricAlgorithmTag.GenericDsaTag returns BCryptAsymmetricAlgorithmTag.GenericPrivateDSATag)
        /// </summary>
        public static BCryptAsymmetricAlgorithmTag ToPrivateKeyTag(
            this BCryptAsymmetricAlgorithmTag tag)
        {
            return _privateKeyTagsMap[tag];
        }

        /// <summary>
        /// Returns the algorithm tag corresponding to the specified algorithm tag that could be used in the public key blob.
        /// (ex. for BCryptAsymmetricAlgorithmTag.GenericDsaTag returns BCryptAsymmetricAlgorithmTag.GenericPublicDSATag
        /// and for BCryptAsymmetricAlgorithmTag.GenericECDHTag returns BCryptAsymmetricAlgorithmTag.GenericPublicECDHTag)
        /// </summary>
        public static BCryptAsymmetricAlgorithmTag ToPublicKeyTag(
            this BCryptAsymmetricAlgorithmTag tag)
        {
            return _publicKeyTagsMap[tag];
        }

        #endregion

        /// <summary>
        /// Converts the standard EC private key to the private key blob.
        /// </summary>
        /// <exception cref="CryptographicException">Unsupported EC key size.</exception>
        /// <exception cref="CryptographicException">Invalid EC public key.</exception>
        /// <exception cref="CryptographicException">Unsupported EC key.</exception>
        /// <exception cref="CryptographicException">Unexpected EC public key size.</exception>
        public static byte[] ConvertStandardPrivateKeyToPrivateKeyBlob(
            byte[] privateKey,
            BCryptAsymmetricAlgorithmTag useTag,
            int byteKeySize)
        {
            // Parses the DER input into an ECPrivateKey; its PrivateKey value is the scalar and
            // its PublicKey value the encoded point.
            var key = new ECPrivateKey();
            Asn1Decoder.Decode(key, privateKey);

            byte[] privateKeyArray = key.PrivateKey.Value;

            int keySize = privateKeyArray.Length;
            // Computed before the size comparison, so for a non-generic tag a length other than
            // 32, 48 or 66 makes GetSizeTag throw "Invalid EC key size." before the byteKeySize
            // check runs; generic tags skip GetSizeTag and get a zero low byte.
            byte magicTag = isBlobForGenericAlg(useTag) ? (byte)0 : GetSizeTag(keySize, true);

            // The scalar length must equal the size the caller expects, e.g. 32 for a 256-bit
            // curve; no padding or trimming is done.
            if (keySize != byteKeySize)
            {
                throw new CryptographicException("Unsupported EC key size.");
            }

            byte[] publicKeyArray = key.PublicKey.Value;

            if (publicKeyArray.Length == 0)
            {
                throw new CryptographicException("Invalid EC public key.");
            }

            // Only the uncompressed point form is accepted, because the blob stores X and Y
            // without the leading byte and decoding always restores it as 0x04.
            if (publicKeyArray[0] != 0x04)
            {
                throw new CryptographicException("Unsupported EC key.");
            }

            // An uncompressed point is one format byte plus X and Y, each as long as the scalar;
            // for a 32-byte scalar the point must be 65 bytes.
            if (publicKeyArray.Length != privateKeyArray.Length * 2 + 1)
            {
                throw new CryptographicException("Unexpected EC public key size.");
            }

            var stream = new PacketStream();
            // The tag's low byte is expected to be free, since the size tag is OR-ed into it and
            // decoding masks it out with 0xffffff00.
            stream.Write((int)useTag | magicTag);        // 4 bytes BCryptAsymmetricAlgorithmTag with reversed byte order + 1 byte size tag
            stream.Write((byte)privateKeyArray.Length);  // 1 byte key size
            stream.Write((byte)0);                       // 3 bytes unused
            stream.Write((byte)0);
            stream.Write((byte)0);
            // Skips the 0x04 byte checked above. For a 32-byte key the blob ends up 4 + 1 + 3 + 64
            // + 32 = 104 bytes.
            stream.WriteData(publicKeyArray, 1, publicKeyArray.Length - 1);     // public key X and Y coordinates
            stream.WriteData(privateKeyArray, 0, privateKeyArray.Length);  // private key

            return stream.ToArray();
        }

        /// <summary>
        /// Converts the EC private key blob to the standard EC private key format.
        /// </summary>
        /// <exception cref="CryptographicException">Unsupported EC private key blob.</exception>
        public static byte[] ConvertPrivateKeyBlobToStandardPrivateKey(byte[] privateKeyBlob)
        {
            // Reads the layout written by ConvertStandardPrivateKeyToPrivateKeyBlob in the same
            // field order.
            var stream = new PacketStream(privateKeyBlob);

            int tag = stream.ReadInt32();
            // Masking the low byte removes the size tag so the rest can be compared with DsaTag
            // and DiffieHellmanTag; the generic test below uses the unmasked value because generic
            // blobs carry a zero size byte.
            var useTag = (BCryptAsymmetricAlgorithmTag)(tag & 0xffffff00);

            // This single byte drives every later length: X and Y are read as 2 × keySize bytes
            // and the scalar as keySize bytes.
            int keySize = stream.ReadByte();

            string curveName;

            if (!isBlobForGenericAlg((BCryptAsymmetricAlgorithmTag)tag))
            {
                if (useTag != BCryptAsymmetricAlgorithmTag.DsaTag && useTag != BCryptAsymmetricAlgorithmTag.DiffieHellmanTag)
                {
                    throw new CryptographicException("Unsupported EC private key blob.");
                }

                // Recomputes the size tag the encoder would have written for this key size, so a
                // blob whose size byte and size tag disagree is rejected; sizes other than 32, 48
                // or 66 throw here.
                var magicTag = GetSizeTag(keySize, true);

                if ((tag & 0xff) != magicTag) // magic tag
                {
                    throw new CryptographicException("Unsupported EC private key blob.");
                }

                // Non-generic blobs use the 32/48/66 curve table, matching the sizes GetSizeTag
                // accepts.
                curveName = getNonGenericAlgCurveName(keySize);
            }
            else
            {
                // Generic blobs use a table with 64 in place of 66 and no size-tag check, so only
                // the size byte selects the curve.
                curveName = getGenericAlgCurveName(keySize);
            }

            // Skips the three zero bytes after the key-size byte without checking their value.
            stream.Ignore(3);

            var publicKey = new byte[1 + keySize * 2]; // immediately followed by public key X and Y coordinates
            // Restores the uncompressed-point prefix the encoder dropped, giving the same point
            // layout the encoder accepted.
            publicKey[0] = 0x04;
            stream.ReadData(publicKey, 1, keySize * 2);

            var privateKey = new byte[keySize];
            stream.ReadData(privateKey, 0, keySize);    // immediately followed by private key

            // Any bytes after the scalar mean the size byte does not describe the blob, so the
            // input is rejected instead of silently truncated.
            if (stream.Position != stream.Length)
            {
                throw new CryptographicException("Unexpected EC private key blob data.");
            }

            // Re-encodes the scalar, point and the curve OID chosen from keySize as DER, the form
            // ConvertStandardPrivateKeyToPrivateKeyBlob accepts.
            return Asn1Encoder.Encode(new ECPrivateKey(privateKey, publicKey, (ObjectIdentifier)curveName));
        }

        /// <summary>
        /// Curve lookup for generic blobs, keyed by coordinate length in bytes; any other length
        /// throws.
        /// </summary>
        private static string getGenericAlgCurveName(int keySize)
        {
            switch (keySize)
            {
                case 32:
                    return "1.3.36.3.3.2.8.1.1.7"; // brainpoolP256r1
                case 48:
                    return "1.3.36.3.3.2.8.1.1.11"; // brainpoolP384r1
                case 64:
                    return "1.3.36.3.3.2.8.1.1.13"; // brainpoolP512r1
                default:
                    throw new CryptographicException("Invalid EC key size.");
            }
        }

        /// <summary>
        /// Curve lookup for non-generic blobs; 66 bytes is the coordinate length of the 521-bit
        /// curve, since 521 bits round up to 66 bytes.
        /// </summary>
        private static string getNonGenericAlgCurveName(int keySize)
        {
            switch (keySize)
            {
                case 32:
                    return "1.2.840.10045.3.1.7"; // secp256r1
                case 48:
                    return "1.3.132.0.34"; // secp384r1
                case 66:
                    return "1.3.132.0.35"; // secp521r1
                default:
                    throw new CryptographicException("Invalid EC key size.");
            }
        }

        /// <summary>
        /// Converts the raw EC public key to the public key blob.
        /// </summary>
        /// <exception cref="CryptographicException">Unsupported EC key size.</exception>
        public static byte[] ConvertRawPublicKeyToPublicKeyBlob(
            byte[] publicKey,
            BCryptAsymmetricAlgorithmTag useTag,
            int byteKeySize)
        {
            // The size comes from ECHelper.GetKeySize rather than from the array length, and must
            // then equal byteKeySize.
            int keySize = ECHelper.GetKeySize(publicKey);
            // As in the private-key path, GetSizeTag runs before the size comparison for
            // non-generic tags, and the false argument selects the public-key variant of the size
            // tag.
            var magicTag = isBlobForGenericAlg(useTag) ? (byte)0 : GetSizeTag(keySize, false);

            if (keySize != byteKeySize)
            {
                throw new CryptographicException("Unsupported EC key size.");
            }
            
            var stream = new PacketStream();
            stream.Write((int)useTag | magicTag);                        // 4 bytes BCryptAsymmetricAlgorithmTag with reversed byte order + 1 byte size tag
            stream.Write((byte)keySize);                                 // 1 byte key size
            stream.Write((byte)0);                                       // 3 bytes unused
            stream.Write((byte)0);
            stream.Write((byte)0);
            // Drops the first byte of the point and copies the rest as X and Y; the format byte
            // itself is not checked here.
            stream.WriteData(publicKey, 1, publicKey.Length - 1);     // public key
            publicKey = stream.ToArray();

            return publicKey;
        }

        /// <summary>
        /// Converts the EC public key blob to the raw public key.
        /// </summary>
        /// <exception cref="CryptographicException">Unsupported EC public key blob.</exception>
        public static byte[] ConvertPublicKeyBlobToRawPublicKey(byte[] publicKeyBlob)
        {
            // Reads the layout written by ConvertRawPublicKeyToPublicKeyBlob.
            var stream = new PacketStream(publicKeyBlob);

            int tag = stream.ReadInt32();

            int keySize = stream.ReadByte();

            // For generic blobs neither the algorithm tag nor the key size is validated here; only
            // the trailing-data check below limits the input.
            if (!isBlobForGenericAlg((BCryptAsymmetricAlgorithmTag)tag))
            {            
                var useTag = (BCryptAsymmetricAlgorithmTag)(tag & 0xffffff00);

                if (useTag != BCryptAsymmetricAlgorithmTag.DsaTag && useTag != BCryptAsymmetricAlgorithmTag.DiffieHellmanTag)
                {
                    throw new CryptographicException("Unsupported EC public key blob.");
                }

                // Expects the public-key size tag, e.g. keySize 32 gives 1 + 48 = 49, while the
                // private variant would be 50, so private blobs fail this check.
                var magicTag = GetSizeTag(keySize, false);

                if ((tag & 0xff) != magicTag) // magic tag
                {
                    throw new CryptographicException("Unsupported EC public key blob.");
                }
            }

            stream.Ignore(3);

            // Rebuilds the uncompressed point as 0x04 followed by X and Y, 65 bytes for keySize
            // 32.
            var publicKey = new byte[1 + keySize * 2];
            publicKey[0] = 0x04;
            stream.ReadData(publicKey, 1, keySize * 2); // immediately followed by public key corresponding to the specified ECC curve

            // The blob must end right after Y; leftover bytes, such as a private scalar, are
            // rejected.
            if (stream.Position != stream.Length)
            {
                throw new CryptographicException("Unexpected EC public key blob data.");
            }

            return publicKey;
        }

        /// <summary>
        /// Reads only the first four bytes, so it works on public and private blobs alike; the full
        /// 32-bit value must match a generic tag, which holds because generic blobs carry a zero
        /// size byte.
        /// </summary>
        public static bool IsCngBlobForGenericAlg(byte[] blob)
        {
            var stream = new PacketStream(blob);
            var tag = (BCryptAsymmetricAlgorithmTag)stream.ReadInt32();

            return isBlobForGenericAlg(tag);
        }

        private static bool isBlobForGenericAlg(BCryptAsymmetricAlgorithmTag tag)
        {
            return _genericTags.Contains(tag);
        }

        /// <summary>
        /// Returns the low header byte used for non-generic tags: 32, 48 and 66 map to 1, 3 and 5,
        /// plus one for private keys, plus 48. For example, 48 bytes with isPrivate gives 3 + 1 +
        /// 48 = 52.
        /// </summary>
        private static byte GetSizeTag(int keySize, bool isPrivate)
        {
            int tag;

            switch (keySize)
            {
                case 32:
                    tag = 1;
                    break;
                
                case 48:
                    tag = 3;
                    break;
                
                case 66:
                    tag = 5;
                    break;
                
                default:
                    throw new CryptographicException("Invalid EC key size.");
            }

            if (isPrivate)
            {
                tag++;
            }

            return (byte)(tag + 48);
        }
    }
}
