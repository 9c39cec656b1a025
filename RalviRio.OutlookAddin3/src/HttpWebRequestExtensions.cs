/*
 * Synchronous wrappers around HttpWebRequest's Begin/End calls that enforce request.Timeout. Each
 * waits on the async handle for that many milliseconds. If the wait runs out, it aborts the
 * request and throws a WebException with Timeout status; otherwise it completes with the matching
 * End call.
 */
using System.Net;

internal static class HttpWebRequestExtensions
{
    public static System.IO.Stream GetRequestStreamWithTimeout(this HttpWebRequest request)
    {
        var result = request.BeginGetRequestStream(null, null);
        if ( !result.AsyncWaitHandle.WaitOne(request.Timeout) )
        {
            request.Abort();
            throw new WebException("Requesting the request stream timed out.", WebExceptionStatus.Timeout);
        }

        return request.EndGetRequestStream(result);
    }

    public static WebResponse GetResponseWithTimeout(this HttpWebRequest request)
    {
        var result = request.BeginGetResponse(null, null);
        if ( !result.AsyncWaitHandle.WaitOne(request.Timeout) )
        {
            request.Abort();
            throw new WebException("Requesting the response stream timed out.", WebExceptionStatus.Timeout);
        }

        return request.EndGetResponse(result);
    }
}
