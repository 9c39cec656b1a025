/*
 * Holds an ASN.1 GeneralNames sequence as a list of implicitly tagged nodes. It is filled either
 * by the decoder through CreateNode or by Add and AddIPAddress, and read back by filtering on the
 * tag. Decoding keeps only context tags 1, 2 and 6 (as IA5 strings), 4 (a distinguished name) and
 * 7 (an octet string). Each getter casts the inner node to the type that decoding uses for its
 * tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	//GeneralNames ::= SEQUENCE SIZE(1..MAX) OF GeneralName
	internal class GeneralNameCollection : CryptographicCollection<ImplicitNode>, IAsn1Node
	{
		/// <summary>
		/// CreateNode receives context-specific tag [n] as position ContextSpecific + n, so [7]
		/// arrives as 0x10007.
		/// </summary>
		private const int ContextSpecific = 0x10000;
		private const int DirectoryNameTag = 4;
		private const int IPAddressTag = 7;

		internal GeneralNameCollection()
			: base(Asn1Type.Sequence)
		{ }

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			ImplicitNode result;
			switch (position)
			{
				// Subtracting ContextSpecific restores the bare tag, so 0x10002 is stored as tag
				// 2, the value GetNames compares against.
				case ContextSpecific + 1:
				case ContextSpecific + 2:
				case ContextSpecific + 6:
					result = new ImplicitNode(new StringNode(), position - ContextSpecific, Asn1Type.IA5String);
					break;
				case ContextSpecific + DirectoryNameTag:
					result = new ImplicitNode(new DistinguishedNameNode(), position - ContextSpecific, Asn1Type.Sequence);
					break;
				case ContextSpecific + IPAddressTag:
					result = new ImplicitNode(new OctetStringNode(), position - ContextSpecific, Asn1Type.OctetString);
					break;
				// Unrecognized tags produce no node and add nothing to the collection.
				default:
					return null;
			}
			// Decoded entries are appended in encounter order.
			Items.Add(result);
			return result;
		}

		public void Add(string name, GeneralNameKind kind)
		{
			// The name is stored as ASCII bytes and the numeric value of kind becomes the tag, so
			// GetNames(kind) finds it again.
			Add(new ImplicitNode(new StringNode(Asn1Type.IA5String, EncodingTools.ASCII.GetBytes(name)), (int)kind, Asn1Type.IA5String));
		}

		public void AddIPAddress(IPAddress address)
		{
			// GetAddressBytes yields 4 bytes for IPv4 or 16 for IPv6, the only lengths
			// GetIPAddresses accepts back.
			Add(new ImplicitNode(new OctetStringNode(address.GetAddressBytes()), IPAddressTag, Asn1Type.OctetString));
		}

		public string[] GetNames(GeneralNameKind kind)
		{
			var tag = (int)kind;
			var names = new List<string>();
			foreach (var node in this)
			{
				if (node.Tag != tag)
					continue;

				names.Add(((StringNode)node.Inner).StringValue);
			}
			return names.ToArray();
		}

		public DistinguishedName[] GetDirectoryNames()
		{
			var ret = new List<DistinguishedName>();
			foreach (var node in this)
			{
				if (node.Tag != DirectoryNameTag)
					continue;

				ret.Add(((DistinguishedNameNode)node.Inner).Value);
			}
			return ret.ToArray();
		}

		public IPAddress[] GetIPAddresses()
		{
			var ret = new List<IPAddress>();
			foreach (var node in this)
			{
				if (node.Tag != IPAddressTag)
					continue;

				var value = ((OctetStringNode)node.Inner).Value;

				//	a valid length is 4 (IPv4) or 16 (IPv6)
				if (value.Length != 4 && value.Length != 16)
					continue;

				ret.Add(new IPAddress(value));
			}
			return ret.ToArray();
		}
	}
}
