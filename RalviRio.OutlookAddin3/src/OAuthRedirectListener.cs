/*
 * Receives an OAuth authorization redirect on a local HTTP endpoint. The constructor reserves a
 * free loopback port and starts listening at its localhost URI, which callers pass on as the
 * redirect target. Run serves requests in the background. Each request gets a small HTML page, and
 * ProcessAuthorizationCode or ProcessError is raised with the query value. Stop ends listening
 * and, with it, the background loop.
 */
using System;
using System.Net;
using System.Threading;
using System.Web;
using RalviRio.Common.GoogleApi;

internal sealed class OAuthRedirectListener
{
    HttpListener listener;

    public string RedirectUri { get; private set; }

    public OAuthRedirectListener()
    {
        // GetRandomTcpPort binds a temporary socket to port 0 and returns the port the system
        // assigned.
        int port = GetRandomTcpPort();
        RedirectUri = $"http://localhost:{port}/";

        listener = new HttpListener();
        listener.Prefixes.Add(RedirectUri);
        listener.Start();
    }

    public void Run()
    {
        // The caller's cultures are captured so that worker threads render the localized response
        // text in the same language.
        var culture = Thread.CurrentThread.CurrentCulture;
        var uiCulture = Thread.CurrentThread.CurrentUICulture;

        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                // GetContext blocks until a request arrives, and each request is handled on its
                // own pool item. After Stop, GetContext throws, and the outer catch ends the loop.
                while (listener.IsListening)
                {
                    ThreadPool.QueueUserWorkItem((httpListenerContext) =>
                    {
                        Thread.CurrentThread.CurrentCulture = culture;
                        Thread.CurrentThread.CurrentUICulture = uiCulture;
                        try
                        {
                            ProcessRequest(httpListenerContext as HttpListenerContext);
                        }
                        catch { }
                    }, listener.GetContext());
                }
            }
            catch { }
        });
    }

    public void Stop()
    {
        listener.Stop();
        listener.Close();
    }

    /// <summary>
    /// Both events are raised on thread-pool threads, after the response has been sent.
    /// </summary>
    public event EventHandler<ValueEventArgs<string>> ProcessAuthorizationCode;
    public event EventHandler<ValueEventArgs<string>> ProcessError;

    void ProcessRequest(HttpListenerContext context)
    {
        if (context.Request.HttpMethod != "GET")
        {
            SendResponse(context.Response, HttpStatusCode.MethodNotAllowed);
            return;
        }

        string error = context.Request.QueryString["error"];
        string code = context.Request.QueryString["code"];
        // An error parameter takes precedence over code; a request with neither gets 400.
        if (!string.IsNullOrEmpty(error))
        {
            SendResponse(context.Response, HttpStatusCode.OK, showError: true);
            ProcessError?.Invoke(this, new ValueEventArgs<string> { Value = error });
        }
        else if (!string.IsNullOrEmpty(code))
        {
            SendResponse(context.Response, HttpStatusCode.OK);
            ProcessAuthorizationCode?.Invoke(this, new ValueEventArgs<string> { Value = code });
        }
        else
        {
            SendResponse(context.Response, HttpStatusCode.BadRequest);
        }
    }

    void SendResponse(HttpListenerResponse response, HttpStatusCode statusCode, bool showError = false)
    {
        string statusDescription = HttpWorkerRequest.GetStatusDescription((int)statusCode);
        // Non-OK statuses show the enum name and the standard text; for example, 405 gives
        // MethodNotAllowed - Method Not Allowed.
        string message = statusCode == HttpStatusCode.OK ?
            (showError ? SR.ConsentProcessErrorMessage : SR.ConsentProcessSuccessMessage)
            : $"{statusCode} - {statusDescription}.";

        string responseString = 
@"<!DOCTYPE html><html><head><meta charset=""UTF-8"" /><title>" + SR.ConsentGmailAuthorizationTitle + @"</title></head><body><h2>" + message + @"</h2></body></html>";

        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);

        response.StatusCode = (int)statusCode;
        response.KeepAlive = false;
        response.ContentType = "text/html";
        response.ContentEncoding = System.Text.Encoding.UTF8;
        // The length is the UTF-8 byte count, not the character count, and the connection is not
        // kept alive.
        response.ContentLength64 = buffer.Length;
        response.OutputStream.Write(buffer, 0, buffer.Length);
        response.OutputStream.Flush();
        response.OutputStream.Close();
        response.Close();
    }

    int GetRandomTcpPort()
    {
        var tempListener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        tempListener.Start();
        try
        {
            return ((IPEndPoint)tempListener.LocalEndpoint).Port;
        }
        finally
        {
            tempListener.Stop();
        }
    }
}
