/*
 * Flag rights for a user, one bit each. All is 0xffff, so it also sets bits that no named right
 * uses.
 */
using System;

namespace RalviRio.Common.Types
{
  [Flags]
  public enum UserRights
  {
    None = 0x0000,
    Login = 0x0001,
    ChangePassword = 0x0002,
    Import = 0x0004,
    ModifyImportProfiles = 0x0008,
    Export = 0x0010,
    ModifyExportProfiles = 0x0020,
    Delete = 0x0040,
    All = 0xffff,
  }
}
