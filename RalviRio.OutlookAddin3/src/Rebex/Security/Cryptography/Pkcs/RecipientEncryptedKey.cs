/*
 * Models one RecipientEncryptedKey entry of a key-agreement recipient as an ASN.1 SEQUENCE of a
 * recipient identifier and an encrypted key. The decoder fills it by calling Begin, then
 * CreateNode for each child, then Finish. The identifier is either an issuer-and-serial-number
 * form or an implicitly tagged rKeyId sequence held by the nested RecipientKeyIdentifier. Finish
 * turns the rKeyId form into a SubjectIdentifier, so callers see one identifier either way. Save
 * writes back whichever form was decoded and keeps the rKeyId's optional date and other fields.
 */
using Rebex.Security.Cryptography.Asn1;
using System.Collections;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class RecipientEncryptedKey : IAsn1Node
	{
		private SubjectIdentifier _identifier;
		/// <summary>
		/// Non-null only when the rKeyId form was decoded; CreateNode, Finish and Save all branch
		/// on it.
		/// </summary>
		private RecipientKeyIdentifier _recipientKeyIdentifier;
		private OctetStringNode _encryptedKey;

		public SubjectIdentifier RecipientIdentifier
		{
			get { return _identifier; }
		}

		public byte[] EncryptedKey
		{
			get { return _encryptedKey.Value; }
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		/// <summary>
		/// When rKeyId was read, the encrypted key is the child that next arrives at position 0.
		/// Otherwise the identifier takes position 0 and the encrypted key position 1, so what a
		/// position means depends on what came before it.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				// rid
				case 0:
					if (_recipientKeyIdentifier == null)
					{
						_identifier = new SubjectIdentifier(SubjectIdentifierType.IssuerAndSerialNumber);
						return _identifier.ToNode();
					}
					_encryptedKey = new OctetStringNode();
					return _encryptedKey;

				// rKeyId
				case 0x10000:
					_recipientKeyIdentifier = new RecipientKeyIdentifier();
					return new ImplicitNode(_recipientKeyIdentifier, 0, Asn1Type.Sequence);

				// encryptedKey
				case 1:
					if (_recipientKeyIdentifier == null)
					{
						_encryptedKey = new OctetStringNode();
						return _encryptedKey;
					}
					return null;

				default:
					return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
			// Only the rKeyId form needs converting here; the issuer-and-serial identifier was
			// created directly in CreateNode.
			if (_recipientKeyIdentifier != null)
				_identifier = _recipientKeyIdentifier.ToSubjectIdentifier();
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			if (_recipientKeyIdentifier == null)
			{
				output.WriteSequence(new IAsn1Node[] { _identifier.ToNode(), _encryptedKey });
				return;
			}

			output.WriteSequence(new IAsn1Node[] { new ImplicitNode(_recipientKeyIdentifier, 0, Asn1Type.Sequence), _encryptedKey });
		}

		private class RecipientKeyIdentifier : IAsn1Node
		{
			private readonly OctetStringNode _subjectKeyIdentifier = new OctetStringNode();
			private TimeNode _date;
			private RawNode _other;

			public SubjectIdentifier ToSubjectIdentifier()
			{
				return new SubjectIdentifier(_subjectKeyIdentifier);
			}

			void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
			{
				Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
			}

			/// <summary>
			/// Position 1 holds either the optional GeneralizedTime date or, when the date is
			/// absent, the optional other sequence; position 2 accepts other only after a date has
			/// been read.
			/// </summary>
			IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
			{
				switch (position)
				{
					case 0:
						return _subjectKeyIdentifier;

					case 1:
						if (type == Asn1Type.GeneralizedTime)
						{
							_date = new TimeNode();
							return _date;
						}

						if (type == Asn1Type.Sequence)
						{
							_other = new RawNode();
							return _other;
						}

						return null;

					case 2:
						if (_date != null && type == Asn1Type.Sequence)
						{
							_other = new RawNode();
							return _other;
						}
						return null;

					default:
						return null;
				}
			}

			void IAsn1Node.GrowNode(byte[] buffer, int offset, int count) { }
			void IAsn1Node.Finish() { }

			void IAsn1Node.Save(Asn1Encoder output)
			{
				ArrayList nodes = new ArrayList();
				nodes.Add(_subjectKeyIdentifier);
				if (_date != null) nodes.Add(_date);
				if (_other != null) nodes.Add(_other);
				output.WriteConstructed(Asn1Type.Sequence, nodes);
			}
		}
	}
}
