using System;

namespace Rebex.Security.Cryptography.Asn1
{
	/// <summary>
	/// This is an internal API that supports the Rebex Cryptography infrastructure and is not intended to be used directly from your code.
	/// </summary>
	internal class ImplicitNode : IAsn1Node
	{
		IAsn1Node _inner;
		readonly int _tag;
		readonly Asn1Type _type;

		internal IAsn1Node Inner { get { return _inner; } }

		public int Tag { get { return _tag; } }

		public ImplicitNode(IAsn1Node inner, int tag, Asn1Type type)
		{
			if (inner == null) throw new ArgumentNullException("inner");
			_inner = inner;
			_tag = tag;
			_type = type;
		}

		public void Begin(Asn1Type type, bool constructed, int position)
		{
			// The incoming header must be a tagged type; implicit tagging hides the inner value's
			// own type, so the inner node is begun with the type fixed at construction instead.
			Asn1Decoder.CheckType(Asn1Type.Tagged, type, constructed);
			_inner.Begin(_type, constructed, position);
		}

		public IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
		{
			return _inner.CreateNode(type, constructed, position);
		}

		public void GrowNode(byte[] buffer, int offset, int count)
		{
			_inner.GrowNode(buffer, offset, count);
		}

		public void Finish()
		{
			_inner.Finish();
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			output.WriteImplicit(_tag, _inner);
		}
	}
}
