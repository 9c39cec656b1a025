/*
 * Represents an ASN.1 INTEGER on top of DataNode. An int, or bytes with a sign choice, is turned
 * into content through BigInt, while raw byte content is copied unchanged. ToInt32 reads the
 * content back through BigInt. Trim and Compare pass straight through to ByteArrayHelper.
 */
using System;

using Rebex.Security.Cryptography.Asymmetric;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class IntegerNode : DataNode
	{
		public IntegerNode()
			: base()
		{
		}

		public IntegerNode(int value)
			: base(Asn1Type.Integer, ToBytes(value))
		{
		}

		/// <summary>
		/// Copies the bytes without reformatting them.
		/// </summary>
		public IntegerNode(byte[] data)
			: base(Asn1Type.Integer, ToBytes(data))
		{
		}

		/// <summary>
		/// Passes data through BigInt with the given sign choice and re-encodes it with
		/// ToArray(true), the same form the int constructor produces.
		/// </summary>
		public IntegerNode(byte[] data, bool allowNegative)
			: this(new BigInt(data, allowNegative).ToArray(true))
		{
		}

		private static byte[] ToBytes(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			return (byte[])data.Clone();
		}

		private static byte[] ToBytes(int value)
		{
			return new BigInt(value).ToArray(true);
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Integer, type, constructed);
			base.Begin(type, constructed, position);
		}

		public int ToInt32()
		{
			// Uses the same true flag the allowNegative constructor passes to BigInt.
			return new BigInt(this.Value, true).ToInt32();
		}

		public static IntegerNode Parse(byte[] buffer)
		{
			IntegerNode node = new IntegerNode();
			Asn1Decoder.Decode(node, buffer, 0, buffer.Length);
			return node;
		}

		public static byte[] Trim(byte[] source)
		{
			return ByteArrayHelper.Trim(source);
		}

		public static byte[] Trim(byte[] source, int minLength, int maxLength)
		{
			// Passes the bounds and CryptoHelper.CreateException through to ByteArrayHelper.Trim.
			return ByteArrayHelper.Trim(source, minLength, maxLength, CryptoHelper.CreateException);
		}

		public static bool Compare(byte[] a, byte[] b)
		{
			return ByteArrayHelper.Compare(a, b);
		}
	}
}
