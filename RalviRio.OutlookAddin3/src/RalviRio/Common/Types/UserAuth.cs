/*
 * Lists the two user authentication modes; Integrated is 0, the default.
 */
namespace RalviRio.Common.Types {
  public enum UserAuth {
    Integrated,
    DirectoryServices
  }
}
