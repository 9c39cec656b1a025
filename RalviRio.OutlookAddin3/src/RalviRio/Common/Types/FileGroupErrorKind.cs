/*
 * Error kinds for a file group, each tagged with a camel-case StringValue; None is 0.
 */
namespace RalviRio.Common.Types {
  public enum FileGroupErrorKind {
    [StringValue("none")]
    None,
    [StringValue("undefined")]
    Undefined,
    [StringValue("noEncryptionKey")]
    NoEncryptionKey,
    [StringValue("foreign")]
    Foreign,
    [StringValue("invalidProperties")]
    InvalidProperties
  }
}
