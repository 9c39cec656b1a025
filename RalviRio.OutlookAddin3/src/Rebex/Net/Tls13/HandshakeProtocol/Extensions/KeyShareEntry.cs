/*
 * Holds one key share: a named group and its key-exchange bytes, encoded as a 2-byte group, a
 * 2-byte key length and the key. FromTlsStream reads that layout and ToTlsStream writes it.
 * GetTlsSize gives the encoded size, so the extensions that contain entries can compute their
 * length prefixes before writing.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct KeyShareEntry : IEquatable<KeyShareEntry>
    {
        [ReadOnlyField] private NamedGroup _group;
        [ReadOnlyField] private ArrayView<byte> _keyExchange;
        /// <summary>
        /// False only for default(KeyShareEntry), because the constructor rejects empty keys before
        /// setting it.
        /// </summary>
        [ReadOnlyField] private bool _isValid;

        public KeyShareEntry(NamedGroup namedGroup, ArrayView<byte> keyExchange)
            : this()
        {
            // An empty key is refused, so every constructed entry has at least one key byte.
            if (keyExchange.IsEmpty)
                throw new ArgumentNullException("keyExchange");
            _group = namedGroup;
            _keyExchange = keyExchange;
            _isValid = true;
        }

        public NamedGroup Group
        {
            get { return _group; }
        }

        public ArrayView<byte> KeyExchange
        {
            get { return _keyExchange; }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public ushort GetTlsSize()
        {
            // The group and length fields take 2 bytes each, so a 32-byte key gives 36.
            return (ushort) (2 + sizeof (ushort) + KeyExchange.Count);
        }

        public void ToTlsStream(PacketStream stream)
        {
            if(stream == null)
                throw new ArgumentNullException("stream");
            if (!IsValid)
                Tls13Tools.ThrowObjectIsNotValid<KeyShareEntry>();
            stream.Write((ushort) Group);
            stream.Write((ushort) KeyExchange.Count);
            stream.WriteArrayView(KeyExchange);
        }

        public static KeyShareEntry FromTlsStream(IBigEndianDataReader bigEndianReader)
        {
            if (bigEndianReader == null) throw new ArgumentNullException("bigEndianReader");
            
            // The group is read as a raw 16-bit value and cast without checking it against the
            // NamedGroup members.
            var group = bigEndianReader.ReadUInt16();
            var keyExchangeSize = bigEndianReader.ReadUInt16();
            
            // A zero key length is rejected here, the same rule the constructor applies.
            if (keyExchangeSize < 1 || keyExchangeSize > UInt16.MaxValue)
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            var keyExchange = bigEndianReader.SafeReadData(keyExchangeSize);
            return new KeyShareEntry((NamedGroup) group, keyExchange);
        }

        public bool Equals(KeyShareEntry other)
        {
            // Validity is part of equality, so a default entry never equals a constructed one.
            if (IsValid == other.IsValid && Group == other.Group)
                return KeyExchange.Equals(other.KeyExchange);
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return (obj is KeyShareEntry) && Equals((KeyShareEntry) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same three fields that Equals compares.
                return (((IsValid.GetHashCode()*397) ^ ((ushort) Group))*397) ^ KeyExchange.GetHashCode();
            }
        }
    }
}
