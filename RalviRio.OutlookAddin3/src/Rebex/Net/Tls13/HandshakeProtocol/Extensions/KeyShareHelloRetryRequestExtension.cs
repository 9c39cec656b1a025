/*
 * Represents the key_share extension of a HelloRetryRequest, whose body is only the group the
 * server asks the client to use. Its data is a 2-byte length of value 2 followed by the 2-byte
 * group. That is why Extension.Create routes KeyShare data of at most 4 bytes outside ClientHello
 * to this type. Conversion to and from Extension goes through ToTlsGenericExtension and
 * ToSpecificExtension.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct KeyShareHelloRetryRequestExtension : IEquatable<KeyShareHelloRetryRequestExtension>
    {
        [ReadOnlyField] private bool _isValid;
        [ReadOnlyField] private NamedGroup _selectedGroup;

        public KeyShareHelloRetryRequestExtension(NamedGroup selectedGroup)
            : this()
        {
            // The parser also goes through this constructor, so a parsed group passes the same
            // Tls13EnumHelper.CheckDefined call as a built one.
            Tls13EnumHelper.CheckDefined(selectedGroup);
            _selectedGroup = selectedGroup;
            _isValid = true;
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public NamedGroup SelectedGroup
        {
            get { return _selectedGroup; }
        }

        /// <summary>
        /// This implicit conversion can throw on non-KeyShare or malformed data.
        /// </summary>
        public static implicit operator KeyShareHelloRetryRequestExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static KeyShareHelloRetryRequestExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.KeyShare)
                throw new InvalidCastException();

            // extension data of the generic extension 
            // must be consumed by this whole instance
            var ps = new PacketStream(extension.ExtensionData);
            // The length field must be exactly 2, because the body is a single group value.
            if (ps.ReadUInt16() != 2) // hello extension is always 2, as specified ;)
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            var selectedGroup = (NamedGroup) ps.ReadUInt16();
            // Any byte after the group rejects the data, so accepted data is exactly 4 bytes.
            if (!ps.IsPositionAtEnd())
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            return new KeyShareHelloRetryRequestExtension(selectedGroup);
        }

        public static implicit operator Extension(KeyShareHelloRetryRequestExtension keyShareHelloRetryRequestExtension)
        {
            return keyShareHelloRetryRequestExtension.ToTlsGenericExtension();
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid)
                Tls13Tools.ThrowObjectIsNotValid<KeyShareHelloRetryRequestExtension>();

            var selectedGroup = SelectedGroup;
            // The payload is the 2-byte group; Extension adds the type and length fields, for a
            // wire size of 6.
            ushort extensionSize = 2;
            // Built without a message type, so the result's ParentMessageType is Invalid. With its
            // 4 data bytes, WithSerializedExtensionData still routes it back to this type through
            // Create.
            var extension =
                new Extension<KeyShareHelloRetryRequestExtension>(ExtensionType.KeyShare, this, pstream =>
                {
                    pstream.Write(extensionSize);
                    pstream.Write((ushort) selectedGroup);
                }, extensionSize);
            return extension;
        }

        public bool Equals(KeyShareHelloRetryRequestExtension other)
        {
            // Only the group is compared, and GetHashCode below matches that.
            return SelectedGroup == other.SelectedGroup;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return (obj is KeyShareHelloRetryRequestExtension) && Equals((KeyShareHelloRetryRequestExtension) obj);
        }

        public override int GetHashCode()
        {
            return (ushort) SelectedGroup;
        }
    }
}
