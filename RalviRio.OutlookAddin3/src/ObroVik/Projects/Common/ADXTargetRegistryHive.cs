/*
 * Names whether the 32-bit or the 64-bit registry view is targeted.
 */
namespace ObroVik.Projects.Common
{
    internal enum ADXTargetRegistryHive
    {
        trh32Bits = 0,
        trh64Bits = 1,
    }
}
