using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Pkcs;


namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Represents an ASN.1 object identifier.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    [ComVisible(false)]
    public sealed class ObjectIdentifier
    {
        #region Fields and constructors
        private string _oid;
        private string _friendlyName;

        /// <summary>
        /// Leaves both fields null; only members of this assembly use it, and they must set a value
        /// before the object is read.
        /// </summary>
        internal ObjectIdentifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="ObjectIdentifier"/> class using the specified object identifier.
        /// </summary>
        /// <param name="oid"></param>
        public ObjectIdentifier(ObjectIdentifier oid)
        {
            // Copy constructor: both strings are immutable, so sharing them with the source is
            // enough.
            if (oid == null)
                throw new ArgumentNullException("oid");
            _oid = oid._oid;
            _friendlyName = oid._friendlyName;
        }

        /// <summary>
        /// Initializes a new instance of ObjectIdentifier by using the object's dotted decimal numeric identifier value.
        /// </summary>
        /// <param name="oid">
        /// Dotted value of the object identifier you are trying to instantiate.
        /// </param>
        public ObjectIdentifier(string oid)
            : this(oid, (string)null)
        {
        }

        /// <summary>
        /// Defines an implicit conversion on a <see cref="String"/> to a <see cref="ObjectIdentifier"/>.
        /// </summary>
        /// <param name="oid">Dotted decimal object identifier.</param>
        /// <returns>Object identifier.</returns>
        public static implicit operator ObjectIdentifier(string oid)
        {
            // A null string is rejected here, whereas the constructor it calls would accept it;
            // use ObjectIdentifier.Empty-style construction through the internal path for that
            // case.
            if (oid == null)
                throw new ArgumentNullException("oid");
            return new ObjectIdentifier(oid);
        }

        /// <summary>
        /// Parses a byte array as a dotted decimal OID.
        /// </summary>
        /// <param name="buffer">A byte array containing a dynamically encoded value.</param>
        /// <returns>Returns the parsed value.</returns>
        public static ObjectIdentifier Parse(byte[] buffer)
        {
            // The encoded form is parsed by OidNode, which decides what input it accepts and which
            // exceptions are thrown.
            return OidNode.Parse(buffer).Oid;
        }

        internal ObjectIdentifier(string oid, string friendlyName)
        {
            // Null or empty input gives an empty identifier with an empty friendly name and skips
            // validation entirely.
            if (oid == null || oid.Length == 0)
            {
                _oid = string.Empty;
                _friendlyName = string.Empty;
                return;
            }
            // Validation works by encoding the string and discarding the bytes, so a malformed
            // dotted value fails before any field is set.
            Validate(oid);
            Set(oid, friendlyName);
        }

        internal void Set(string oid, string friendlyName)
        {
            _oid = oid;
            // With no friendly name supplied, OidToName is tried, and the dotted value itself is
            // used when no name comes back.
            if (friendlyName == null || friendlyName.Length == 0)
            {
                _friendlyName = OidToName(oid);
                if(_friendlyName==null)
                    _friendlyName = oid;
            }
            else
            {
                _friendlyName = friendlyName;
            }
        }
        #endregion

        #region Properties and methods
        /// <summary>
        /// Gets the dotted decimal value of the current <see cref="ObjectIdentifier"/> object.
        /// </summary>
	    public string Value => _oid;

        /// <summary>
        /// Converts the value to BER encoded binary.
        /// </summary>
        /// <returns>A buffer containing the encoded value.</returns>
        public byte[] ToArray()
        {
            return ToArray(false);
        }

        /// <summary>
        /// Converts the value to DER or BER encoded binary.
        /// </summary>
        /// <param name="useDer">
        /// If true, the encoding method returns a buffer that follows the
        /// canonical additional rules set by the Distinguished encoding rules, which
        /// are a subset of the Objective Identifier's representation as a basic encoding rules (BER)
        /// format; otherwise, the encoded value follows the BER encoding rules only.
        /// </param>
        /// <returns>A buffer containing the encoded value.</returns>
        public byte[] ToArray(bool useDer)
        {
            // BER mode returns OidNode's raw content encoding; DER mode goes through Asn1Encoder
            // on a full node, so the two outputs can differ in framing.
            if (!useDer)
                return OidNode.ToBytes(_oid);
            return Asn1Encoder.Encode(new OidNode(_oid));
        }

        private static void Validate(string oid)
        {
            OidNode.ToBytes(oid);
        }
	    
        /// <summary>
        /// Returns <see cref="Value"/>.
        /// </summary>
        public override string ToString()
        {
            return _oid;
        }

        private static string OidToName(string oid)
        {
            // Always returns its input, so the friendly name of an unnamed identifier equals its
            // dotted value.
            return oid;
        }
        #endregion
    }
}
