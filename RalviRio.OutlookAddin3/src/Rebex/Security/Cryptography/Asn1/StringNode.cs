/*
 * Decodes the ASN.1 string types to .NET strings. Begin picks a text encoding from the tag, and
 * Finish decodes the collected content into StringValue. Tags with no encoding listed keep only
 * the raw bytes, leaving StringValue null and ToString empty.
 */
using System.Text;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class StringNode : DataNode
	{
		private Encoding _encoding;
		private string _value;

		/// <summary>
		/// Only Finish sets _value, so a node built here has a null StringValue and an empty
		/// ToString.
		/// </summary>
		public StringNode(Asn1Type type, byte[] data)
			: base(type, data)
		{
		}

		public StringNode() : base()
		{
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.AnyString, type, constructed);

			switch (type)
			{
				case Asn1Type.PrintableString:
				case Asn1Type.IA5String:
					_encoding = EncodingTools.ASCII;
					break;
				case Asn1Type.BmpString:
					_encoding = Encoding.BigEndianUnicode;
					break;
				case Asn1Type.Utf8String:
					_encoding = Encoding.UTF8;
					break;
				case Asn1Type.T61String:
					_encoding = EncodingTools.GetEncoding("iso-8859-1"); /* L1 */
					break;
				default:
					// Any other string tag leaves the encoding null, so Finish keeps only the raw
					// bytes.
					_encoding = null;
					break;
			}
			base.Begin(type, constructed, position);
		}

		public override void Finish()
		{
			// base.Finish runs first so that Value is trimmed to its exact length before decoding.
			base.Finish();
			if (_encoding != null)
			{
				_value = _encoding.GetString(this.Value, 0, this.Value.Length);
			}
		}

		public string StringValue
		{
			get { return _value; }
		}

		public override string ToString()
		{
			if (_value == null)
				return "";
			return _value;
		}

		public static StringNode Parse(byte[] buffer)
		{
			StringNode node = new StringNode();
			Asn1Decoder.Decode(node, buffer, 0, buffer.Length);
			return node;
		}
	}
}
