/*
 * Compressor status numbered from 1, so the zero value has no name.
 */
namespace Rebex.IO.Compression
{
  internal enum CompressorState
  {
    NewInput = 1,
    MoreOutput = 2,
    Finish = 3,
  }
}
