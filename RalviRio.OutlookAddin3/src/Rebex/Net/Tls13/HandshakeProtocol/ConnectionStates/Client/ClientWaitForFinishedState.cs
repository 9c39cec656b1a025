/*
 * Handles the server Finished message on the client side of a TLS 1.3 handshake and builds the
 * client's reply. The server's verify data is checked against the handshake-limited secrets and
 * the transcript hash. The message then joins the transcript, the secrets are upgraded and
 * replaced by application secrets, and EndOfEarlyData, any certificate response and the client
 * Finished go into one shared list. Secrets move through the inherited store (RemoveTlsSecrets,
 * TryGetTlsSecrets, LastTlsSecrets), so the helpers must run in the order the query chain calls
 * them. The result moves the connection to the ClientConnected state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.PlatformCommon;
using Rebex.Net.Tls13.ConnectionProtocol;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.MessageIntegrity;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Common;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
	/// <summary>
	/// State entered while the client waits for the server Finished; it passes
	/// HandshakeState.ClientWaitForFinished to the base class.
	/// </summary>
	internal class ClientWaitForFinishedState : HandshakeConnectionStateBase
	{
		private readonly IClientVerifyFinishedDataService _clientVerifyFinishedDataService;
		private readonly ICertificateService _certificateService;
		private readonly IKeyScheduleService _keyScheduleService;

		public ClientWaitForFinishedState(
			IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
			HandshakeConnectionStateBase previousState,
			IHandshakeMessageSerializer handshakeSerializer,
			IKeyScheduleService keyScheduleService,
			IClientVerifyFinishedDataService clientVerifyFinishedDataService,
			ICertificateService certificateService)
			: base(handshakeConnectionStateFactory, handshakeSerializer, previousState, HandshakeState.ClientWaitForFinished)
		{
			// Only these two services are null-checked here; keyScheduleService is stored as
			// given.
			if (clientVerifyFinishedDataService == null)
			{
				throw new ArgumentNullException("clientVerifyFinishedDataService");
			}

			if (certificateService == null)
			{
				throw new ArgumentNullException("certificateService");
			}

			_keyScheduleService = keyScheduleService;
			_clientVerifyFinishedDataService = clientVerifyFinishedDataService;
			_certificateService = certificateService;
		}

		/// <summary>
		/// Step order matters. The server Finished is verified before StoreMessage adds it to the
		/// transcript, because its verify data covers the hash up to but not including itself.
		/// Application secrets are derived after it is stored but before the client's own messages,
		/// and the resumption master secret comes last. The nested a.a… members reach back to
		/// earlier anonymous objects. Each one leads to the single messages list made in the first
		/// step, which later steps receive and which is returned as an array in the transition
		/// result.
		/// </summary>
		protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(FinishedMessage message)
		{
			return
					checkServerFinished(message)
					.Select(checkServerFinishedResult =>
								new
								{
									checkServerFinishedResult,
									messages = new List<HandshakeMessageKeyScheduleResultPair>()
								})
					.SelectMany(a => StoreMessage(message), (a, storeMessageResult) => new { a, storeMessageResult })
					.SelectMany(a => getEarlyDataIndicationExtension(), (a, serverEarlyDataExtension) => new { a, serverEarlyDataExtension })
					.SelectMany(a => upgradeHandshakeSecrets(), (a, upgradeHandshakeSecretsResult) => new { a, upgradeHandshakeSecretsResult })
					.Select(a => new { a, certificateRequest = GetHandshakeMessage<CertificateRequestMessage>() })
					.Select(a => new { a, certificateService = SelectCertificateService(_certificateService) })
					.Select(a => new { a, handshakeSecrets = RemoveTlsSecrets(KeyScheduleType.Handshake).UnsafeGetValue() })
					.SelectMany(a => generateApplicationKeys(), (a, generateApplicationKeysResult) => new { a, generateApplicationKeysResult })
					.SelectMany(a => createEarlyData(a.a.a.a.a.a.a.a.messages, a.a.a.a.a.a.serverEarlyDataExtension), (a, endOfEarlyDataResult) => new { a, endOfEarlyDataResult })
					.Select(a => new { a, hashService = HashService.UnsafeGetValue() })
					.SelectMany(a => AuthMessagesCommonLogic.CreateCertificateResponse(
						a.a.a.a.a.a.certificateRequest,
						a.a.a.a.handshakeSecrets,
						a.a.a.a.a.a.a.a.a.a.messages,
						a.a.a.a.a.certificateService,
						a.hashService,
						this),
						(a, createCertificateResponseResult) => new { a, createCertificateResponseResult })
					.SelectMany(a => AuthMessagesCommonLogic.CreateFinished(
						a.a.a.a.a.a.a.a.a.a.a.messages,
						_clientVerifyFinishedDataService,
						a.a.a.a.a.handshakeSecrets,
						true,
						a.a.hashService,
						this),
						(a, createFinishedResult) => new { a, createFinishedResult })
					.SelectMany(a => generateAppKeysWithResumptionSecret(), (a, appAppKeysWithResumptionSecretResult) => new { a, appAppKeysWithResumptionSecretResult })
					.Select(a =>
						new
						{
							a,
							connectedState = HandshakeConnectionStateFactory.CreateState(this, HandshakeState.ClientConnected)
						})
					.SelectMany(a => getServerCertificateInPskMode(), (a, serverCertificate) =>
						new HandshakeTransitionResult(a.connectedState,
						a.a.a.a.a.a.a.a.a.a.a.a.a.a.messages.ToArray(),
						serverCertificate));
		}

		private Tls13Result<Unit> generateAppKeysWithResumptionSecret()
		{
			// Replaces LastTlsSecrets with the resumption master secret, pairing the current
			// secrets with the hash service. It runs after CreateFinished in the chain, so the
			// hash it reads reflects that step.
			LastTlsSecrets = LastTlsSecrets.SelectMany(
				lastSecrets => HashService,
				(lastSecrets, hashService) => _keyScheduleService.GenerateResumptionMasterSecret(lastSecrets, hashService));
			return Unit.Default;
		}

		private Tls13Result<Optional<CertificateChain>> getServerCertificateInPskMode()
		{
			// The server certificate is not read from this handshake; it comes from the
			// certificate pair saved in the selected PSK ticket's session ticket, and the result
			// is optional.
			return this.SelectedPskTicket
					.Select(pskTicket => new { pskTicket, pskSessionTicket = pskTicket.SessionTicket })
					.SelectMany(a => a.pskSessionTicket.CertificatePair.ServerCertificate,
						(a, serverCertificate) => serverCertificate);
		}

		private Tls13Result<Unit> upgradeHandshakeSecrets()
		{
			// The limited handshake secrets are taken out of the store and replaced by their full
			// form. This runs before EndOfEarlyData is queued.
			KeyScheduleResultBase tlsSecrets =
				RemoveTlsSecrets(KeyScheduleType.HandshakeLimited).UnsafeGetValue();
			KeyScheduleResultBase fullHandshakeSecrets = _keyScheduleService.UpgradeToFullHandshakeSecrets(tlsSecrets);

			// The full handshake secrets become LastTlsSecrets, which generateApplicationKeys
			// reads later in the chain.
			LastTlsSecrets = fullHandshakeSecrets;
			return Unit.Default;
		}

		private Tls13Result<Unit> checkServerFinished(FinishedMessage message)
		{
			ArrayView<byte> verifyData = message.VerifyData;
			IHashService hashServiceOptional = HashService.UnsafeGetValue();
			MessagesHash hash = hashServiceOptional.CurrentHash;
			// Reads the handshake-limited secrets without removing them, because
			// upgradeHandshakeSecrets removes them afterwards. Their server secret keys the check
			// of the verify data against the current hash.
			KeyScheduleResultBase keyScheduleResult = TryGetTlsSecrets(KeyScheduleType.HandshakeLimited).UnsafeGetValue();

			bool checkPassed = _clientVerifyFinishedDataService.VerifyServerData(keyScheduleResult.Secrets.ServerSecret, hash, verifyData, hashServiceOptional.HashingAlgorithmId);

			// A mismatch returns a decrypt_error alert result rather than continuing the
			// handshake.
			if (!checkPassed)
			{
				return Tls13Error.CreateDecryptErrorAlert(
					"ClientWaitForFinishedState/checkServerFinished - Bad server FinishedMessage.VerifyData.");
			}

			return Unit.Default;
		}

		private Tls13Result<Unit> generateApplicationKeys()
		{
			// Application secrets come from the last secrets and the hash at this step, after the
			// server Finished is stored but before any EndOfEarlyData and the client's own
			// messages.
			LastTlsSecrets = LastTlsSecrets.SelectMany(
				lastSecrets => HashService,
				(lastSecrets, hashService) => _keyScheduleService.GenerateApplicationSecrets(lastSecrets, hashService));
			return Unit.Default;
		}

		private Tls13Result<List<HandshakeMessageKeyScheduleResultPair>> createEarlyData(List<HandshakeMessageKeyScheduleResultPair> messages,
			EarlyDataIndicationExtension serverEarlyDataExtension)
		{
			// The early-data secrets are removed from the store on both paths. If the server did
			// not accept early data, they are disposed. Otherwise they are paired with
			// EndOfEarlyData.
			KeyScheduleResultBase earlyDataKeySchedule = RemoveTlsSecrets(KeyScheduleType.EarlyData).UnsafeGetValue();

			if (!serverEarlyDataExtension.IsValid)
			{
				earlyDataKeySchedule.EnableDispose().Dispose();
				return messages;
			}

			var endOfEarlyData = new EndOfEarlyDataMessage();
			var pair = new HandshakeMessageKeyScheduleResultPair(endOfEarlyData, earlyDataKeySchedule, true);
			messages.Add(pair);

			// EndOfEarlyData is serialized and stored in the transcript after the server Finished
			// and before the client's certificate response and Finished. The same list is
			// returned.
			return SerializeMessage(endOfEarlyData)
					.SelectMany(serializedEoE => StoreMessage(serializedEoE), (serializedEoE, storeEoE) => messages);
		}

		private Tls13Result<EarlyDataIndicationExtension> getEarlyDataIndicationExtension()
		{
			// SingleOrDefault gives null when EncryptedExtensions has no early_data extension, and
			// throws if it has more than one.
			Extension earlyDataExtension =
				GetHandshakeMessage<EncryptedExtensionsMessage>()
				.UnsafeGetValue()
				.GetExtensions(ExtensionType.EarlyData)
				.SingleOrDefault();

			// With no extension, the default value is returned; otherwise the raw extension is
			// read as its typed form.
			return earlyDataExtension == null
				? default(EarlyDataIndicationExtension)
				: earlyDataExtension.AsTypedExtension<EarlyDataIndicationExtension>();
		}
	}
}
