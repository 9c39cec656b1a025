using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Asn1
{
	/// <summary>
	/// Provides the shared base for ASN.1 data nodes: it stores the tag and handles constructed
	/// encodings. An inner node forwards the bytes of each nested primitive segment to the outer
	/// GrowNode, so derived classes see one continuous content stream. Derived classes supply
	/// content handling, Length and Save, and GetEncodedLength adds the tag and length octets to
	/// Length.
	/// </summary>
	internal abstract class DataNodeBase : IAsn1Node
	{
		#region Inner classes

		/// <summary>
		/// A single instance serves all segments of one constructed encoding; a segment that is
		/// itself constructed is rejected.
		/// </summary>
		protected class InnerDataNode : IAsn1Node
		{
			private readonly DataNodeBase _outer;

			public InnerDataNode(DataNodeBase outer)
			{
				_outer = outer;
			}

			#region IAsn1Node Members

			/// <summary>
			/// Segments need no per-segment setup or cleanup, so Begin and Finish do nothing.
			/// </summary>
			public void Begin(Asn1Type type, bool constructed, int position)
			{
			}

			public IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
			{
				throw new CryptographicException("Constructed node encountered within constructed primitive node.");
			}

			public void GrowNode(byte[] buffer, int offset, int count)
			{
				_outer.GrowNode(buffer, offset, count);
			}

			public void Finish()
			{
			}

			void IAsn1Node.Save(Asn1Encoder output)
			{
			}

			#endregion
		}

		#endregion

		#region IAsn1Node Members

		public abstract void GrowNode(byte[] buffer, int offset, int count);
		public abstract void Finish();
		public abstract void Save(Asn1Encoder output);

		public abstract int Length { get; }

		#endregion

		#region DataNode Members 

		private Asn1Type _type;
		public Asn1Type Type
		{
			get { return _type; }
		}

		protected DataNodeBase(Asn1Type type)
		{
			_type = type;
		}

		#endregion

		private InnerDataNode _inner;
		public virtual void Begin(Asn1Type type, bool constructed, int position)
		{
			// The decoded tag replaces whatever type the constructor set.
			_type = type;
			if (constructed)
			{
				_inner = new InnerDataNode(this);
			}
		}

		public virtual IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
		{
			// Returns null unless the last Begin saw a constructed encoding.
			return _inner;
		}

		/// <summary>
		/// Counts a one-octet tag plus the length octets. Example: a Length of 300 falls in the
		/// 256–65535 range, so 304 is returned.
		/// </summary>
		public int  GetEncodedLength()
		{
			int length = this.Length;
			if (length < 128)
			{
				/*
				 * if low-tag-number (1 octet)
				 * if length in (0 -127) (1 octet)
				 */
				return length + 2;
			}
			else if (length < 256)
			{
				/*
				 * if low-tag-number (1 octet)
				 * if length in (128 - 255) (2 octet)
				 */
				return length + 3;
			}
			else if (length < 65536)
			{
				/*
				 * if low-tag-number (1 octet)
				 * if length in (256 - 65535) (3 octet)
				 */
				return length + 4;
			}
			else if (length < 16777216)
			{
				/*
				 * if low-tag-number (1 octet)
				 * if length in (65536 - 16777215) (4 octet)
				 */
				return length + 5;
			}
			else
			{
				/*
				 * if low-tag-number (1 octet)
				 * if length from 16777216 (5 octet)
				 */
				return length + 6;
			}
		}
	}
}
