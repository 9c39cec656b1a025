/*
 * Represents the pre-shared key extension in one of two forms chosen by the constructor: a
 * ClientHello form holding OfferedPsks, or a ServerHello form holding only the index of the
 * selected identity. HasOfferedPsk and HasSelectedIdentity record which form was built.
 * ToTlsGenericExtension switches on that form, and ToSpecificExtension switches on the parent
 * message type when parsing. Writing the body of the client form is delegated to OfferedPsks.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct PresharedKeyExtension : IEquatable<PresharedKeyExtension>
    {
        [ReadOnlyField]
        private bool _isValid;

        [ReadOnlyField]
        private OfferedPsks _offeredPsks;

        [ReadOnlyField]
        private bool _isTruncated;

        [ReadOnlyField]
        private ushort _selectedIdentity;

        /// <summary>
        /// Exactly one of _hasOfferedPsk and _hasSelectedIdentity is true in a constructed
        /// instance; both stay false in default(PresharedKeyExtension), whose IsValid is also
        /// false.
        /// </summary>
        [ReadOnlyField]
        private bool _hasOfferedPsk;

        [ReadOnlyField]
        private bool _hasSelectedIdentity;

        internal PresharedKeyExtension(OfferedPsks offeredPsks, bool isTruncated) : this()
        {
            if (!offeredPsks.IsValid) {
                throw new ArgumentException("offeredPsks");
            }

            _offeredPsks = offeredPsks;
            _isTruncated = isTruncated;
            _isValid = true;
            _hasOfferedPsk = true;
            _hasSelectedIdentity = false;
        }

        internal PresharedKeyExtension(OfferedPsks offeredPsks) : this(offeredPsks, false)
        {
        }

        /// <summary>
        /// This is the ServerHello form; any ushort index is accepted here without checking it
        /// against an offered list.
        /// </summary>
        public PresharedKeyExtension(ushort selectedIdentity) : this()
        {
            _selectedIdentity = selectedIdentity;
            _isValid = true;
            _hasSelectedIdentity = true;
            _hasOfferedPsk = false;
        }

        public OfferedPsks OfferedPsks
        {
            get { return _offeredPsks; }
        }

        public ushort SelectedIdentity
        {
            get { return _selectedIdentity; }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public bool HasOfferedPsk
        {
            get { return _hasOfferedPsk; }
        }

        public bool HasSelectedIdentity
        {
            get { return _hasSelectedIdentity; }
        }

        public bool IsTruncated
        {
            get { return _isTruncated; }
        }

        public int GetTlsLength()
        {
            // The client form adds the OfferedPsks length and the server form the 2-byte selected
            // identity; with a 53-byte OfferedPsks the result is 57, and the server form gives 6.
            return 4 + (HasOfferedPsk ? OfferedPsks.GetTlsLength() : 2);
        }

        public int GetBindersLength()
        {
            if (!HasOfferedPsk) {
                return 0;
            }

            return OfferedPsks.GetBindersVectorLength();
        }

        public bool Equals(PresharedKeyExtension other)
        {
            // Only SelectedIdentity and OfferedPsks are compared, so IsTruncated and the form
            // flags affect neither equality nor the hash.
            return SelectedIdentity == other.SelectedIdentity && OfferedPsks.Equals(other.OfferedPsks);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is PresharedKeyExtension && Equals((PresharedKeyExtension) obj);
        }

        public override int GetHashCode()
        {
            return (OfferedPsks.GetHashCode()*397) ^ SelectedIdentity.GetHashCode();
        }

        public static implicit operator Extension(PresharedKeyExtension presharedKeyExtension)
        {
            return presharedKeyExtension.ToTlsGenericExtension();
        }

        public static explicit operator PresharedKeyExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid) {
                Tls13Tools.ThrowObjectIsNotValid<PresharedKeyExtension>();
            }

            // The form flag, not the message the extension ends up in, picks the writer.
            if (!HasOfferedPsk) {
                return createServerHelloGenericExtension();
            }

            return createClientHelloGenericExtension();
        }

        public static PresharedKeyExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.PreSharedKey) {
                throw new InvalidCastException();
            }

            IBigEndianDataReader bigEndianDataReader = new PacketStream(extension.ExtensionData);

            // The leading 2-byte size must be at least 2, the smallest body of either form (a bare
            // selected identity).
            if (bigEndianDataReader.ReadUInt16() < 2) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            // Any parent other than ClientHello is parsed as the server form.
            if (extension.ParentMessageType != HandshakeMessageType.ClientHello) {
                return parseServerHelloPresharedKey(bigEndianDataReader);
            }

            return parseClientHelloPresharedKey(bigEndianDataReader);
        }

        private Extension createServerHelloGenericExtension()
        {
            // Fields are copied into locals because an anonymous method in a struct cannot capture
            // this; the lambda runs later with the copied values.
            var tmpIdentity = _selectedIdentity;
            ushort extensionSize = 2;

            return new Extension<PresharedKeyExtension>(ExtensionType.PreSharedKey, this, (packetStream => {
                packetStream.Write(extensionSize);
                packetStream.Write(tmpIdentity);
            }), HandshakeMessageType.ServerHello, extensionSize);
        }

        private Extension createClientHelloGenericExtension()
        {
            var tmpPsks = _offeredPsks;
            // The size is computed once here and used both as the written prefix and as the length
            // passed to the Extension.
            var extensionSize = (ushort) tmpPsks.GetTlsLength();

            return new Extension<PresharedKeyExtension>(ExtensionType.PreSharedKey, this, packetStream => {
                packetStream.Write(extensionSize);
                tmpPsks.ToTlsStream(packetStream);
            }, HandshakeMessageType.ClientHello, extensionSize);
        }

        private static PresharedKeyExtension parseServerHelloPresharedKey(IBigEndianDataReader bigEndianDataReader)
        {
            var selectedIdentity = bigEndianDataReader.ReadUInt16();

            // Trailing bytes after the 2-byte index make the body invalid.
            if (!bigEndianDataReader.IsPositionAtEnd()) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            return new PresharedKeyExtension(selectedIdentity);
        }

        private static PresharedKeyExtension parseClientHelloPresharedKey(IBigEndianDataReader bigEndianDataReader)
        {
            var offeredPsks = OfferedPsks.FromTlsStream(bigEndianDataReader);

            if (!bigEndianDataReader.IsPositionAtEnd()) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            return new PresharedKeyExtension(offeredPsks);
        }
    }

}
