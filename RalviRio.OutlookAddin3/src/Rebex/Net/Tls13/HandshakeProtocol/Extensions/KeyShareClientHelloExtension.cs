/*
 * Parses and builds the ClientHello key_share extension, which carries a list of KeyShareEntry
 * values. On the wire its data is an outer 2-byte length, then a 2-byte length of the share list,
 * then the entries back to back. ToSpecificExtension reads that layout and rejects leftover bytes.
 * ToTlsGenericExtension precomputes both lengths and returns a writer-based Extension that
 * reproduces it. A default instance has IsValid false and is rejected by ToTlsGenericExtension.
 */
using System;
using System.Linq;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct KeyShareClientHelloExtension : IEquatable<KeyShareClientHelloExtension>
    {
        [ReadOnlyField] private ArrayView<KeyShareEntry> _clientShares;
        /// <summary>
        /// Set only by the constructor, so it tells constructed instances apart from
        /// default(KeyShareClientHelloExtension).
        /// </summary>
        [ReadOnlyField] private bool _isValid;

        public KeyShareClientHelloExtension(ArrayView<KeyShareEntry> clientShares)
            : this()
        {
            _clientShares = clientShares;
            _isValid = true;
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public ArrayView<KeyShareEntry> ClientShares
        {
            get { return _clientShares; }
        }

        public static implicit operator Extension(KeyShareClientHelloExtension keyShareClientHelloExtension)
        {
            return keyShareClientHelloExtension.ToTlsGenericExtension();
        }

        public static explicit operator KeyShareClientHelloExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static KeyShareClientHelloExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.KeyShare)
                throw new InvalidCastException();
            var ps = new PacketStream(extension.ExtensionData);

            // The outer length must cover at least the 2-byte list length; its exact value is not
            // compared with the bytes that remain.
            if (ps.ReadUInt16() < 2)
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");

            var clientShares = readAllClientShareKeyEntries(ps);

            // Any bytes left after the list make the whole extension malformed.
            if (!ps.IsPositionAtEnd())
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            return new KeyShareClientHelloExtension(clientShares);
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid)
                Tls13Tools.ThrowObjectIsNotValid<KeyShareClientHelloExtension>();


            var clientShares = ClientShares;
            // no clientShare can be null, so it always represents a value type
            int totalClientSharesSize = clientShares.Aggregate(0, (totalBytes, entry) => totalBytes + entry.GetTlsSize());

            // The outer length covers the list's 2-byte length field plus the entries, so 36
            // becomes 38; Extension adds 4 more, for a wire size of 42.
            ushort extensionSize = (ushort) (totalClientSharesSize + 2);
            var extension = new Extension<KeyShareClientHelloExtension>(
                ExtensionType.KeyShare, this, pstream =>
                {
                    pstream.Write(extensionSize);
                    pstream.Write((ushort) totalClientSharesSize);
                    // Entries are written in list order, each as group, key length and key.
                    clientShares.Run(shareEntry => shareEntry.ToTlsStream(pstream));
                }, extensionSize);
            return extension;
        }

        public bool Equals(KeyShareClientHelloExtension other)
        {
            return ClientShares.Equals(other.ClientShares);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return (obj is KeyShareClientHelloExtension) && Equals((KeyShareClientHelloExtension) obj);
        }

        public override int GetHashCode()
        {
            return ClientShares.GetHashCode();
        }

        private static ArrayView<KeyShareEntry> readAllClientShareKeyEntries(IBigEndianDataReader bigEndianReader)
        {
            ushort totalClientSharesSize = bigEndianReader.ReadUInt16();
            // An empty list gives an empty view without calling the entry reader.
            if (totalClientSharesSize == 0)
                return ArrayView<KeyShareEntry>.Empty;
            // The declared byte count and readKeyShareEntry are handed to ReadTlsArrayView, which
            // produces the entries.
            return bigEndianReader.ReadTlsArrayView(readKeyShareEntry, totalClientSharesSize);
        }

        private static KeyShareEntry readKeyShareEntry(IBigEndianDataReader reader)
        {
            return KeyShareEntry.FromTlsStream(reader);
        }
    }
}
