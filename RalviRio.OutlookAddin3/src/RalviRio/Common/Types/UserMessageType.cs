/*
 * Severity of a user message, each tagged with a lower-case StringValue.
 */
namespace RalviRio.Common.Types {
  public enum UserMessageType {
    [StringValue("information")]
    Information,
    [StringValue("warning")]
    Warning,
    [StringValue("error")]
    Error
  }
}
