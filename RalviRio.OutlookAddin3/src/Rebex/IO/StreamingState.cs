/*
 * Streaming phase, where the values skip 1 and go from Starting (0) to Streaming (2).
 */
namespace Rebex.IO
{
  internal enum StreamingState
  {
    Starting = 0,
    Streaming = 2,
    Finished = 3,
  }
}
