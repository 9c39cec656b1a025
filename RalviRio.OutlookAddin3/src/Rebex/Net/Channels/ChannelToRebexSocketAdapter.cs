using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.AsyncHelpers;
using Rebex.Tasks;
using Rebex.Utils;

namespace Rebex.Net.Channels

{
    /// <summary>
    /// Adapter for the <see cref="IChannel"/> interface to the <see cref="ISocket"/> interface.
    /// </summary>
    internal class ChannelToRebexSocketAdapter : ISocket
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelToRebexSocketAdapter" /> class.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="localEndPoint">The local endpoint.</param>
        /// <param name="remoteEndPoint">The remote endpoint.</param>
        public ChannelToRebexSocketAdapter(
            [NotNull] IChannel channel,
            [NotNull] EndPoint localEndPoint,
            [NotNull] EndPoint remoteEndPoint
            )
        {
            // Wraps an already-open channel, so both endpoints are fixed here and Connect always
            // throws.
            if (channel == null)
                throw new ArgumentNullException("channel");
            if (localEndPoint == null)
                throw new ArgumentNullException("localEndPoint");
            if (remoteEndPoint == null)
                throw new ArgumentNullException("remoteEndPoint");

            _channel = channel;
            _localEndPoint = localEndPoint;
            _remoteEndPoint = remoteEndPoint;
            _receiveClosedSwitch = new OnOffSwitch();
            // Starts as Infinite (-1), which makes applyTimeoutForTask pass tasks through
            // unchanged.
            _timeoutInMs = System.Threading.Timeout.Infinite;
        }

