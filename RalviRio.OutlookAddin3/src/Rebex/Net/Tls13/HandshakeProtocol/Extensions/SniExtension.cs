/*
 * Converts a TLS server_name extension between a typed list of ServerName host names and the
 * generic Extension byte form. Parsing reads a two-byte data length, a two-byte name-list length,
 * then entries made of a one-byte name type, a two-byte length and ASCII host-name bytes; only the
 * host-name type is accepted. A zero data length yields a shared instance with an empty host list,
 * and serializing that empty instance writes no bytes. The cast operators route to the parse and
 * serialize methods.
 */
using System;
using System.Linq;

using Rebex.IO;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Utils;

using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct SniExtension : IEquatable<SniExtension>
    {
        [ReadOnlyField]
        private bool _isValid; //bool defaults to false
        [ReadOnlyField]
        private ArrayView<ServerName> _hostNames;

        /// <summary>
        /// Wraps a single host name in a one-element array so it passes through the same validation
        /// as a list.
        /// </summary>
        public SniExtension(ServerName hostName) : this(new[] { hostName }) { }

        public SniExtension(ArrayView<ServerName> hostNames)
        {
            // An empty list is refused here, so the only valid instance without host names is the
            // one built by the private string constructor.
            if (hostNames.IsEmpty)
            {
                throw new ArgumentNullException(nameof(hostNames));
            }
            // Every host name must report IsValid; one bad entry rejects the whole list.
            foreach (var hostName in hostNames)
            {
                if (!hostName.IsValid)
                {
                    throw new ArgumentException("Host name must be valid.");
                }
            }
            _hostNames = hostNames;
            _isValid = true;
        }

        /// <summary>
        /// Builds the shared empty instance: an empty string gives a valid instance with no names,
        /// while any other string is wrapped and validated through the public constructors by
        /// assigning to this.
        /// </summary>
        private SniExtension(string serverName)
        {
            if (serverName == string.Empty)
            {
                _hostNames = ArrayView<ServerName>.Empty;
                _isValid = true;
            }
            else
            {
                this = new SniExtension(new ServerName(serverName));
            }
        }

        public ArrayView<ServerName> HostNames => _hostNames;

        public bool IsValid => _isValid;

        public static implicit operator Extension(SniExtension sniExtension)
        {
            return sniExtension.ToTlsGenericExtension();
        }

        public static explicit operator SniExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static SniExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.ServerName)
            {
                throw new InvalidCastException();
            }

            var extensionData = extension.ExtensionData;
            IBigEndianDataReader reader = new PacketStream(extensionData);

            ushort extensionDataLength = reader.ReadUInt16();
            // A zero length means no names; the shared empty instance is returned without reading
            // further.
            if (extensionDataLength == 0)
            {
                return EMPTY_SERVER_SNI_EXTENSION;
            }

            // Values 1 through 3 are rejected as too short to hold a list length and an entry.
            if (extensionDataLength < 4)
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            var serverNameListLength = reader.ReadUInt16();
            // The list length must match the buffer: 4 bytes of length prefixes plus the list.
            // Example: host "a.com" gives an entry of 1 + 2 + 5 = 8 bytes, a data length of 10 and
            // a 12-byte buffer, and 4 + 8 = 12 passes.
            if (serverNameListLength < 1 || serverNameListLength > ushort.MaxValue || 4 + serverNameListLength != extensionData.Count)
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            // The list is read by its byte length rather than an item count, with readServerName
            // decoding each entry.
            var servernames = reader.ReadTlsArrayView(readServerName, serverNameListLength);

            if (!reader.IsPositionAtEnd())
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            // Parsed names go through the public constructor, so each must also pass ServerName's
            // own validity check.
            return new SniExtension(servernames);
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid)
            {
                Tls13Tools.ThrowObjectIsNotValid<SniExtension>();
            }

            // The empty instance encodes with a no-op writer and size 0, so no length fields are
            // written at all.
            if (_hostNames.IsEmpty)
            {
                return new Extension<SniExtension>(ExtensionType.ServerName, this, _ => { }, 0);
            }

            ArrayView<ServerName> serverNames = HostNames;

            // Each entry costs one type byte, two length bytes and the host-name length; this sum
            // must equal the bytes written below, which relies on ServerName.Length matching the
            // ASCII byte count of the name.
            ushort serverNameListLength = (ushort)serverNames.Aggregate(0, (currentCount, hostName) => currentCount + 1 + 2 + hostName.Length);
            ushort extensionDataLength = (ushort)(serverNameListLength + 2);

            return new Extension<SniExtension>(ExtensionType.ServerName, this, packetStream =>
            {
                packetStream.Write(extensionDataLength);
                packetStream.Write(serverNameListLength);

                foreach (var serverName in serverNames)
                {
                    //serizalizing own content into data

                    //for IANA-assigned hostname per RFC 6066
                    packetStream.Write((byte)SniNameType.Hostname);
                    packetStream.Write((ushort)serverName.Length);
                    packetStream.WriteData(EncodingTools.ASCII.GetBytes((string)serverName));
                }
            }, extensionDataLength);
        }

        //static readonly fields are initialized before first access to struct, in the same order as they appear in the type.
        static readonly SniExtension EMPTY_SERVER_SNI_EXTENSION = new SniExtension(string.Empty);

        #region Equals, GetHashCode

        public bool Equals(SniExtension other)
        {
            return HostNames.Equals(other.HostNames);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is SniExtension && Equals((SniExtension)obj);
        }

        public override int GetHashCode()
        {
            return HostNames.GetHashCode();
        }

        #endregion

        #region Private methods

        private static ServerName readServerName(IBigEndianDataReader reader)
        {
            // Only the host-name type is understood; any other type byte is raised as a semantic
            // error rather than a syntax error.
            switch (reader.ReadByte())
            {
                case (byte)SniNameType.Hostname:
                    //for IANA-assigned hostname per RFC 6066
                    int lengthOfHostName = reader.ReadUInt16();

                    // A zero-length host name is rejected.
                    if (lengthOfHostName < 1 || lengthOfHostName > ushort.MaxValue)
                    {
                        throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
                    }
                    var hostName = reader.ReadAsciiString(lengthOfHostName); //server name is up to 2^16-1 B

                    return new ServerName(hostName);

                default:
                    throw new Tls13SemanticException("Unsupported SNI name type.");
            }
        }

        #endregion

    }
}
