/*
 * Groups a channel with its local and remote endpoints; the constructor sets all three, and each
 * stays writable afterward.
 */
using Rebex.Net.Channels;
using System.Net;

namespace Rebex.Net.Socks
{
	internal class SocksConnection
	{
		public SocksConnection(IChannel channel, EndPoint localEndPoint, EndPoint remoteEndPoint)
		{
			Channel = channel;
			LocalEndPoint = localEndPoint;
			RemoteEndPoint = remoteEndPoint;
		}

		public IChannel Channel {get;set;}

		public EndPoint LocalEndPoint {get; set;}

		public EndPoint RemoteEndPoint {get; set;}
	}
}
