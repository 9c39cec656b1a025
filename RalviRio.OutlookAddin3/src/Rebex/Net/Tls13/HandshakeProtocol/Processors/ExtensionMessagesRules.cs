/*
 * Decides whether an extension type may appear inside a given handshake message type. A static
 * table, built once in the type constructor, lists for each message type the extension codes it
 * accepts, and the lookup methods consult it. Any code that is not a named member of ExtensionType
 * passes whatever the message type. Deserializers call this while walking an extension block, so a
 * message type missing from the table makes the dictionary indexer throw KeyNotFoundException for
 * defined codes.
 */
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	// allowed extensions taken from https://tools.ietf.org/html/draft-ietf-tls-tls13-28#section-4.2
	internal class ExtensionMessagesRules
	{
		/// <summary>
		/// Keyed by message type. An empty list means every defined extension is rejected for that
		/// message, while undefined codes still pass. The dictionary is filled only in the static
		/// constructor, and the shown code only reads it afterwards.
		/// </summary>
		private static readonly Dictionary<HandshakeMessageType, List<ExtensionType>> _messageExtensionsMapping;

		/// <summary>
		/// Runs once, before the first use of the type, so the table is complete before any lookup.
		/// </summary>
		static ExtensionMessagesRules()
		{
			_messageExtensionsMapping = new Dictionary<HandshakeMessageType, List<ExtensionType>>
			{
				{	HandshakeMessageType.ClientHello,
						new List<ExtensionType>
						{
							ExtensionType.ServerName,
							ExtensionType.MaxFragmentLength,
							ExtensionType.StatusRequest,
							ExtensionType.SupportedGroups,
							ExtensionType.SignatureAlgorithms,
							ExtensionType.UseSrtp,
							ExtensionType.Heartbeat,
							ExtensionType.ApplicationLayerProtocolNegotiation,
							ExtensionType.SignedCertificateTimestamp,
							ExtensionType.ClientCertificateType,
							ExtensionType.ServerCertificateType,
							ExtensionType.Padding,
							ExtensionType.KeyShare,
							ExtensionType.PreSharedKey,
							ExtensionType.PskKeyExchangeModes,
							ExtensionType.EarlyData,
							ExtensionType.Cookie,
							ExtensionType.SupportedVersions,
							ExtensionType.CertificateAuthorities,
							ExtensionType.PostHandshakeAuth,
							ExtensionType.SignatureAlgorithmsCert
						}
				},
				{
					HandshakeMessageType.ServerHello,
					new List<ExtensionType>
					{
						ExtensionType.KeyShare,
						ExtensionType.PreSharedKey,
						ExtensionType.SupportedVersions,
						ExtensionType.Cookie,
						ExtensionType.ApplicationLayerProtocolNegotiation
					}
				},
				{
					HandshakeMessageType.EncryptedExtensions,
					new List<ExtensionType>
					{
						ExtensionType.ServerName,
						ExtensionType.MaxFragmentLength,
						ExtensionType.SupportedGroups,
						ExtensionType.UseSrtp,
						ExtensionType.Heartbeat,
						ExtensionType.ApplicationLayerProtocolNegotiation,
						ExtensionType.ClientCertificateType,
						ExtensionType.ServerCertificateType,
						ExtensionType.EarlyData
					}
				},
				{
					HandshakeMessageType.Certificate,
					new List<ExtensionType>
					{
						ExtensionType.StatusRequest,
						ExtensionType.SignedCertificateTimestamp
					}
				},
				{
					HandshakeMessageType.CertificateRequest,
					new List<ExtensionType>
					{
						ExtensionType.StatusRequest,
						ExtensionType.SignatureAlgorithms,
						ExtensionType.SignedCertificateTimestamp,
						ExtensionType.CertificateAuthorities,
						ExtensionType.OidFilters,
						ExtensionType.SignatureAlgorithmsCert
					}
				},
				{
					HandshakeMessageType.CertificateVerify,
					new List<ExtensionType>()
				},
				{
					HandshakeMessageType.Finished,
					new List<ExtensionType>()
				},
				{
					HandshakeMessageType.EndOfEarlyData,
					new List<ExtensionType>()
				},
				{
					HandshakeMessageType.NewSessionTicket,
					new List<ExtensionType>
					{
						ExtensionType.EarlyData
					}
				},
				{
					HandshakeMessageType.KeyUpdate,
					new List<ExtensionType>()
				}
			};
		}

		// check if the extension is either allowed by RFC for the current message type or it is considered as unknown extension (unsupported by RFC).
		// both cases are valid 
		public bool IsExtensionAllowedForMessage(HandshakeMessageType messageType, ExtensionType extensionType)
		{
			// The order of the operands matters: an unknown code returns true before the
			// dictionary is indexed, so it passes even for a message type absent from the table.
			// For a defined code the list decides; for example, KeyShare with Certificate is not
			// listed, so the result is false.
			return isUnknownExtension(extensionType) || _messageExtensionsMapping[messageType].Contains(extensionType);
		}

		private static bool isUnknownExtension(ExtensionType extensionType)
		{
			// Enum.IsDefined compares the numeric value with the declared members, so any code
			// without a named ExtensionType member counts as unknown.
			return ! System.Enum.IsDefined(typeof(ExtensionType), extensionType);
		}

		public bool IsExtensionAllowedForMessage(HandshakeMessageHeader header, ExtensionType extensionType)
		{
			// Convenience overload that uses only the header's MessageType.
			return IsExtensionAllowedForMessage(header.MessageType, extensionType);
		}
	}
}
