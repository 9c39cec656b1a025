/*
 * Processes a ServerHello received while the client waits for one; a hello retry request is handed
 * off to its own handler. Otherwise a query over Tls13Result values validates the version, the
 * absence of ALPN, the cipher suite, the key share, the PSK mode and the hash fit. It then stores
 * the hash service, derives the early and handshake secrets, and records the message. Each step
 * takes values bound by the steps before it.
 */
using System;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
	// Corresponding to the "WAIT_SH" state in the TLS 1.3 spec
	internal partial class ClientWaitForServerHelloState : HandshakeConnectionStateBase
	{
		/// <summary>
		/// Yields a transition to the ClientWaitForEncryptedExtensions state, carrying the cipher
		/// built from the negotiated version, group and suite.
		/// </summary>
		protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(ServerHelloMessage message)
		{
			// A hello retry request arrives as a ServerHello, so this flag is checked before any
			// ServerHello validation runs.
			if (message.IsHelloRetryRequestMessage)
			{
				return HandleHelloRetryRequest(message);
			}

			// The last ClientHello drives the checks. The ServerHello is stored before handshake
			// secrets are generated, since TLS 1.3 derives those from the transcript through
			// ServerHello. Without a server key share, the group falls back to NamedGroup.Invalid.
			return
				from serverHelloVersion in checkServerHelloVersion(message)
				from checkAlpnResult in checkAlpnExtensionNotPresent(message)
				from lastClientHello in GetHandshakeMessages<ClientHelloMessage>().Last().ToTls13Result()
				from firstClientHello in GetHandshakeMessages<ClientHelloMessage>().First().ToTls13Result()
				from selectedCipherSuite in analyzeServerMessage(message, lastClientHello)
				from serverKeyShareData in parseServerKeyShare(message, lastClientHello)
				from serverRespectsClientPskExchangeModeResult in checkServerRespectsClientPskExchangeMode(serverKeyShareData, lastClientHello)
				from checkPskHashCompatibilityResult in checkPskHashCompatibility(serverKeyShareData.PskFullTicket, selectedCipherSuite)
				let clientSupportedGroupsExtension =
					lastClientHello.GetExtensions(ExtensionType.SupportedGroups).Single()
						.AsTypedExtension<NamedGroupExtension>()
				from checkServerRespectsClientSupportedGroups in checkServerKeyShare(serverKeyShareData.KeyShareServerHello, clientSupportedGroupsExtension)
				from trySavePskTicketResult in trySavePskTicket(serverKeyShareData.PskFullTicket)
				from hashService in createHashService(selectedCipherSuite)
				from storeHashServiceResult in StoreHashService(hashService)
				from generateEarlySecretsResult in ensureEarlySecret(serverKeyShareData)
				from storeServerHelloResult in StoreMessage(message)
				from generateHandshakeSecretsResult in generateHandshakeSecrets(
					generateEarlySecretsResult,
					serverKeyShareData.KeyShareServerHello,
					selectedCipherSuite)
				let namedGroup = serverKeyShareData.KeyShareServerHello.Match(
					keyShareServerHello => keyShareServerHello.ServerShare.Group,
					() => NamedGroup.Invalid)
				let logResult = logNegotiatingMessage(
					serverKeyShareData,
					serverHelloVersion,
					namedGroup,
					selectedCipherSuite)
				let cipher = Tls13EnumHelper.GetTlsCipher(
					serverHelloVersion,
					namedGroup,
					selectedCipherSuite)
				select new HandshakeTransitionResult(
					HandshakeConnectionStateFactory.CreateState(this, HandshakeState.ClientWaitForEncryptedExtensions), cipher);
		}
	}
}
