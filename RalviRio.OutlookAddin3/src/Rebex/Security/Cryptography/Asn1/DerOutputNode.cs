using System;

namespace Rebex.Security.Cryptography.Asn1
{
	/// <summary>
	/// Creates DER output during saving. The node must hold all data that should be serialized.
	/// </summary>
	internal class DerOutputNode : IAsn1Node
	{
		readonly IAsn1Node _inner;

		/// <summary>
		/// Used only for saving; every decoding call throws.
		/// </summary>
		public DerOutputNode(IAsn1Node inner)
		{
			_inner = inner;
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			throw new NotSupportedException();
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			throw new NotSupportedException();
		}

		void IAsn1Node.Finish()
		{
			throw new NotSupportedException();
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		void IAsn1Node.Save(Asn1Encoder encoder)
		{
			// The inner node's output is written between these two calls, so they must stay
			// paired.
			encoder.BeginDer();
			_inner.Save(encoder);
			encoder.EndDer();
		}
	}
}
