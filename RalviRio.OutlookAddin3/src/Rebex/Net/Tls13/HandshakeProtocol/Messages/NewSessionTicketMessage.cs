/*
 * Models a TLS 1.3 NewSessionTicket message: the ticket lifetime, the age-add value, a nonce, the
 * opaque ticket and an extension vector. The constructor requires a non-empty ticket and, when a
 * header is supplied, the matching message type; the nonce and the extension vector may be empty.
 * CreateSnapshot gathers the four ticket fields into a NewSessionTicketSnapshot and leaves the
 * extensions out. Extension queries go to a helper built from the same extensions, and every
 * public member checks for disposal first.
 */
using System;
using System.Collections.Generic;

using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal class NewSessionTicketMessage : HandshakeMessageBase, IHandshakeExtensionsOwner
    {
        /// <summary>
        /// Both 32-bit values are stored as given and are not range-checked here.
        /// </summary>
        private readonly uint _ticketLifeTime;
        private readonly uint _ticketAgeAdd;

        [ReadOnlyField]
        private ArrayView<byte> _ticketNonce;
        [ReadOnlyField]
        private ArrayView<byte> _ticket;
        [ReadOnlyField]
        private ArrayView<Extension> _extensions;

        private IHandshakeExtensionsOwner _handshakeExtensionsOwner;

        public NewSessionTicketMessage(HandshakeMessageHeader header, uint ticketLifeTime, uint ticketAgeAdd,
            ArrayView<byte> ticketNonce, ArrayView<byte> ticket, ArrayView<Extension> extensions) : base(header)
        {
            if (header != null && header.MessageType != HandshakeMessageType.NewSessionTicket)
            {
                throw new ArgumentException("header");
            }

            // Only the ticket is checked; an empty nonce is accepted and adds just its 1-byte
            // length field to the body.
            if (ticket.IsEmpty)
            {
                throw new ArgumentException("ticket");
            }

            _ticketLifeTime = ticketLifeTime;
            _ticketAgeAdd = ticketAgeAdd;
            _ticketNonce = ticketNonce;
            _ticket = ticket;
            _extensions = extensions;

            // The extension members forward to this helper, so lookups and the vector length stay
            // consistent with Extensions.
            _handshakeExtensionsOwner = HandshakeExtensionsOwner.Create(_extensions);
        }

        public NewSessionTicketMessage(uint ticketLifeTime, uint ticketAgeAdd, ArrayView<byte> ticketNonce,
            ArrayView<byte> ticket, ArrayView<Extension> extensions) :
            this(default, ticketLifeTime, ticketAgeAdd, ticketNonce, ticket, extensions)
        {
        }

        public uint TicketLifeTime
        {
            get {
                ThrowIfDisposed();

                return _ticketLifeTime;
            }
        }

        public uint TicketAgeAdd
        {
            get {
                ThrowIfDisposed();

                return _ticketAgeAdd;
            }
        }

        public ArrayView<byte> TicketNonce
        {
            get {
                ThrowIfDisposed();

                return _ticketNonce;
            }
        }

        public ArrayView<byte> Ticket
        {
            get {
                ThrowIfDisposed();

                return _ticket;
            }
        }


        public NewSessionTicketSnapshot CreateSnapshot()
        {
            ThrowIfDisposed();

            // Values are read through the properties, so each read passes the disposal check;
            // extensions are not part of the snapshot.
            return new NewSessionTicketSnapshot(TicketLifeTime, TicketAgeAdd, TicketNonce, Ticket);
        }

        public override string GetMessageName()
        {
            ThrowIfDisposed();

            return "NewSessionTicket";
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

        public override string ToString()
        {
            ThrowIfDisposed();

            return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
        }

        protected override int GetTlsLength()
        {
            // Body layout: 4-byte lifetime, 4-byte age add, 1-byte nonce length plus the nonce,
            // 2-byte ticket length plus the ticket, and a 2-byte extension vector length plus the
            // extensions. For example, an 8-byte nonce, a 100-byte ticket and no extension bytes
            // give 4+4+1+8+2+100+2+0 = 121.
            return 4
                + 4
                + 1
                + TicketNonce.Count
                + 2
                + Ticket.Count
                + 2
                + GetExtensionsTlsVectorLength();
        }

        protected override HandshakeMessageType GetMessageType()
        {
            return HandshakeMessageType.NewSessionTicket;
        }

        protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(IHandshakeConnectionState connectionState)
        {
            return connectionState.HandleMessage(this);
        }
    }
}
