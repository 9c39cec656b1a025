using System;

using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    /// <summary>
    /// A unit type to cover all unknown extension cases.
    /// </summary>
    internal struct UnknownExtension
    {
        public static UnknownExtension ToSpecificExtension(Messages.Extension extension)
        {
            // Always throws: unknown extensions have no typed form, and the format placeholder is
            // never filled in.
            throw new InvalidOperationException("Could not create typed unknown extension {0}.");
        }
    }
}
