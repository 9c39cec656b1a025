/*
 * Maps any exception to the TLS 1.3 alert description to report: a Tls13Exception's own alert
 * description, or InternalError for other exceptions and for a Tls13Exception without an alert.
 */
using System;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.Utils
{
  internal static class ExceptionExtensions
  {
    public static AlertDescription GetTls13AlertDescription(this Exception exception)
    {
      // Null is rejected, so a missing exception never falls through to InternalError.
      if (exception == null) { throw new ArgumentNullException("exception"); }

      var tls13Exception = exception as Tls13Exception;
      if (tls13Exception == null) { return AlertDescription.InternalError; }
      return tls13Exception.Tls13Alert.Match(alert => alert.AlertDescription, () => AlertDescription.InternalError);
    }
  }
}
