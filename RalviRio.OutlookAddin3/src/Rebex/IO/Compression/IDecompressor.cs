/*
 * An ICompressor that also reports whether it is waiting for a new block.
 */
namespace Rebex.IO.Compression
{
  internal interface IDecompressor : ICompressor
  {
    bool IsAwaitingNewBlock { get; }
  }
}
