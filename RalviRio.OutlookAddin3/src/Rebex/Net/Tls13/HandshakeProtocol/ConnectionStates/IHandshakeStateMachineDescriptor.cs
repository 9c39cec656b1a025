/*
 * Answers whether the handshake may move from one state to another, given either state ids or
 * state objects.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
    internal interface IHandshakeStateMachineDescriptor
    {
        bool IsTransitionAllowed(HandshakeState oldState, HandshakeState newState);

        bool IsTransitionAllowed(IHandshakeConnectionState oldState, IHandshakeConnectionState newState);
    }
}
