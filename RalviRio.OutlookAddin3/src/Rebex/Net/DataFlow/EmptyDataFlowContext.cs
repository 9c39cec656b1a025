using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Rebex.Tasks;
using Rebex.Utils;

namespace Rebex.Net.DataFlow

{

    /// <summary> Represents an empty data flow context. </summary>
    internal class EmptyDataFlowContext : IDataFlowContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyDataFlowContext"/> class.
        /// </summary>
        public EmptyDataFlowContext()
        {
            // Null-object context with -1 ids and no logging. Callers can use it without null
            // checks and detect it through IsEmpty.
            ConnectionId = -1;
            NetworkProtocol = "none";
            Log = NullLogWriter.Instance;
            var completionSource = new PreventInliningTaskCompletionSource<int>();
            // The placeholder request has type Invalid, an empty buffer, -1 ids and its own token
            // source, which nothing here cancels.
            Request = new DataRequest(DataRequestType.Invalid,
                                      ArrayView<byte>.Empty, completionSource, -1,
                                      -1, CancellationToken.None, new CancellationTokenSource());
            DataFlowHistoryEnabled = false;
        }

        /// <summary>
        /// An instance of an empty data flow context.
        /// </summary>
        /// <value> An instance of an empty data flow context. </value>
        public static EmptyDataFlowContext Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// History is disabled, so pushes are discarded and DataFlowHistory is always empty.
        /// </summary>
        public void PushToHistory(NodeResultPair pair)
        {
        }

        public void PushToHistory(IDataFlowNode node, object result)
        {
        }

        public string DumpDataFlowHistory()
        {
            return "none";
        }

        public int ConnectionId { get; private set; }
        public string NetworkProtocol { get; private set; }
        public ILog Log { get; private set; }
        public IDataRequest Request { get; private set; }
        public bool DataFlowHistoryEnabled { get; private set; }

        public ConcurrentDictionary<object, object> Items
        {
            // There is no item store. Callers must check IsEmpty before touching Items, or they
            // get InvalidOperationException.
            get { throw new System.InvalidOperationException(); }
        }

        public IEnumerable<NodeResultPair> DataFlowHistory
        {
            get { return Enumerable.Empty<NodeResultPair>(); }
        }

        public bool HasHistory
        {
            get { return false; }
        }

        /// <summary>
        /// True if the request is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return true; }
        }

        /// <summary>
        /// One shared instance, created on type initialisation and returned by Instance.
        /// </summary>
        static readonly EmptyDataFlowContext _instance = new EmptyDataFlowContext();
    }

}
