using System;
using System.IO;
using System.Text;
using Rebex.Utils;

namespace Rebex.Mime.Headers
{
    /// <summary>
    /// Represents the collection of <b>list-command-url</b>s listed in the <see cref="ListCommand"/> header.
    /// </summary>
    /// <seealso cref="ListCommand.Commands"/>
    /// <seealso cref="ListCommandUrl"/>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class ListCommandUrlCollection : HeaderValueCollection, System.Collections.Generic.IEnumerable<ListCommandUrl>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Constructs an empty list of <b>list-command-urls</b>.
        /// </summary>
        public ListCommandUrlCollection() : base(typeof(ListCommandUrl))
        {
        }

        /// <summary>
        /// Converts the specified <see cref="ListCommandUrl"/> into the list of <b>list-command-url</b>s with one item.
        /// </summary>
        /// <param name="url">The <see cref="ListCommandUrl"/> that will be inserted into the <b>ListCommandCollection</b> as its first item.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="url"/> is <c>null</c>.</exception>
        public static implicit operator ListCommandUrlCollection(ListCommandUrl url)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            // The collection initializer calls Add(ListCommandUrl), which checks for null again.
            return new ListCommandUrlCollection { url };
        }

        /// <summary>
        /// Converts the specified <see cref="string"/> into the list of <b>list-command-url</b>s.
        /// </summary>
        /// <param name="urls">The <b>list-command-urls</b> in the form "url-item, ...".</param>
        /// <exception cref="ArgumentNullException">The <paramref name="urls"/> is <c>null</c>.</exception>
        public static implicit operator ListCommandUrlCollection(string urls)
        {
            if (urls == null)
                throw new ArgumentNullException("urls");

            // Parsing uses the same separators as the private constructor below, so "a, b" and "a;
            // b" both give two items.
            return new ListCommandUrlCollection(new HeaderParser(urls));
        }

        /// <summary>
        /// Appends the specified <see cref="ListCommandUrl"/> to the end of the <b>ListCommandUrlCollection</b>.
        /// </summary>
        /// <param name="url">The <see cref="ListCommandUrl"/> to append.</param>
        /// <returns>The index at which the entry has been added.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="url"/> is <c>null</c>.</exception>
        public int Add(ListCommandUrl url)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            return base.Add(url);
        }

        /// <summary>
        /// Gets or sets the <see cref="ListCommandUrl"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item.</param>
        /// <returns>The <see cref="ListCommandUrl"/> item at the specified index.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="index"/> is out of range.</exception>
        public new ListCommandUrl this[int index]
        {
            get { return (ListCommandUrl) base[index]; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                base[index] = value;
            }
        }

        /// <summary>
        /// Returns a <b><see cref="String"/></b> that contains the value of all <b>list-command-urls</b> in the collection.
        /// </summary>
        /// <returns>The <b><see cref="String"/></b> that represents the header.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            bool isFirst = true;
            foreach (ListCommandUrl listCommandUrl in this)
            {
                // The string form joins items with ", ", so two items give "A, B". Encode writes
                // the same comma but uses a folding space in place of the plain space.
                if (!isFirst) sb.Append(", ");
                isFirst = false;
                sb.Append(listCommandUrl.ToString());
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
            foreach (ListCommandUrl listCommandUrl in this)
            {
                if (!isFirst)
                {
                    // The comma comes before the folding space, so a line fold never separates an
                    // item from the comma after it.
                    writer.Write(",");
                    HeaderEncoder.WriteFoldingSpace(writer);
                }
                isFirst = false;
                listCommandUrl.Encode(writer);
            }
        }

        #endregion

        #region Parsing

        private ListCommandUrlCollection(HeaderParser reader) : this()
        {
            while (true)
            {
                // The loop ends only when the reader is at end of input after this skip. Comments,
                // whitespace and the listed characters before an item are passed over, so an empty
                // string gives an empty collection.
                reader.SkipCFWS(',', ';', '<');
                if (reader.EOF)
                    break;

                // ListCommandUrl.Parse has to consume input on every pass; if it returned without
                // moving the reader, this loop would never end.
                var url = ListCommandUrl.Parse(reader);
                // Goes through the typed Add, so a null result from Parse throws
                // ArgumentNullException instead of storing a null item.
                this.Add(url);
            }
        }

        internal static IHeader Parse(HeaderParser reader)
        {
            return new ListCommandUrlCollection(reader);
        }

        #endregion

        #region IEnumerable<ListCommandUrl> Members

        /// <summary>
        /// Copies all entries from the collection to a single-dimensional array.
        /// </summary>
        /// <param name="array">The array that is the destination of copied entries.</param>
        /// <param name="index">The zero-based index in the array at which copying begins.</param>
        public void CopyTo(ListCommandUrl[] array, int index)
        {
            base.CopyTo(array, index);
        }

        System.Collections.Generic.IEnumerator<ListCommandUrl> System.Collections.Generic.IEnumerable<ListCommandUrl>.GetEnumerator()
        {
            // The cast holds because the base collection is built for ListCommandUrl, and both Add
            // and the indexer setter accept only that type.
            return this.SafeCast<ListCommandUrl>().GetEnumerator();
        }

        #endregion
    }
}
