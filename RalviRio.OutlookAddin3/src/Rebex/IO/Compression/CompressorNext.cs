/*
 * Which part of a block is handled next. The values skip 2 and jump from Data (6) to Analyze (15).
 */
namespace Rebex.IO.Compression
{
  internal enum CompressorNext
  {
    BlockHeaderBit = 0,
    BlockCompressType = 1,
    NoCompressLen = 3,
    NoCompressNlen = 4,
    DynamicTree = 5,
    Data = 6,
    Analyze = 15, // 0x0000000F
  }
}
