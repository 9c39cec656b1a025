using System;
using System.Threading.Tasks;
using Rebex.Net.Channels;
using Rebex.Tasks;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    /// <summary>
    /// Class that contains the SendRawDataFunc used as the final step in the 
    /// TLS channel outgoing data processing chain.
    /// Note that static methods are used so that delegates are created 
    /// only once.
    /// </summary>
    internal static class SendRawDataNode
    {
        /// <summary>
        /// Creates the function that serves as the final step in the 
        /// TLS channel outgoing data processing chain. 
        /// Sends the request outgoing buffer through the given <see cref="ISendChannel"/>. 
        /// </summary>
        /// <param name="sendChannel">The send channel.</param>
        /// <returns>
        /// The created <see cref="Func{T, TResult}"/> function instance.
        /// </returns>
        public static Func<SendDataRequest, Task<int>> SendRawDataFunc(ISendChannel sendChannel)
        {
            if (sendChannel == null)
            {
                throw new ArgumentNullException(nameof(sendChannel));
            }

            // The result is the number of bytes sent, or 0 when the system buffer is empty, and
            // then the channel is not called.
            return async request =>
            {
                var systemBuffer = request.SystemBuffer;

                if (systemBuffer.IsEmpty)
                {
                    return 0;
                }

                // SendAllAsync finishes only after the whole buffer has been sent, so the full
                // count is returned. ConfigureAwait(false) keeps the rest of the method off the
                // caller's synchronization context.
                await sendChannel.SendAllAsync(systemBuffer, request.Timeout, request.CancellationToken)
                    .ConfigureAwait(false);

                return systemBuffer.Count;
            };
        }
    }
}
