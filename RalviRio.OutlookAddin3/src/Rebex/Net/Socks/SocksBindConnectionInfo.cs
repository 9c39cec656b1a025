/*
 * Holds a SOCKS bind's pending listening endpoint and pending connection as tasks.
 */
using System.Net;
using System.Threading.Tasks;

namespace Rebex.Net.Socks
{
	internal class SocksBindConnectionInfo
	{
		public Task<SocksConnection> ConnectionTask {get; set;}

		public Task<EndPoint> ListeningEndPoint {get; set;}
	}
}
