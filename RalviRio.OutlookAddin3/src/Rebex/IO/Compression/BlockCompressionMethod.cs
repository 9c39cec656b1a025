/*
 * How a compressed block stores its data: uncompressed, with static Huffman coding, or with
 * dynamic Huffman coding.
 */
namespace Rebex.IO.Compression
{
  internal enum BlockCompressionMethod
  {
    NoCompression,
    StaticHuffman,
    DynamicHuffman,
  }
}
