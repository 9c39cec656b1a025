using System;
using System.IO;
using System.Text;
using Rebex.Utils;

namespace Rebex.Mime.Headers
{
    /// <summary>
    /// Represents a collection of <see cref="MimeHeader">Message-IDs</see>.
    /// </summary>
    /// <remarks>
    /// <p>References in MIME are formatted as message identifiers in separate headers
    /// <i>In-Reply-To, References, Resent-Message-Id, Message-Id </i>and <i>Content-Id</i>.
    /// This object represents a collection of multiple identifiers used in these headers.
    /// </p></remarks>
    /// <seealso cref="MimeHeader.MessageId"/>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class MessageIdCollection : HeaderValueCollection, System.Collections.Generic.IEnumerable<MessageId>, System.Collections.IEnumerable
    {
		/// <summary>
		/// Constructs an empty <b>MessageIDCollection</b>.
		/// </summary>
		public MessageIdCollection() : base(typeof(MessageId))
        {
        }

	    /// <summary>
		/// Converts the specified <see cref="MessageId"/> into <b>MessageIDCollection</b> with one item.
		/// </summary>
		/// <param name="messageId">The <see cref="MessageId"/> that will be inserted into the
		/// <b>MessageIDCollection</b> as its first item.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="messageId"/> is <c>null</c>.</exception>
		public static implicit operator MessageIdCollection(MessageId messageId)
		{
			if (messageId == null)
				throw new ArgumentNullException("messageId");

			return new MessageIdCollection { messageId };
		}

	    /// <summary>
		/// Converts the specified <see cref="string"/> into <b>MessageIDCollection</b>.
		/// </summary>
		/// <param name="messageIDs">
		/// The list of <see cref="Rebex.Mime.Headers.MessageId">Message-IDs</see> in form "&lt;message-id1&gt; &lt;message-id-2&gt;."
		/// </param>
		/// <exception cref="ArgumentNullException">The <paramref name="messageIDs"/> is <c>null</c>.</exception>
		/// <exception cref="FormatException">The <paramref name="messageIDs"/> has not correct format.</exception>
		public static implicit operator MessageIdCollection(string messageIDs)
		{
			if (messageIDs == null)
				throw new ArgumentNullException("messageIDs");

			// An empty string gives an empty collection, because the loop stops at end of input
			// before parsing anything.
			return new MessageIdCollection(new HeaderParser(messageIDs));
		}

	    /// <summary>
		/// Adds the specified <see cref="MessageId"/> to this <see cref="MessageIdCollection"/>.
		/// </summary>
		/// <param name="messageId">The <see cref="MessageId"/> to add.</param>
		/// <returns>The index at which the value was added.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="messageId"/> is <c>null</c>.</exception>
		public int Add(MessageId messageId)
		{
			if (messageId == null)
				throw new ArgumentNullException("messageId");

			return base.Add(messageId);
		}

	    /// <summary>
		/// Gets or sets the <see cref="MessageId"/> at the specified index. 
		/// </summary>
		/// <param name="index">The zero-based index of the item.</param>
		/// <returns>The <see cref="MessageId"/> at the specified index.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="value"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The <paramref name="index"/> is out of range.</exception>
		public new MessageId this[int index]
		{
			get { return (MessageId)base[index]; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				base[index] = value;
			}
		}

		/// <summary>
		/// Returns a <b><see cref="String"/></b> that contains the value of all <see cref="MessageId">message identifiers</see> in the collection.
		/// </summary>
		/// <returns>The <b><see cref="String"/></b> that represents the header.</returns>
		public override string ToString()
		{
			var sb = new StringBuilder();

			bool isFirst = true;
			foreach (MessageId messageId in this)
			{
				// Identifiers are separated by a single space and no comma, so two items give
				// "<a@x> <b@y>". Encode uses only a folding space between them.
				if (!isFirst) sb.Append(' ');
				isFirst = false;

				sb.Append(messageId.ToString());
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
			foreach (MessageId messageId in this)
			{
				if (!isFirst)
				{
					HeaderEncoder.WriteFoldingSpace(writer);
				}
				isFirst = false;

				messageId.Encode(writer);
			}
		}

        #endregion

		#region Parsing

		MessageIdCollection(HeaderParser reader) : this()
		{
			while (true)
			{
				// Commas and semicolons between identifiers are accepted on input even though
				// output never writes them.
				reader.SkipCFWS(',', ';');
				if (reader.EOF)
					break;

				// Add rejects a null result from Parse with ArgumentNullException.
				var messageID = (MessageId) MessageId.Parse(reader, false);
				Add(messageID);
			}
		}

		internal static IHeader Parse(HeaderParser reader)
		{
			return new MessageIdCollection(reader);
		}

		#endregion

        #region IEnumerable<MessageId> Members

		/// <summary>
		/// Copies all entries from the collection to a single-dimensional array.
		/// </summary>
		/// <param name="array">The array that is the destination of copied entries.</param>
		/// <param name="index">The zero-based index in the array at which copying begins.</param>
		public void CopyTo(MessageId[] array, int index)
		{
			base.CopyTo(array, index);
		}

        System.Collections.Generic.IEnumerator<MessageId> System.Collections.Generic.IEnumerable<MessageId>.GetEnumerator()
        {
            // The cast holds because the base collection is built for MessageId, and Add and the
            // indexer setter accept only that type.
            return this.SafeCast<MessageId>().GetEnumerator();
        }

        #endregion
    }
}
