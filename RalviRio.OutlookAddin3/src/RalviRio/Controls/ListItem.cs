using System;

using RalviRio.Common;

namespace RalviRio.Controls {
	/// <summary>
	/// Entries compare equal by Value alone, so two items with different Text but equal Value are
	/// equal and share a hash code; sorting via CompareTo uses Text instead.
	/// </summary>
	public sealed class ListItem<T> : IComparable<ListItem<T>> {

		private string text;
		private T value;

		public ListItem(string text, T value) {
			this.text = text;
			this.value = value;
		}

		public string Text {
			get {
				return text;
			}
		}

		public T Value {
			get {
				return value;
			}
		}

		public override string ToString() {
			return text;
		}

		public override bool Equals(object obj) {
			// A null value equals a null obj, so an item holding null matches a bare null
			// argument.
			if (value == null && obj == null) {
				return true;
			}
			if (obj is ListItem<T>) {
				T objValue = ((ListItem<T>)obj).value;
				if (value == null && objValue == null) {
					return true;
				}
				if (value != null && objValue != null && value.Equals(objValue)) {
					return true;
				}
			}
			// Lets an item be compared directly against a raw T, e.g. an item with Value 5 equals
			// the boxed int 5.
			if (value != null && obj != null && value.Equals(obj)) {
				return true;
			}
			return false;
		}

		// Implement Equals() and GetHashCode() instead of implementing IEquatable<ListItem<T>>.
		// IEquatable<T>.Equals() leaves out the comparison of obj being None or solely of type T, e.g.
		//
		// ListItem<string> item1 = new ListItem<string>("", null);
		// string item2 = null;
		// item1.Equals(item2) --> true if Equals(ListItem<T> value) is only present
		//
		// This unfortunately does not occur for collections, where Equals(Object) instead of Equals(ListItem<T>) is called.

		public override int GetHashCode() {
			// Must stay consistent with Equals: hashing only the value keeps equal items in the
			// same bucket.
			return value == null ? 0 : value.GetHashCode();
		}

		public int CompareTo(ListItem<T> other) {
			// Orders by display text in the current culture ignoring case, so "apple" and "Apple"
			// sort together.
			return string.Compare(text, other.text, System.StringComparison.CurrentCultureIgnoreCase);
		}

	}

}
