/*
 * Holds one offered identity, a byte view of 1 to 65535 bytes, with a 32-bit ticket-age value. It
 * converts to and from its wire form: a 2-byte length, the identity bytes, then the 4-byte age.
 * OfferedPsks builds its identities vector from these entries and sums their GetTlsLength to write
 * the vector's length prefix.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct PskIdentity : IEquatable<PskIdentity>
    {
        [ReadOnlyField]
        private bool _isValid;

        [ReadOnlyField]
        private ArrayView<byte> _identity;
        
        [ReadOnlyField]
        private uint _obfuscatedTicketAge;

        public PskIdentity(ArrayView<byte> identity, uint obfuscatedTicketAge) : this()
        {
            // The UInt16 limit keeps the count within the 2-byte length prefix written by
            // ToTlsStream.
            if (identity.IsEmpty || identity.Count > UInt16.MaxValue || identity.Count < 1) {
                throw new ArgumentException("identity");
            }

            _identity = identity;
            _obfuscatedTicketAge = obfuscatedTicketAge;
            _isValid = true;
        }

        /// <summary>
        /// True when this object is properly initialized, otherwise false.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
        }

        public ArrayView<byte> Identity
        {
            get { return _identity; }
        }

        public uint ObfuscatedTicketAge
        {
            get { return _obfuscatedTicketAge; }
        }

        public bool Equals(PskIdentity other)
        {
            return Identity.Equals(other.Identity) && ObfuscatedTicketAge == other.ObfuscatedTicketAge;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is PskIdentity && Equals((PskIdentity) obj);
        }

        public override int GetHashCode()
        {
            // The age is cast to int for hashing; values above int.MaxValue wrap to negative,
            // which only changes the hash value.
            return (Identity.GetHashCode()*397) ^ (int) ObfuscatedTicketAge;
        }

        public int GetTlsLength()
        {
            throwIfNotValid();
            // A 10-byte identity gives 2 + 10 + 4 = 16.
            return 2 + _identity.Count + 4;
        }

        public static PskIdentity FromTlsStream(IBigEndianDataReader bigEndianDataReader)
        {
            if (bigEndianDataReader == null) {
                throw new ArgumentNullException("bigEndianDataReader");
            }

            var identityLength = bigEndianDataReader.ReadUInt16();
            // The read order of length, identity and age must mirror ToTlsStream; a zero length
            // reaches the constructor and is rejected with ArgumentException.
            var arrayView = bigEndianDataReader.SafeReadData(identityLength);
            var age = bigEndianDataReader.ReadUInt32();

            return new PskIdentity(arrayView, age);
        }

        public void ToTlsStream(PacketStream stream)
        {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }

            throwIfNotValid();
            // Count fits the ushort cast because of the constructor check.
            stream.Write((ushort)_identity.Count);
            stream.WriteArrayView(_identity);
            stream.Write(_obfuscatedTicketAge);
        }

        private void throwIfNotValid()
        {
            if (!IsValid) {
                Tls13Tools.ThrowObjectIsNotValid<PskIdentity>();
            }
        }
    }
}
