/*
 * Opens a TLS 1.3 client handshake. On the start pseudo-message it stores that message, builds and
 * serializes a ClientHello, stores the hello, and returns a transition to the wait-for-ServerHello
 * state that carries the serialized bytes. Building the hello draws random values, generates key
 * pairs that are recorded on the start message, and assembles extensions from the handshake
 * settings. When valid PSK tickets are offered and the hello is truncated, it rebuilds the hello
 * with full pre-shared key data and adds the resulting tickets to the shared PskTickets list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.Compatibility.Handshake;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
	internal class ClientStartState : HandshakeConnectionStateBase
	{
		/// <summary>
		/// Starts in the client role with no hash service; all four services are required, and a
		/// null one throws ArgumentNullException before any field is set.
		/// </summary>
		public ClientStartState(IHandshakeConnectionStateFactory handshakeConnectionStateFactory, IHandshakeMessageSerializer handshakeSerializer, int tlsConnectionId, IRandomBytesGenerator randomBytesGenerator, IPrivatePublicKeyPairGenerator keyPairGenerator, IPskSessionTicketService pskTicketService, IPskBinderEntryService pskBinderService) : base(handshakeConnectionStateFactory, handshakeSerializer, EndPointRole.Client, HandshakeState.ClientStart, tlsConnectionId, Optional<IHashService>.None)
		{
			if (randomBytesGenerator == null)
			{
				throw new ArgumentNullException("randomBytesGenerator");
			}
			if (keyPairGenerator == null)
			{
				throw new ArgumentNullException("keyPairGenerator");
			}
			if (pskTicketService == null)
			{
				throw new ArgumentNullException("pskTicketService");
			}
			if (pskBinderService == null)
			{
				throw new ArgumentNullException("pskBinderService");
			}
			_randomBytesGenerator = randomBytesGenerator;
			_keyPairGenerator = keyPairGenerator;
			_pskTicketService = pskTicketService;
			_pskBinderService = pskBinderService;
		}

		public void AssociateWithTlsConnection(int tlsConnectionId)
		{
			TlsConnectionId = tlsConnectionId;
		}

		protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(ClientHandshakeStartPseudoMessage message)
		{
			// Storing the start pseudo-message comes before building the hello, and the
			// ClientHello is stored after it is serialized; the transition pairs the new
			// ClientWaitForServerHello state with those serialized bytes.
			return StoreMessage(message).SelectMany((Unit storeMessageResult) => createClientHello(message), (Unit storeMessageResult, ClientHelloMessage clientHello) => new
				{
					storeMessageResult,
					clientHello
				}).SelectMany((a) => SerializeMessage(a.clientHello), (a, serializedClientHello) => new
				{
					a,
					serializedClientHello
				}).SelectMany((a) => StoreMessage(a.a.clientHello), (a, storeCH) => new
				{
					a,
					storeCH
				}).Select((a) => new
				{
					a,
					waitingServerHelloState = HandshakeConnectionStateFactory.CreateState(this, HandshakeState.ClientWaitForServerHello)
				}).Select((a) => new HandshakeTransitionResult(a.waitingServerHelloState, a.a.a.serializedClientHello));
		}

		private Tls13Result<ClientHelloMessage> createClientHello(ClientHandshakeStartPseudoMessage message)
		{
			HandshakeSettings handshakeSettings = message.HandshakeSettings;
			// The hello random and the legacy session id are separate 32-byte values from the same
			// generator.
			ArrayView<byte> randomBytes = _randomBytesGenerator.GenerateRandomBytes(32);
			ArrayView<byte> legacySessionId = _randomBytesGenerator.GenerateRandomBytes(32);
			// Stays empty when GenerateKeyShares is off, so the key share extension is still sent
			// but lists no entries.
			ArrayView<KeyShareEntry> empty = ArrayView<KeyShareEntry>.Empty;
			if (handshakeSettings.GenerateKeyShares)
			{
				// Finite-field groups are dropped before key generation; ToArray evaluates the
				// query here, so each pair recorded on the start message is the one whose public
				// key goes into its entry.
				empty = (from keyPair in (from namedGroup in ((IEnumerable<NamedGroup>)handshakeSettings.NamedGroups).RemoveFfDhNamedGroups() select new PrivatePublicKeyForNamedGroup(_keyPairGenerator.GeneratePair(namedGroup), namedGroup)).Do(delegate(PrivatePublicKeyForNamedGroup keyPair)
					{
						message.AddKeysForNamedGroup(keyPair);
					})
					select new KeyShareEntry(keyPair.NamedGroup, keyPair.PrivatePublicKeyPair.PublicKey)).ToArray();
			}
			List<Extension> list = new List<Extension>
			{
				new PskKeyExchangeModesExtension(handshakeSettings.PskKeyExchangeModes),
				new SupportedVersionsExtension(getSupportedVersions(handshakeSettings), HandshakeMessageType.ClientHello),
				new NamedGroupExtension(handshakeSettings.NamedGroups),
				new SignatureSchemeListExtension(handshakeSettings.SignatureAlgorithms),
				new KeyShareClientHelloExtension(empty)
			};
			if (!handshakeSettings.DisableServerNameIndication && handshakeSettings.ServerName.IsValid)
			{
				list.Add(new SniExtension(handshakeSettings.ServerName));
			}
			if (handshakeSettings.UseEarlyData)
			{
				list.Add(new EarlyDataIndicationExtension(null));
			}
			if (handshakeSettings.AllowPostHandshakeAuthentication)
			{
				list.Add(default(PostHandshakeAuthExtension));
			}
			// When legacy TLS parameters are present, they are given the same list so they can add
			// extensions derived from them; when absent, nothing is done.
			handshakeSettings.LegacyTlsParameters.Match(delegate(TlsParameters parameters)
			{
				parameters.GenerateTls13ExtensionsFromTlsParameters(list);
			}, delegate
			{
			});
			// Invalid tickets are filtered out; if none are left, no pre-shared key extension is
			// added and optional stays None.
			IEnumerable<PskSessionTicket> pskTickets = from ticket in handshakeSettings.PskSessionTickets
				where ticket.IsValid
				select ticket;
			Optional<PresharedKeyExtension> optional = Optional<PresharedKeyExtension>.None;
			if (Enumerable.Any(pskTickets))
			{
				PresharedKeyExtension extension = PskSessionTicketCommonLogic.CreateTruncatedPskExtension(Enumerable.ToArray(pskTickets));
				// Added after every other extension in the list, in line with the TLS 1.3 rule
				// that pre_shared_key comes last.
				list.Add(extension);
				optional = extension;
			}
			// The legacy version says TLS 1.2 and the compression list is one zero byte; the real
			// version list travels in the supported versions extension.
			ClientHelloMessage tls13ClientHello = new ClientHelloMessage(ProtocolVersion.Tls12, randomBytes, legacySessionId, message.AllowedCipherSuitesIds, new byte[1], list.ToArray(), optional);
			ClientHelloMessage clientHello = handshakeSettings.LegacyTlsParameters.Match((TlsParameters parameters) => tls13ClientHello.ApplyLegacyParameters(parameters), () => tls13ClientHello);
			// An untruncated hello is final; a truncated one still needs its full PSK data.
			if (!clientHello.IsTruncated)
			{
				return clientHello;
			}
			return createClientHelloWithFullPsks(clientHello, optional, pskTickets);
		}

		private Tls13Result<ClientHelloMessage> createClientHelloWithFullPsks(ClientHelloMessage clientHello, Optional<PresharedKeyExtension> truncatedPresharedKeyExtension, IEnumerable<PskSessionTicket> validPskSessionTickets)
		{
			// The serialized truncated hello is kept on the message so the full PSK extension can
			// be derived from it, together with the identities of the truncated extension.
			ArrayView<byte> arrayView = MessageSerializer.Serialize(clientHello);
			clientHello.TruncatedRawData = arrayView;
			ArrayView<PskIdentity> identities = truncatedPresharedKeyExtension.UnsafeGetValue().OfferedPsks.Identities;
			return PskSessionTicketCommonLogic.CreateClientHelloWithFullPskExtension(clientHello, validPskSessionTickets, identities, _pskTicketService, _pskBinderService).Select(delegate(ClientHelloMessagePskTicketsPair pair)
			{
				// Tickets paired with early secrets are appended to the shared PskTickets list,
				// and the rebuilt hello replaces the truncated one.
				PskTickets.AddRange(pair.TicketsWithEarlySecrets);
				return pair.NewClientHelloMessage;
			});
		}

		private static ArrayView<ProtocolVersion> getSupportedVersions(HandshakeSettings settings)
		{
			ArrayView<ProtocolVersion> protocolVersions = settings.ProtocolVersions;
			// Throws TlsException when TLS 1.3 is absent; otherwise the whole list is returned,
			// older versions included.
			if (!Enumerable.Contains(protocolVersions, ProtocolVersion.Tls13))
			{
				throw new TlsException("TLS 1.3 was not enabled.");
			}
			return protocolVersions;
		}

		private readonly IPskBinderEntryService _pskBinderService;

		private readonly IPrivatePublicKeyPairGenerator _keyPairGenerator;

		private readonly IRandomBytesGenerator _randomBytesGenerator;

		private readonly IPskSessionTicketService _pskTicketService;
	}
}
