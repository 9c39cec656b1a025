/*
 * Decodes an issuing distribution point into six optional context-tagged fields and exposes them
 * as read-only properties. CreateNode pairs positions 0x00010000 to 0x00010005 with explicit tags
 * 0 to 5, creating each field only when it appears in the data. Finish checks nothing, since every
 * field is optional; an empty sequence yields all defaults. Save writes only the fields that are
 * present, in tag order. No setter or public constructor fills the fields, so only decoding gives
 * them values.
 */
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class IssuingDistributionPoint : IAsn1Node
	{
		private DistributionPointName _distributionPoint;
		private BooleanNode _onlyContainsUserCerts;
		private BooleanNode _onlyContainsCACerts;
		private BitStringNode _onlySomeReasons;
		private BooleanNode _indirectCRL;
		private BooleanNode _onlyContainsAttributeCerts;

		public DistributionPointName DistributionPoint
		{
			get { return _distributionPoint; }
		}

		public bool OnlyContainsUserCerts
		{
			// An absent field reads as false, as do the other flag properties below.
			get { return (_onlyContainsUserCerts != null) && _onlyContainsUserCerts.ToBoolean(); }
		}

		public bool OnlyContainsCACerts
		{
			get { return (_onlyContainsCACerts != null) && _onlyContainsCACerts.ToBoolean(); }
		}

		public bool IndirectCRL
		{
			get { return (_indirectCRL != null) && _indirectCRL.ToBoolean(); }
		}

		public bool OnlyContainsAttributeCerts
		{
			get { return (_onlyContainsAttributeCerts != null) && _onlyContainsAttributeCerts.ToBoolean(); }
		}

		public ReasonFlags OnlySomeReasons
		{
			// An absent bit string yields ReasonFlags.None; otherwise its bits are read as a
			// 16-bit value and cast to the flags.
			get { return (_onlySomeReasons == null) ? ReasonFlags.None : (ReasonFlags)_onlySomeReasons.ToUInt16(); }
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				case 0x00010000:
					_distributionPoint = new DistributionPointName();
					// Each field is wrapped in an ExplicitNode with its tag number, so the decoder
					// unwraps the tag before filling the inner node.
					return new ExplicitNode(_distributionPoint, 0);

				case 0x00010001:
					_onlyContainsUserCerts = new BooleanNode();
					return new ExplicitNode(_onlyContainsUserCerts, 1);

				case 0x00010002:
					_onlyContainsCACerts = new BooleanNode();
					return new ExplicitNode(_onlyContainsCACerts, 2);

				case 0x00010003:
					_onlySomeReasons = new BitStringNode();
					return new ExplicitNode(_onlySomeReasons, 3);

				case 0x00010004:
					_indirectCRL = new BooleanNode();
					return new ExplicitNode(_indirectCRL, 4);

				case 0x00010005:
					_onlyContainsAttributeCerts = new BooleanNode();
					return new ExplicitNode(_onlyContainsAttributeCerts, 5);

				default:
					return null;
			}
		}

		void IAsn1Node.Finish()
		{

		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{

		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			if (_distributionPoint != null)
				output.WriteExplicit(0, _distributionPoint);

			if (_onlyContainsUserCerts != null)
				output.WriteExplicit(1, _onlyContainsUserCerts);

			if (_onlyContainsCACerts != null)
				output.WriteExplicit(2, _onlyContainsCACerts);

			if (_onlySomeReasons != null)
				output.WriteExplicit(3, _onlySomeReasons);

			if (_indirectCRL != null)
				output.WriteExplicit(4, _indirectCRL);

			if (_onlyContainsAttributeCerts != null)
				output.WriteExplicit(5, _onlyContainsAttributeCerts);
		}
	}
}
