/*
 * Holds the recipient infos of an enveloped message as an ASN.1 SET and keeps each entry's Parent
 * pointing at the owning EnvelopedData, so a recipient belongs to at most one message at a time.
 * The add, insert, remove, clear and replace overrides check and update that link around the base
 * collection calls. Decoding turns key-transport and key-agreement entries into typed objects and
 * keeps other kinds as raw nodes. Save writes the raw nodes back after the typed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// A collection of recipient info.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class RecipientInfoCollection : CryptographicCollection<RecipientInfo>, IAsn1Node
	{
		private readonly EnvelopedData _envelopedData;
		private readonly ArrayList _other = new ArrayList();
		/// <summary>
		/// Set during decoding when a child arrives at position 0x10003 or 0x10004, and stays set
		/// for the life of the collection.
		/// </summary>
		private bool _includesPwriOrOri;

		/// <summary>
		/// Creates a new empty collection of recipient info.
		/// </summary>
		public RecipientInfoCollection()
			: base(Asn1Type.Set)
		{
			// A collection made this way has no owning message and is marked read-only.
			SetReadOnly();
		}

		/// <summary>
		/// Creates a new empty collection of recipient info which will be associated with the specified EnvelopedData.
		/// </summary>
		internal RecipientInfoCollection(EnvelopedData envelopedData)
			: base(Asn1Type.Set)
		{
			_envelopedData = envelopedData;
		}

		internal bool IncludesPwriOrOri
		{
			get { return _includesPwriOrOri; }
		}

		internal override void DoAdd(RecipientInfo recipientInfo)
		{
			if (recipientInfo == null)
				throw new ArgumentNullException("recipientInfo");

			if (recipientInfo.Parent != null)
				throw new CryptographicException("The recipient was already associated with another message.");

			EnsureWritable();
			base.DoAdd(recipientInfo);
			recipientInfo.SetParent(_envelopedData);
		}

		internal override void DoInsert(int index, RecipientInfo recipientInfo)
		{
			if (recipientInfo == null)
				throw new ArgumentNullException("recipientInfo");

			if (recipientInfo.Parent != null)
				throw new CryptographicException("The recipient was already associated with another message.");

			base.DoInsert(index, recipientInfo);
			recipientInfo.SetParent(_envelopedData);
		}

		internal override bool DoRemove(RecipientInfo recipientInfo)
		{
			if (recipientInfo == null)
				throw new ArgumentNullException("recipientInfo");

			if (!ReferenceEquals(recipientInfo.Parent, _envelopedData))
				throw new CryptographicException("The recipient info is associated with another message.");

			if (!base.DoRemove(recipientInfo))
				return false;

			recipientInfo.SetParent(null);
			return true;
		}

		internal override void DoRemoveAt(int index)
		{
			// The item is fetched before removal so that its parent link can still be cleared
			// afterwards.
			RecipientInfo recipientInfo = this[index];
			base.DoRemoveAt(index);
			recipientInfo.SetParent(null);
		}

		internal override void DoClear()
		{
			// The copy is taken first because base.DoClear empties Items, and each former entry
			// must be detached after the clear.
			List<RecipientInfo> list = new List<RecipientInfo>(Items);
			base.DoClear();
			foreach (RecipientInfo recipientInfo in list)
				recipientInfo.SetParent(null);
		}

		internal override void DoSetItem(int index, RecipientInfo value)
		{
			RecipientInfo recipientInfo = this[index];
			// Reassigning the same object returns early; otherwise its own Parent, already set to
			// this message, would fail the check below.
			if (ReferenceEquals(recipientInfo, value))
				return;

			if (value == null)
				throw new ArgumentNullException("value");

			if (value.Parent != null)
				throw new CryptographicException("The recipient was already associated with another message.");

			base.DoSetItem(index, value);
			value.SetParent(_envelopedData);
			recipientInfo.SetParent(null);
		}

		/// <summary>
		/// Positions below 0x10000 become KeyTransRecipientInfo and 0x10001 becomes
		/// KeyAgreeRecipientInfo. Every other position, including the two flagged ones, is stored
		/// only as a RawNode in _other.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			// keyTransRecipientInfo 
			if (position < 0x10000)
			{
				KeyTransRecipientInfo ktri = new KeyTransRecipientInfo();
				Items.Add(ktri);
				return ktri;
			}

			// keyAgreeRecipientInfo
			if (position == 0x10001)
			{
				KeyAgreeRecipientInfo kari = new KeyAgreeRecipientInfo();
				Items.Add(kari);
				return kari;
			}

			// kekRecipientInfo
			// pwriOrOri
			if (position == 0x10003 || position == 0x10004)
			{
				_includesPwriOrOri = true;
			}

			RawNode other = new RawNode();
			_other.Add(other);
			return other;
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			output.BeginDer();
			IAsn1Node[] nodes = new IAsn1Node[Count + _other.Count];
			CopyTo(nodes, 0);

			for (int i = 0; i < Count; i++)
			{
				// Key-agreement entries are wrapped in implicit tag 1, the counterpart of the
				// 0x10001 branch in CreateNode; key-transport entries are written untagged.
				if (nodes[i] is KeyAgreeRecipientInfo)
				{
					nodes[i] = new ImplicitNode(nodes[i], 1, Asn1Type.Sequence);
				}
			}

			_other.CopyTo(nodes, Count);
			output.WriteConstructed(Asn1Type.Set, nodes);
			output.EndDer();
		}
	}
}
