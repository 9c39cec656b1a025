/*
 * A single overloaded entry point builds TLS data-flow transform nodes from funcs of many shapes.
 * The input and output may be bare values or Tls13Result-wrapped. The func may keep typed state,
 * take the IDataFlowContext, or both, and a canAcceptInput gate may be given. Every node it
 * returns has Tls13Result on both sides. Overloads without a state parameter adapt the func with
 * ToTransformFuncWithIgnoredState and delegate to the matching overload with TState set to object.
 * The rest forward straight to the TlsTransformNode constructor. Two further methods build the
 * handshake controller and the channel node.
 */
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.DataFlow.Nodes;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Utils.Functional;
using System;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13.DataFlow
{
    internal static class TlsDataFlowNodeFactory
    {
        /// <summary>
        /// Wrapped input and output, typed state, no context, and no gate. Because nextNodes is a
        /// params array, callers may pass no successors, in which case the node receives an empty
        /// array.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNodes);
        }

        /// <summary>
        /// A stateless func over wrapped values is lifted to a state-taking one, with object as the
        /// ignored state, and then routed to the overload above.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput>(
            Func<Tls13Result<TInput>, Task<Tls13Result<TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return CreateTlsTransformNode<TInput, TOutput, object>(transformFunc.ToTransformFuncWithIgnoredState(), nextNodes);
        }

        /// <summary>
        /// This is the most general wrapped form. The func receives the context along with its
        /// state, and canAcceptInput decides per result and context whether the node takes the
        /// input.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Like the previous overload, but the func does not see the context; only the gate
        /// receives it.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// This stateless variant with a gate delegates to the overload above, using object as the
        /// discarded state type.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput>(
            Func<Tls13Result<TInput>, Task<Tls13Result<TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return CreateTlsTransformNode<TInput, TOutput, object>(transformFunc.ToTransformFuncWithIgnoredState(), canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Wrapped form with context and state but no gate, so which inputs are accepted is left to
        /// the constructor overload that takes no canAcceptInput.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNodes);
        }

        /// <summary>
        /// Here the func works on bare TInput and TOutput. The gate still sees the wrapped
        /// Tls13Result, so it can act on errors that the func never receives.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// This bare, stateless func with a gate is adapted to object state and sent to the
        /// overload above.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput>(
            Func<TInput, Task<TOutput>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return CreateTlsTransformNode<TInput, TOutput, object>(transformFunc.ToTransformFuncWithIgnoredState(), canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Bare values with typed state and no gate; the func is forwarded to the constructor
        /// unchanged.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNodes);
        }

        /// <summary>
        /// This is the simplest shape, a bare async map from input to output. It becomes a
        /// state-taking func with object state before reaching the overload above.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput>(
            Func<TInput, Task<TOutput>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return CreateTlsTransformNode<TInput, TOutput, object>(transformFunc.ToTransformFuncWithIgnoredState(), nextNodes);
        }

        /// <summary>
        /// Bare values whose func also receives the context, for example to read the current
        /// request, with typed state and no gate.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNodes);
        }

        /// <summary>
        /// Same as above, plus a gate that receives the wrapped input and the context.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// This mixed shape takes wrapped input and emits a bare output. The func sees errors in
        /// its input, while its pair holds a plain TOutput.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNode)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNode);
        }

        /// <summary>
        /// This stateless version of the wrapped-in, bare-out shape uses object as the ignored
        /// state.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput>(
            Func<Tls13Result<TInput>, Task<TOutput>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNode)
        {
            return CreateTlsTransformNode<TInput, TOutput, object>(transformFunc.ToTransformFuncWithIgnoredState(), nextNode);
        }

        /// <summary>
        /// Wrapped input and bare output with state and a gate, forwarded directly.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// This variant is stateless with a gate; it is adapted and passed to the overload above
        /// with object state.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput>(
            Func<Tls13Result<TInput>, Task<TOutput>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return CreateTlsTransformNode<TInput, TOutput, object>(transformFunc.ToTransformFuncWithIgnoredState(), canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Wrapped input, bare output, and a func that gets both state and context, with no gate.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNodes);
        }

        /// <summary>
        /// Same shape as above, but with a canAcceptInput gate added.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// This reverse mixed shape takes bare input and returns a Tls13Result, so the func itself
        /// can emit an error for a valid input. It also sees state and context.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNode)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNode);
        }

        /// <summary>
        /// Like the overload above, with a gate that sees the wrapped input before the func is run.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
           params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Bare input and wrapped output with state, but neither context nor gate.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, nextNodes);
        }

        /// <summary>
        /// A stateless func from bare input to a Tls13Result is adapted to object state and handed
        /// to the overload above.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput>(
            Func<TInput, Task<Tls13Result<TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return CreateTlsTransformNode<TInput, TOutput, object>(transformFunc.ToTransformFuncWithIgnoredState(), nextNodes);
        }

        /// <summary>
        /// Bare input and wrapped output with typed state and a gate, forwarded as given.
        /// </summary>
        public static IDataFlowInputOutputNode<Tls13Result<TInput>, Tls13Result<TOutput>> CreateTlsTransformNode<TInput, TOutput, TState>(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
        {
            return new TlsTransformNode<TInput, TOutput, TState>(transformFunc, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// The handshake message node passed in is handed to the controller's constructor together
        /// with the channel.
        /// </summary>
        public static HandshakeController CreateHandshakeControllerNode(ITlsDataFlowChannel tlsDataFlowChannel, IDataFlowInputNode<Tls13Result<HandshakeMessageBase>> handshakeMessageNodeCreator)
        {
            return new HandshakeController(tlsDataFlowChannel, handshakeMessageNodeCreator);
        }

        /// <summary>
        /// The channel node is created from its data object alone. Unlike the transform overloads,
        /// it takes no successors here.
        /// </summary>
        public static TlsDataFlowChannel CreateTlsDataFlowChannelNode(TlsDataFlowChannelData tlsDataFlowChannelData)
        {
            return new TlsDataFlowChannel(tlsDataFlowChannelData);
        }
    }
}