        /// <summary>
        /// Closes the socket connection and releases all associated resources.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            // The flag is set after the channel is disposed. A second call returns early.
            Dispose(true);
            _disposed = true;
        }

        /// <summary>
        /// Indicates the status of this <see cref="SocketBase" />.
        /// </summary>
        /// <param name="timeout"> Read check timeout, in microseconds. </param>
        /// <returns> true if data is available for reading; otherwise, false.</returns>
        public bool Poll(int timeout)
        {
            return Poll(timeout, SocketSelectMode.SelectRead);
        }

        /// <summary>
        /// Receives data from a bound <see cref="SocketBase" />.
        /// </summary>
        /// <param name="buffer">Buffer for incoming data.</param>
        /// <param name="offset">zero-based position in the buffer parameter at which to store the received data.</param>
        /// <param name="count">The number of bytes to receive.</param>
        /// <returns>The number of bytes received.</returns>
        public int Receive(byte[] buffer, int offset, int count)
        {
            throwIfDisposed();
            return Receive(buffer, offset, count, SocketFlags.None);
        }

        /// <summary>
        /// Sends data to a connected <see cref="SocketBase" />.
        /// </summary>
        /// <param name="buffer">A array of type <see cref="byte" /> that contains the data to send.</param>
        /// <param name="offset">A zero-based position in the buffer parameter at which to store the received data.</param>
        /// <param name="count">The number of bytes to send.</param>
        /// <returns>The number of bytes sent (see the specific client to see which specific number is returned).</returns>
        public int Send(byte[] buffer, int offset, int count)
        {
            throwIfDisposed();
            return Send(buffer, offset, count, SocketFlags.None);
        }

        /// <summary>
        /// Gets or sets a value indicating the amount of time a read operation will wait for data to arrive, or time a write operation will wait for data to be sent to the network.
        /// </summary>
        /// <value>Timeout for the operation, in milliseconds.</value>
        public int Timeout
        {
            get
            {
                throwIfDisposed();
                return _timeoutInMs;
            }
            set
            {
                throwIfDisposed();
                // Zero or negative means infinite. For example, 0 and -5 both become -1.
                _timeoutInMs = value <= 0 ? -1 : value;
            }
        }

        /// <summary>
        /// Indicates whether socket is connected.
        /// </summary>
        /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
        public bool Connected
        {
            get
            {
                throwIfDisposed();
                // Always true until disposed. Closure of the remote side is tracked only through
                // _receiveClosedSwitch.
                return true;
            }
        }

        /// <summary>
        /// Gets the local endpoint of a channel.
        /// </summary>
        /// <value>The local endpoint.</value>
        public EndPoint LocalEndPoint
        {
            get
            {
                throwIfDisposed();
                return _localEndPoint;
            }
        }

        /// <summary>
        /// Gets the remote endpoint of a channel.
        /// </summary>
        /// <value>The remote endpoint.</value>
        public EndPoint RemoteEndPoint
        {
            get
            {
                throwIfDisposed();
                return _remoteEndPoint;
            }
        }

        /// <summary>
        /// Determines the socket selection status for the specified mode. Currently only read polling is supported.
        /// </summary>
        /// <param name="microSeconds">The timeout for the operation.</param>
        /// <param name="mode">The mode to be used.</param>
        /// <returns></returns>
        public bool Poll(int microSeconds, SocketSelectMode mode)
        {
            // Only read readiness is implemented. Mode is not examined.
            throwIfDisposed();

            // there are unread data in the poll buffer
            if (!_pollBuffer.IsEmpty && _pollBuffer.Offset != 0)
            {
                return true;
            }

            // poll operation is already in progress - return its state
            if (_pollTask != null)
            {
                // If the pending receive has not finished, yield the thread once before waiting
                // for the requested time.
                if (!waitForPollTask(0))
                {
                    Thread.Sleep(0);
                }
                return waitForPollTask(microSeconds);
            }

            // no more data, connection closed
            if (_receiveClosedSwitch.IsOn)
            {
                // Reports ready when closed so the next Receive returns 0, matching socket
                // end-of-stream behaviour.
                return true;
            }

            if (_pollBuffer.IsEmpty)
            {
                // Allocated on first use and reused by later polls.
                _pollBuffer = new byte[POLL_BUFFER_SIZE].Slice();
            }

            // Starts a receive into the poll buffer. Receive picks up its result, so the bytes are
            // not lost.
            _pollTask = _channel.ReceiveAsync(_pollBuffer);
            return waitForPollTask(microSeconds);
        }

        /// <summary>
        /// Establish a connection to a remote host.
        /// </summary>
        /// <param name="remoteEP">An <see cref="EndPoint" /> that represents the remote device.</param>
        public void Connect(EndPoint remoteEP)
        {
            throwIfDisposed();
            throwAlreadyConnectedException();
        }

        /// <summary>
        /// Establish a connection to a remote host.
        /// </summary>
        /// <param name="serverName">Remote host name.</param>
        /// <param name="serverPort">Remote host port number.</param>
        public void Connect(string serverName, int serverPort)
        {
            throwIfDisposed();
            throwAlreadyConnectedException();
        }

        /// <summary>
        /// Sends data to a connected <see cref="SocketBase" />.
        /// </summary>
        /// <param name="buffer">A array of type <see cref="byte" /> that contains the data to send.</param>
        /// <param name="offset">A zero-based position in the buffer parameter at which to store the received data.</param>
        /// <param name="count">The number of bytes to send.</param>
        /// <param name="socketFlags">A bitwise combination of the <see cref="SocketFlags" /> values.</param>
        /// <returns>The number of bytes sent (see the specific client to see which specific number is returned).</returns>
        public int Send(byte[] buffer, int offset, int count, SocketFlags socketFlags)
        {
            throwIfDisposed();

            var userBuffer = new ArraySegment<byte>(buffer, offset, count);
            // Blocks until the send finishes or the timeout elapses.
            Task<int> resultTask = applyTimeoutForTask(_channel.SendAsync(userBuffer));
            resultTask.WaitAndRethrowFirstException();
            return resultTask.Result;
        }

        /// <summary>
        /// Receives data from a bound <see cref="SocketBase" />.
        /// </summary>
        /// <param name="buffer">Buffer for incoming data.</param>
        /// <param name="offset">zero-based position in the buffer parameter at which to store the received data.</param>
        /// <param name="count">The number of bytes to receive.</param>
        /// <param name="socketFlags">A bitwise combination of the <see cref="SocketFlags" /> values.</param>
        /// <returns>The number of bytes received.</returns>
        public int Receive(byte[] buffer, int offset, int count, SocketFlags socketFlags)
        {
            throwIfDisposed();

            ArrayView<byte> userBuffer = buffer.Slice(offset, count);

            // zero sized buffer
            if (userBuffer.IsEmpty)
            {
                // An empty buffer returns 0 without touching the channel or any pending poll.
                return 0;
            }

            // no more data, connection closed
            if (_receiveClosedSwitch.IsOn)
            {
                return 0;
            }

            // unread data in buffer
            if (_pollBuffer.Offset != 0)
            {
                // Bytes left over from an earlier poll are served before any new read, which keeps
                // the stream in order.
                return copyFromPollBufferToUserBuffer(userBuffer);
            }

            // fetch more data from stream
            if (_pollTask == null)
            {
                // With no poll pending, data goes straight into the caller's buffer and skips the
                // poll buffer.
                Task<int> resultTask = applyTimeoutForTask(_channel.ReceiveAsync(userBuffer));
                resultTask.WaitAndRethrowFirstException();
                return resultTask.Result;
            }

            // use poll task to receive data
            Task<int> pollingTask = applyTimeoutForTask(_pollTask);
            pollingTask.WaitAndRethrowFirstException();
            // Cleared only after a successful wait. On timeout or error the same pending receive
            // stays set and is reused by the next Poll or Receive.
            _pollTask = null;

            int receivedBytes = pollingTask.Result;

            // remote host closed connection
            if (receivedBytes == 0)
            {
                // Zero bytes means the remote side closed. Later Receive calls return 0 and Poll
                // returns true.
                _receiveClosedSwitch.On();
            }

            // Limits the view to the bytes actually received before copying.
            _pollBuffer = _pollBuffer.Slice(0, receivedBytes);
            return copyFromPollBufferToUserBuffer(userBuffer);
        }

        /// <summary>
        /// Disables send and/or receive operations on a <see cref="SocketBase" />.
        /// </summary>
        /// <param name="how">Determines what operations will no longer be allowed. </param>
        public void Shutdown(SocketShutdown how)
        {
            throwIfDisposed();
            // Receive shutdown is a no-op. Send or Both blocks until the channel shutdown
            // finishes.
            if (how == SocketShutdown.Receive)
            {
                return;
            }

            _channel.ShutdownAsync().Wait();
        }

        /// <summary>
        /// Closes the socket connection and releases all associated resources.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ChannelToRebexSocketAdapter" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {                
                _channel.Dispose();
            }
        }

        /// <summary>
        /// Combines the specified task with a timeout task.
        /// </summary>
        /// <typeparam name="T">Type of the task. </typeparam>
        /// <param name="originalTask">The original task to be executed.</param>
        /// <returns>Original task if timeout is set to <see cref="System.Threading.Timeout.Infinite"/>. Otherwise, the task is combined with timeout task.</returns>
        private Task<T> applyTimeoutForTask<T>(Task<T> originalTask)
        {
            if (_timeoutInMs == System.Threading.Timeout.Infinite)
            {
                return originalTask;
            }

            // The timeout is applied per wait, not to the operation as a whole.
            return Rebex.Tasks.TaskExtensions.WithTimeout(originalTask, _timeoutInMs);
        }

        private void throwIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(typeof(ChannelToRebexSocketAdapter).FullName);
            }
        }

        private void throwAlreadyConnectedException()
        {
            throw new InvalidOperationException("ChannelToRebexSocketAdapter - could not reconnect socket.");
        }

        private bool waitForPollTask(int microSeconds)
        {
            // A zero or negative timeout only checks completion and does not block.
            if (microSeconds <= 0)
            {
                return _pollTask.IsCompleted;
            }

            // Converts microseconds to milliseconds with rounding. For example, 1500 µs becomes a
            // 2 ms wait.
            int millisecondsTimeout = Convert.ToInt32(microSeconds * .001);
            _pollTask.Wait(millisecondsTimeout);

            return _pollTask.IsCompleted;
        }

        private int copyFromPollBufferToUserBuffer(ArrayView<byte> userBuffer)
        {
            // Copies at most what the caller can hold. Any remainder stays in the poll buffer for
            // the next Receive.
            int bytesToCopy = Math.Min(userBuffer.Count, _pollBuffer.Count);
            _pollBuffer.Slice(0, bytesToCopy).CopyTo(userBuffer);

            // A partial copy advances the offset, which marks unread data. A full copy resets to
            // the whole array at offset 0.
            _pollBuffer = bytesToCopy < _pollBuffer.Count
                              ? _pollBuffer.Slice(bytesToCopy)
                              : _pollBuffer.Array.Slice().ZeroBytes();

            return bytesToCopy;
        }

        const int POLL_BUFFER_SIZE = 8192;

        readonly IChannel _channel;
        readonly EndPoint _localEndPoint;
        readonly EndPoint _remoteEndPoint;
        readonly OnOffSwitch _receiveClosedSwitch;
        bool _disposed;

        Task<int> _pollTask;
        ArrayView<byte> _pollBuffer;
        int _timeoutInMs;
    }

}
