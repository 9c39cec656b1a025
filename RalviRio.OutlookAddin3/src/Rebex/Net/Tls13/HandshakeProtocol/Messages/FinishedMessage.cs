/*
 * Models the TLS 1.3 Finished handshake message, holding the verify data as a byte view that forms
 * the whole body. Construction rejects empty verify data and a header of another type. Reading the
 * verify data after disposal throws through the base class check.
 */
using System;

using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal class FinishedMessage : HandshakeMessageBase
    {
        [ReadOnlyField]
        private ArrayView<byte> _verifyData;

        public FinishedMessage(HandshakeMessageHeader header, ArrayView<byte> verifyData) : base(header)
        {
            if (header != null && header.MessageType != HandshakeMessageType.Finished)
            {
                throw new ArgumentException("header");
            }

            // An empty view is refused, so GetTlsLength never reports a zero-length Finished body.
            if (verifyData.IsEmpty)
            {
                throw new ArgumentException("verifyData");
            }

            _verifyData = verifyData;
        }

        public FinishedMessage(ArrayView<byte> verifyData) :
            this(default, verifyData)
        {
        }

        public ArrayView<byte> VerifyData
        {
            get {
                ThrowIfDisposed();

                return _verifyData;
            }
        }

        public override string GetMessageName()
        {
            ThrowIfDisposed();

            return "Finished";
        }

        public override string ToString()
        {
            ThrowIfDisposed();

            return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
        }


        protected override int GetTlsLength()
        {
            // The body has no length prefix and is the raw verify data; for example, 32 bytes from
            // a SHA-256 based suite give a content length of 32.
            return VerifyData.Count;
        }

        protected override HandshakeMessageType GetMessageType()
        {
            return HandshakeMessageType.Finished;
        }

        protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(IHandshakeConnectionState connectionState)
        {
            return connectionState.HandleMessage(this);
        }
    }
}
