/*
 * Adapts a Rebex ISocket to the channel interfaces by running its blocking Receive and Send calls
 * on tasks. Each operation is counted in the channel state holder before its task starts and
 * uncounted in a finally block, so the count also drops when the call throws. Receive maps a few
 * socket errors and a disposed socket to a result of 0, while send errors fault the task. Disposal
 * goes through a stored delegate: it shuts down sending, then atomically detaches the socket and
 * disposes or closes it.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.Channels.Internal;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Channels
{
	internal sealed class RebexISocketToChannelAdapter : IChannel, ISendChannel, IChannelLifecycle, IDisposable, IDisposableAsync, IReceiveChannel
	{
		public RebexISocketToChannelAdapter(ISocket socket)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
			this._socket = socket;
			this._socket.Timeout = -1;
			this._channelState = new ChannelStateHolder<RebexISocketToChannelAdapter>();
			// DisposeAsync always calls this stored delegate rather than DisposeAsyncInner
			// directly.
			this._disposeAsync = FuncUtils.Memoize<Task>(DisposeAsyncInner);
		}

		public void Dispose()
		{
			this.DisposeAsync().Wait();
		}

		public Task DisposeAsync()
		{
			return this._disposeAsync();
		}

		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			this._channelState.ThrowIfDisposed();
			// The count is raised on the caller's thread, before the task is scheduled, so the
			// operation is counted from the moment it is requested.
			this._channelState.IncrementReadOperationProgressCount();
			return TaskTools.Run<int>(() =>
			{
				int result;
				try
				{
					result = this._socket.Receive(data.Array, data.Offset, data.Count, SocketFlags.None);
				}
				catch (SocketException ex)
				{
					int errorCode = NetworkUtil.GetErrorCode(ex);
					// These three codes are treated like a clean end of stream and return 0, which
					// callers cannot tell apart from the peer closing.
					if (errorCode != 10004 && errorCode != 995 && errorCode != 10035)
					{
						throw;
					}
					result = 0;
				}
				catch (ObjectDisposedException)
				{
					// A socket disposed during a blocking receive likewise ends the read with 0
					// rather than a fault.
					result = 0;
				}
				finally
				{
					this._channelState.DecrementReadOperationProgressCount();
				}
				return result;
			});
		}

		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			this._channelState.ThrowIfDisposed();
			this._channelState.ThrowIfInShutdownState();
			this._channelState.IncrementSendOperationProgressCount();
			return TaskTools.Run<int>(delegate
			{
				int result;
				try
				{
					// No catch here: any send error faults the returned task after the count is
					// decremented.
					result = this._socket.Send(data.Array, data.Offset, data.Count, SocketFlags.None);
				}
				finally
				{
					this._channelState.DecrementSendOperationProgressCount();
				}
				return result;
			});
		}

		public Task ShutdownAsync()
		{
			this._channelState.ThrowIfDisposed();
			return this.ShutdownInner();
		}

		public override string ToString()
		{
			this._channelState.ThrowIfDisposed();
			return string.Format("Channel Info: {0}", this._channelState);
		}

		private async Task DisposeAsyncInner()
		{
			try
			{
				await ((Task)this.ShutdownInner()).ConfigureAwait(false);
				await ((Task)this._channelState.RequestDispose(delegate
					{
						// Exchange with null lets only one caller obtain the socket, so it is
						// disposed or closed once.
						ISocket socket = Interlocked.Exchange<ISocket>(ref this._socket, null);
						if (socket == null)
						{
							return TaskTools.CompletedTask;
						}
						IDisposable disposable = socket as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
						else
						{
							// Close is used only when the socket does not implement IDisposable.
							socket.Close();
						}
						return TaskTools.CompletedTask;
					})).ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
		}

		private Task ShutdownInner()
		{
			return this._channelState.RequestShutdown(delegate
			{
				this._socket.Shutdown(SocketShutdown.Send);
				return TaskTools.CompletedTask;
			});
		}

		private Task ReleaseSocket()
		{
			ISocket socket = Interlocked.Exchange<ISocket>(ref this._socket, null);
			if (socket == null)
			{
				return TaskTools.CompletedTask;
			}
			IDisposable disposable = socket as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			else
			{
				socket.Close();
			}
			return TaskTools.CompletedTask;
		}
		private readonly Func<Task> _disposeAsync;
		private readonly ChannelStateHolder<RebexISocketToChannelAdapter> _channelState;

		private ISocket _socket;
	}
}
