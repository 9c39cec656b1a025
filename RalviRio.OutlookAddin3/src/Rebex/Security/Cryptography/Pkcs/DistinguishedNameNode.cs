/*
 * An ASN.1 raw node that also carries a parsed DistinguishedName, built either from a given name's
 * bytes or from decoded bytes.
 */
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class DistinguishedNameNode : RawNode
	{
		private DistinguishedName _dn;

		public DistinguishedNameNode()
			: base()
		{
		}

		public DistinguishedNameNode(DistinguishedName dn)
			: base(dn.ToArray())
		{
			_dn = dn;
		}

		public DistinguishedName Value
		{
			get { return _dn; }
		}

		public override void Finish()
		{
			base.Finish();
			// On a decoded node, Value stays null until this runs.
			_dn = new DistinguishedName(base.Value);
		}
	}
}
