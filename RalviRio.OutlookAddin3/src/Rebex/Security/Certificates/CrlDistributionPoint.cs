using System.Runtime.InteropServices;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents CRL Distribution Point.
	/// </summary>
	[ComVisible(false)]
	public class CrlDistributionPoint : IAsn1Node
	{
		/// <summary>
		/// The reasons and issuer are kept raw only so decoding can consume them. Save never writes
		/// them.
		/// </summary>
		DistributionPointName _name;
		RawNode _reasons, _issuer;

		/// <summary>
		/// Gets an URL.
		/// </summary>
		public string Url
		{
			get
			{
				// Null when no name field was decoded.
				return _name == null ? null : _name.Url;
			}
		}

		/// <summary>
		/// Gets a directory name.
		/// </summary>
		internal DistinguishedName DirectoryName
		{
			get
			{
				return _name == null ? null : _name.DirectoryName;
			}
		}

			/// <summary>
		/// Initializes a new instance of the CrlDistributionPoint class.
		/// </summary>
		internal CrlDistributionPoint()
		{
		}

		/// <summary>
		/// Initializes a new instance of the CrlDistributionPoint class.
		/// </summary>
		/// <param name="url">An URL where to download CRL from.</param>
		public CrlDistributionPoint(string url)
		{
			_name = new DistributionPointName();
			_name.Url = url;
		}

		#region IAsn1Node Members

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			// Fields are matched by their order, each wrapped as explicit tag 0, 1 or 2. Null is
			// returned for any further child.
			switch (position)
			{
				case (int)SinglePosition.First:
					_name = new DistributionPointName();
					return new ExplicitNode(_name, 0);
				
				case (int)SinglePosition.Second:
					_reasons = new RawNode();
					return new ExplicitNode(_reasons, 1);

				case (int)SinglePosition.Third:
					_issuer = new RawNode();
					return new ExplicitNode(_issuer, 2);

				default:
					return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count) {
		}

		void IAsn1Node.Finish() {
		}

		/// <summary>
		/// Only the name is written, so reasons and issuer read from a decoded point are dropped on
		/// re-encoding.
		/// </summary>
		void IAsn1Node.Save(Asn1Encoder output) {
			output.WriteSequence(new ExplicitNode(_name, 0));
		}

		#endregion
	}
}
