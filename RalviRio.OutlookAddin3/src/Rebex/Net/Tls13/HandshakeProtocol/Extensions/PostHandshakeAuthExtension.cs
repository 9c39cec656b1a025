/*
 * Represents an extension that carries no data. The struct has no fields, every instance equals
 * every other and hashes to the same type-based value, and conversion to and from the generic
 * Extension checks only the type and the empty body.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    /// <summary>
    /// Post-Handshake Client Authentication extension. draft-ietf-tls-tls13-27, section-4.2.6
    /// When negotiating version TLS 1.3, this extension structure can be represented
    /// as an empty buffer (respectively as alias).
    /// </summary>
    internal struct PostHandshakeAuthExtension : IEquatable<PostHandshakeAuthExtension>
    {
        public bool Equals(PostHandshakeAuthExtension other)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj)) {
                return false;
            }

            return obj is PostHandshakeAuthExtension && Equals((PostHandshakeAuthExtension)obj);
        }

        public override int GetHashCode()
        {
            // All instances are equal, so a constant per-type hash keeps GetHashCode consistent
            // with Equals.
            return this.GetType().GetHashCode();
        }

        public static implicit operator Extension(PostHandshakeAuthExtension postHandshakeAuthExtension)
        {
            return postHandshakeAuthExtension.ToTlsGenericExtension();
        }

        /// <summary>
        /// Unlike the other direction, this implicit conversion can throw: InvalidCastException for
        /// a different extension type, or Tls13SyntaxException for a malformed body.
        /// </summary>
        public static implicit operator PostHandshakeAuthExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static PostHandshakeAuthExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.PostHandshakeAuth) {
                throw new InvalidCastException();
            }

            IBigEndianDataReader bigEndianDataReader = new PacketStream(extension.ExtensionData);

            // The data must be exactly a zero 2-byte length with nothing after it, that is, the
            // two bytes 00 00.
            if (bigEndianDataReader.ReadUInt16() != 0 || !bigEndianDataReader.IsPositionAtEnd()) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            return default(PostHandshakeAuthExtension);
        }

        public Extension ToTlsGenericExtension()
        {
            return new Extension<PostHandshakeAuthExtension>(ExtensionType.PostHandshakeAuth, this, (packetStream => {
                packetStream.Write((ushort) 0); // no extension data
            }), 0);
        }
    }
}
