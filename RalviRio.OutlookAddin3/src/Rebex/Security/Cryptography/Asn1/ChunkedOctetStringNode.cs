/*
 * Holds an ASN.1 OCTET STRING whose content lives in a ChunkedMemoryStream rather than one
 * contiguous array. During decoding, Begin checks the tag and replaces the stream, GrowNode
 * appends every chunk, and Finish has nothing left to do. Save, ToArray, CopyTo, ToStream,
 * ForEachChunk and serialization all read that same stream. Clone and ToByteArray hand out the
 * stream object itself rather than a copy.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Rebex.IO;
using Rebex.Security.Certificates;
using Rebex.Utils;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class ChunkedOctetStringNode : DataNodeBase, IAsn1Node
	{
		private ChunkedMemoryStream _content;

		public ChunkedOctetStringNode() : this(new byte[0])
		{
		}

		public ChunkedOctetStringNode(byte[] data) : base(Asn1Type.OctetString)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			_content = new ChunkedMemoryStream();
			// The bytes are written into a new stream, so later changes to data do not reach the
			// node.
			_content.Write(data, 0, data.Length);
		}

		public ChunkedOctetStringNode(ChunkedMemoryStream content) : base(Asn1Type.OctetString)
		{
			_content = content;
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.OctetString, type, constructed);
			// A fresh stream per decode discards content set by a constructor.
			_content = new ChunkedMemoryStream();
			base.Begin(type, constructed, position);
		}

		public override void GrowNode(byte[] buffer, int offset, int count)
		{
			// For a constructed encoding, DataNodeBase's inner node forwards each segment here as
			// well, so the segments end up concatenated.
			_content.Write(buffer, offset, count);
		}

		public override void Finish()
		{
		}

		public override int Length
		{
			// The stream length is cast to int, which limits what Length and the encoded-size
			// arithmetic can represent.
			get { return (int)_content.Length; }
		}

		public override void Save(Asn1Encoder output)
		{
			output.WriteDataNode(this.Type, _content);
		}

		public byte[] ToArray()
		{
			return _content.ToArray();
		}

		public void CopyTo(Stream output)
		{
			_content.CopyStreamTo(output);
		}

		internal ChunkedOctetStringNode Clone()
		{
			// The new node wraps the same stream object, so writes through either node are seen by
			// both.
			return new ChunkedOctetStringNode(_content);
		}

		internal void ForEachChunk(Action<byte[], int> action)
		{
			_content.ForEachChunk(action);
		}

		internal IReadOnlyArray<byte> ToByteArray()
		{
			// Returns the content stream itself, typed as a read-only array.
			return _content;
		}

		internal Stream ToStream()
		{
			return _content.CreateChunkedMemoryStreamView(0L, _content.Length);
		}

		public void Serialize(SafeSerializer info, string key)
		{
			_content.Serialize(info, key);
		}

		public static ChunkedOctetStringNode Deserialize(SafeSerializer info, string key)
		{
			return new ChunkedOctetStringNode(ChunkedMemoryStream.Deserialize(info, key));
		}
	}
}
