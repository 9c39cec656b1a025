/*
 * Direction of a codec, with Compress as the zero default and Decompress as the other value.
 */
namespace Rebex.IO.Compression
{
  internal enum CompressionType
  {
    Compress,
    Decompress,
  }
}
