namespace Rebex.Security.Cryptography.Asn1
{
	/// <summary>
	/// Does not do anything.
	/// </summary>
	internal sealed class DummyNode : IAsn1Node
	{
		/// <summary>
		/// Constant value of the DummyNode.
		/// </summary>
		public static readonly DummyNode Value = new DummyNode();

		private DummyNode()
		{
		}

		public void Begin(Asn1Type type, bool constructed, int position)
		{
		}

		/// <summary>
		/// Returns itself so nested children are swallowed too; the shared instance holds no state.
		/// </summary>
		public IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
		{
			return this;
		}

		public void GrowNode(byte[] buffer, int offset, int count)
		{
		}

		public void Finish()
		{
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
		}
	}
}
