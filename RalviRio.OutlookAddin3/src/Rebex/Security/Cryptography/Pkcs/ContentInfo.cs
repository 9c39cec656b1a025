using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// ContentInfo ::= SEQUENCE {
	///   contentType ContentType,
	///   content
	///     [0] EXPLICIT ANY DEFINED BY contentType OPTIONAL }
	///
	/// ContentType ::= OBJECT IDENTIFIER
	/// </summary>
	[ComVisible(false)]
	public class ContentInfo
	{
		private readonly ObjectIdentifier _contentType;
		private readonly ChunkedOctetStringNode _content;

		/// <summary>
		/// Cache behind the obsolete Content property, filled on first read.
		/// </summary>
		private byte[] _array;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentInfo"/> class.
		/// </summary>
		/// <param name="content">The content.</param>
		public ContentInfo(byte[] content)
			: this(new ObjectIdentifier("1.2.840.113549.1.7.1"), content)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentInfo"/> class.
		/// </summary>
		/// <param name="contentType">Type of the content.</param>
		/// <param name="content">The content.</param>
		public ContentInfo(ObjectIdentifier contentType, byte[] content)
		{
			if (contentType == null)
				throw new System.ArgumentNullException("contentType");

			// Empty content is accepted. Only null is rejected.
			if (content == null)
				throw new System.ArgumentNullException("content");

			_contentType = contentType;
			_content = new ChunkedOctetStringNode(content);
		}

		internal ContentInfo(ObjectIdentifier contentType, ChunkedOctetStringNode content)
		{
			if (contentType == null)
				throw new System.ArgumentNullException("contentType");

			if (content == null)
				throw new System.ArgumentNullException("content");

			_contentType = contentType;
			_content = content;
		}

		internal ContentInfo(Rebex.IO.ChunkedMemoryStream content)
		{
			// Uses the same default content type as the public single-argument constructor.
			_contentType = new ObjectIdentifier("1.2.840.113549.1.7.1");
			_content = new ChunkedOctetStringNode(content);
		}

		internal ContentInfo()
		{
			_contentType = new ObjectIdentifier("1.2.840.113549.1.7.1");
			// Holds empty content rather than none, so every accessor has something to read.
			_content = new ChunkedOctetStringNode(new byte[0]);
		}

		/// <summary>
		/// Gets the type of the content.
		/// </summary>
		public ObjectIdentifier ContentType
		{
			get { return _contentType; }
		}

		/// <summary>
		/// Gets the content.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This property has been deprecated. Please use ToArray() method instead.", false)]
		public byte[] Content
		{
			get
			{
				// Content returns the same cached array on each read, whereas ToArray builds a new
				// array on every call.
				if (_array == null)
				{
					_array = _content.ToArray();
				}

				return _array;
			}
		}

		/// <summary>
		/// Gets the byte array that represents the contents of this object.
		/// </summary>
		public byte[] ToArray()
		{
			return _content.ToArray();
		}

		/// <summary>
		/// Copies contents of this object to a specified stream.
		/// </summary>
		/// <param name="output">Target stream.</param>
		public void CopyTo(Stream output)
		{
			_content.CopyTo(output);
		}

		internal Rebex.Utils.IReadOnlyArray<byte> ToByteArray()
		{
			// These internal accessors drop the cached array, so the next Content read rebuilds it
			// from the node.
			_array = null;
			return _content.ToByteArray();
		}

		internal ChunkedOctetStringNode GetContentNode()
		{
			_array = null;
			return _content;
		}

		internal void ForEachChunk(System.Action<byte[], int> action)
		{
			_array = null;
			_content.ForEachChunk(action);
		}

		internal Stream ToStream()
		{
			_array = null;
			return _content.ToStream();
		}
	}
}
