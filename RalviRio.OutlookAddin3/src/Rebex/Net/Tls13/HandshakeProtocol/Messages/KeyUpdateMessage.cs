/*
 * Models the TLS 1.3 KeyUpdate handshake message, whose body is a single byte carrying the
 * request_update value. The value is validated at construction and exposed read-only. Header
 * creation, disposal checks and dispatch to the connection state follow the same pattern as the
 * other handshake messages.
 */
using System;

using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal class KeyUpdateMessage : HandshakeMessageBase
    {
        private readonly KeyUpdateRequest _requestUpdate;
        
        public KeyUpdateMessage(HandshakeMessageHeader header, KeyUpdateRequest requestUpdate) : base(header)
        {
            if (header != null && header.MessageType != HandshakeMessageType.KeyUpdate)
            {
                throw new ArgumentException("header");
            }

            // The value is validated with CheckDefined before it is stored, and only after the
            // header check above has passed.
            Tls13EnumHelper.CheckDefined(requestUpdate);
            _requestUpdate = requestUpdate;
        }

        public KeyUpdateMessage(KeyUpdateRequest requestUpdate) :
            this(default, requestUpdate)
        {
        }

        public KeyUpdateRequest RequestUpdate
        {
            get {
                ThrowIfDisposed();

                return _requestUpdate;
            }
        }

        public override string GetMessageName()
        {
            ThrowIfDisposed();

            return "KeyUpdate";
        }

        public override string ToString()
        {
            ThrowIfDisposed();

            return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
        }


        protected override int GetTlsLength()
        {
            // The body is one byte for the request value, so the header's content length is always
            // 1.
            return 1;
        }

        protected override HandshakeMessageType GetMessageType()
        {
            return HandshakeMessageType.KeyUpdate;
        }

        protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(IHandshakeConnectionState connectionState)
        {
            return connectionState.HandleMessage(this);
        }
    }
}
