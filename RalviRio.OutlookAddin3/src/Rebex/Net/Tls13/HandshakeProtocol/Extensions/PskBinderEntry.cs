/*
 * Holds one binder value as a byte view of 32 to 255 bytes, and writes or reads it as a 1-byte
 * length followed by the bytes. OfferedPsks sums GetTlsLength over its entries and calls
 * ToTlsStream on each.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct PskBinderEntry : IEquatable<PskBinderEntry>
    {
        [ReadOnlyField]
        private bool _isValid;

        [ReadOnlyField]
        private ArrayView<byte> _value;

        public PskBinderEntry(ArrayView<byte> value) : this()
        {
            // The 255 upper bound lets the count fit the single length byte written by
            // ToTlsStream; values below 32 bytes are refused.
            if (value.IsEmpty || value.Count < 32 || value.Count > 255) {
                throw new ArgumentException("value");
            }

            _value = value;
            _isValid = true;
        }

        public ArrayView<byte> Value
        {
            get { return _value; }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public bool Equals(PskBinderEntry other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is PskBinderEntry && Equals((PskBinderEntry) obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public int GetTlsLength()
        {
            throwIfNotValid();
            // A 32-byte value gives 1 + 32 = 33 bytes.
            return 1 + Value.Count;
        }

        public void ToTlsStream(PacketStream packetStream)
        {
            if (packetStream == null) {
                throw new ArgumentNullException("packetStream");
            }

            throwIfNotValid();
            // The cast to byte is exact because the constructor limits Count to 255.
            packetStream.Write((byte)_value.Count);
            packetStream.WriteArrayView(_value);
        }

        public static PskBinderEntry FromTlsStream(IBigEndianDataReader bigEndianDataReader)
        {
            if (bigEndianDataReader == null) {
                throw new ArgumentNullException("bigEndianDataReader");
            }

            var hashLength = bigEndianDataReader.ReadByte();
            // SafeReadData takes its length from the byte just read; a length below 32 reaches the
            // constructor and throws ArgumentException rather than Tls13SyntaxException.
            return new PskBinderEntry(bigEndianDataReader.SafeReadData(hashLength));
        }

        private void throwIfNotValid()
        {
            if (!IsValid) {
                Tls13Tools.ThrowObjectIsNotValid<PskBinderEntry>();
            }
        }
    }
}
