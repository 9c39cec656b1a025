using System;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents a collection of certificate extensions.
	/// </summary>
	[ComVisible(false)]
	public class CertificateExtensionCollection : Cryptography.CryptographicCollection<CertificateExtension>, IAsn1Node
	{
		/// <summary>
		/// Extensions are held as an ASN.1 sequence, so their order is kept.
		/// </summary>
		internal CertificateExtensionCollection()
			: base(Asn1Type.Sequence)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>CertificateExtensionCollection</b> class using the specified encoded data.
		/// </summary>
		/// <param name="data">The DER-encoded certificate extension data.</param>
		/// <exception cref="ArgumentNullException"><paramref name="data" /> is <b>null</b>.</exception>
		public CertificateExtensionCollection(byte[] data)
			: this()
		{
			// Decoding fills the collection through CreateNode below, one extension per element.
			Asn1Decoder.Decode(this, data);
		}

		#region IAsn1Node Members

		/// <summary>
		/// Each decoded element gets a new extension appended in order. The arguments are ignored.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			CertificateExtension item = new CertificateExtension();
			this.Items.Add(item);
			return item;
		}
		#endregion

		/// <summary>
		/// Gets the X.509.v3 standard extension by its OID.
		/// </summary>
		/// <param name="oid">The OID of the extension.</param>
		/// <returns>The specified X.509.v3 extension presented by its OID; or <b>null</b>, if there is not any such extension.</returns>
		public CertificateExtension this[string oid]
		{
			get
			{
				if (oid == null)
				{
					throw new ArgumentNullException("oid");
				}

				// The given string is turned into an ObjectIdentifier, and that object's Value is
				// what gets compared with each extension's Oid.
				ObjectIdentifier selectedOid = new ObjectIdentifier(oid);

				// This is a linear scan. With duplicate OIDs the first one wins, and no match
				// returns null.
				foreach (CertificateExtension ext in this)
				{
					if (ext.Oid == selectedOid.Value)
					{
						return ext;
					}
				}

				return null;
			}
		}
	}
}
