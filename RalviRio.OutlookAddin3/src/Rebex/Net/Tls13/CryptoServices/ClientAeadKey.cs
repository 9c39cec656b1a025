/*
 * Pairs an AEAD key view with its KeySize, and the constructor rejects a view whose length differs
 * from KeySizeInBytes. Instances made by default construction stay invalid, and converting one
 * implicitly to ArrayView<byte> throws. So only keys that passed the length check can be
 * converted.
 */
using System;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Holds a value with additional information about size of the AEAD key.
    /// </summary>
    internal struct ClientAeadKey : IEquatable<ClientAeadKey>
    {
        [ReadOnlyField]
        private ArrayView<byte> _key;
        [ReadOnlyField]
        private readonly KeySize _keySize;
        [ReadOnlyField]
        private bool _isValid;

        /// <summary>
        /// For example, a 16-byte view with a 32-byte KeySize throws ArgumentException. On success
        /// _isValid is set, which no other code path does.
        /// </summary>
        public ClientAeadKey(ArrayView<byte> key, KeySize keySize)
        {
            if (key.Count != keySize.KeySizeInBytes)
            {
                throw new ArgumentException(nameof(key));
            }
            _key = key;
            _keySize = keySize;
            _isValid = true;
        }

        /// <summary>
        /// Key is only valid if it was created with normal constructor (not by default constructor of declared variable).
        /// </summary>
        public bool IsValid => _isValid;

        public ArrayView<byte> Key => _key;
        public KeySize KeySize => _keySize;

        public void ThrowIfNotValid()
        {
            if (!IsValid)
            {
                Tls13Tools.ThrowObjectIsNotValid<ClientAeadKey>();
            }
        }

        public static implicit operator ArrayView<byte>(ClientAeadKey key)
        {
            key.ThrowIfNotValid();
            return key.Key;
        }

        /// <summary>
        /// Equality uses the key view and the size only. The hash code combines those same two
        /// fields, so it stays consistent with Equals.
        /// </summary>
        public bool Equals(ClientAeadKey other)
        {
            return _key.Equals(other._key) && _keySize.Equals(other._keySize);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return obj is ClientAeadKey && Equals((ClientAeadKey)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (_key.GetHashCode()*397) ^ _keySize.GetHashCode();
            }
        }
    }
}
