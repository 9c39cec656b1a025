/*
 * Adapts caller-supplied transform functions to a dataflow node whose items are Tls13Result
 * values, each holding either a value or a Tls13Error. The constructor overloads convert each
 * function shape to the base node's shape, unwrapping input values and wrapping plain outputs, and
 * all of them use the Fast completion strategy. For each item, ProcessItem forwards an incoming
 * error unchanged. For a value item it first checks the request's task and cancellation token,
 * then runs the transform through the base implementation. Any exception thrown along the way is
 * logged, stored on the request and turned into an error item, and the previous state is kept.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Rebex.IO;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    /// <summary>
    /// Inputs and outputs are both Tls13Result, so an error that arrives at one node passes on as
    /// an error to the next nodes rather than as a thrown exception.
    /// </summary>
    internal class TlsTransformNode<TInput, TOutput, TState>
        : DataFlowTransformNode<Tls13Result<TInput>, Tls13Result<TOutput>, TState>
    {
        /// <summary>
        /// This overload and the next three pass a function that already takes and returns
        /// Tls13Result straight to the base, so that function sees error items too, through the
        /// base's handling.
        /// </summary>
        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                transformFunc,
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        /// <summary>
        /// The canAcceptInput predicate receives the wrapped Tls13Result and the context, so it can
        /// decide on error items as well as values.
        /// </summary>
        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                transformFunc,
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>>
                transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                transformFunc,
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>>
                transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                transformFunc,
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        /// <summary>
        /// This overload and the next four read tls13Result.Value and wrap each plain output with
        /// toEitherResultPairFunc. In this node's ProcessItem, error inputs are matched off before
        /// transformItem runs, so these lambdas are reached only for value items.
        /// </summary>
        public TlsTransformNode(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state) =>
                    toEitherResultPairFunc(transformFunc(tls13Result.Value, state)),
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state) =>
                    toEitherResultPairFunc(transformFunc(tls13Result.Value, state)),
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        /// <summary>
        /// Unlike the neighbouring overloads, this one takes exactly one next node instead of a
        /// params array.
        /// </summary>
        public TlsTransformNode(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            IDataFlowInputNode<Tls13Result<TOutput>> nextNode)
            : base(
                (tls13Result, state, context) =>
                    toEitherResultPairFunc(transformFunc(tls13Result.Value, state, context)),
                DataFlowNodeCompletionStrategy.Fast,
                nextNode)
        {
        }

        public TlsTransformNode(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state, context) =>
                    toEitherResultPairFunc(transformFunc(tls13Result.Value, state, context)),
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state, context) =>
                    toEitherResultPairFunc(transformFunc(tls13Result.Value, state, context)),
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        /// <summary>
        /// This overload and the next three give the function the whole Tls13Result input but
        /// accept plain outputs, which toEitherResultPairFunc wraps as value results.
        /// </summary>
        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (either, state) =>
                    toEitherResultPairFunc(transformFunc(either, state)),
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (either, state) =>
                    toEitherResultPairFunc(transformFunc(either, state)),
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (either, state, context) =>
                    toEitherResultPairFunc(transformFunc(either, state, context)),
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<Tls13Result<TInput>, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (either, state, context) =>
                    toEitherResultPairFunc(transformFunc(either, state, context)),
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        /// <summary>
        /// This overload and the remaining three unwrap only the input; the function already
        /// returns Tls13Result outputs, so they are passed on without wrapping.
        /// </summary>
        public TlsTransformNode(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state, context) =>
                    transformFunc(tls13Result.Value, state, context),
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state, context) =>
                    transformFunc(tls13Result.Value, state, context),
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state) =>
                    transformFunc(tls13Result.Value, state),
                DataFlowNodeCompletionStrategy.Fast,
                nextNodes)
        {
        }

        public TlsTransformNode(
            Func<TInput, TState, Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>>> transformFunc,
            Func<Tls13Result<TInput>, IDataFlowContext, bool> canAcceptInput,
            params IDataFlowInputNode<Tls13Result<TOutput>>[] nextNodes)
            : base(
                (tls13Result, state) =>
                    transformFunc(tls13Result.Value, state),
                DataFlowNodeCompletionStrategy.Fast,
                canAcceptInput,
                nextNodes)
        {
        }

        /// <summary>
        /// Returns the new state and outputs for one item. On any failure it returns lastState with
        /// a single error output instead of throwing, so the node keeps running.
        /// </summary>
        protected override async Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>> ProcessItem(
            ValueDataFlowContextPair<Tls13Result<TInput>> item,
            TState lastState)
        {
            // The request and log come from the item's own context, so checks, logging and
            // StoreException all apply to the request this item belongs to.
            var dataRequest = item.DataFlowContext.Request;
            var log = item.DataFlowContext.Log;

            // Overwritten either by the awaited result or, after a caught exception, by the error
            // result further down.
            TransformFuncResultPair<TState, Tls13Result<TOutput>> result = default(TransformFuncResultPair<TState, Tls13Result<TOutput>>);
            // Match selects the branch. An error input yields a completed task from
            // propagateErrorResult, and a value input runs the async lambda, whose exceptions are
            // captured in the returned task and surface at the await below.
            Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>> processingFuncTask = item.Input.Match(
                error => propagateErrorResult(error, lastState),
                async input =>
                {
                    // A request whose task has already completed, for example because another node
                    // stored an exception on it, must not receive further items. The thrown
                    // Tls13Exception names this node and carries that task's exception, if any.
                    if (dataRequest.Task.IsCompleted)
                    {
                        throw new Tls13Exception(StringUtil.Format(
                            "Request processed only partially by dataflow ({0}).", Name), dataRequest.Task.Exception);
                    }
                    // A cancelled request throws OperationCanceledException here. The general
                    // catch below turns it into an error item like any other failure.
                    dataRequest.CancellationToken.ThrowIfCancellationRequested();
                    // Reached only for value items after both request checks have passed.
                    return await transformItem(item, lastState).ConfigureAwait(false);
                });
            // Stays null on success; when set, it replaces the result after the try block.
            Tls13Error myError = null;
            try
            {
                // A fault from the request checks or the awaited transform is handled by the catch
                // blocks below. It becomes an error item instead of stopping the node.
                result = await processingFuncTask.ConfigureAwait(false);
            }
            catch (Tls13Exception ex)
            {
                // Each catch block logs first, then builds the error, then stores the original
                // exception on the request. A later item for the same request then fails the
                // IsCompleted check above if storing completes the request task.
                logError(log, ex, dataRequest);
                // Keeps the alert carried by the Tls13Exception in the resulting error.
                myError = new Tls13Error(ex.Tls13Alert, ex);
                dataRequest.StoreException(ex);
            }
            catch (PacketStreamException ex)
            {
                logError(log, ex, dataRequest);
                // A PacketStreamException is re-expressed as a Tls13SyntaxException with the same
                // message, keeping the original as its inner exception.
                myError = new Tls13SyntaxException(ex.Message, ex);
                dataRequest.StoreException(ex);
            }
            catch (Exception ex)
            {
                logError(log, ex, dataRequest);
                // Any other exception, including cancellation, is assigned to the Tls13Error
                // variable through a conversion the type provides.
                myError = ex;
                dataRequest.StoreException(ex);
            }

            if (myError != null)
            {
                // The state is not advanced for a failed item. The next item is processed against
                // the same lastState, and exactly one error output is emitted.
                result = TransformFuncResultPair.MakeResult(lastState, myError.ToTls13Result<TOutput>());
            }

            return result;
        }

        /// <summary>
        /// The message includes both the request, through its string form, and the full exception
        /// text.
        /// </summary>
        private static void logError(ILog log, Exception ex, IDataRequest dataRequest)
        {
            log.WriteFormat(LogLevel.Error, "TLS", "An error occurred during processing request: {0}\n{1}", dataRequest, ex);
        }

        /// <summary>
        /// Error inputs skip the transform entirely: the state stays unchanged and the same error
        /// is re-wrapped as a result of the output type.
        /// </summary>
        private static Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>> propagateErrorResult(Tls13Error error, TState lastState)
        {
            // AsTask returns an already completed task, because no asynchronous work is needed to
            // forward an error.
            return TransformFuncResultPair.MakeResult<Tls13Result<TOutput>, TState>(lastState, error.ToTls13Result<TOutput>()).AsTask();
        }

        /// <summary>
        /// Runs the base node's processing, which invokes the transform function given to the
        /// constructor, so that it can be awaited from inside the Match lambda above.
        /// </summary>
        private async Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>> transformItem(ValueDataFlowContextPair<Tls13Result<TInput>> item, TState lastState)
        {
            return await base.ProcessItem(item, lastState).ConfigureAwait(false);
        }

        /// <summary>
        /// Lifts a transform that returns plain outputs into one returning Tls13Result outputs. The
        /// awaited state is kept as is.
        /// </summary>
        private static async Task<TransformFuncResultPair<TState, Tls13Result<TOutput>>> toEitherResultPairFunc(
            Task<TransformFuncResultPair<TState, TOutput>> originalResultPairTask)
        {
            var originalResultPair = await originalResultPairTask.ConfigureAwait(false);

            // Every output is wrapped one to one, so outputs a and b become two value results and
            // zero outputs stay zero. An exception from the awaited task propagates to
            // ProcessItem's catch blocks.
            return TransformFuncResultPair.MakeResult<Tls13Result<TOutput>, TState>
            (
                originalResultPair.TransformState,
                originalResultPair.Outputs.Select(originalOutput => originalOutput.ToTls13Result<TOutput>())
            );
        }
    }
}
