/*
 * License kind, either Full (zero) or Trial.
 */
namespace Rebex
{
  internal enum LicenseType
  {
    Full,
    Trial,
  }
}
