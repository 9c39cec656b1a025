/*
 * Models the TLS 1.3 EncryptedExtensions handshake message, whose body is only a vector of
 * extensions. Extension lookups and the encoded vector length are forwarded to a helper that the
 * constructor builds from the same extensions. The base class supplies the disposal checks, the
 * lazy header and raw-data handling. Processing enters through the base TriggerTransition, which
 * calls DoTriggerTransition here and dispatches to the connection state.
 */
using System;
using System.Collections.Generic;

using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal class EncryptedExtensionsMessage : HandshakeMessageBase, IHandshakeExtensionsOwner
    {
        [ReadOnlyField]
        private ArrayView<Extension> _extensions;
        /// <summary>
        /// Built once from _extensions in the constructor, so every extension query sees the same
        /// data as the Extensions property.
        /// </summary>
        private IHandshakeExtensionsOwner _handshakeExtensionsOwner;

        public EncryptedExtensionsMessage(HandshakeMessageHeader header, ArrayView<Extension> extensions) : base(header)
        {
            // A null header means the message is built locally, and its header is created later
            // from GetMessageType and GetTlsLength. A supplied header must carry this message
            // type.
            if (header != null && header.MessageType != HandshakeMessageType.EncryptedExtensions)
            {
                throw new ArgumentException("header");
            }

            _extensions = extensions;
            _handshakeExtensionsOwner = HandshakeExtensionsOwner.Create(_extensions);
        }

        public EncryptedExtensionsMessage(ArrayView<Extension> extensions) :
            this(default, extensions)
        {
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

        public override string GetMessageName()
        {
            ThrowIfDisposed();

            return "EncryptedExtensions";
        }

        public override string ToString()
        {
            ThrowIfDisposed();

            return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
        }


        protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(IHandshakeConnectionState connectionState)
        {
            // Picks the HandleMessage overload for EncryptedExtensionsMessage, so the current
            // state decides how the message is processed.
            return connectionState.HandleMessage(this);
        }

        protected override int GetTlsLength()
        {
            // Two bytes for the vector's length field plus the encoded extensions; for example, 40
            // bytes of extensions give a body length of 42.
            return 2 + GetExtensionsTlsVectorLength();
        }

        protected override HandshakeMessageType GetMessageType()
        {
            return HandshakeMessageType.EncryptedExtensions;
        }
    }
}
