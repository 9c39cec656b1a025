using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Provides commonly used extended key usage object identifier (OID) values.
    /// </summary>
    [ComVisible(false)]
    public sealed class ExtendedUsageOids
    {
        /// <summary>
        /// A private constructor, so no instance can be created.
        /// </summary>
        private ExtendedUsageOids()
        { }
    }
}
