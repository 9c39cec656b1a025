/*
 * Keeps a SET OF SignerInfo and links each member to its owning SignedData through SetParent. The
 * overridden Do methods enforce single ownership. Adding or replacing requires a null Parent, and
 * removing requires Parent to be this collection's SignedData. Every removal path clears Parent.
 * Entries created during decoding go straight into Items without these checks.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	// SignerInfos ::= SET OF SignerInfo

	/// <summary>
	/// Represents a collection of signatures attached to a message.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SignerInfoCollection : CryptographicCollection<SignerInfo>, IAsn1Node
	{
		private readonly SignedData _signedData;

		/// <summary>
		/// Initializes a new instance of the <see cref="SignerInfoCollection"/> class.
		/// </summary>
		public SignerInfoCollection()
			: base(Asn1Type.Set)
		{
			// This constructor has no SignedData to link signers to, and the collection is marked
			// read-only.
			SetReadOnly();
		}

		internal SignerInfoCollection(SignedData signedData)
			: base(Asn1Type.Set)
		{
			_signedData = signedData;
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			// Decoded signers bypass DoAdd, so no parent check or SetParent happens here.
			var result = new SignerInfo();
			Items.Add(result);
			return result;
		}

		internal override void DoAdd(SignerInfo signerInfo)
		{
			if (signerInfo == null)
				throw new ArgumentNullException("signerInfo");
			if (signerInfo.Parent != null)
				throw new CryptographicException("The signer was already associated with another message.");

			// Parent is set only after base.DoAdd returns.
			base.DoAdd(signerInfo);
			signerInfo.SetParent(_signedData);
		}

		internal override void DoInsert(int index, SignerInfo signerInfo)
		{
			if (signerInfo == null)
				throw new ArgumentNullException("signerInfo");
			if (signerInfo.Parent != null)
				throw new CryptographicException("The signer was already associated with another message.");

			base.DoInsert(index, signerInfo);
			signerInfo.SetParent(_signedData);
		}

		internal override bool DoRemove(SignerInfo signerInfo)
		{
			if (signerInfo == null)
				throw new ArgumentNullException("signerInfo");
			// Reference comparison ensures that only signers owned by this message can be removed
			// through it.
			if (!ReferenceEquals(signerInfo.Parent, _signedData))
				throw new CryptographicException("The signer info is associated with another message.");
			// When the signer is not found, its Parent is left unchanged.
			if (!base.DoRemove(signerInfo))
				return false;

			signerInfo.SetParent(null);
			return true;
		}

		internal override void DoRemoveAt(int index)
		{
			// The item is read before removal because afterwards the index refers to a different
			// signer.
			var signerInfo = this[index];
			base.DoRemoveAt(index);
			signerInfo.SetParent(null);
		}

		internal override void DoClear()
		{
			// A snapshot is taken so each former member can still be unlinked after base.DoClear
			// empties Items.
			var oldCollection = new List<SignerInfo>(Items);
			base.DoClear();
			foreach (var signerInfo in oldCollection)
			{
				signerInfo.SetParent(null);
			}
		}

		internal override void DoSetItem(int index, SignerInfo value)
		{
			var oldValue = this[index];
			// Re-setting the same instance returns early; otherwise the non-null Parent check
			// would reject it.
			if (ReferenceEquals(oldValue, value))
				return;

			if (value == null)
				throw new ArgumentNullException("value");
			if (value.Parent != null)
				throw new CryptographicException("The signer was already associated with another message.");

			base.DoSetItem(index, value);
			// The displaced signer is unlinked before the new one is attached.
			oldValue.SetParent(null);
			value.SetParent(_signedData);
		}
	}
}
