// Stands in for the mail library's Rebex.Mime.Headers.HeaderValueCollection: the typed list that
// header values holding several items (MailAddressCollection) derive from.
using System;
using System.Collections;
using System.IO;

namespace Rebex.Mime.Headers
{
	[Serializable]
	public abstract class HeaderValueCollection : IHeader, IEnumerable
	{
		readonly Type _itemType;
		readonly ArrayList _items = new ArrayList();
		int _version;
		int _savedVersion;

		protected HeaderValueCollection(Type itemType)
		{
			_itemType = itemType;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>True when the items changed since they were parsed.</summary>
		internal bool Modified
		{
			get { return _version != _savedVersion; }
		}

		public object this[int index]
		{
			get { return _items[index]; }
			set
			{
				CheckType(value);
				_items[index] = value;
				_version++;
			}
		}

		protected int Add(object item)
		{
			CheckType(item);
			_version++;
			return _items.Add(item);
		}

		public void RemoveAt(int index)
		{
			_items.RemoveAt(index);
			_version++;
		}

		public void Clear()
		{
			_items.Clear();
			_version++;
		}

		protected void CopyTo(Array array, int index)
		{
			_items.CopyTo(array, index);
		}

		internal void ResetVersion()
		{
			_savedVersion = _version;
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		public IHeader Clone()
		{
			var copy = (HeaderValueCollection)Activator.CreateInstance(GetType());
			foreach (object item in _items)
				copy._items.Add(item is IHeader header ? header.Clone() : item);
			return copy;
		}

		public abstract void Encode(TextWriter writer);

		void CheckType(object item)
		{
			if (item == null || !_itemType.IsInstanceOfType(item))
				throw new ArgumentException("The item is no " + _itemType.Name + ".", "item");
		}
	}
}
