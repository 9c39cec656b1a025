using System;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents an ordered collection of S/MIME capabilities.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SecureMimeCapabilityCollection : CryptographicCollection<SecureMimeCapability>, IAsn1Node
	{
		internal SecureMimeCapabilityCollection()
			: base(Asn1Type.Sequence)
		{ }

		/// <summary>
		/// Each decoded element becomes a new capability, appended in encoded order.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			var result = new SecureMimeCapability();
			Items.Add(result);
			return result;
		}

		/// <summary>
		/// Gets or sets the S/MIME capability at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the capability to get or set.</param>
		/// <value>
		/// The S/MIME capability at the specified index.
		/// </value>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
		public new SecureMimeCapability this[int index]
		{
			get { return base[index]; }
			// Null is rejected so every element has an Oid for the string lookup and for saving.
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				base[index] = value;
			}
		}

		/// <summary>
		/// Gets the S/MIME capability with the specified OID.
		/// </summary>
		/// <param name="oid">The OID of the S/MIME capability to get.</param>
		/// <value>
		/// The S/MIME capability with the specified OID, or <c>null</c> if there is none.
		/// </value>
		/// <exception cref="ArgumentNullException"><paramref name="oid"/> is <c>null</c>.</exception>
		public SecureMimeCapability this[string oid]
		{
			get
			{
				if (oid == null)
					throw new ArgumentNullException("oid");

				// Linear exact string match. If an OID occurs more than once, the first in order
				// is returned.
				foreach (var capability in this)
				{
					if (capability.Oid.Value == oid)
						return capability;
				}
				return null;
			}
		}
	}
}
