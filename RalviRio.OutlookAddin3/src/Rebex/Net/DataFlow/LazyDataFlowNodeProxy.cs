using System;
using System.Threading.Tasks;

namespace Rebex.Net.DataFlow

{
    /// <summary> A proxy for deferring other node creation. </summary>
    /// <typeparam name="TInput"> Input data type. </typeparam>
    /// <typeparam name="TOutput"> Output data type. </typeparam>
    internal class LazyDataFlowNodeProxy<TInput, TOutput>
        : IDataFlowInputOutputNode<TInput, TOutput>
    {
        /// <summary> Initializes a new instance of the <see cref="LazyDataFlowNodeProxy{TInput,TOutput}"/> class. </summary>
        /// <param name="lazyNode"> A lazy node. </param>
        public LazyDataFlowNodeProxy([NotNull] Lazy<IDataFlowInputOutputNode<TInput, TOutput>> lazyNode)
        {
            // Nothing is created here. Every member below forces the Lazy through getRealNode, so
            // the first call of any kind builds the real node.
            if (lazyNode == null)
                throw new ArgumentNullException("lazyNode");

            _lazyNode = lazyNode;
        }

        /// <summary> Connects the parent node with the specified child node. </summary>
        /// <param name="connectNode"> Node to connect with. </param>
        public void ConnectToNode(IDataFlowInputNode<TOutput> connectNode)
        {
            getRealNode().ConnectToNode(connectNode);
        }

        public void Start()
        {
            getRealNode().Start();
        }

        public void Complete()
        {
            getRealNode().Complete();
        }

        public void SetFaulted(Exception exception)
        {
            getRealNode().SetFaulted(exception);
        }

        public Task AcceptInputAsync(TInput input, IDataFlowContext dataFlowContext)
        {
            return getRealNode().AcceptInputAsync(input, dataFlowContext);
        }

        public void AcceptInput(TInput input, IDataFlowContext dataFlowContext)
        {
            getRealNode().AcceptInput(input, dataFlowContext);
        }

        public bool CanAcceptInput(TInput input, IDataFlowContext dataFlowContext)
        {
            return getRealNode().CanAcceptInput(input, dataFlowContext);
        }

        public System.Collections.Generic.IEnumerable<IDataFlowNode> NextNodes
        {
            get { return getRealNode().NextNodes; }
        }

        public string Name
        {
            get { return getRealNode().Name; }
            // The setter also forces creation, so naming the proxy creates the real node.
            set { getRealNode().Name = value; }
        }

        public Task Completed
        {
            get { return getRealNode().Completed; }
        }

        private IDataFlowInputOutputNode<TInput, TOutput> getRealNode()
        {
            // Lazy.Value returns the same instance after the first successful creation.
            IDataFlowInputOutputNode<TInput, TOutput> realNode = _lazyNode.Value;

            // broken deferred implementation
            if (realNode == null)
            {
                // A factory that returns null fails here on every call rather than with a
                // NullReferenceException later.
                throw new InvalidOperationException(
                    "LazyDataFlowNodeProxy  - real node is null.");
            }

            return realNode;
        }

        readonly Lazy<IDataFlowInputOutputNode<TInput, TOutput>> _lazyNode;
    }

}
