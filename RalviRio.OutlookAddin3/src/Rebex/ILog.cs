/*
 * Declares a leveled log sink that takes an area and a message, with an overload that also passes
 * a byte range from a buffer.
 */
namespace Rebex
{
  internal interface ILog
  {
    LogLevel Level { get; }

    void Write(LogLevel level, string area, string message);

    void Write(
      LogLevel level,
      string area,
      string message,
      byte[] buffer,
      int offset,
      int length);
  }
}
