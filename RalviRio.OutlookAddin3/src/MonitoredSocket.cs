/*
 * Socket that passes data through unchanged and reports the byte count of each send and receive to
 * a connection monitor; a null monitor turns reporting off.
 */
using System.Net.Sockets;
using Rebex.Net;

internal sealed class MonitoredSocket : ProxySocket, ISocket
{
    private ConnectionMonitor _connectionMonitor;

    public MonitoredSocket(ConnectionMonitor connectionMonitor)
    {
        _connectionMonitor = connectionMonitor;
    }

    int ISocket.Send(byte[] buffer, int offset, int count, SocketFlags socketFlags)
    {
        // The number reported is the one the base call returned, not the requested count.
        int sent = base.Send(buffer, offset, count, socketFlags);
        if (_connectionMonitor != null)
        {
            _connectionMonitor.DataSent(sent);
        }
        return sent;
    }

    int ISocket.Receive(byte[] buffer, int offset, int count, SocketFlags socketFlags)
    {
        int received = base.Receive(buffer, offset, count, socketFlags);
        if (_connectionMonitor != null)
        {
            _connectionMonitor.DataReceived(received);
        }
        return received;
    }
}
