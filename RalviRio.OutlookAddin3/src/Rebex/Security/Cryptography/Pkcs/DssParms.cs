using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Asymmetric;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// DSS domain parameters (p, q, g).
	/// </summary>
	internal class DssParms : IAsn1Node
	{
		private bool _ok;
		private readonly IntegerNode _p = new IntegerNode();
		private readonly IntegerNode _q = new IntegerNode();
		private readonly IntegerNode _g = new IntegerNode();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Rebex.Security.Cryptography.Pkcs.DssParms"/> class.
		/// </summary>
		internal DssParms()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Rebex.Security.Cryptography.Pkcs.DssParms"/> class.
		/// </summary>
		internal DssParms(IntegerNode p, IntegerNode q, IntegerNode g)
		{
			this._p = p;
			this._q = q;
			this._g = g;
		}

		/// <summary>Returns filled <see cref="T:System.Security.Cryptography.DSAParameters"/> with data from <see
		/// cref="T:Rebex.Security.Cryptography.Pkcs.DssParms"/> node.</summary>
		public DSAParameters GetDSAParameters()
		{
			return new DSAParameters
			{
				P = IntegerNode.Trim(_p.Value),
				Q = IntegerNode.Trim(_q.Value),
				G = IntegerNode.Trim(_g.Value)
			};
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
					return this._p;
				case 1:
					return this._q;
				case 2:
					// Reaching the third element marks the parameters complete, so Finish rejects
					// input with fewer than three integers. Any later elements are not read.
					this._ok = true;
					return this._g;
				default:
					return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
			if (!this._ok)
			{
				throw new CryptographicException("Invalid DssParms.");
			}
		}

		/// <summary>
		/// Saves the data into the specified <see cref="T:Rebex.Security.Cryptography.Asn1.Asn1Encoder"/>.
		/// </summary>
		/// <param name="output">The <see cref="T:Rebex.Security.Cryptography.Asn1.Asn1Encoder"/>.</param>
		public void Save(Asn1Encoder output)
		{
			// The write order must match the positions read in CreateNode: p, q, g.
			output.WriteSequence(new IAsn1Node[]
			{
				this._p,
				this._q,
				this._g
			});
		}

		/// <summary>
		/// Decodes a DER SEQUENCE of p, q and g, then also fills J, the cofactor (p - 1) / q. For
		/// example, p = 23 and q = 11 give J = 2.
		/// </summary>
		internal static DSAParameters Parse(byte[] pqg)
		{
			DssParms parms = new DssParms();
			Asn1Decoder.Decode(parms, pqg);
			DSAParameters parameters = parms.GetDSAParameters();
			BigInt p = new BigInt(parameters.P, false);
			BigInt q = new BigInt(parameters.Q, false);
			BigInt J = (p - (BigInt)1)/q;
			parameters.J = J.ToArray(false);
			return parameters;
		}
	}
}
