using System;

namespace RalviRio.Common.Search
{
  /// <summary>
  /// State of a search that runs on the server in the background. The server's remote interface
  /// names it; the add-in calls none of its members.
  /// </summary>
  public sealed class AsyncSearchStatus
  {
  }
}
