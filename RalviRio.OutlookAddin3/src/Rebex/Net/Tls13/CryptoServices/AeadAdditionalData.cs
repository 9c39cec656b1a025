using System;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Structure to hold AEAD additional data.
    /// </summary>
    internal struct AeadAdditionalData : IEquatable<AeadAdditionalData>
    {
        /// <summary>
        /// Set only by the checking constructor; a default instance keeps false, so it reads as not
        /// valid and the implicit cast throws.
        /// </summary>
        [ReadOnlyField]
        private ArrayView<byte> _value;
        [ReadOnlyField]
        private bool _isValid;

        /// <summary>
        /// Accepts exactly five bytes; any other count throws before the view is stored, so a valid
        /// instance always holds five bytes.
        /// </summary>
        public AeadAdditionalData(ArrayView<byte> value)
        {
            // TLS 1.3: additional data is the five bytes
            // long record header: struct TLSCiphertext { opaque_type, legacy_record_version, length }.

            if (value.Count != 5)
                throw new ArgumentException("value");

            _value = value;
            _isValid = true;
        }

        /// <summary>
        /// A value indicating whether the <see cref="AeadAdditionalData"/> is valid.
        /// </summary>
        public bool IsValid => _isValid;

        /// <summary>
        /// Returns raw AEAD additional data.
        /// </summary>
        public ArrayView<byte> Value => _value;

        /// <summary>
        /// Performs implicit cast AEAD additional data to <see cref="Value"/> value.
        /// </summary>
        /// <param name="authTag">Instance of <see cref="AeadAdditionalData"/>.</param>
        public static implicit operator ArrayView<byte>(AeadAdditionalData authTag)
        {
            // Guards against a default struct, whose view was never set, being passed on as
            // additional data.
            authTag.ThrowIfNotValid();
            return authTag.Value;
        }

        /// <summary>
        /// Throws an exception if the instance is not valid.
        /// </summary>
        public void ThrowIfNotValid()
        {
            if (!IsValid)
                Tls13Tools.ThrowObjectIsNotValid<AeadAdditionalData>();
        }

        public bool Equals(AeadAdditionalData other)
        {
            // Equality and hashing use only the view; the valid flag is not compared.
            return _value.Equals(other._value);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            return obj is AeadAdditionalData && Equals((AeadAdditionalData)obj);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode() * 397;
        }
    }
}
