/*
 * Availability answer of No, Yes or Unknown, plus NotSupported, with No as the zero default.
 */
namespace Rebex
{
  internal enum CommandAvailabilityState
  {
    No,
    Yes,
    Unknown,
    NotSupported,
  }
}
