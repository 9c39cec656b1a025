/*
 * Reads and writes the CMS OriginatorInfo value, an ASN.1 SEQUENCE holding an optional tag-0 SET
 * of certificates and an optional tag-1 SET of CRLs. During decoding, CreateNode hands
 * ImplicitNode wrappers to the decoder, and those wrappers fill the two collections. Save writes
 * only the collections that have entries.
 */
using System.Collections;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class OriginatorInfo : IAsn1Node
	{
		private Rebex.Security.Certificates.CertificateCollection _certificates = new Rebex.Security.Certificates.CertificateCollection();

		private CertificateRevocationListCollection _crls = new CertificateRevocationListCollection();

		public Rebex.Security.Certificates.CertificateCollection Certificates => _certificates;

		public CertificateRevocationListCollection CertificateRevocationLists => _crls;

		/// <summary>
		/// Returns true only when there are no certificates and no CRLs.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (_certificates.Count > 0)
				{
					return false;
				}
				return _crls == null || _crls.Count == 0;
			}
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			// The two position values map to the tag-0 certificate set and the tag-1 CRL set. Any
			// other position gets no node.
			switch (position)
			{
			case 65536:
				return new ImplicitNode(_certificates, 0, Asn1Type.Set);
			case 65537:
				return new ImplicitNode(_crls, 1, Asn1Type.Set);
			default:
				return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			ArrayList arrayList = new ArrayList();
			// Empty collections are left out of the output, so an OriginatorInfo with no entries
			// encodes as an empty SEQUENCE.
			if (_certificates != null && _certificates.Count > 0)
			{
				arrayList.Add(new ImplicitNode(_certificates, 0, Asn1Type.Set));
			}
			if (_crls != null && _crls.Count > 0)
			{
				arrayList.Add(new ImplicitNode(_crls, 1, Asn1Type.Set));
			}
			output.WriteConstructed(Asn1Type.Sequence, arrayList);
		}
	}
}
