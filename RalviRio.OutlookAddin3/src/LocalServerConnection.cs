/*
 * Client session that calls an in-process server API instead of going over a network. Dispatch
 * runs the named method on the thread pool inside a session opened with a loopback endpoint and an
 * empty session ID. It writes the reply into a memory stream and rewinds that stream for the
 * caller. The session reports all user rights and takes its product type from environment
 * information read once at construction.
 */
using System.IO;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Types;
using RalviRio.Core;

internal sealed class LocalServerConnection : ClientSessionBase
{
    private IUncheckedAdminApi _serviceInstance;
    private EnvironmentInfo _serverEnvironmentInfo;

    /// <summary>
    /// One loopback endpoint with port 0, shared by every instance and passed as the caller address
    /// on each local call.
    /// </summary>
    private static System.Net.IPEndPoint LocalIPEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0);

    public LocalServerConnection(IUncheckedAdminApi serviceInstance)
    {
        _serviceInstance = serviceInstance;
        _serverEnvironmentInfo = Intf.ServerGetEnvironmentInfo();
    }

    public override void Dispose()
    {
    }

    protected override Stream Dispatch(string method, Stream requestStream)
    {
        var responseStream = new MSMemoryStream();
        try
        {
            ThreadUtilities.ThreadPoolInvoke(delegate()
            {
                _serviceInstance.SessionInvoke(new ClientEndpoint(LocalIPEndPoint), MSBinaryString.Empty,
                    delegate(IAdminApi s)
                    {
                        // Both streams are rewound: the request so it is read from its start, the
                        // response so the caller reads it from its start.
                        requestStream.Seek(0, SeekOrigin.Begin);
                        RpcDispatcher.Invoke(s, method, new BinaryReader(requestStream), new BinaryWriter(responseStream));
                        responseStream.Seek(0, SeekOrigin.Begin);
                    });
            });
            return responseStream;
        }
        catch
        {
            DisposeHelper.DisposeAndNull(ref responseStream);
            throw;
        }
    }

    public override UserRights UserEffectiveRights
    {
        get
        {
            return UserRights.All;
        }
    }

    public override ProductType ProductType
    {
        get
        {
            return _serverEnvironmentInfo.ProductType;
        }
    }

    public override EnvironmentInfo ServerEnvironmentInfo
    {
        get
        {
            return _serverEnvironmentInfo;
        }
    }
}
