/*
 * Bundles everything one TLS 1.3 data-flow channel needs for a single connection: its id, the
 * input nodes that take receive results, send results and log objects, a function that yields the
 * data flow's completion task, a factory that makes a network context from a data request, an
 * error-propagation callback, channel settings and a log. The constructor checks the arguments and
 * stores them, and only the constructor assigns the properties.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net.DataFlow;
using Rebex.Tasks;

namespace Rebex.Net.Tls13.DataFlow
{
    internal class TlsDataFlowChannelData
    {
        public TlsDataFlowChannelData(
            int tlsConnectionId,
            IDataFlowInputNode<Tls13Result<ReceiveDataRequest>> receiveNode,
            IDataFlowInputNode<Tls13Result<SendDataRequest>> sendNode,
            IDataFlowInputNode<object> loggerNode,
            Func<Task> getDataFlowCompletedTaskFunc,
            Func<IDataRequest, IDataFlowContext> networkContextFactory,
            Func<Tls13Error, IDataFlowContext, Task> propagateErrorFunc,
            Tls13ChannelSettings channelSettings,
            ILog log)
        {
            // Every reference argument except propagateErrorFunc is required, while
            // tlsConnectionId is stored without any range check.
            if (receiveNode == null)
            {
                throw new ArgumentNullException(nameof(receiveNode));
            }
            if (sendNode == null)
            {
                throw new ArgumentNullException(nameof(sendNode));
            }
            if (loggerNode == null)
            {
                throw new ArgumentNullException(nameof(loggerNode));
            }
            if (getDataFlowCompletedTaskFunc == null)
            {
                throw new ArgumentNullException(nameof(getDataFlowCompletedTaskFunc));
            }
            if (networkContextFactory == null)
            {
                throw new ArgumentNullException(nameof(networkContextFactory));
            }
            if (channelSettings == null)
            {
                throw new ArgumentNullException(nameof(channelSettings));
            }
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            TlsConnectionId = tlsConnectionId;
            ReceiveNode = receiveNode;
            SendNode = sendNode;
            LoggerNode = loggerNode;
            Log = log;
            GetDataFlowCompletedTaskFunc = getDataFlowCompletedTaskFunc;
            NetworkContextFactory = networkContextFactory;
            Tl13ChannelSettings = channelSettings;
            // A null propagateErrorFunc becomes a callback that ignores both arguments and returns
            // an already completed task, so callers can invoke and await PropagateErrorFunc
            // without a null check.
            PropagateErrorFunc = propagateErrorFunc ?? ((_, __) => TaskTools.CompletedTask);
        }

        public int TlsConnectionId { get; private set; }

        public IDataFlowInputNode<Tls13Result<ReceiveDataRequest>> ReceiveNode { get; private set; }

        public IDataFlowInputNode<Tls13Result<SendDataRequest>> SendNode { get; private set; }

        public IDataFlowInputNode<object> LoggerNode { get; private set; }

        public ILog Log { get; private set; }

        /// <summary>
        /// The function itself is kept rather than its result, so each call fetches the completion
        /// task at that moment.
        /// </summary>
        public Func<Task> GetDataFlowCompletedTaskFunc { get; private set; }

        /// <summary>
        /// Turns a data request into the IDataFlowContext that PropagateErrorFunc takes as its
        /// second argument.
        /// </summary>
        public Func<IDataRequest, IDataFlowContext> NetworkContextFactory { get; private set; }

        public Tls13ChannelSettings Tl13ChannelSettings { get; private set; }

        public Func<Tls13Error, IDataFlowContext, Task> PropagateErrorFunc { get; private set; }
    }
}
