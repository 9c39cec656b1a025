/*
 * Renders TLS 1.3 handshake messages and their extensions into an ObjectFormatter as indented text
 * for verbose logging. Each message overload opens a named element with StartElement, writes its
 * fields as name=value lines, and closes with FinishElement, returning the same formatter so calls
 * can be chained. Byte fields are printed only as their length, never their content. Extensions
 * inside a message all go through the Extension overload, which dispatches by ExtensionType to a
 * typed overload for five known kinds and otherwise prints the type and data length on one line.
 * Nesting depends on the formatter's indentation, so StartElement and FinishElement must stay
 * paired.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;

namespace Rebex.Net.Tls13.Utils
{
	static class LoggingTools
	{
		public static ObjectFormatter WriteVerbose(this ClientHelloMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLine("legacy_version", message.LegacyVersion.ToShortString());
			// ArrayMode.Length hides the bytes and shows only the count, so a 32-byte random
			// prints as random=byte[32].
			formatter.WriteLine("random", message.Random, ObjectFormatter.ArrayMode.Length);
			formatter.WriteLine("legacy_session_id", message.LegacySessionId, ObjectFormatter.ArrayMode.Length);
			// Cipher suites are held as raw ushort values and cast to StandardCipherSuite only to
			// get a short display name; all of them go on one comma-separated line.
			formatter.WriteLines("cipher_suites", message.CipherSuite, (ushort item) => ((StandardCipherSuite)item).ToShortString());
			formatter.WriteLines("legacy_compression_methods", message.LegacyCompressionMethods, (byte item) => Tls13EnumHelper.ToString((LegacyCompressionMethod)item));
			// WriteLines with an Action writes the indentation before each item and then calls
			// this delegate, so each extension's element name lands on a properly indented line;
			// StartElement itself writes no indentation.
			formatter.WriteLines("extensions", message.Extensions, (Extension item) => { item.WriteVerbose(formatter); });
			// FinishElement removes the indentation added by StartElement, writes the closing
			// bracket on its own line and returns the formatter.
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this ServerHelloMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLine("legacy_version", message.LegacyVersion.ToShortString());
			formatter.WriteLine("random", message.Random, ObjectFormatter.ArrayMode.Length);
			formatter.WriteLine("legacy_session_id_echo", message.LegacySessionIdEcho, ObjectFormatter.ArrayMode.Length);
			// ServerHello holds a single chosen cipher suite and compression method, so they are
			// written as single lines instead of lists.
			formatter.WriteLine("cipher_suite", ((StandardCipherSuite)message.CipherSuite).ToShortString());
			formatter.WriteLine("legacy_compression_method", Tls13EnumHelper.ToString((LegacyCompressionMethod)message.LegacyCompressionMethod));
			formatter.WriteLines("extensions", message.Extensions, (Extension item) => { item.WriteVerbose(formatter); });
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this CertificateMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLine("certificate_request_context", message.CertificateRequestContext, ObjectFormatter.ArrayMode.Length);
			// Each certificate entry becomes its own nested element through the CertificateEntry
			// overload.
			formatter.WriteLines("certificate_list", message.CertificateList, (CertificateEntry item) => { item.WriteVerbose(formatter); });
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this CertificateEntry entry, ObjectFormatter formatter)
		{
			// CertificateEntry is not a message and has no message name, so a fixed label is used
			// for its element.
			formatter.StartElement("CertificateEntry");
			formatter.WriteLine("certificate_type", Tls13EnumHelper.ToString(entry.Type));
			formatter.WriteLine("ASN1_subjectPublicKeyInfo", entry.ASN1_SubjectPublicKeyInfo, ObjectFormatter.ArrayMode.Length);
			formatter.WriteLine("cert_data", entry.CertData, ObjectFormatter.ArrayMode.Length);
			formatter.WriteLines("extensions", entry.Extensions, (Extension item) => { item.WriteVerbose(formatter); });
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this EncryptedExtensionsMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLines("extensions", message.Extensions, (Extension item) => { item.WriteVerbose(formatter); });
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this CertificateRequestMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLine("certificate_request_context", message.RequestContext, ObjectFormatter.ArrayMode.Length);
			formatter.WriteLines("extensions", message.Extensions, (Extension item) => { item.WriteVerbose(formatter); });
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this CertificateVerifyMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLine("algorithm", Tls13EnumHelper.ToString(message.Algorithm));
			formatter.WriteLine("signature", message.Signature, ObjectFormatter.ArrayMode.Length);
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this FinishedMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLine("verify_data", message.VerifyData, ObjectFormatter.ArrayMode.Length);
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this KeyUpdateMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			formatter.WriteLine("request_update", Tls13EnumHelper.ToString(message.RequestUpdate));
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this NewSessionTicketMessage message, ObjectFormatter formatter)
		{
			formatter.StartElement(message.GetMessageName());
			// Lifetime and age-add are numeric fields and go through the plain name=value
			// overload, which uses their ToString.
			formatter.WriteLine("ticket_lifetime", message.TicketLifeTime);
			formatter.WriteLine("ticket_age_add", message.TicketAgeAdd);
			formatter.WriteLine("ticket_nonce", message.TicketNonce, ObjectFormatter.ArrayMode.Length);
			formatter.WriteLine("ticket", message.Ticket, ObjectFormatter.ArrayMode.Length);
			formatter.WriteLines("extensions", message.Extensions, (Extension item) => { item.WriteVerbose(formatter); });
			return formatter.FinishElement();
		}

		/// <summary>
		/// AsTypedExtension may throw when the extension data cannot be parsed; the catch writes
		/// the exception text, a newline and a "Failed to parse extension: " prefix, then falls
		/// through to the raw fallback below. Types without a case leave the switch normally and
		/// reach the same fallback.
		/// </summary>
		public static ObjectFormatter WriteVerbose(this Extension extension, ObjectFormatter formatter)
		{
			try
			{
				switch (extension.ExtensionType)
				{
					case ExtensionType.ServerName:
						return extension.AsTypedExtension<SniExtension>().WriteVerbose(formatter);
					case ExtensionType.SupportedGroups:
						return extension.AsTypedExtension<NamedGroupExtension>().WriteVerbose(formatter);
					case ExtensionType.SignatureAlgorithms:
						return extension.AsTypedExtension<SignatureSchemeListExtension>().WriteVerbose(formatter);
					case ExtensionType.SupportedVersions:
						return extension.AsTypedExtension<SupportedVersionsExtension>().WriteVerbose(formatter);
					case ExtensionType.ApplicationLayerProtocolNegotiation:
						return extension.AsTypedExtension<AppLayerProtocolNegotiationExtension>().WriteVerbose(formatter);
				}
			}
			catch (System.Exception ex)
			{
				formatter.WriteInline(ex);
				formatter.WriteLine();
				formatter.Write("Failed to parse extension: ");
			}
			// The fallback uses an inline element and passes false for indentation, so the whole
			// extension fits on one line: an unparsed extension with 4 data bytes prints as its
			// type name followed by <data=byte[4]>.
			formatter.StartInlineElement(Tls13EnumHelper.ToString(extension.ExtensionType));
			formatter.Write("data", extension.ExtensionData, ObjectFormatter.ArrayMode.Length, false);
			return formatter.FinishInlineElement();
		}

		public static ObjectFormatter WriteVerbose(this SniExtension extension, ObjectFormatter formatter)
		{
			// The element is labelled with the ExtensionType name, matching the label the raw
			// fallback would use for the same type.
			formatter.StartElement(Tls13EnumHelper.ToString(ExtensionType.ServerName));
			// Host names are written with their ToString, comma-separated inside angle brackets on
			// a single line.
			formatter.WriteLines("host_names", extension.HostNames);
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this NamedGroupExtension extension, ObjectFormatter formatter)
		{
			formatter.StartElement(Tls13EnumHelper.ToString(ExtensionType.SupportedGroups));
			// Each named group is shown by its short string form on one line.
			formatter.WriteLines("named_groups", extension.List, (NamedGroup item) => item.ToShortString());
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this SignatureSchemeListExtension extension, ObjectFormatter formatter)
		{
			formatter.StartElement(Tls13EnumHelper.ToString(ExtensionType.SignatureAlgorithms));
			formatter.WriteLines("signature_algorithms", extension.SupportedSignatureAlgorithms, (SignatureScheme item) => Tls13EnumHelper.ToString(item));
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this SupportedVersionsExtension extension, ObjectFormatter formatter)
		{
			formatter.StartElement(Tls13EnumHelper.ToString(ExtensionType.SupportedVersions));
			// Whichever of the version list or selected version is absent is still written, with a
			// null value, so both keys appear in every log entry.
			if (extension.HasVersions)
				formatter.WriteLines("versions", extension.Versions, (ProtocolVersion item) => item.ToShortString());
			else
				formatter.WriteLine("versions", null);
			if (extension.HasSelectedVersion)
				formatter.WriteLine("selected_version", extension.SelectedVersion.ToShortString());
			else
				formatter.WriteLine("selected_version", null);
			return formatter.FinishElement();
		}

		public static ObjectFormatter WriteVerbose(this AppLayerProtocolNegotiationExtension extension, ObjectFormatter formatter)
		{
			formatter.StartElement(Tls13EnumHelper.ToString(ExtensionType.ApplicationLayerProtocolNegotiation));
			// Unlike the supported-versions output, absent parts are left out here, so an
			// extension with neither part prints only its element brackets.
			if (extension.HasProtocolNames)
				formatter.WriteLines("ProtocolNames", extension.ProtocolNameList);
			if (extension.HasSelectedProtocol)
				formatter.WriteLine("SelectedProtocol", extension.SelectedProtocol);
			return formatter.FinishElement();
		}
	}
}
