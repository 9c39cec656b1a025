using System.Runtime.InteropServices;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Certificates {
	/// <summary>
	/// Represents CRL Distribution Points.
	/// </summary>
	[ComVisible(false)]
	public class CrlDistributionPointCollection : CryptographicCollection<CrlDistributionPoint>, IAsn1Node {
		/// <summary>
		/// Initializes a new instance of the <see cref="CrlDistributionPointCollection"/> class.
		/// </summary>
		public CrlDistributionPointCollection() : base(Asn1Type.Sequence) {
		}

		#region IAsn1Node Members

		/// <summary>
		/// Each child met while decoding becomes a new point, appended in encoded order. The
		/// returned instance is what the decoder fills.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position) {
			var crlDistributionPoint = new CrlDistributionPoint();
			Items.Add(crlDistributionPoint);
			return crlDistributionPoint;
		}

		void IAsn1Node.Finish() {
		}

		#endregion
	}
}
