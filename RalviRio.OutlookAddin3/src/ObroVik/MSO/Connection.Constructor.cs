using System;

namespace ObroVik.MSO
{
  // The rest of Connection (ADXRemoteObject.cs).
  internal partial class Connection
  {
    /// <summary>
    ///   A connection of a sink. The cookie counts up across the process; it is the connection's
    ///   tag, so ConnectionPoint.Unadvise finds the connection by its cookie.
    /// </summary>
    public Connection(object sink)
      : base(sink, System.Threading.Interlocked.Increment(ref cookieCnt))
    {
      data.pUnk = sink;
      data.dwCookie = int.Parse(NameTag);
    }
  }
}
