/*
 * Reports whether a padding setup uses any hash algorithm outside FIPS.
 */
namespace Rebex.Security.Cryptography.Interfaces
{
    internal interface IPaddingInfo
    {
        bool HasNonFipsHashAlgorithms { get; }
    }
}
