/*
 * Drives the handshake state machine by asking each incoming message to compute a transition from
 * the current connection state. The state is carried between calls as the node's second argument
 * and starts from initialState. If the message reports an error, or the descriptor forbids the
 * resulting transition, the connection moves to ClientDisconnected and an error result goes
 * downstream. Otherwise the transition's next state becomes the node state. CanAccept keeps
 * EmptyPseudoMessage placeholders from the deserializer out of this node.
 */
namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    using System;
    using System.Threading.Tasks;
    using Rebex.Net.DataFlow;
    using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Tasks;

    /// <summary>
    /// Node that represents processing function for TLS HandshakeMessage.
    /// </summary>
    internal static class HandshakeProcessMessageNode
    {
        /// <summary>
        /// Creates function of Handshake messages processing.
        /// </summary>
        /// <param name="initialState">The initial connection state.</param>
        /// <param name="connectionStateFactory">The connection state factory.</param>
        /// <param name="handshakeStateMachineDescriptor">The handshake state machine descriptor.</param>
        /// <returns>
        /// Handshake message handling function
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// initialState
        /// or
        /// handshakeStateMachineDescriptor
        /// </exception>
        public static Func<HandshakeMessageBase, IHandshakeConnectionState, Task<TransformFuncResultPair<IHandshakeConnectionState, Tls13Result<HandshakeTransitionResult>>>>
            ProcessMessageFunc(IHandshakeConnectionState initialState, IHandshakeConnectionStateFactory connectionStateFactory, IHandshakeStateMachineDescriptor handshakeStateMachineDescriptor)
        {
            if (initialState == null)
            {
                throw new System.ArgumentNullException("initialState");
            }

            if (handshakeStateMachineDescriptor == null)
            {
                throw new System.ArgumentNullException("handshakeStateMachineDescriptor");
            }

            return (message, lastState) =>
            {
                // No state is stored before the first message, so the initial state is used.
                lastState = lastState ?? initialState;
                Tls13Result<HandshakeTransitionResult> handleMessageResult = message.TriggerTransition(lastState);
                return
                    handleMessageResult.Match(error =>
                        {
                            // On error a ClientDisconnected state is created from the last one
                            // unless it is already disconnected, and the message's own error is
                            // passed on unchanged.
                            var state = lastState.StateId != HandshakeState.ClientDisconnected
                                            ? connectionStateFactory.CreateState(lastState, HandshakeState.ClientDisconnected)
                                            : lastState;
                            return TransformFuncResultPair.MakeResult<Tls13Result<HandshakeTransitionResult>, IHandshakeConnectionState>(state, handleMessageResult);
                        },
                        result =>
                            {
                                var nextState = result.NextState;
                                // A successful transition is still checked against the descriptor,
                                // and a forbidden one is replaced by an internal error alert while
                                // the message's next state is discarded.
                                if (handshakeStateMachineDescriptor.IsTransitionAllowed(lastState, nextState))
                                {
                                    return TransformFuncResultPair.MakeResult<Tls13Result<HandshakeTransitionResult>, IHandshakeConnectionState>(nextState, handleMessageResult);
                                }

                                var invalidTransitionError = makeInvalidTransitionError(lastState, nextState);
                                return
                                    TransformFuncResultPair.MakeResult<Tls13Result<HandshakeTransitionResult>, IHandshakeConnectionState>(
                                        connectionStateFactory.CreateState(lastState, HandshakeState.ClientDisconnected), invalidTransitionError);
                            }).AsTask();
            };
        }

        /// <summary>
        /// Determines whether this instance can accept the specified handshake message.
        /// </summary>
        /// <param name="handshakeMessage">The handshake message.</param>
        /// <param name="context">IO data flow context.</param>
        /// <returns>
        /// <c>true</c> if this instance can accept the specified handshake message; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAccept(Tls13Result<HandshakeMessageBase> handshakeMessage, IDataFlowContext context)
        {
            // Errors always pass so they reach the state machine; successful messages pass unless
            // they are the placeholder for an incomplete message.
            return handshakeMessage.Match(_ => true, message => message.Header.MessageType != HandshakeMessageType.EmptyPseudoMessage);
        }

        private static Tls13Result<HandshakeTransitionResult> makeInvalidTransitionError(IHandshakeConnectionState lastState, IHandshakeConnectionState nextState)
        {
            // The error text names both state ids, for example "Initial state A - target state B",
            // to show which transition was rejected.
            return
                Tls13Error.CreateInternalServerErrorAlert(new Tls13HandshakeException(
                    string.Format("Handshake transition is not allowed: Initial state {0} - target state {1}.", lastState.StateId, nextState.StateId))).ToTls13Result<HandshakeTransitionResult>();
        }
    }
}
