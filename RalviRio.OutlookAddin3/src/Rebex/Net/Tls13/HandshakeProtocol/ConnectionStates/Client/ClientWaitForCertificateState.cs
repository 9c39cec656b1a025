/*
 * Client handshake state that accepts the server's Certificate message without inspecting it. It
 * stores the message and then asks the factory for the ClientWaitForCertificateVerify state. That
 * later state reads the stored message back to build and check the chain.
 */
using System.Linq;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.KeyExchange;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.QuerySet;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;
using Rebex.Security.Cryptography;
using Rebex.IO;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Security.Certificates;
using Rebex.Net.Tls13.Record.Storage;
using Rebex.Threading;
namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    internal class ClientWaitForCertificateState : HandshakeConnectionStateBase
    {
        /// <summary>
        /// The state id defaults to ClientWaitForCertificate, but a caller may pass another id to
        /// reuse this handler under a different state.
        /// </summary>
        public ClientWaitForCertificateState(
            IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
            HandshakeConnectionStateBase previousState,
            IHandshakeMessageSerializer handshakeSerializer,
            HandshakeState currentStateId = HandshakeState.ClientWaitForCertificate
        )
            : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, currentStateId)
        {
        }


        /// <inheritdoc />
        protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(CertificateMessage message)
        {
            // Storing comes first so the transcript and stored messages include the Certificate
            // before the next state, built from this one, reads them.
            return
                StoreMessage(message)
                .Select(storeMessageResult => new { storeMessageResult, waitForCertificateVerifyState = this.HandshakeConnectionStateFactory.CreateState(this, HandshakeState.ClientWaitForCertificateVerify) })
                .Select(a => new HandshakeTransitionResult(a.waitForCertificateVerifyState));
        }
    }
}
