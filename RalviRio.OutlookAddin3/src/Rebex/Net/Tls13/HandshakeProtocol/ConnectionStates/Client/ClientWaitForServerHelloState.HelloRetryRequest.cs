/*
 * Processes a server HelloRetryRequest on the client by chaining checks and message building
 * through SelectMany and Select over Tls13Result, with each step binding its output into a nested
 * anonymous object. The retry message is stored first, then checked against the most recent stored
 * ClientHello's supported groups and key shares. A replacement ClientHello is built from the
 * server's cookie, key share and selected cipher suite, then serialized and stored. The result
 * keeps this state as the current one and carries the new ClientHello to send.
 */
using System.Linq;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
	/// <exclude/>
	internal partial class ClientWaitForServerHelloState : HandshakeConnectionStateBase
	{
		/// <summary>
		/// Each step wraps the previous anonymous object as field a, so the chain of a accessors
		/// reflects how many steps ago a value was bound; inserting or removing a step shifts every
		/// later path.
		/// </summary>
		protected virtual Tls13Result<HandshakeTransitionResult> HandleHelloRetryRequest(ServerHelloMessage message)
		{
			// The last stored ClientHello is used because earlier ones may precede it. A missing
			// client key_share extension yields null, but exactly one supported_groups extension
			// is required, or Single throws.
			return checkServerHelloVersion(message)
				.SelectMany(serverHelloVersion => StoreMessage(message),
					(serverHelloVersion, storeHelloRetryRequestResult) => new { serverHelloVersion, storeHelloRetryRequestResult })
				.SelectMany(a => checkIsFirstHelloRetry(),
					(a, checkFirstHelloRetryRequestResult) => new { a, checkFirstHelloRetryRequestResult })
				.SelectMany(a => GetHandshakeMessages<ClientHelloMessage>()
						.Last()
						.ToTls13Result(),
					(a, clientHello) => new { a, clientHello })
				.SelectMany(a => analyzeServerMessage(message, a.clientHello),
					(a, selectedCipherSuite) => new { a, selectedCipherSuite })
				.SelectMany(a => parseHelloRetryKeyShare(message),
					(a, serverKeyShareExtension) => new { a, serverKeyShareExtension })
				.Select(a => new
				{
					a,
					clientKeyShareExtension = a.a.a.clientHello.GetExtensions(ExtensionType.KeyShare).SingleOrDefault()
				})
				.Select(a => new
				{
					a,
					clientSupportedGroupsExtension = a.a.a.a.clientHello.GetExtensions(ExtensionType.SupportedGroups).Single().AsTypedExtension<NamedGroupExtension>()
				})
				.SelectMany(a => checkHelloRetryKeyShare(a.a.a.serverKeyShareExtension, a.clientSupportedGroupsExtension),
					(a, helloRetryRespectsClientSupportedGroups) => new { a, helloRetryRespectsClientSupportedGroups })
				.SelectMany(a => checkHelloRetryKeyShareRespectsClientKeyShares(a.a.a.a.serverKeyShareExtension, a.a.a.clientKeyShareExtension),
					(a, helloRetryKeyShareRespectsClientKeyShares) => new { a, helloRetryKeyShareRespectsClientKeyShares })
				.SelectMany(a => tryParseServerCookie(message),
					(a, serverCookie) => new { a, serverCookie })
				.Select(a => new
				{
					a,
					newClientHelloExtensions = createNewClientHelloExtensions(a.a.a.a.a.a.a.a.clientHello, a.serverCookie, a.a.a.a.a.a.serverKeyShareExtension).ToArray()
				})
				.Select(a => new
				{
					a,
					selectedHashingAlgorithm = _hashServiceProvider
						.GetHashAlgorithmIdForCipherSuite(a.a.a.a.a.a.a.a.selectedCipherSuite)
				})
				.SelectMany(a => useSynteticClientHello(a.a.a.a.a.a.a.a.a.a.clientHello, a.selectedHashingAlgorithm),
					(a, helloRetryAwareClientHello) => new { a, helloRetryAwareClientHello })
				.SelectMany(a => createHrrClientHelloMessage(a.helloRetryAwareClientHello,
						message,
						a.a.a.a.a.a.a.a.a.a.selectedCipherSuite,
						a.a.a.newClientHelloExtensions
					),
					(a, newClientHello) => new { a, newClientHello })
				.SelectMany(a => SerializeMessage(a.newClientHello),
					(a, serializedClientHello) => new { a, serializedClientHello })
				.SelectMany(a => StoreMessage(a.serializedClientHello),
					(a, storeClientHelloResult) => new HandshakeTransitionResult(this, a.a.newClientHello));
		}
	}
}
