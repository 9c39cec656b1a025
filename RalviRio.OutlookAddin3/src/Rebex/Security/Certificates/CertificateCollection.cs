using System.Runtime.InteropServices;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents a collection of certificates.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	/// <preliminary/>
	[ComVisible(false)]
	public class CertificateCollection : CryptographicCollection<Certificate>, IAsn1Node
	{
		/// <summary>
		/// Instantiates new empty certificate collection.
		/// </summary>
		public CertificateCollection()
			: base(Asn1Type.Set)
		{
		}

		#region IAsn1Node Members

		/// <summary>
		/// The decoder calls this once per element of the set; each call appends a new empty
		/// Certificate, which the decoder then fills. Type, tag and position are ignored.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			Certificate item = new Certificate();
			this.Items.Add(item);
			return item;
		}

		#endregion

		/// <summary>
		/// Determines whether the collection contains a certificate with the same byte representation as the certificate specified.
		/// </summary>
		/// <param name="certificate">The certificate.</param>
		/// <returns>
		/// <b>true</b> if the <see cref="Certificate"/> is found in the <see cref="CertificateCollection"/>; otherwise, <b>false</b>.
		/// </returns>
		internal bool Contains(Certificate certificate)
		{
			if (certificate == null)
				return false;

			// Matching is by encoded bytes, not by reference, so separately loaded copies of one
			// certificate count as present.
			byte[] inner = certificate.GetRawCertData();

			for (int i = 0; i < this.Count; i++)
			{
				if (IntegerNode.Compare(inner, this[i].GetRawCertData()))
					return true;
			}

			return false;
		}
	}
}
