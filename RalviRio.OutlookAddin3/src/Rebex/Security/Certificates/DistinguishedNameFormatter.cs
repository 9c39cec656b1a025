/*
 * Turns a DER-encoded distinguished name into a readable string. ToString decodes the bytes into
 * an RdnSequence and joins its RDNs with ", ". FormatRelativeDistinguishedName joins the
 * attributes inside one RDN with " + ". FormatAttributeTypeAndValue writes each attribute as
 * FriendlyName=value, or as a '#' plus hex form when the type has no friendly name or the value is
 * not a string.
 */
using System;
using System.Text;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Certificates
{
	internal class DistinguishedNameFormatter
	{
		public static string ToString(byte[] dn)
		{
			// Null or empty input gives an empty string without decoding anything.
			if (dn == null || dn.Length == 0)
			{
				return string.Empty;
			}

			var rdnSequence = new RdnSequence();
			Asn1Decoder.Decode(rdnSequence, dn);

			var sb = new StringBuilder();
			var first = true;
			// The RDNs are written last to first, so a sequence encoded as [A, B, C] prints as "C,
			// B, A".
			for (var i = rdnSequence.Count - 1; i >= 0; i--) 
			{
				if (first)
				{
					first = false;
				}
				else
				{					
					sb.Append(", ");
				}

				string rdnString = FormatRelativeDistinguishedName(rdnSequence[i]);
				sb.Append(rdnString);
			}

			return sb.ToString();
		}

		private static string FormatRelativeDistinguishedName(RelativeDistinguishedName rdn)
		{
			// An RDN with no attributes cannot be formatted, so DnFormatterException is thrown.
			if (rdn.Count == 0)
			{
				throw new DnFormatterException("Distinguished name in binary format is not correct. Missing 'Attribute Type and Value' part in Relative Distinguished Name.");
			}

			const string atvDelimiter = " + ";
			var sb = new StringBuilder();
			var first = true;

			for (int i = 0; i < rdn.Count; i++)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					sb.Append(atvDelimiter);
				}

				sb.Append(FormatAttributeTypeAndValue(rdn[i]));
			}

			return sb.ToString();
		}

		private static string FormatAttributeTypeAndValue(AttributeTypeAndValue atv)
		{
			var sb = new StringBuilder();
			var oidParser = OidValueParser.GetByOid(atv.Type.Value);
			sb.Append(oidParser.FriendlyName);
			sb.Append("=");

			// A type without a friendly name reports an "OID."-prefixed name, so its value is
			// written in raw form.
			if (oidParser.FriendlyName.IndexOf("OID.", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				// type oid has no friendly name
				AppendRawNode(atv, sb);
				return sb.ToString();
			}

			var valueStringNode = StringNode.Parse(atv.Value);
			if (valueStringNode.StringValue == null)
			{
				AppendRawNode(atv, sb);
				return sb.ToString();
			}

			sb.Append(EscapeIfNeeded(valueStringNode.StringValue));

			return sb.ToString();
		}

		private static void AppendRawNode(AttributeTypeAndValue atv, StringBuilder sb)
		{
			sb.Append('#');
			// BitConverter gives "13-02-41-42"; removing the dashes yields "#13024142".
			sb.Append(BitConverter.ToString(atv.Value).Replace("-", ""));
		}

		private static string EscapeIfNeeded(string originalValue)
		{
			const string comma = ",";
			const string doubleQuote = "\"";
			const string backslash = "\\";

			var needEscape = false;
			for (var i= 0; i < originalValue.Length; i++)
			{																				 
				string fragment = originalValue.Substring(i, 1);

				if (fragment == doubleQuote ||
					fragment == comma ||
					fragment == backslash)
				{
					needEscape = true;
				}
			}

			if (needEscape)
			{
				// The whole value is wrapped in quotes, not each character; for example a,b
				// becomes "a,b".
				return doubleQuote + originalValue + doubleQuote;
			}

			return originalValue;
		}
	}
}
