/*
 * Wraps the extension list of one handshake message and answers per-type lookups and the total
 * encoded size, caching each answer once it is computed. Create hands out a shared EmptyOwner for
 * an empty list; EmptyOwner answers every query with a constant and builds no caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal class HandshakeExtensionsOwner : IHandshakeExtensionsOwner
    {
        private static IHandshakeExtensionsOwner _empty = new EmptyOwner();

        /// <summary>
        /// The given order is kept, so GetExtensions returns matches in message order.
        /// </summary>
        [ReadOnlyField] private ArrayView<Extension> _extensions;
        private readonly Func<ExtensionType, IEnumerable<Extension>> _getExtensionsFunc;
        private readonly Func<int> _getExtensionsTlsVectorLengthFunc;

        public HandshakeExtensionsOwner(ArrayView<Extension> extensions)
        {
            _extensions = extensions;
            _getExtensionsFunc = getExtensionsInner;
            // Memoized per extension type, so each type is filtered once and later calls reuse the
            // cached result.
            _getExtensionsFunc = FuncUtils.Memoize(_getExtensionsFunc);
            _getExtensionsTlsVectorLengthFunc = getExtensionsTlsVectorLengthInner;
            _getExtensionsTlsVectorLengthFunc = FuncUtils.Memoize(_getExtensionsTlsVectorLengthFunc);
        }

        public ArrayView<Extension> Extensions
        {
            get { return _extensions; }
        }

        public static IHandshakeExtensionsOwner Empty
        {
            get { return _empty; }
        }

        public IEnumerable<Extension> GetExtensions(ExtensionType extensionType)
        {
            return _getExtensionsFunc(extensionType);
        }

        public int GetExtensionsTlsVectorLength()
        {
            return _getExtensionsTlsVectorLengthFunc();
        }

        public bool HasExtension(ExtensionType extensionType)
        {
            return GetExtensions(extensionType).Any();
        }

        /// <summary>
        /// ToArray turns the filter into a fixed snapshot, so the cached result is not a query
        /// rerun on every enumeration. If a type appears more than once, every occurrence is
        /// returned.
        /// </summary>
        public IEnumerable<Extension> getExtensionsInner(ExtensionType extensionType)
        {
            // we don't care when we don't have a capability of (efficient) grouping in the .NET 4.0, ;)
            return _extensions.Where(extension => extension.ExtensionType == extensionType).ToArray();
        }

        public static IHandshakeExtensionsOwner Create(ArrayView<Extension> extensions)
        {
            // Every empty view gets the single shared EmptyOwner instance.
            if (!extensions.IsEmpty)
            {
                IHandshakeExtensionsOwner owner = new HandshakeExtensionsOwner(extensions);
                return owner;
            }
            else
                return Empty;
        }

        private int getExtensionsTlsVectorLengthInner()
        {
            // Sums the full length of each extension including its type tag; extensions of 6 and
            // 42 bytes give 48. The vector's own 2-byte length prefix is not included.
            return _extensions.Aggregate(0, (currentBytesCount, extension) => currentBytesCount + extension.GetTlsLength());
        }

        private class EmptyOwner : IHandshakeExtensionsOwner
        {
            public ArrayView<Extension> Extensions
            {
                get { return ArrayView<Extension>.Empty; }
            }

            public IEnumerable<Extension> GetExtensions(ExtensionType extensionType)
            {
                return Enumerable.Empty<Extension>();
            }

            public int GetExtensionsTlsVectorLength()
            {
                return 0;
            }

            public bool HasExtension(ExtensionType extensionType)
            {
                return false;
            }
        }
    }
}
