using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.DataFlow

{

    /// <summary> Data flow request. </summary>
    internal class DataRequest : IDataRequest
    {
        /// <summary> Creates a new instance of <see cref="IDataRequest"/>. </summary>
        /// <param name="requestType"> Type of the requested operation. </param>
        /// <param name="requestBuffer"> Buffer specified by a user of the request. </param>
        /// <param name="connectionId"> Id of a connection. </param>
        /// <param name="requestId"> ID of a new request. </param>
        /// <param name="dataFlowCts"> CancellationTokenSource for the data flow. </param>
        public DataRequest(
            DataRequestType requestType,
            [NotNull] ArrayView<byte> requestBuffer,
            int connectionId,
            int requestId,
            [NotNull] CancellationTokenSource dataFlowCts
            )
            : this(requestType, requestBuffer, new PreventInliningTaskCompletionSource<int>(), connectionId,
                   requestId,
                   CancellationToken.None, dataFlowCts)
        {
        }

        /// <summary> Creates a new instance of <see cref="IDataRequest"/>. </summary>
        /// <param name="requestType"> Type of the requested operation. </param>
        /// <param name="requestBuffer"> Buffer specified by a user of the request. </param>
        /// <param name="taskCompletionSource"> TaskCompletionSource. </param>
        /// <param name="connectionId"> Id of a connection. </param>
        /// <param name="requestId"> ID of a new request. </param>
        /// <param name="cancellationToken"> User cancellation token. </param>
        /// <param name="dataFlowCts"> CancellationTokenSource for the data flow. </param>
        public DataRequest(DataRequestType requestType,
                           [NotNull] ArrayView<byte> requestBuffer,
                           PreventInliningTaskCompletionSource<int> taskCompletionSource,
                           int connectionId,
                           int requestId,
                           CancellationToken cancellationToken,
                           [NotNull] CancellationTokenSource dataFlowCts
            )
            : this(requestType, requestBuffer, taskCompletionSource, connectionId, requestId, cancellationToken,
                   dataFlowCts, -1)
        {
        }

        /// <summary> Creates a new instance of <see cref="IDataRequest"/>. </summary>
        /// <param name="requestType"> Type of the requested operation. </param>
        /// <param name="requestBuffer"> Buffer specified by a user of the request. </param>
        /// <param name="taskCompletionSource"> TaskCompletionSource. </param>
        /// <param name="connectionId"> Id of a connection. </param>
        /// <param name="requestId"> ID of a new request. </param>
        /// <param name="cancellationToken"> User cancellation token. </param>
        /// <param name="dataFlowCts"> CancellationTokenSource for the data flow. </param>
        /// <param name="timeoutInMs"> Timeout for running this request. Use -1 for infinite timeout (default). </param>
        public DataRequest(DataRequestType requestType,
                           [NotNull] ArrayView<byte> requestBuffer,
                           PreventInliningTaskCompletionSource<int> taskCompletionSource,
                           int connectionId,
                           int requestId,
                           CancellationToken cancellationToken,
                           [NotNull] CancellationTokenSource dataFlowCts,
                           int timeoutInMs)
        {
            // Shared by both shorter constructors. The first passes a fresh completion source, no
            // user token and -1; the second passes -1. A timeout of -1 becomes
            // TimeSpan.FromMilliseconds(-1), which equals Timeout.InfiniteTimeSpan. Values below
            // -1 are rejected.
            if (dataFlowCts == null)
                throw new ArgumentNullException("dataFlowCts");
            if (timeoutInMs < -1)
                throw new ArgumentOutOfRangeException("timeoutInMs");

            RequestType = requestType;
            UserBuffer = requestBuffer;
            // A null completion source is replaced with a new one, so _tcs and Task are never
            // null.
            _tcs = taskCompletionSource ?? new PreventInliningTaskCompletionSource<int>();
            _taskCompletionSourceOptional = _tcs;
            ConnectionId = connectionId;
            Id = requestId;
            CancellationToken = cancellationToken;
            // Task is captured once here and always refers to the task of _tcs.
            Task = _tcs.Task;
            // The creator holds the first reference, so the count starts at 1. The max seen starts
            // at the same value.
            _refCount = 1;
            _maxSeenRefCount = _refCount;
            DataFlowCts = dataFlowCts;
            Timeout = TimeSpan.FromMilliseconds(timeoutInMs);
        }

        /// <summary> Connection identifier. </summary>
        public int ConnectionId { get; private set; }

        /// <summary> Task completion source. </summary>
        public Optional<PreventInliningTaskCompletionSource<int>> TaskCompletionSource
        {
            get { return _taskCompletionSourceOptional; }
        }

        /// <summary> Cancellation token source for all operations in data flow engine. </summary>
        public CancellationTokenSource DataFlowCts { get; private set; }

        /// <summary> Completes the request. </summary>
        /// <param name="result"> The result of a request. </param>
        public virtual void CompleteRequest(Either<Exception, int> result)
        {
            // TrySet* is used, so only the first completion, failure or cancel takes effect. Later
            // calls are silently ignored.
            result.Match(
                exception => _tcs.TrySetException(exception),
                bytesCounter => _tcs.TrySetResult(bytesCounter)
                );
        }

        /// <summary> Completes the request. </summary>
        /// <param name="exception"> Occurred exception. </param>
        public virtual void CompleteRequest(Exception exception)
        {
            _tcs.TrySetException(exception);
        }

        /// <summary> Completes the request. </summary>
        /// <param name="result"> The result of the operation. </param>
        public void CompleteRequest(int result)
        {
            _tcs.TrySetResult(result);
        }

        public virtual void CancelRequest()
        {
            _tcs.TrySetCanceled();
        }

        /// <summary>
        /// Storing an exception does not complete the request. It only records it for HasException,
        /// FirstException and Exceptions.
        /// </summary>
        public virtual void StoreException(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // Creates the list lazily and at most once. If two threads race, the loser's new list
            // is discarded and both add to the winner's.
            Interlocked.CompareExchange(ref _exceptions,
                                        new ThreadSafeMinimalisticList<Exception>(),
                                        null
                );

            _exceptions.Add(exception);
        }

        /// <summary>
        /// The list exists only after StoreException, and nothing shown resets it, so non-null
        /// means at least one exception was stored.
        /// </summary>
        public virtual bool HasException()
        {
            // ReSharper disable ReturnValueOfPureMethodIsNotUsed
            return getExceptions() != null;
            // ReSharper restore ReturnValueOfPureMethodIsNotUsed
        }

        public virtual Optional<Exception> FirstException
        {
            get { return Exceptions.FirstOrDefault(); }
        }

        /// <summary>
        /// Callers pass a non-negative value. The maximum is updated after the add, using the value
        /// this thread produced.
        /// </summary>
        public int AddRefCount([NonNegativeValue] int value)
        {
            int newRefCount = Interlocked.Add(ref _refCount, value);

            changeMaxSeenRefCount(newRefCount);

            return newRefCount;
        }

        /// <summary>
        /// Decrement never lowers MaxRefCount. The maximum only grows.
        /// </summary>
        public int DecrementRefCount()
        {
            return Interlocked.Decrement(ref _refCount);
        }

        public TimeSpan Timeout { get; private set; }

        /// <summary>
        /// Returns a snapshot array, so later StoreException calls do not change a sequence already
        /// returned. It is empty when nothing was stored.
        /// </summary>
        public IEnumerable<Exception> Exceptions
        {
            get
            {
                ThreadSafeMinimalisticList<Exception> list = getExceptions();

                return list == null
                           ? Enumerable.Empty<Exception>()
                           : list.ToArray();
            }
        }

        public int MaxRefCount
        {
            // CompareExchange with equal value and comparand acts as an atomic read. When the
            // field is -1 it writes -1 back, which changes nothing.
            get { return Interlocked.CompareExchange(ref _maxSeenRefCount, -1, -1); }
        }

        public DataRequestType RequestType { get; private set; }

        public CancellationToken CancellationToken { get; private set; }

        public long Id { get; private set; }

        public virtual Task<int> Task { get; private set; }

        public ArrayView<byte> UserBuffer { get; private set; }

        /// <summary> Gets a value indicating whether a user buffer is empty. </summary>
        /// <value> <c>true</c> if a user buffer is empty; otherwise, <c>false</c>. </value>
        public bool HasEmptyUserDataBuffer
        {
            get { return UserBuffer.IsEmpty; }
        }

        /// <summary> Gets the current number of references. </summary>
        /// <value> A number of references. </value>
        public int RefCount
        {
            get { return Interlocked.CompareExchange(ref _refCount, -1, -1); }
        }

        /// <summary> Increments a reference counter. </summary>
        /// <returns> New value of a counter. </returns>
        public int IncrementRefCount()
        {
            int newRefCount = Interlocked.Increment(ref _refCount);
            changeMaxSeenRefCount(newRefCount);

            return newRefCount;
        }

        public override string ToString()
        {
            return string.Format("DataRequest - Id: {0}, Type: {1}, ConnectionId: {2}, Task.IsCompleted: {3}",
                                 Id, RequestType, ConnectionId, Task.IsCompleted);
        }

        /// <summary>
        /// These public entry points delegate to virtual hooks. The base class does nothing, and
        /// derived requests supply the buffer handling.
        /// </summary>
        public void DisownSystemBuffers()
        {
            DoDisownSystemBuffers();
        }

        public void ReleaseSystemBuffers()
        {
            DoReleaseSystemBuffers();
        }

        protected virtual void DoReleaseSystemBuffers()
        {
        }

        protected virtual void DoDisownSystemBuffers()
        {
        }

        private ThreadSafeMinimalisticList<Exception> getExceptions()
        {
            // UNUSED_VALUE is never stored in _exceptions, so the exchange never writes. It only
            // returns the current reference as an atomic read.
            return Interlocked.CompareExchange(ref _exceptions, UNUSED_VALUE, UNUSED_VALUE);
        }

        /// <summary>
        /// Lock-free raise of the maximum. It stops when the stored max already exceeds
        /// newRefCount, or when the exchange succeeds. Example: max 3, new 5, and another thread
        /// writes 4 first. The exchange returns 4, the loop retries with 4, then stores 5.
        /// </summary>
        private void changeMaxSeenRefCount(int newRefCount)
        {
            int originalMaxRefCount = MaxRefCount;
            int interlockResult = originalMaxRefCount;

            do
            {
                originalMaxRefCount = interlockResult;

                if (originalMaxRefCount > newRefCount)
                {
                    break;
                }

                interlockResult = Interlocked.CompareExchange(
                    ref _maxSeenRefCount,
                    newRefCount,
                    originalMaxRefCount
                    );
            } while (originalMaxRefCount != interlockResult);
        }

        static readonly ThreadSafeMinimalisticList<Exception> UNUSED_VALUE =
            new ThreadSafeMinimalisticList<Exception>();
        readonly Optional<PreventInliningTaskCompletionSource<int>> _taskCompletionSourceOptional;
        readonly PreventInliningTaskCompletionSource<int> _tcs;
        ThreadSafeMinimalisticList<Exception> _exceptions;
        int _maxSeenRefCount;
        int _refCount;
    }

}
