/*
 * Describes one message row in a search result, with shortcuts derived from its flags and a
 * field-by-field equality check.
 */
using System;

namespace RalviRio.Common.Types
{
    sealed class SearchResultItem : IEquatable<SearchResultItem>
    {
        #region Properties

        public int? Index;
        public int GlobalId;
        public long Mid;
        public string Folder;
        public DateTime Date;
        public string FromOrTo;
        public string Subject;
        public MessageFlags Flags;
        public DateTime? ArcDate;

        /// <summary>
        /// Both shortcuts test that every bit of the named MessageFlags value is set in Flags.
        /// </summary>
        public bool Outgoing => (this.Flags & MessageFlags.Outgoing) == MessageFlags.Outgoing;

        public bool HasAttachment => (this.Flags & MessageFlags.HasAttachments) == MessageFlags.HasAttachments;

        #endregion

        #region IEquatable Implementation 

        /// <summary>
        /// Equality compares every stored field, including the nullable Index and ArcDate. The text
        /// fields use ordinal string comparison.
        /// </summary>
        public bool Equals(SearchResultItem other)
        {
            return this.GlobalId == other.GlobalId &&
                this.Mid == other.Mid &&
                this.Folder == other.Folder &&
                this.Date == other.Date &&
                this.ArcDate == other.ArcDate &&
                this.FromOrTo == other.FromOrTo &&
                this.Subject == other.Subject &&
                this.Flags == other.Flags &&
                this.Index == other.Index;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        #endregion
    }
}
