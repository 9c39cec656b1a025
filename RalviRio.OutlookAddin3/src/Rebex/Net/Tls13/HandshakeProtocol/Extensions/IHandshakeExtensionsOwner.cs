/*
 * Gives access to a list of extensions: filter them by type, test for presence, and get the
 * encoded vector length.
 */
using System.Collections.Generic;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal interface IHandshakeExtensionsOwner
    {
        ArrayView<Extension> Extensions { get; }
        IEnumerable<Extension> GetExtensions(ExtensionType extensionType);
        int GetExtensionsTlsVectorLength();

        bool HasExtension(ExtensionType extensionType);
    }
}
