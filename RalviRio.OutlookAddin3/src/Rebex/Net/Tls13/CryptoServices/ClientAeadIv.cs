/*
 * Wraps an AEAD IV view together with its expected IvSize, and the constructor checks that the
 * byte count equals that size. A default-constructed instance keeps _isValid false. The implicit
 * conversion to ArrayView<byte> calls ThrowIfNotValid, so an uninitialised IV cannot be passed on
 * as bytes.
 */
using System;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Holds a value with information about the size of the IV.
    /// </summary>
    internal struct ClientAeadIv : IEquatable<ClientAeadIv>
    {
        [ReadOnlyField]
        private ArrayView<byte> _value;
        [ReadOnlyField]
        private readonly IvSize _size;
        [ReadOnlyField]
        private bool _isValid;

        /// <summary>
        /// A length mismatch throws, for example an 8-byte view given with a 12-byte IvSize. This
        /// constructor is the only place that sets _isValid.
        /// </summary>
        public ClientAeadIv(ArrayView<byte> ivValue, IvSize size)
        {
            if (ivValue.Count != size.SizeInBytes)
            {
                throw new ArgumentException(nameof(ivValue));
            }
            _value = ivValue;
            _size = size;
            _isValid = true;
        }

        /// <summary>
        /// IV is only valid if it was created with normal constructor (not by default constructor of declared variable).
        /// </summary>
        public bool IsValid => _isValid;

        public ArrayView<byte> Value => _value;
        public IvSize Size => _size;

        public void ThrowIfNotValid()
        {
            if (!IsValid)
            {
                Tls13Tools.ThrowObjectIsNotValid<ClientAeadIv>();
            }
        }

        public static implicit operator ArrayView<byte>(ClientAeadIv iv)
        {
            iv.ThrowIfNotValid();
            return iv.Value;
        }

        /// <summary>
        /// Compares the view and the size but not the validity flag. GetHashCode mixes the same two
        /// fields with a multiply-by-397 XOR, so values that are equal get the same hash.
        /// </summary>
        public bool Equals(ClientAeadIv other)
        {
            return _value.Equals(other._value) && _size.Equals(other._size);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return obj is ClientAeadIv && Equals((ClientAeadIv)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (_value.GetHashCode()*397) ^ _size.GetHashCode();
            }
        }
    }
}
