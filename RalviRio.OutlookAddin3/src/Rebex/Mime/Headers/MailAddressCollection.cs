using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Rebex.Utils;
using System.Linq;

namespace Rebex.Mime.Headers
{
    /// <summary>
	/// Represents a container for storing multiple <see cref="MailAddress">email addresses</see>.
	/// </summary>
	/// <remarks><p>
	/// This class is used usually for <see cref="MailHeader.To"/> and <see cref="MailHeader.Cc"/> headers.
	/// </p></remarks>
	/// <seealso cref="MailAddress"/>
	/// <seealso cref="MailHeader.To"/>
	/// <seealso cref="MailHeader.Cc"/>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
	public sealed class MailAddressCollection : HeaderValueCollection, System.Collections.Generic.IEnumerable<MailAddress>, System.Collections.IEnumerable
	{
	    /// <summary>
		/// Constructs an empty list of addresses.
		/// </summary>
		public MailAddressCollection() : base(typeof(MailAddress))
		{ }

		/// <summary>
		/// Constructs the list of addresses containing a single <see cref="MailAddress">email address</see>.
		/// </summary>
		/// <param name="addresses">The list of <see cref="MailAddress">email addresses</see> in RFC822 format without <see cref="MailHeader.FieldName">field name</see>.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="addresses"/> is <c>null</c>.</exception>
		public MailAddressCollection(string addresses) : this()
		{
			if (addresses == null)
			{
				throw new ArgumentNullException("addresses");
			}
			// This constructor does not add the "Undisclosed recipients" placeholder, so an empty
			// string gives an empty collection.
			Fill(new HeaderParser(addresses));
		}

		/// <summary>
		/// Converts the specified <see cref="MailAddress"/> into the list of addresses with one item.
		/// </summary>
		/// <param name="mailbox">The <see cref="MailAddress">email address</see> that will be inserted into the <b>MailAddressCollection</b> as its first item.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="mailbox"/> is <c>null</c>.</exception>
		public static implicit operator MailAddressCollection(MailAddress mailbox)
		{
			if (mailbox == null)
				throw new ArgumentNullException("mailbox");

			return new MailAddressCollection { mailbox };
		}

		/// <summary>
		/// Converts the specified <see cref="string"/> into the list of addresses.
		/// </summary>
		/// <param name="addresses">The list of <see cref="MailAddress">email addresses</see> in RFC822 format without <see cref="MailHeader.FieldName">field name</see>.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="addresses"/> is <c>null</c>.</exception>
		public static implicit operator MailAddressCollection(string addresses)
		{
			if (addresses == null)
				throw new ArgumentNullException("addresses");

			return new MailAddressCollection(addresses);
		}



		/// <summary>
		/// Adds the <see cref="MailAddress">email address</see> at the end of the collection.
		/// </summary>
		/// <param name="address">The email address in RFC2822 format.</param>
		/// <returns>The index at which the entry has been added.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="address"/> is <c>null</c>.</exception>
		public int Add(string address)
		{
			if (address == null)
				throw new ArgumentNullException("address");

			return Add(new MailAddress(address));
		}

		/// <summary>
		/// Adds the <see cref="MailAddress">email address</see> at the end of the collection.
		/// </summary>
		/// <param name="address">The email address to add to the list.</param>
		/// <returns>The index at which the entry has been added.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="address"/> is <c>null</c>.</exception>
		public int Add(MailAddress address)
		{
			if (address == null)
				throw new ArgumentNullException("address");

			return base.Add(address);
		}

		/// <summary>
		/// Gets or sets the <see cref="MailAddress"/> at the specified index. 
		/// </summary>
		/// <param name="index">The zero-based index of the item.</param>
		/// <returns>The <see cref="MailAddress"/> at the specified index.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="value"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The <paramref name="index"/> is out of range.</exception>
		public new MailAddress this[int index]
		{
			get { return (MailAddress)base[index]; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				base[index] = value;
			}
		}

		/// <summary>
		/// Returns a <b><see cref="String"/></b> that contains the value of all <see cref="MailAddress">email addresses</see> in the collection.
		/// </summary>
		/// <returns>The <b><see cref="String"/></b> that represents the header.</returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			bool isFirst = true;
			foreach (MailAddress address in this)
			{
				if (!isFirst) sb.Append(", ");
				isFirst = false;
				sb.Append(address.ToString());
			}
			return sb.ToString();
		}

        #region IHeader Members

		/// <summary>
		/// Encodes the header value to a specified text writer.
		/// </summary>
		/// <param name="writer">The text writer to write data to.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="writer"/> is <c>null</c>.</exception>
		public override void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			bool isFirst = true;
			foreach (MailAddress address in this)
			{
				if (!isFirst)
				{
					// The comma comes before the folding space, so a fold never separates an
					// address from its comma.
					writer.Write(",");
					HeaderEncoder.WriteFoldingSpace(writer);
				}
				isFirst = false;
				address.Encode(writer);
			}
		}

        #endregion

		#region Parsing

		private void Fill(HeaderParser reader)
		{
			MailAddress groupMailAddress = null;
			
			while (true)
			{
				// The ';' that ParseMailbox leaves at the end of a group, and a stray '>', are
				// consumed here between entries.
				reader.SkipCFWS(',', ';', '>');
				if (reader.EOF)
				{
					break;
				}

				var mailAddress = (MailAddress) MailAddress.Parse(reader);
				// Group entries are never added directly. Only the last one seen is kept, as a
				// fallback.
				if (mailAddress.IsGroup)
				{
					groupMailAddress = mailAddress;
					continue;
				}

				// Entries with neither a display name nor an address are dropped.
				if (mailAddress.IsEmpty)
					continue;

				Add(mailAddress);
			}

			// A group is added only when no real address was found. "Team:;" on its own gives one
			// group entry.
			if (Count == 0 && groupMailAddress != null)
			{
				Add(groupMailAddress);
			}
		}

	    internal static IHeader ParseAddress(HeaderParser reader)
		{
			var mailAddressCollection = new MailAddressCollection();
			mailAddressCollection.Fill(reader);
			
			// Only parsed headers get the placeholder group when no address is found, so such a
			// header is never written with an empty value.
			if (mailAddressCollection.Count == 0)
				mailAddressCollection.Add(new MailAddress("Undisclosed recipients:;", ""));

			// Called last, after both Fill and the placeholder Add.
			mailAddressCollection.ResetVersion();
			return mailAddressCollection;
		}

		#endregion

        #region IEnumerable<MailAddress> Members

		/// <summary>
		/// Copies all entries from the collection to a single-dimensional array.
		/// </summary>
		/// <param name="array">The array that is the destination of copied entries.</param>
		/// <param name="index">The zero-based index in the array at which copying begins.</param>
		public void CopyTo(MailAddress[] array, int index)
		{
			base.CopyTo(array, index);
		}

		System.Collections.Generic.IEnumerator<MailAddress> System.Collections.Generic.IEnumerable<MailAddress>.GetEnumerator()
		{
			return this.SafeCast<MailAddress>().GetEnumerator();
		}

        #endregion
    }
}
