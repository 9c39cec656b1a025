/*
 * Declares an internal class named CommonConstants that has no members.
 */
namespace Rebex.Utils
{
    internal class CommonConstants
    {
    }
}
