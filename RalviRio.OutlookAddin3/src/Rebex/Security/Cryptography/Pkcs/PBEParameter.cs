using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Password-based encryption parameters (salt and iteration count).
	/// </summary>
	internal class PBEParameter : IAsn1Node
	{
		private bool _ok;
		private readonly OctetStringNode _salt = new OctetStringNode();
		private readonly IntegerNode _iterationCount = new IntegerNode();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Rebex.Security.Cryptography.Pkcs.PBEParameter"/> class.
		/// </summary>
		public PBEParameter()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Rebex.Security.Cryptography.Pkcs.PBEParameter"/> class.
		/// </summary>
		/// <param name="salt">The salt.</param>
		/// <param name="iterationCount">The iteration count.</param>
		public PBEParameter(byte[] salt, int iterationCount)
		{
			// These replace the nodes from the field initializers, which only the decoding path
			// fills.
			this._salt = new OctetStringNode(salt);
			this._iterationCount = new IntegerNode(iterationCount);
		}

		/// <summary>
		/// Gets the salt.
		/// </summary>
		public byte[] GetSalt()
		{
			// Returns a copy so callers cannot change the stored salt.
			return (byte[])this._salt.Value.Clone();
		}

		/// <summary>
		/// Gets the iteration count.
		/// </summary>
		/// <value>The iteration count.</value>
		public int IterationCount
		{
			get
			{
				return this._iterationCount.ToInt32();
			}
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
					return this._salt;
				case 1:
					// Reaching the second element marks the parameter complete, so Finish throws
					// unless both salt and iteration count were present.
					this._ok = true;
					return this._iterationCount;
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
				throw new CryptographicException("Invalid PBEParameter.");
			}
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			// The order must match the CreateNode positions: salt first, then iteration count.
			output.WriteSequence(new IAsn1Node[]
			{
				this._salt,
				this._iterationCount
			});
		}
	}
}
