using System;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Structure to hold AEAD MAC.
    /// </summary>
    internal struct AuthTag : IEquatable<AuthTag>
    {
        [ReadOnlyField]
        private ArrayView<byte> _value;
        /// <summary>
        /// Kept beside the view so a caller-chosen size can be compared and hashed with the tag
        /// bytes.
        /// </summary>
        [ReadOnlyField]
        private readonly AuthTagSizeInBytes _size;
        [ReadOnlyField]
        private bool _isValid;

        public AuthTag(ArrayView<byte> value, AuthTagSizeInBytes size)
        {
            // The byte count must equal the expected tag size, for example 16 for the AES-GCM
            // suites, or the constructor throws.
            if (value.Count != size)
                throw new ArgumentException("value");

            // The view is coalesced before storing.
            _value = value.Coalesce();
            _size = size;
            _isValid = true;
        }

        /// <summary>
        /// Takes the size from the data itself, so the length check always passes; any length,
        /// including zero, is accepted.
        /// </summary>
        public AuthTag(ArrayView<byte> value)
            : this(value, new AuthTagSizeInBytes(value.Count))
        {
        }

        /// <summary>
        /// A value indicating whether the <see cref="AuthTag"/> is valid.
        /// </summary>
        public bool IsValid => _isValid;

        /// <summary>
        /// Returns authentication tag value.
        /// </summary>
        public ArrayView<byte> Value => _value;

        /// <summary>
        /// Return size of authentication tag value.
        /// </summary>
        public AuthTagSizeInBytes Size => _size;

        /// <summary>
        /// Performs implicit cast authentication tag to <see cref="Value"/> value.
        /// </summary>
        /// <param name="authTag">Instance of <see cref="AuthTag"/>.</param>
        public static implicit operator ArrayView<byte>(AuthTag authTag)
        {
            authTag.ThrowIfNotValid();
            return authTag.Value;
        }

        /// <summary>
        /// Throws an exception if the instance is not valid.
        /// </summary>
        public void ThrowIfNotValid()
        {
            if (!IsValid)
                Tls13Tools.ThrowObjectIsNotValid<AuthTag>();
        }

        public bool Equals(AuthTag other)
        {
            return _value.Equals(other._value) && _size.Equals(other._size);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            return obj is AuthTag && Equals((AuthTag)obj);
        }

        public override int GetHashCode()
        {
            // Combines the view hash with the size hash, so equal tags always hash alike.
            return _value.GetHashCode() * 397 ^ _size.GetHashCode();
        }
    }
}
