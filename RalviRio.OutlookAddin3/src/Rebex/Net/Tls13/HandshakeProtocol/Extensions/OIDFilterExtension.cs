/*
 * Wraps a non-empty list of OIDFilter entries with validity tracking and list-based equality; it
 * only stores and compares the list.
 */
using System;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct OIDFilterExtension : IEquatable<OIDFilterExtension>
    {
        [ReadOnlyField]
        private readonly bool _isValid;

        [ReadOnlyField]
        private readonly ArrayView<OIDFilter> _filters;

        public OIDFilterExtension(ArrayView<OIDFilter> filters) : this()
        {
            // An empty list is rejected, so every valid instance carries at least one filter; the
            // exception is ArgumentNullException even though the argument is an empty view rather
            // than null.
            if (filters.IsEmpty) {
                throw new ArgumentNullException("filters");
            }

            _filters = filters;
            _isValid = true;
        }

        public ArrayView<OIDFilter> Filters
        {
            get { return _filters; }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public bool Equals(OIDFilterExtension other)
        {
            return Filters.Equals(other.Filters);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is OIDFilterExtension && Equals((OIDFilterExtension) obj);
        }

        public override int GetHashCode()
        {
            return Filters.GetHashCode();
        }

    }
}
