/*
 * Models one TLS 1.3 extension in two forms: raw bytes read from the peer, or a writer delegate
 * that serializes a typed value when needed. Both forms keep a type tag, a parent handshake
 * message type and a wire length fixed at construction, so callers can size and emit extensions
 * without knowing the concrete type. Create maps a type tag to an Extension<T> whose typed value
 * is parsed lazily by that type's ToSpecificExtension; for KeyShare the message type and data size
 * also decide the target. WithSerializedExtensionData turns a writer-built instance back into a
 * raw-byte one.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    /// <summary>
    ///     Represents the unspecific (generic) band (raw) extension. Used for parsing a raw extension.
    /// </summary>
    internal abstract class Extension : IEquatable<Extension>
    {
        /// <summary>
        /// Full wire size of the extension including its 2-byte type tag; GetTlsLength returns it
        /// unchanged.
        /// </summary>
        [ReadOnlyField] private ushort _extensionTlsLength;
        /// <summary>
        /// Raw bytes that follow the type tag, including their own 2-byte length prefix.
        /// Writer-built instances leave this empty, and WithSerializedExtensionData returns a new
        /// instance with it filled.
        /// </summary>
        [ReadOnlyField] private ArrayView<byte> _extensionData;
        [ReadOnlyField] private ExtensionType _extensionType;
        /// <summary>
        /// Message the extension belongs to. Create uses it to tell KeyShare layouts apart, and the
        /// three-argument writer constructor leaves it Invalid.
        /// </summary>
        [ReadOnlyField] private HandshakeMessageType _parentMessageType;

        protected Extension(ExtensionType extensionType, ArrayView<byte> extensionData,
            HandshakeMessageType handshakeType)
        {
            // In the raw form, writing copies the stored bytes back, so re-emitting a parsed
            // extension reproduces it byte for byte.
            WriteDataWithoutTypeFunc = pstream => pstream.WriteArrayView(extensionData);
            _extensionType = extensionType;
            _extensionData = extensionData;
            _parentMessageType = handshakeType;
            // The data already carries its own length prefix, so only the 2-byte type tag is
            // added; for example, 6 data bytes give a length of 8.
            _extensionTlsLength = (ushort) (2 + extensionData.Count);
        }

        /// <param name="handshakeType">Type of the message for which the extension was created.</param>
        /// <exception cref="ArgumentNullException"></exception>
        protected Extension(ExtensionType extensionType, Action<PacketStream> writeDataWithoutTypeFunc,
            HandshakeMessageType handshakeType, ushort extensionTlsLength)
            : this(extensionType, writeDataWithoutTypeFunc, extensionTlsLength)
        {
            // Runs after the chained constructor and replaces the Invalid parent type that
            // constructor sets.
            _parentMessageType = handshakeType;
        }

        /// <exception cref="ArgumentNullException"></exception>
        protected Extension(
            ExtensionType extensionType, Action<PacketStream> writeDataWithoutTypeFunc, ushort extensionTlsLength)
        {
            if (writeDataWithoutTypeFunc == null)
                throw new ArgumentNullException("writeDataWithoutTypeFunc");

            _extensionType = extensionType;
            WriteDataWithoutTypeFunc = writeDataWithoutTypeFunc;
            // Adds 2 bytes for the type tag and 2 for the length field the writer emits before its
            // payload, so a 2-byte payload gives 6.
            _extensionTlsLength = (ushort) (4 + extensionTlsLength);
            _parentMessageType = HandshakeMessageType.Invalid;
        }

        /// <summary>
        ///     Gets typeof the extension.
        /// </summary>
        /// <value>Type of the extension.</value>
        /// <remarks>
        ///     This is a concept that is refereed in ietf-draft RFC 8446 Section 4.2 as:
        ///     "generic thing" and "encoded as a two-byte type tag".
        ///     The generic thing is the 'data' in the extension.
        ///     <para>
        ///         So the extension is in this manner inspected.
        ///         It is encoded in a structure like this:
        ///         struct {
        ///         ExtensionType extension_type;
        ///         opaque extension_data<0..2^16-1>;
        ///         } Extension;
        ///         From the yet: internal enum ExtensionType{...}
        ///     </para>
        /// </remarks>
        public ExtensionType ExtensionType
        {
            get { return _extensionType; }
        }

        public bool IsKnownExtensionType
        {
            get
            {
                // True only for values that are named members of ExtensionType; a numeric tag from
                // the wire with no matching member gives false.
                return Enum.IsDefined(typeof (ExtensionType), ExtensionType);
            }
        }

        /// <remarks>
        ///     Be careful! The value of the property could change
        ///     (if the lazy evaluation is performed).
        /// </remarks>
        public ArrayView<byte> ExtensionData
        {
            get
            {
                // Writer-built instances are serialized on every read, so each call allocates a
                // new array; raw instances return the stored bytes.
                if (_extensionData.IsEmpty)
                {
                    var ps = new PacketStream();
                    WriteDataWithoutTypeFunc(ps);
                    return ps.ToArray();
                }
                return _extensionData;
            }
        }

        public Action<PacketStream> WriteDataWithoutTypeFunc { get; private set; }

        public ushort GetTlsLength()
        {
            return _extensionTlsLength;
        }

        public HandshakeMessageType ParentMessageType
        {
            get { return _parentMessageType; }
        }

        public void ToTlsStream(PacketStream packetStream)
        {
            if (packetStream == null)
                throw new ArgumentNullException("packetStream");

            // The type tag goes first, and the delegate then writes the length-prefixed data that
            // follows it.
            WriteExtensionType(packetStream);
            WriteDataWithoutTypeFunc(packetStream);
        }

        public void WriteExtensionType(PacketStream packetStream)
        {
            // The tag is cast to ushort so it is written as a two-byte value.
            packetStream.Write((ushort) _extensionType);
        }

        public Extension WithSerializedExtensionData()
        {
            // Instances already in raw form are returned unchanged.
            if (!_extensionData.IsEmpty)
                return this;

            var ps = new PacketStream();
            WriteDataWithoutTypeFunc(ps);
            ArrayView<byte> data = ps.ToArray();
            // Rebuilds the extension through Create with the stored parent message type, so a
            // KeyShare extension is routed by that type and by the byte count. The result parses
            // its typed value again from these bytes.
            var @ext = Create(_extensionType, data, _parentMessageType);
            @ext._extensionData = data;
            return @ext;
        }

        public bool Equals(Extension other)
        {
            // Compares the stored raw field, not the ExtensionData property. Writer-built
            // instances are therefore compared only by what _extensionData holds, not by what
            // their delegate would write.
            return ExtensionType == other.ExtensionType &&
                   _extensionData.Equals(other._extensionData);
        }

        public TExtension AsTypedExtension<TExtension>() where TExtension : struct
        {
            // Succeeds only when the runtime type was built with exactly this TExtension. Asking a
            // KeyShare extension for the wrong variant throws InvalidOperationException.
            var inst = this as Extension<TExtension> ;
            if (!(this is Extension<TExtension>))
                throw new InvalidOperationException("Could not return TExtension.");
            // The deserializer may run here on first access, so parse errors from raw data show up
            // at this call.
            return inst.GetTypedExtension();

        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return (obj is Extension) && Equals((Extension) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same two fields as Equals, so equal instances get equal hashes;
                // unchecked lets the multiplication wrap.
                return (_extensionData.GetHashCode()*397) ^ ((ushort) ExtensionType);
            }
        }

        public override string ToString()
        {
            // Reads ExtensionData, which for writer-built instances serializes the extension just
            // to count its bytes.
            return StringUtil.Format("{0}: data=byte[{1}]",
                Tls13EnumHelper.ToString(ExtensionType), ExtensionData.Count);
        }

        public static Extension Create(ExtensionType extensionType, ArrayView<byte> extensionData,
            HandshakeMessageType handshakeMessageType)
        {
            switch (extensionType)
            {
                case ExtensionType.ApplicationLayerProtocolNegotiation:
                    return new Extension<AppLayerProtocolNegotiationExtension>(extensionType, extensionData,
                        handshakeMessageType, AppLayerProtocolNegotiationExtension.ToSpecificExtension);
                case ExtensionType.CertificateAuthorities:
                    return new Extension<CertificateAuthoritiesExtension>(extensionType, extensionData,
                        handshakeMessageType, CertificateAuthoritiesExtension.ToSpecificExtension);
                case ExtensionType.Cookie:
                    return new Extension<CookieExtension>(extensionType, extensionData,
                        handshakeMessageType, CookieExtension.ToSpecificExtension);
                case ExtensionType.EarlyData:
                    return new Extension<EarlyDataIndicationExtension>(extensionType, extensionData,
                        handshakeMessageType, EarlyDataIndicationExtension.ToSpecificExtension);
                // Three KeyShare layouts share one type tag, so the choice depends on the message
                // type and the data size.
                case ExtensionType.KeyShare:
                    if (handshakeMessageType == HandshakeMessageType.ClientHello)
                        return new Extension<KeyShareClientHelloExtension>(extensionType, extensionData,
                            handshakeMessageType, KeyShareClientHelloExtension.ToSpecificExtension);
                    // Outside ClientHello, a body of at most 4 bytes fits only the retry form: 2
                    // length bytes plus a 2-byte group. A server share needs at least 7 bytes: the
                    // 2-byte outer length, the 4-byte entry header and one key byte.
                    if (extensionData.Count <= 4)
                        return new Extension<KeyShareHelloRetryRequestExtension>(extensionType, extensionData,
                            handshakeMessageType, KeyShareHelloRetryRequestExtension.ToSpecificExtension);
                    return new Extension<KeyShareServerHelloExtension>(extensionType, extensionData,
                        handshakeMessageType, KeyShareServerHelloExtension.ToSpecificExtension);

                case ExtensionType.SupportedGroups:
                    return new Extension<NamedGroupExtension>(extensionType, extensionData,
                        handshakeMessageType, NamedGroupExtension.ToSpecificExtension);
                case ExtensionType.PostHandshakeAuth:
                    return new Extension<PostHandshakeAuthExtension>(extensionType, extensionData,
                        handshakeMessageType, PostHandshakeAuthExtension.ToSpecificExtension);
                case ExtensionType.PreSharedKey:
                    return new Extension<PresharedKeyExtension>(extensionType, extensionData,
                        handshakeMessageType, PresharedKeyExtension.ToSpecificExtension);
                case ExtensionType.PskKeyExchangeModes:
                    return new Extension<PskKeyExchangeModesExtension>(extensionType, extensionData,
                        handshakeMessageType, PskKeyExchangeModesExtension.ToSpecificExtension);
                case ExtensionType.SignatureAlgorithms:
                    return new Extension<SignatureSchemeListExtension>(extensionType, extensionData,
                        handshakeMessageType, SignatureSchemeListExtension.ToSpecificExtension);
                case ExtensionType.ServerName:
                    return new Extension<SniExtension>(extensionType, extensionData,
                        handshakeMessageType, SniExtension.ToSpecificExtension);
                case ExtensionType.SupportedVersions:
                    return new Extension<SupportedVersionsExtension>(extensionType, extensionData,
                        handshakeMessageType, SupportedVersionsExtension.ToSpecificExtension);

                // Tags without a dedicated case, including numbers not in ExtensionType, become
                // UnknownExtension and keep their raw bytes for writing back.
                default:
                    return new Extension<UnknownExtension>(extensionType, extensionData,
                        handshakeMessageType, UnknownExtension.ToSpecificExtension);
                
            }
        }
    }

    /// <summary>
    /// Binds an extension to the struct type its payload parses into, either lazily from raw bytes
    /// or from a value supplied when serializing.
    /// </summary>
    internal class Extension<TExtension> : Extension where TExtension : struct
    {
        private readonly Func<Extension, TExtension> _getTypedExtensionFunc;

        /// <param name="handshakeType">Type of the message for which the extension was created.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public Extension(ExtensionType extensionType, ArrayView<byte> extensionData,
            HandshakeMessageType handshakeType, Func<Extension, TExtension> deserializeTypedExtension)
            : base(extensionType, extensionData, handshakeType)
        {
            // The deserializer is not invoked here, so malformed data passes Create and fails on
            // the first GetTypedExtension call.
            if (deserializeTypedExtension == null)
                throw new ArgumentNullException("deserializeTypedExtension");
            // memoize the lazy evaluation of the typed extension
            _getTypedExtensionFunc = deserializeTypedExtension.Memoize();
        }

        /// <param name="handshakeType">Type of the message for which the extension was created.</param>
        public Extension(ExtensionType extensionType, TExtension extension,
            Action<PacketStream> writeDataWithoutTypeFunc, HandshakeMessageType handshakeType, ushort extensionTlsLength)
            : base(extensionType, writeDataWithoutTypeFunc, handshakeType, extensionTlsLength)
        {
            // The typed value is already known, so it is returned as captured, and the delegate
            // handles serialization.
            _getTypedExtensionFunc = _ => extension;
        }

        public Extension(ExtensionType extensionType, TExtension extension,
            Action<PacketStream> writeDataWithoutTypeFunc, ushort extensionTlsLength)
            : base(extensionType, writeDataWithoutTypeFunc, extensionTlsLength)
        {
            _getTypedExtensionFunc = _ => extension;
        }

        public TExtension GetTypedExtension()
        {
            // Passes this instance so the deserializer can read its ExtensionData.
            return _getTypedExtensionFunc(this);
        }
    }
}
