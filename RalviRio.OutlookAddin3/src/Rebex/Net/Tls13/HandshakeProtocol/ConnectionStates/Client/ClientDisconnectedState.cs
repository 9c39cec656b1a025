/*
 * Marks the client handshake as disconnected; it adds no message handling and only passes the
 * factory, serializer and prior state to the base with HandshakeState.ClientDisconnected.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
	internal class ClientDisconnectedState : HandshakeConnectionStateBase
	{
		public ClientDisconnectedState(IHandshakeConnectionStateFactory handshakeConnectionStateFactory, HandshakeConnectionStateBase previousState, IHandshakeMessageSerializer handshakeSerializer) : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, HandshakeState.ClientDisconnected)
		{
		}
	}
}
