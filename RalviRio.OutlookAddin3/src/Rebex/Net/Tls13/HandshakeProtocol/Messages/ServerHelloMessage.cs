/*
 * Models a TLS 1.3 ServerHello, which doubles as a HelloRetryRequest when its random equals a
 * fixed constant. The constructor validates the header type and requires a non-empty random, then
 * stores the legacy fields, the cipher suite and the extensions. It also computes three flags
 * once: whether the message is a HelloRetryRequest, whether the random ends with a TLS 1.2 or TLS
 * 1.1 marker, and whether a PreSharedKey extension is present. ShouldDowngradeToOldTlsVersion
 * combines these flags with the SupportedVersions extension. Extension queries go to a helper
 * built from the same extensions.
 */
using System;
using System.Collections.Generic;

using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal class ServerHelloMessage : HandshakeMessageBase, IHandshakeExtensionsOwner
    {
        private readonly bool _hasOldTlsVersionFlagInRandomValue;

        [ReadOnlyField]
        private ArrayView<byte> _legacySessionIdEcho;
        private readonly ProtocolVersion _legacyVersion;
        [ReadOnlyField]
        private ArrayView<byte> _random;

        private readonly ushort _cipherSuite;
        private readonly byte _legacyCompressionMethod;

        [ReadOnlyField]
        private ArrayView<Extension> _extensions;
        /// <summary>
        /// Both flags are computed once in the constructor from Random and the extensions, then
        /// returned by their properties.
        /// </summary>
        private readonly bool _isHelloRetryRequestMessage;
        private readonly bool _hasPresharedKeyExtension;

        private IHandshakeExtensionsOwner _handshakeExtensionsOwner;

        public ServerHelloMessage(HandshakeMessageHeader header, ProtocolVersion legacyVersion, ArrayView<byte> random,
            ArrayView<byte> legacySessionIdEcho, byte legacyCompressionMethod, ushort cipherSuite,
            ArrayView<Extension> extensions) : base(header)
        {
            if (header != null && header.MessageType != HandshakeMessageType.ServerHello)
            {
                throw new ArgumentException("header");
            }

            if (random.IsEmpty)
            {
                throw new ArgumentException("random");
            }

            _legacyVersion = legacyVersion;
            _random = random;
            _legacySessionIdEcho = legacySessionIdEcho;
            _legacyCompressionMethod = legacyCompressionMethod;
            _cipherSuite = cipherSuite;
            _extensions = extensions;

            _handshakeExtensionsOwner = HandshakeExtensionsOwner.Create(extensions);

            // The whole random is compared with the constant; the header type stays ServerHello
            // either way.
            _isHelloRetryRequestMessage = ByteArrayHelper.Compare(Random.AsArray(), HandshakeConstants.HELLO_RETRY_REQUEST_RANDOM_HASH);
            // This runs after _random is set, because both checks read Random; a match for either
            // version sets the flag.
            _hasOldTlsVersionFlagInRandomValue = HasOldTls12VersionFlagInRandomValue() || HasOldTls11VersionFlagInRandomValue();
            _hasPresharedKeyExtension = _handshakeExtensionsOwner.HasExtension(ExtensionType.PreSharedKey);
        }

        /// <summary>
        /// This overload takes cipherSuite before legacyCompressionMethod and forwards them in the
        /// main constructor's order, compression first.
        /// </summary>
        public ServerHelloMessage(ProtocolVersion legacyVersion, ArrayView<byte> random, ArrayView<byte> legacySessionId,
            ushort cipherSuite, byte legacyCompressionMethod, ArrayView<Extension> extensions) :
            this(default, legacyVersion, random, legacySessionId, legacyCompressionMethod, cipherSuite, extensions)
        {
        }

        public ProtocolVersion LegacyVersion
        {
            get {
                ThrowIfDisposed();

                return _legacyVersion;
            }
        }

        public ArrayView<byte> Random
        {
            get {
                ThrowIfDisposed();

                return _random;
            }
        }

        public ArrayView<byte> LegacySessionIdEcho
        {
            get {
                ThrowIfDisposed();

                return _legacySessionIdEcho;
            }
        }

        public ushort CipherSuite
        {
            get {
                ThrowIfDisposed();

                return _cipherSuite;
            }
        }

        public byte LegacyCompressionMethod
        {
            get {
                ThrowIfDisposed();

                return _legacyCompressionMethod;
            }
        }

        public ArrayView<Extension> Extensions
        {
            get {
                ThrowIfDisposed();

                return _extensions;
            }
        }

        public IEnumerable<Extension> GetExtensions(ExtensionType extensionType)
        {
            ThrowIfDisposed();

            return _handshakeExtensionsOwner.GetExtensions(extensionType);
        }

        public int GetExtensionsTlsVectorLength()
        {
            ThrowIfDisposed();

            return _handshakeExtensionsOwner.GetExtensionsTlsVectorLength();
        }

        public bool HasExtension(ExtensionType extensionType)
        {
            ThrowIfDisposed();

            return _handshakeExtensionsOwner.HasExtension(extensionType);
        }

        public virtual bool IsHelloRetryRequestMessage
        {
            get {
                ThrowIfDisposed();

                return _isHelloRetryRequestMessage;
            }
        }

        public bool HasPresharedKeyExtension
        {
            get {
                ThrowIfDisposed();

                return _hasPresharedKeyExtension;
            }
        }

        public virtual bool HasOldTlsVersionFlagInRandomValue()
        {
            ThrowIfDisposed();

            return _hasOldTlsVersionFlagInRandomValue;
        }

        public bool HasOldTls12VersionFlagInRandomValue()
        {
            ThrowIfDisposed();

            return hasOldTlsVersionFlag(HandshakeConstants.SERVER_HELLO_RANDOM_NEGOTIATING_TLS12);
        }

        public bool HasOldTls11VersionFlagInRandomValue()
        {
            ThrowIfDisposed();

            return hasOldTlsVersionFlag(HandshakeConstants.SERVER_HELLO_RANDOM_NEGOTIATING_TLS11);
        }

        public bool ShouldDowngradeToOldTlsVersion()
        {
            ThrowIfDisposed();

            // The result is true only when the message is not a HelloRetryRequest, the random has
            // no version marker, and no SupportedVersions extension is present. A TLS 1.3
            // ServerHello carries SupportedVersions. Both checks used here are virtual, so
            // overrides change this result.
            return (false == IsHelloRetryRequestMessage)
                && (false == HasOldTlsVersionFlagInRandomValue())
                && (false == HasExtension(ExtensionType.SupportedVersions));
        }

        public override string GetMessageName()
        {
            ThrowIfDisposed();

            // Both kinds share one message type, so only the random decides which name appears in
            // logs.
            if (IsHelloRetryRequestMessage)
            {
                return "HelloRetryRequest";
            }
            else
            {
                return "ServerHello";
            }
        }

        public override string ToString()
        {
            ThrowIfDisposed();

            return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
        }


        protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(IHandshakeConnectionState connectionState)
        {
            return connectionState.HandleMessage(this);
        }

        protected override int GetTlsLength()
        {
            // Body layout: 2-byte legacy version, the random, 1-byte session id length plus the
            // id, 2-byte cipher suite, 1-byte compression method, and a 2-byte extension vector
            // length plus the extensions. For example, a 32-byte random, a 32-byte session id and
            // 46 bytes of extensions give 2+32+1+32+2+1+2+46 = 118.
            return 2
                + Random.Count
                + 1
                + LegacySessionIdEcho.Count
                + 2
                + 1
                + 2
                + GetExtensionsTlsVectorLength();
        }

        protected override HandshakeMessageType GetMessageType()
        {
            return HandshakeMessageType.ServerHello;
        }

        private bool hasOldTlsVersionFlag(ArrayView<byte> negotiatingOldVersionPattern)
        {
            int patternLength = negotiatingOldVersionPattern.Count;
            // The pattern is matched against the end of Random; with a 32-byte random and an
            // 8-byte pattern, startIndex is 24 and bytes 24 to 31 are compared.
            int startIndex = Random.Count - patternLength;

            return ByteArrayHelper.CompareConstantTime(Random.AsArray(), startIndex, negotiatingOldVersionPattern.AsArray(), 0, patternLength);
        }
    }
}
