/*
 * Delegate that receives one line of text to write.
 */
namespace RalviRio.Common
{
  public delegate void WriteLineCallback(string line);
}
