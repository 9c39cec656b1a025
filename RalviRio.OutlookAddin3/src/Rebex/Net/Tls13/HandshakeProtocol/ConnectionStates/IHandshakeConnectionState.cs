using System;
using System.Collections.Generic;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
    /// <summary>
    /// Immutable state node: a message handler returns a transition result instead of changing the
    /// current state.
    /// </summary>
    internal interface IHandshakeConnectionState : IDisposable
    {
        /// <summary>
        /// Role of this endpoint. It is not derived from TLS protocol
        /// but from who started the connection
        /// </summary>
        EndPointRole EndPointRole { get; }

        HandshakeState StateId { get; }

        long TlsConnectionId { get; }
        
        /// <summary>
        /// Required transition sequence for current state
        /// </summary>
        IEnumerable<IHandshakeConnectionState> History { get; }

        /// <summary>
        /// State preceding current state if exists (e.g start state has no previous state) 
        /// </summary>
        Optional<IHandshakeConnectionState> PreviousState { get; }

        /// <summary>
        /// Handshake messages seen up to this state, in order; they make up the transcript.
        /// </summary>
        IEnumerable<HandshakeMessageBase> HandshakeMessages { get; }

        /// <summary>
        /// Last generated secrets in last handshake 
        /// </summary>
        Optional<KeyScheduleResultBase> LastTlsSecrets { get; }

        /// <summary>
        /// Each state handles only the messages that are valid for it; other messages give a failed
        /// result.
        /// </summary>
        Tls13Result<HandshakeTransitionResult> HandleMessage(ClientHandshakeStartPseudoMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(KeyUpdateMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(CertificateRequestMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(CertificateMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(CertificateVerifyMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(ServerHelloMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(EncryptedExtensionsMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(FinishedMessage message);
        
        Tls13Result<HandshakeTransitionResult> HandleMessage(NewSessionTicketMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(ClientHelloMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(EndOfEarlyDataMessage message);
        Tls13Result<HandshakeTransitionResult> HandleMessage(ClientDisconnectedPseudoMessage message);
        
        /// <summary>
        /// Returns generated secrets in last handshake 
        /// </summary>
        Optional<KeyScheduleResultBase> TryGetTlsSecrets(KeyScheduleType keyScheduleType);

        /// <summary>
        /// Gets and removes generated secrets in last handshake
        /// </summary>
        Optional<KeyScheduleResultBase> RemoveTlsSecrets(KeyScheduleType keyScheduleType);
        
        /// <summary>
        /// Removes secrets from memory
        /// </summary>
        void DestroyAllSecrets();
    }
}
