/*
 * Declares a push-style codec. SetInput supplies a byte range with a BlockFlag, Process writes
 * into an output range and returns an int, Finish returns an int, and State reports the current
 * CompressorState.
 */
namespace Rebex.IO.Compression
{
  internal interface ICompressor
  {
    CompressorState State { get; }

    void SetInput(byte[] input, int offset, int count, BlockFlag flag);

    int Process(byte[] output, int offset, int count);

    int Finish();
  }
}
