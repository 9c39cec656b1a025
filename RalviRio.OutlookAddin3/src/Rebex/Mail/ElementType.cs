/*
 * Element kinds with explicit values 0 to 4, with Group as zero.
 */
namespace Rebex.Mail
{
  internal enum ElementType
  {
    Group = 0,
    Control = 1,
    Text = 2,
    Escaped = 3,
    Encoded = 4,
  }
}
