/*
 * Creates a new MonitoredSocket on each CreateSocket call, all reporting to the one monitor given
 * at construction.
 */
using Rebex.Net;

internal sealed class MonitoredSocketFactory : ISocketFactory
{
    private ConnectionMonitor _connectionMonitor;

    public MonitoredSocketFactory(ConnectionMonitor connectionMonitor)
    {
        _connectionMonitor = connectionMonitor;
    }

    ISocket ISocketFactory.CreateSocket()
    {
        return new MonitoredSocket(_connectionMonitor);
    }
}
