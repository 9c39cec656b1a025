/*
 * Represents the key_share extension of a ServerHello, which carries exactly one KeyShareEntry
 * chosen by the server. Its data is a 2-byte length followed directly by the entry, with no inner
 * list length. ToSpecificExtension parses that layout and requires the entry to use up all the
 * data. ToTlsGenericExtension builds a writer-based Extension with ServerHello as its parent
 * message.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct KeyShareServerHelloExtension : IEquatable<KeyShareServerHelloExtension>
    {
        [ReadOnlyField] private bool _isValid;
        [ReadOnlyField] private KeyShareEntry _serverShare;

        public KeyShareServerHelloExtension(KeyShareEntry serverShare)
            : this()
        {
            // Only constructed entries are accepted, so a valid instance of this struct always
            // holds a usable share.
            if (!serverShare.IsValid)
                throw new ArgumentNullException("serverShare");
            _serverShare = serverShare;
            _isValid = true;
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public KeyShareEntry ServerShare
        {
            get { return _serverShare; }
        }

        public static implicit operator KeyShareServerHelloExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static KeyShareServerHelloExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.KeyShare)
            {
                throw new InvalidCastException();
            }

            // extension data of the generic extension 
            // must be consumed by this whole instance
            var ps = new PacketStream(extension.ExtensionData);
            // A zero length is rejected before the entry is read; a nonzero value is not compared
            // with the entry's actual size.
            if (ps.ReadUInt16() == 0)
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            // Entry parsing requires a non-empty key, so the shortest data accepted here is 7
            // bytes.
            var serverShare = KeyShareEntry.FromTlsStream(ps);

            // Data left after the single entry means the extension is malformed.
            if (!ps.IsPositionAtEnd())
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");

            return new KeyShareServerHelloExtension(serverShare);
        }

        public static implicit operator Extension(KeyShareServerHelloExtension keyShareServerHelloExtension)
        {
            return keyShareServerHelloExtension.ToTlsGenericExtension();
        }

        public Extension ToTlsGenericExtension()
        {
            // Default instances are rejected with InvalidOperationException, not with the
            // Tls13Tools helper used by the other key share types.
            if (!IsValid || !ServerShare.IsValid)
                throw new InvalidOperationException("Invalid (uninitialized) extension.");
            var serverShare = ServerShare;
            var sizeOfServerShare = serverShare.GetTlsSize();
            // The outer length is the entry size, as no inner length field follows. For example,
            // 36 stays 36.
            ushort extensionSize = (ushort) sizeOfServerShare;
            // For a 32-byte key, GetTlsLength reports 40: 36 for the entry plus the 4 bytes
            // Extension adds.
            var extension =
                new Extension<KeyShareServerHelloExtension>(ExtensionType.KeyShare, this, pstream =>
                {
                    pstream.Write(extensionSize);
                    serverShare.ToTlsStream(pstream);
                }, HandshakeMessageType.ServerHello, extensionSize);
            return extension;
        }

        public bool Equals(KeyShareServerHelloExtension other)
        {
            // Equality and hashing defer to the entry, which compares validity, group and key.
            return ServerShare.Equals(other.ServerShare);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return (obj is KeyShareServerHelloExtension) && Equals((KeyShareServerHelloExtension) obj);
        }

        public override int GetHashCode()
        {
            return ServerShare.GetHashCode();
        }
    }
}
