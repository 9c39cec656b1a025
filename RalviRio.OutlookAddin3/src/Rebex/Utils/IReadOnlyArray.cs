/*
 * Offers only an indexer and Count, so holders can read items but not change them.
 */
namespace Rebex.Utils
{
    internal interface IReadOnlyArray<TItem>
    {
        TItem this[int index] { get; }
        int Count { get; }
    }
}
