/*
 * Models the TLS supported_versions extension in two shapes: a list of offered versions for any
 * parent message other than ServerHello, and a single selected version for ServerHello. When
 * converting from a generic Extension, the parent message type picks the parser, and it is stored
 * so it can be handed back when serializing. Two flags record which shape is filled.
 * ToTlsGenericExtension uses the server writer when a selected version is present and the client
 * writer otherwise, and each writer also reports the size it will declare. The cast operators
 * route to these conversions.
 */
using System;

using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

using HandshakeMessageType = Rebex.Net.Tls13.HandshakeProtocol.Messages.HandshakeMessageType;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct SupportedVersionsExtension : IEquatable<SupportedVersionsExtension>
    {
        [ReadOnlyField]
        private HandshakeMessageType _parentHeaderType;
        [ReadOnlyField]
        private ArrayView<ProtocolVersion> _versions;
        [ReadOnlyField]
        private ProtocolVersion _selectedVersion;

        [ReadOnlyField]
        private bool _hasVersions;
        [ReadOnlyField]
        private bool _hasSelectedVersion;
        [ReadOnlyField]
        private bool _isValid;

        /// <summary>
        /// Chaining to this() zeroes every field first, so the unused selected version stays at its
        /// default.
        /// </summary>
        public SupportedVersionsExtension(ArrayView<ProtocolVersion> versions, HandshakeMessageType handshakeType) : this()
        {
            // An empty offer list is refused, so the list shape always carries at least one
            // version.
            if (versions.IsEmpty)
            {
                throw new ArgumentNullException(nameof(versions));
            }

            _parentHeaderType = handshakeType;
            _versions = versions;
            _isValid = true;
            _hasSelectedVersion = false;
            _hasVersions = true;
        }

        /// <summary>
        /// The server shape carries no list; Versions is left at its default value.
        /// </summary>
        public SupportedVersionsExtension(ProtocolVersion selectedVersion, HandshakeMessageType parentHeaderType) : this()
        {
            _parentHeaderType = parentHeaderType;
            _selectedVersion = selectedVersion;
            _isValid = true;
            _hasSelectedVersion = true;
            _hasVersions = false;
        }

        public ArrayView<ProtocolVersion> Versions => _versions;
        public ProtocolVersion SelectedVersion => _selectedVersion;

        public bool HasVersions => _hasVersions;
        public bool HasSelectedVersion { get { return _hasSelectedVersion; } }

        public bool IsValid => _isValid;

        public static implicit operator Extension(SupportedVersionsExtension supportedVersionsExtension)
        {
            return supportedVersionsExtension.ToTlsGenericExtension();
        }

        public static explicit operator SupportedVersionsExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static SupportedVersionsExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.SupportedVersions)
            {
                throw new InvalidCastException();
            }

            var dataSpan = extension.ExtensionData;
            var parentMessage = extension.ParentMessageType;
            // Only ServerHello uses the single-version layout; every other parent type, including
            // unexpected ones, is parsed as a client list.
            switch (parentMessage)
            {
                case HandshakeMessageType.ServerHello:
                    return parseServerExtension(dataSpan, parentMessage);
                default:
                    return parseClientExtensions(dataSpan, parentMessage);
            }
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid)
            {
                Tls13Tools.ThrowObjectIsNotValid<SupportedVersionsExtension>();
            }

            ushort fullExtensionSize;
            // HasSelectedVersion decides the layout, and the out parameter passes the size the
            // chosen writer declares into the Extension constructor.
            Action<PacketStream> extensionFunc = HasSelectedVersion ? createServerExtensionFunc(out fullExtensionSize) : createClientExtensionFunc(out fullExtensionSize);

            return new Extension<SupportedVersionsExtension>(ExtensionType.SupportedVersions, this, extensionFunc, _parentHeaderType, fullExtensionSize);
        }

        #region Equals, GetHashCode
        /// <summary>
        /// Equality compares both payloads and all three flags but not the parent message type, so
        /// the same list under different parents compares equal.
        /// </summary>
        public bool Equals(SupportedVersionsExtension other)
        {
            return Versions.Equals(other.Versions) &&
                SelectedVersion == other.SelectedVersion &&
                HasVersions == other.HasVersions &&
                HasSelectedVersion == other.HasSelectedVersion &&
                IsValid == other.IsValid;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            return obj is SupportedVersionsExtension && Equals((SupportedVersionsExtension)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-xor hash combination wrap on overflow instead of
            // throwing in a checked build.
            unchecked
            {
                var result = Versions.GetHashCode();
                result = (result * 397) ^ (ushort)SelectedVersion;
                result = (result * 397) ^ HasVersions.GetHashCode();
                result = (result * 397) ^ HasSelectedVersion.GetHashCode();
                result = (result * 397) ^ IsValid.GetHashCode();
                return result;
            }
        }
        #endregion

        #region parsing methods
        private static SupportedVersionsExtension parseClientExtensions(ArrayView<byte> rawData, HandshakeMessageType parentMessageType)
        {
            var readerStream = new PacketStream(rawData);

            // The outer length is read as signed, so a value with the high bit set becomes
            // negative and fails the lower bound; only 2 to 254 is accepted.
            short totalSupportedVersionsByteCount = ((IBigEndianDataReader)readerStream).ReadInt16();
            if (totalSupportedVersionsByteCount < 2 || totalSupportedVersionsByteCount > 254) //save lower processing bound where we cannot process neg. bytes
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            var totalProtocolBytesCount = ((IBigEndianDataReader)readerStream).ReadByte();
            // The inner byte length must be even because each version takes two bytes; for
            // example, a length of 4 yields two versions.
            if (isInvalidTotalProtocolBytesCount(totalProtocolBytesCount))
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }
            var actualCountOfProtocolVersions = totalProtocolBytesCount / 2;

            ProtocolVersion[] supportedVersions = readerStream.ReadArray(readProtocolVersion, actualCountOfProtocolVersions);

            // Trailing bytes after the version list make the data malformed.
            if (!readerStream.IsPositionAtEnd())
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            //the data is parsed if we get here
            return new SupportedVersionsExtension(supportedVersions, parentMessageType);
        }

        private static ProtocolVersion readProtocolVersion(IBigEndianDataReader reader)
        {
            return (ProtocolVersion)reader.ReadUInt16();
        }

        private static bool isInvalidTotalProtocolBytesCount(byte totalProtocolBytesCount)
        {
            return totalProtocolBytesCount % 2 != 0; //only one protocol per 2 bytes
        }

        private static SupportedVersionsExtension parseServerExtension(ArrayView<byte> rawData, HandshakeMessageType parentMessageType)
        {
            var readerStream = new PacketStream(rawData);

            short totalSupportedVersionsByteCout = ((IBigEndianDataReader)readerStream).ReadInt16();
            // The server form applies the same bounds on the outer length as the client form, then
            // reads a single two-byte version.
            if (totalSupportedVersionsByteCout < 2 || totalSupportedVersionsByteCout > 254) //save lower processing bound where we cannot process neg. bytes
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            // The selected version is cast from its raw 16-bit value without comparing it to known
            // versions.
            ProtocolVersion selectedVersion = (ProtocolVersion)((IBigEndianDataReader)readerStream).ReadUInt16();

            return new SupportedVersionsExtension(selectedVersion, parentMessageType);
        }
        #endregion

        #region Private methods

        private Action<PacketStream> createClientExtensionFunc(out ushort extensionSize)
        {
            var toWriteVersions = Versions;

            // Example: two versions give versionsSize 4 and a declared size of 5; the writer emits
            // the two-byte size, the one-byte list length and two 16-bit versions, 7 bytes in all.
            // The byte cast assumes at most 127 versions.
            int versionsSize = toWriteVersions.Count * 2;
            ushort fullExtensionSize = (ushort)(versionsSize + 1); //the extra byte is the byte that defines the versions size

            extensionSize = fullExtensionSize;
            return stream =>
            {
                stream.Write(fullExtensionSize);
                stream.Write((byte)versionsSize);
                //serizalizing data
                toWriteVersions.Run(version => stream.Write((ushort)version));
            };
        }

        private Action<PacketStream> createServerExtensionFunc(out ushort extensionSize)
        {
            ProtocolVersion selectedVersion = SelectedVersion;
            // The server body is always one two-byte version, so the declared size is fixed at 2
            // and the writer emits 4 bytes including the size field.
            ushort fullExtensionSize = 2;
            extensionSize = fullExtensionSize;
            return stream =>
            {
                stream.Write(fullExtensionSize);
                stream.Write((ushort)selectedVersion);
            };
        }
        #endregion

    }
}
