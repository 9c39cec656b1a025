/*
 * Handles the client point where the server may send a CertificateRequest before its Certificate.
 * A request is checked for an empty context, its signature algorithms extension and its
 * certificate authorities, then stored, and the state moves to ClientWaitForCertificate. Other
 * messages fall to the inherited ClientWaitForCertificateState handling.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
	internal class ClientWaitForCertificateRequestOrCertificateState : ClientWaitForCertificateState
	{
		public ClientWaitForCertificateRequestOrCertificateState(IHandshakeConnectionStateFactory handshakeConnectionStateFactory, IHandshakeMessageSerializer handshakeSerializer, HandshakeConnectionStateBase previousState) : base(handshakeConnectionStateFactory, previousState, handshakeSerializer, HandshakeState.ClientWaitForCertificateRequestOrCertificate)
		{
		}

		protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(CertificateRequestMessage message)
		{
			// The three checks come before StoreMessage in the chain, and the resulting transition
			// carries only the next state, with no outgoing bytes.
			return AuthMessagesCommonLogic.CheckIsEmptyCertificateRequestContext(message).SelectMany((Unit checkRequestContextResult) => AuthMessagesCommonLogic.CheckSignatureAlgorithmsExtension(message), (Unit checkRequestContextResult, Unit checkSignatureAlgorithmsResult) => new
				{
					checkRequestContextResult,
					checkSignatureAlgorithmsResult
				}).SelectMany((a) => AuthMessagesCommonLogic.CheckCertificateAuthorities(message), (a, checkCertificateAuthoritiesResult) => new
				{
					a,
					checkCertificateAuthoritiesResult
				}).SelectMany((a) => StoreMessage(message), (a, storeMessageResult) => new
				{
					a,
					storeMessageResult
				}).Select((a) => new
				{
					a,
					waitForCertificateState = HandshakeConnectionStateFactory.CreateState(this, HandshakeState.ClientWaitForCertificate)
				}).Select((a) => new HandshakeTransitionResult(a.waitForCertificateState));
		}
	}
}
