/*
 * Holds one certificate-extension filter as two byte views, an OID and its values, with value
 * equality over both fields. A filter is marked valid only after the constructor has accepted both
 * arguments, so a default instance reports IsValid false.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct OIDFilter : IEquatable<OIDFilter>
    {
        /// <summary>
        /// Set only by the constructor, so default(OIDFilter) keeps false.
        /// </summary>
        [ReadOnlyField]
        private bool _isValid;

        [ReadOnlyField]
        private ArrayView<byte> _certificateExtensionOid;

        [ReadOnlyField]
        private ArrayView<byte> _certificateExtensionValues;

        public OIDFilter(ArrayView<byte> certificateExtensionOid, ArrayView<byte> certificateExtensionValues) : this()
        {
            if (certificateExtensionOid == null) {
                throw new ArgumentNullException("certificateExtensionOid");
            }

            if (certificateExtensionValues == null) {
                throw new ArgumentNullException("certificateExtensionValues");
            }

            _certificateExtensionOid = certificateExtensionOid;
            _certificateExtensionValues = certificateExtensionValues;
            _isValid = true;
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public ArrayView<byte> CertificateExtensionOid
        {
            get { return _certificateExtensionOid; }
        }

        public ArrayView<byte> CertificateExtensionValues
        {
            get { return _certificateExtensionValues; }
        }

        public bool Equals(OIDFilter other)
        {
            return CertificateExtensionOid.Equals(other.CertificateExtensionOid) && CertificateExtensionValues.Equals(other.CertificateExtensionValues);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is OIDFilter && Equals((OIDFilter) obj);
        }

        public override int GetHashCode()
        {
            // Mixes the two hashes with the multiplier 397, so swapping OID and values between two
            // filters usually changes the hash; this matches Equals, which compares both fields.
            return (CertificateExtensionOid.GetHashCode()*397) ^ CertificateExtensionValues.GetHashCode();
        }
    }
}
