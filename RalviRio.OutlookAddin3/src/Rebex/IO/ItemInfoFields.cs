/*
 * Field selection flags, where All (0x7F = 127) covers all seven bits from Type (1) to Accessed
 * (64).
 */
using System;

namespace Rebex.IO
{
  [Flags]
  internal enum ItemInfoFields
  {
    Type = 1,
    Flags = 2,
    Name = 4,
    Length = 8,
    Created = 16, // 0x00000010
    Modified = 32, // 0x00000020
    Accessed = 64, // 0x00000040
    All = Accessed | Modified | Created | Length | Name | Flags | Type, // 0x0000007F
  }
}
