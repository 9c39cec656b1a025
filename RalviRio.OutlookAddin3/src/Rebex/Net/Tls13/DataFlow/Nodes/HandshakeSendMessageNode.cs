/*
 * Sends the messages from one handshake transition through the TLS channel and keeps
 * per-connection send state across calls. Before each message a ChangeCipherSpec is sent once the
 * first flight is done and none has been sent yet. Each message is then queued with the next
 * state's read secrets, plus its new secrets only when they differ from the last ones. The channel
 * is flushed after the last message, and again when the transition marks the first flight ready.
 * Sends and flushes are not awaited, and their failures are only written to debug output.
 */
namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    using System;
    using System.Threading.Tasks;
    using Rebex.Net.DataFlow;
    using Rebex.Net.Tls13.Compatibility;
    using Rebex.Net.Tls13.CryptoServices.KeySchedule;
    using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.RecordProtocol;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Tasks;
    using Rebex.Utils;
    using Rebex.Utils.Functional;

    /// <summary>
    /// Node that represents sending Handshake message.
    /// </summary>
    internal static class HandshakeSendMessageNode
    {
        /// <summary>
        /// Creates new handshake messages sending function.
        /// </summary>
        /// <param name="dataFlowChannel">The data flow channel.</param>
        /// <returns>
        /// Handshake sending function.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">dataFlowChannel</exception>
        public static Func<HandshakeTransitionResult, SendNodeState, Task<TransformFuncResultPair<SendNodeState, HandshakeTransitionResult>>> SendMessagesFunc(
            ITlsDataFlowChannel dataFlowChannel)
        {
            if (dataFlowChannel == null)
            {
                throw new ArgumentNullException("dataFlowChannel");
            }

            return (handshakeTransitionResult, nodeState) =>
            {
                foreach (var handshakeMessage in handshakeTransitionResult.Messages)
                {
                    // This check runs before every message, but CipherSpecAlreadySent makes it
                    // succeed at most once per SendNodeState.
                    trySendChangeCipherStateAsync(dataFlowChannel, nodeState);

                    // Secrets are not sent if next state confirms the same secrets as the previous one.
                    var secrets = nodeState.FirstFlightCompleted && secretsChanged(handshakeTransitionResult.NextState.Secrets, nodeState.Secrets)
                                      ? handshakeTransitionResult.NextState.Secrets
                                      : Optional<KeyScheduleResultBase>.None;
                    dataFlowChannel.SendAsync(new SendDataInfo(handshakeMessage.RawData.ToArray(), ContentType.Handshake), handshakeTransitionResult.NextState.ReadCipherSecrets, secrets)
                                   .SafeContinueWith(processFailedTask);

                    // Recorded after each send, so later messages in the same transition see equal
                    // secrets and pass None.
                    nodeState.Secrets = handshakeTransitionResult.NextState.Secrets;

                    // Only the final message of the transition triggers a regular flush.
                    if (isLastMessage(handshakeTransitionResult.Messages.Count, handshakeTransitionResult.Messages.IndexOf(handshakeMessage)))
                    {
                        // Send last flight data and other data within 1s. Just small delay for TCP.
                        dataFlowChannel.FlushAsync().SafeContinueWith(processFailedTask);
                    }
                }

                if (handshakeTransitionResult.IsFirstFlightReady)
                {
                    // Send first flight immediately after ClientHello is received and processed.
                    dataFlowChannel.FlushAsync(true).SafeContinueWith(processFailedTask);
                    // The flag is set after the loop, so a ChangeCipherSpec can only precede the
                    // first message of a later transition, not this one.
                    nodeState.FirstFlightCompleted = true;
                }

                return TransformFuncResultPair.MakeResult(nodeState, handshakeTransitionResult).AsTask();
            };
        }

        private static void trySendChangeCipherStateAsync(ITlsDataFlowChannel dataFlowChannel, SendNodeState state)
        {
            if (state.ShouldSendChangeCipherSpec())
            {
                // According to RFC 5246, section 7.1 ChangeCipherSpec should be send sometime in previous flight.
                dataFlowChannel.SendAsync(new SendDataInfo(ChangeCipherSpec.ChangeCipherSpec.Instance.RawData, ContentType.ChangeCipherSpec), Optional<KeyScheduleResultBase>.None, Optional<KeyScheduleResultBase>.None)
                               .SafeContinueWith(processFailedTask);
                state.CipherSpecAlreadySent = true;
            }
        }

        private static bool secretsChanged(Optional<KeyScheduleResultBase> nextStateLastTlsSecrets, Optional<KeyScheduleResultBase> secrets)
        {
            // Optional equality is used here, so two None values count as unchanged and no secrets
            // are passed.
            return !nextStateLastTlsSecrets.Equals(secrets);
        }

        private static bool isLastMessage(int messagesCount, int index)
        {
            return index == messagesCount - 1;
        }

        private static void processFailedTask(Task previousTask)
        {
            // A fault is only written out and never rethrown, so the node still returns its
            // result.
            if (previousTask.IsFaulted)
            {
                Tls13Tools.DebugWrite(previousTask.Exception);
            }
        }

        /// <summary>
        /// A single mutable instance is changed in place by the send function and handed back as
        /// the node state for the next call.
        /// </summary>
        public class SendNodeState
        {
            public SendNodeState()
            {
                FirstFlightCompleted = false;
                Secrets = Optional<KeyScheduleResultBase>.None;
                CipherSpecAlreadySent = false;
            }

            public Optional<KeyScheduleResultBase> Secrets { get; set; }

            public bool FirstFlightCompleted { get; set; }

            public bool CipherSpecAlreadySent { get; set; }

            /// <summary>
            /// Should the CCS message be sent or not?
            /// </summary>
            /// <returns>True if CCS should be sent.</returns>
            public bool ShouldSendChangeCipherSpec()
            {
                // This is true only in the window after the first flight completes and before the
                // ChangeCipherSpec goes out.
                return !CipherSpecAlreadySent && FirstFlightCompleted;
            }
        }
    }
}
