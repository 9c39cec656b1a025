/*
 * Models the TLS 1.3 EndOfEarlyData handshake message, which has an empty body. Only its type, a
 * zero content length and its dispatch to the connection state are defined. ToString comes from
 * the base class and returns the message name.
 */
using System;

using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal class EndOfEarlyDataMessage : HandshakeMessageBase
    {
        public EndOfEarlyDataMessage(HandshakeMessageHeader header) : base(header)
        {
            if (header != null && header.MessageType != HandshakeMessageType.EndOfEarlyData)
            {
                throw new ArgumentException("header");
            }
        }

        public EndOfEarlyDataMessage() :
            this(default)
        {
        }

        public override string GetMessageName()
        {
            ThrowIfDisposed();

            return "EndOfEarlyData";
        }

        protected override int GetTlsLength()
        {
            // With an empty body, the lazily built header carries a content length of 0.
            return 0;
        }

        protected override HandshakeMessageType GetMessageType()
        {
            return HandshakeMessageType.EndOfEarlyData;
        }

        protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(IHandshakeConnectionState connectionState)
        {
            return connectionState.HandleMessage(this);
        }
    }
}
