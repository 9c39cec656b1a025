using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents an S/MIME capability.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SecureMimeCapability : IAsn1Node
	{
		private OidNode _capability;
		private RawNode _parameters;

		internal SecureMimeCapability()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="SecureMimeCapability"/> class.
		/// </summary>
		/// <param name="oid">The OID of the algorithm.</param>
		public SecureMimeCapability(ObjectIdentifier oid)
			: this(oid, null)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="SecureMimeCapability"/> class.
		/// </summary>
		/// <param name="oid">The OID of the algorithm.</param>
		/// <param name="parameters">The algorithm parameters.</param>
		public SecureMimeCapability(ObjectIdentifier oid, byte[] parameters)
		{
			_capability = new OidNode(oid);
			if (parameters != null)
			{
				var node = new RawNode();
				// The parameters must be one complete encoded value. They are decoded into a
				// RawNode here and written back unchanged by Save.
				Asn1Decoder.Decode(node, parameters);
				_parameters = node;
			}
		}

		/// <summary>
		/// Gets the OID of the capability.
		/// </summary>
		public ObjectIdentifier Oid { get { return _capability.Oid; } }
		/// <summary>
		/// Gets the algorithm parameters.
		/// </summary>
		public byte[] Parameters
		{
			get
			{
				if (_parameters == null)
					return null;
				return _parameters.Value;
			}
		}

		internal SecureMimeCapability Clone()
		{
			var result = new SecureMimeCapability();
			// The OID node is shared with the copy. Only the parameters get their own clone.
			result._capability = _capability;
			if (_parameters != null)
			{
				result._parameters = _parameters.Clone();
			}
			return result;
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			// Element 0 is the algorithm OID and element 1 the optional parameters. Any further
			// elements get no node.
			switch (position)
			{
				case 0:
					_capability = new OidNode();
					return _capability;
				case 1:
					_parameters = new RawNode();
					return _parameters;
				default:
					return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{ }

		void IAsn1Node.Finish()
		{
			// Parameters may be absent, but an entry without an OID is rejected.
			if (_capability == null)
				throw new CryptographicException("S/MIME capability does not contain an identifier.");
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			// Missing parameters are left out of the sequence entirely rather than written as an
			// empty value.
			if (_parameters == null)
			{
				output.WriteSequence(_capability);
			}
			else
			{
				output.WriteSequence(_capability, _parameters);
			}
		}
	}
}
