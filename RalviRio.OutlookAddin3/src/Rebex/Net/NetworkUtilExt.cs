using System;
using System.Collections.Generic;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Rebex.Net
{
	internal static class NetworkUtilExt
	{
		public static ISocketFactory CreateFactory(ISocketFactory factory, ILogWriter logWriter)
		{
			// With no factory given, a new Proxy is created that carries the log writer.
			if (factory == null)
			{
				Proxy result = new Proxy();
				result.LogWriter = logWriter;
				return result;
			}

			var proxy = factory as Proxy;
			if (proxy != null)
			{
				// The log writer is applied to the result of Clone, not to the Proxy instance the
				// caller passed.
				proxy = proxy.Clone();
				proxy.LogWriter = logWriter;
				return proxy;
			}

			// Any other factory is returned unchanged, and logWriter is not applied to it.
			return factory;
		}

		/**
		 * TLS tunnel masks socket's connection state from SslSocket/SslBackendSocket. Other protocols (like FTP)
		 * need to check socket's state below TLS too. This function ensures that any type of socket can be tested
		 * for state.
		 */
		public static SocketState GetConnectionState(ISocket socket)
		{
			// An ISocketExt can report the state below a TLS layer. Other sockets fall back to
			// Connected.
			var socketExt = socket as ISocketExt;
			if (socketExt != null)
				return socketExt.GetConnectionState();

			return socket.Connected ? SocketState.Connected : SocketState.NotConnected;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static object CreateInstance(System.Type type, params object[] args)
		{
			return Activator.CreateInstance(type, args);
		}

		/// <summary>
		/// Returns endpoint IP addresses sorted by their types - returns first all IPv4 addresses and the all IPv6 addresses.
		/// </summary>
		/// <param name="entry">Host entry to get addresses from.</param>
		/// <returns>Sorted IP addresses.</returns>
		static IList<IPAddress> ToAddressArray(IPHostEntry entry)
		{
			// Addresses of other families are dropped, and the order within each family is kept.
			// For example, [v6a, v4a, v6b, v4b] becomes [v4a, v4b, v6a, v6b].
			var sortedList = new List<IPAddress>();
			// first put IPv4 addresses
			for (var i = 0; i < entry.AddressList.Length; i++)
			{
				var address = entry.AddressList[i];
				if (address.AddressFamily == AddressFamily.InterNetwork)
				{
					sortedList.Add(address);
				}
			}

			// then IPv6
			for (var i = 0; i < entry.AddressList.Length; i++)
			{
				var address = entry.AddressList[i];
				if (address.AddressFamily == AddressFamily.InterNetworkV6)
				{
					sortedList.Add(address);
				}
			}

			return sortedList;
		}

		/// <summary>
		/// Return all IP address for a host according to its serverName.
		/// This is used to loop through all IP address for a host to connect if one fails.
		/// </summary>
		/// <param name="serverName">Host name or IP address.</param>
		/// <param name="serverPort">We need to know the host port ( default 80 is not certain )</param>
		/// <returns>List of IPAddress</returns>
		public static IList<IPAddress> GetAddressList(string serverName, int serverPort)
		{
			// When ToEndPoint yields an endpoint, the single address is returned without a host
			// lookup.
			var endPoint = NetworkUtil.ToEndPoint(serverName, serverPort);
			if (endPoint != null)
			{
				// serverName is actually an IP address so there is not much to do
				return new []{ endPoint.Address };
			}

			try
			{
				var addresses = ToAddressArray(NetworkUtil.GetHostEntry(serverName));
				// A lookup whose entries are neither IPv4 nor IPv6 counts as a failure, so callers
				// never get an empty list.
				if (addresses.Count == 0)
				{
					throw new SocketException(11001);
				}
				return addresses;
			}
			catch (Exception ex)
			{
				// Every failure, including the empty-list case above, surfaces as
				// NameResolutionFailure with the original exception inside.
				throw new ProxySocketException("Unable to resolve host name: " + ex.Message, ProxySocketExceptionStatus.NameResolutionFailure, ex);
			}
		}
	}
}
