/*
 * Wraps a System.Net.Sockets.Socket as a channel with task-based receive, send, shutdown and
 * dispose. Each receive or send loads the caller's buffer and a fresh TaskCompletionSource into
 * one of two reusable SocketAsyncEventArgs, one for reads and one for writes.
 * socketOperation_Completed turns the outcome into the task's result, exception or cancellation,
 * whether the socket finished at once or later. Because each direction owns a single args object,
 * a new receive or send must not start until the previous one in that direction has completed.
 * Disposal first runs the shutdown path, then releases the socket and both args through the
 * channel state holder.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Rebex.Net.Channels.Internal;
using Rebex.Tasks;
using Rebex.Utils;
namespace Rebex.Net.Channels
{
	internal class NetSocketToChannelAdapter : IChannel, ISendChannel, IChannelLifecycle, IDisposable, IDisposableAsync, IReceiveChannel, ISocketOwner
	{
		public NetSocketToChannelAdapter(Socket socket)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
			_socket = socket;
			_channelState = new ChannelStateHolder<NetSocketToChannelAdapter>();
			_readSaergs = this.createSocketEventArgs();
			_writeSeargs = this.createSocketEventArgs();
			_disposed = false;
		}

		/// <summary>
		/// Unlike SendAsync there is no shutdown check, because DoShutdown closes only the sending
		/// direction and data can still arrive.
		/// </summary>
		public virtual Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			this._channelState.ThrowIfDisposed();
			TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
			this.initSocketOperation(tcs, data, NetSocketToChannelAdapter._asyncSocketReceiveFunc, this._readSaergs);
			return tcs.Task;
		}

		public virtual Task<int> SendAsync(ArraySegment<byte> data)
		{
			this._channelState.ThrowIfDisposed();
			this._channelState.ThrowIfInShutdownState();
			TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
			this.initSocketOperation(tcs, data, NetSocketToChannelAdapter._asyncSocketSendFunc, this._writeSeargs);
			return tcs.Task;
		}

		public virtual Task ShutdownAsync()
		{
			this._channelState.ThrowIfDisposed();
			return this.shutdownInner();
		}

		public void Dispose()
		{
			// Blocks on the asynchronous path; exceptions inside disposeAsyncInner are swallowed,
			// so only the wait itself can throw.
			this.DisposeAsync().Wait();
		}

		public Task DisposeAsync()
		{
			return this.disposeAsyncInner();
		}

		/// <summary>
		/// The socket is disposed first, then the Completed handlers are unhooked so the args can
		/// be disposed without a late callback into this object.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				((IDisposable)this._socket).Dispose();
				this._readSaergs.Completed -= this.socketOperation_Completed;
				this._writeSeargs.Completed -= this.socketOperation_Completed;
				this._readSaergs.Dispose();
				this._writeSeargs.Dispose();
			}
		}
		protected virtual Task DoShutdown()
		{
			try
			{
				this._socket.Shutdown(SocketShutdown.Send);
			}
			catch (SocketException ex)
			{
				int errorCode = NetworkUtil.GetErrorCode(ex);
				// Only these three error codes are tolerated as an already-broken connection; any
				// other SocketException propagates to the shutdown caller.
				if (errorCode != 10053 && errorCode != 10054 && errorCode != 10038)
				{
					throw;
				}
			}
			return TaskTools.CompletedTask;
		}

		private SocketAsyncEventArgs createSocketEventArgs()
		{
			SocketAsyncEventArgs socketAsyncEventArgs = new SocketAsyncEventArgs
			{
				UserToken = null
			};
			// Both args share this one handler; the per-call TaskCompletionSource in UserToken
			// tells the handler which task to finish.
			socketAsyncEventArgs.Completed += this.socketOperation_Completed;
			return socketAsyncEventArgs;
		}

		private void initSocketOperation(TaskCompletionSource<int> tcs, ArraySegment<byte> buffer, Func<Socket, SocketAsyncEventArgs, bool> asyncSocketFunc, SocketAsyncEventArgs socketIoEventArgs)
		{
			socketIoEventArgs.SetBuffer(buffer.Array, buffer.Offset, buffer.Count);
			socketIoEventArgs.UserToken = tcs;
			// Socket.ReceiveAsync and SendAsync return false when they completed synchronously,
			// and in that case Completed is not raised, so the handler is invoked directly here.
			if (!asyncSocketFunc(this._socket, socketIoEventArgs))
			{
				this.socketOperation_Completed(socketIoEventArgs, socketIoEventArgs);
			}
		}

		/// <summary>
		/// Error takes precedence over the byte count: a failed socket error completes the task
		/// with a SocketException, while success with BytesTransferred of 0 (peer closed) completes
		/// it with 0. An ObjectDisposedException while reading the args cancels the task instead.
		/// </summary>
		private void socketOperation_Completed(object sender, SocketAsyncEventArgs e)
		{
			TaskCompletionSource<int> taskCompletionSource = null;
			Exception error = null;
			int? result = null;
			bool flag = false;
			try
			{
				taskCompletionSource = (TaskCompletionSource<int>)e.UserToken;
				if (e.SocketError != SocketError.Success)
				{
					error = new SocketException((int)e.SocketError);
				}
				result = new int?(e.BytesTransferred);
			}
			catch (ObjectDisposedException)
			{
				flag = true;
			}
			catch (Exception error2)
			{
				error = error2;
			}
			finally
			{
				try
				{
					// Clearing the token leaves no stale TaskCompletionSource attached before the
					// args are reused for the next operation.
					e.UserToken = null;
					if (flag)
					{
						taskCompletionSource.TrySetCanceled();
					}
					else
					{
						if (error != null)
						{
							taskCompletionSource.TrySetException(error);
						}
						else
						{
							taskCompletionSource.TrySetResult(result.Value);
						}
					}
				}
				catch (ObjectDisposedException e2)
				{
					taskCompletionSource.TrySetException(e2);
				}
				catch (Exception e3)
				{
					taskCompletionSource.TrySetException(e3);
				}
			}
		}

		private void doDispose()
		{
			// The flag makes repeated calls run Dispose(true) at most once from a sequential
			// caller.
			if (_disposed)
			{
				return;
			}
			this.Dispose(true);
			this._disposed = true;
		}
		private Task shutdownInner()
		{
			// DoShutdown is handed to the state holder as a delegate rather than called directly.
			return this._channelState.RequestShutdown(() => this.DoShutdown());
		}
		private async Task disposeAsyncInner()
		{
			try
			{
				// Shutdown runs before the socket is released; any failure in either step is
				// caught and ignored below.
				await ((Task)this.shutdownInner()).ConfigureAwait(false);
				await ((Task)this._channelState.RequestDispose(() =>
					{
						this.doDispose();
						return TaskTools.CompletedTask;
					})).ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
		}

		public override string ToString()
		{
			this._channelState.ThrowIfDisposed();
			return string.Format("Channel Info: {0}", this._channelState);
		}

		private static bool asyncReceive(Socket socket, SocketAsyncEventArgs saeargs)
		{
			return socket.ReceiveAsync(saeargs);
		}

		private static bool asyncSend(Socket socket, SocketAsyncEventArgs saeargs)
		{
			return socket.SendAsync(saeargs);
		}
		/// <summary>
		/// Cached once as static delegates so each receive or send does not allocate a new one.
		/// </summary>
		private static readonly Func<Socket, SocketAsyncEventArgs, bool> _asyncSocketReceiveFunc = new Func<Socket, SocketAsyncEventArgs, bool>(NetSocketToChannelAdapter.asyncReceive);

		private static readonly Func<Socket, SocketAsyncEventArgs, bool> _asyncSocketSendFunc = new Func<Socket, SocketAsyncEventArgs, bool>(NetSocketToChannelAdapter.asyncSend);

		private readonly ChannelStateHolder<NetSocketToChannelAdapter> _channelState;

		private bool _disposed;

		private readonly Socket _socket;

		private readonly SocketAsyncEventArgs _readSaergs;

		private readonly SocketAsyncEventArgs _writeSeargs;

		Rebex.Utils.Functional.Optional<ISocket> ISocketOwner.RebexSocket
		{
			// This adapter holds only a plain socket, so the Rebex socket is reported as absent.
			get { return Rebex.Utils.Functional.Optional<ISocket>.None; }
		}

		Rebex.Utils.Functional.Optional<System.Net.Sockets.Socket> ISocketOwner.NetSocket
		{
			// The Socket is converted implicitly to an Optional carrying it.
			get { return _socket; }
		}

		private Task doDisposeAsync()
		{
			this.doDispose();
			return TaskTools.CompletedTask;
		}
	}
}
