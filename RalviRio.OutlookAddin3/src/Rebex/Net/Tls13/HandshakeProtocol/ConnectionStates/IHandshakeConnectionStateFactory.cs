/*
 * Creates the client's first handshake state, and each later state from the previous state and a
 * target state id.
 */
using System;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
    internal interface IHandshakeConnectionStateFactory : IDisposable
    {
        IHandshakeConnectionState CreateClientInitialState(int tlsConnectionId, ILog log);

        IHandshakeConnectionState CreateState(IHandshakeConnectionState previousState, HandshakeState newStateId);
    }
}
