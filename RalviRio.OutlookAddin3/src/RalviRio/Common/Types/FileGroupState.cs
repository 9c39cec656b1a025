/*
 * States of a file group, each tagged with a camel-case StringValue text.
 */
namespace RalviRio.Common.Types {
  public enum FileGroupState {
    [StringValue("disabled")]
    Disabled,
    [StringValue("writeProtected")]
    WriteProtected,
    [StringValue("normal")]
    Normal,
    [StringValue("current")]
    Current
  }
}
