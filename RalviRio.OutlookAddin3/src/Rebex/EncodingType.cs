/*
 * Coarse text encoding class: eight-bit, UTF-8, or any other encoding.
 */
namespace Rebex
{
  internal enum EncodingType
  {
    EightBit,
    UTF8,
    Other,
  }
}
