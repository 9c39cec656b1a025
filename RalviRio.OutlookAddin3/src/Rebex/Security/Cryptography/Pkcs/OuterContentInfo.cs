/*
 * Reads and writes the outer ContentInfo SEQUENCE: a content-type OID followed by an explicit
 * tag-0 wrapper around the content. The detect-only constructor reads just the type. A subclass
 * can override CreateContent to supply a content node for whatever type was read. The
 * expected-type constructor parses into a given node and rejects any other type. Finish throws if
 * the tag-0 element never appeared.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class OuterContentInfo : IAsn1Node
	{
		private readonly OidNode _contentType;

		private IAsn1Node _content;

		private readonly bool _detectOnly;

		private readonly ObjectIdentifier _expectedContentType;

		/// <summary>
		/// Set when the tag-0 element is reached, including in detect-only mode, and checked in
		/// Finish.
		/// </summary>
		private bool _contentFound;

		public ObjectIdentifier ContentType => _contentType.Oid;

		internal OuterContentInfo(bool detectOnly)
		{
			_detectOnly = detectOnly;
			_contentType = new OidNode();
		}

		/// <summary>
		/// Serves both for encoding and for decoding content whose type must match
		/// expectedContentType.
		/// </summary>
		internal OuterContentInfo(IAsn1Node content, ObjectIdentifier expectedContentType)
		{
			_contentType = new OidNode(expectedContentType);
			_expectedContentType = expectedContentType;
			_content = content;
		}

		/// <summary>
		/// Called after the OID has been read, so an override can pick a node from ContentType. The
		/// base class returns null.
		/// </summary>
		protected virtual IAsn1Node CreateContent()
		{
			return null;
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
			case 0:
				return _contentType;
			case 65536:
				// The OID at position 0 is decoded before this element, so _contentType.Oid is
				// already set for the comparison and for CreateContent.
				_contentFound = true;
				if (_expectedContentType == null)
				{
					if (_detectOnly)
					{
						// In detect-only mode the content counts as found but is not parsed.
						return null;
					}
					_content = CreateContent();
				}
				else if (_expectedContentType.Value != _contentType.Oid.Value)
				{
					// OIDs are compared by their string Value, and any mismatch aborts decoding.
					throw new CryptographicException("Unexpected content type.");
				}
				return new ExplicitNode(_content, 0);
			default:
				return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
			if (!_contentFound)
			{
				throw new CryptographicException("Content was not found.");
			}
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			// Writes the OID and then the content under tag 0, the same layout that CreateNode
			// expects when reading.
			output.WriteSequence(new IAsn1Node[] { _contentType, new ExplicitNode(_content, 0) });
		}
	}
}
