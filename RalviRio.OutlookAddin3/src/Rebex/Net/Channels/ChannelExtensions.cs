#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Rebex.IO;
using Rebex.Text;
using Rebex.Tasks;
using Rebex.Utils;

#endregion

namespace Rebex.Net.Channels
{
	/// <summary>
	/// This class provides extension methods for the channels operations.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification="Idea: ReceiveAsync.Timeout.Seconds(60)")]
	internal static class ChannelExtensions
	{
		/// <summary>
		/// Keeps receiving until all data.Count bytes are filled, since one ReceiveAsync may return
		/// fewer. Empty data makes no call, and no timeout or cancellation applies here.
		/// </summary>
		public static async Task ReceiveAllAsync(this IReceiveChannel channel, ArrayView<byte> data)
		{
			int residual = data.Count;
			while (residual > 0)
			{
				// Each call fills the unfilled tail. With Count 10 and a first read of 4, residual
				// becomes 6 and the next slice starts at offset 4.
				int length = await channel.ReceiveAsync(data.Slice(data.Count - residual)).ConfigureAwait(false);
				if (length <= 0)
					throw new System.IO.EndOfStreamException();
				residual -= length;
			}
		}

		/// <summary>
		/// No timeout or cancellation applies, because CancellationToken.None can never be
		/// canceled.
		/// </summary>
		public static Task SendAllAsync(this ISendChannel channel, ArrayView<byte> data)
		{
			return SendAllAsync(channel, data, CancellationToken.None);
		}

		public static Task SendAllAsync(this ISendChannel channel, ArrayView<byte> data, int timeoutInMs)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// The timeout covers the whole multi-chunk transfer, not each SendAsync call.
			return SendAllAsync(channel, data).WithTimeout(timeoutInMs);
		}

		public static Task SendAllAsync(this ISendChannel channel, ArrayView<byte> data, TimeSpan timeout)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return SendAllAsync(channel, data).WithTimeout(timeout);
		}

		public static Task SendAllAsync(this ISendChannel channel, ArraySegment<byte> data, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// A default ArraySegment has a null Array, and it is rejected here before any send
			// starts.
			if (data.Array == null)
				throw new ArgumentException("Array cannot be null.", "data");

			// The token is checked before each chunk inside the loop and is also applied to the
			// returned task.
			return sendAllAsyncInner(channel, data, cancellationToken).WithCancellationToken(cancellationToken);
		}

		public static Task SendAllAsync(this ISendChannel channel, ArrayView<byte> data, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// Cancellation is applied both beneath and above the timeout wrapper.
			return SendAllAsync(channel, data, cancellationToken).WithTimeout(timeout).WithCancellationToken(cancellationToken);
		}

		public static Task SendAllAsync(this ISendChannel channel, ArrayView<byte> data, int timeoutInMs, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return SendAllAsync(channel, data, cancellationToken).WithTimeout(timeoutInMs).WithCancellationToken(cancellationToken);
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task SendAllWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, int timeoutInMs, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// The timeout is applied last, so its TimeoutException is the fault the continuation
			// inspects. The channel must also implement IDisposable, because the cast runs in the
			// continuation on every completion, not only on timeout.
			return SendAllAsync(channel, data, cancellationToken).WithCancellationToken(cancellationToken).WithTimeout(timeoutInMs)
				.SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task SendAllWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return SendAllAsync(channel, data, cancellationToken).WithCancellationToken(cancellationToken).WithTimeout(timeout)
				.SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task SendAllWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, TimeSpan timeout)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// Without a token, only the timeout bounds this send.
			return SendAllAsync(channel, data).WithTimeout(timeout).SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task SendAllWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, int timeoutInMs)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return SendAllAsync(channel, data).WithTimeout(timeoutInMs).SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveAsync(this IReceiveChannel channel, ArraySegment<byte> data, int timeoutInMs)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.ReceiveAsync(data).WithTimeout(timeoutInMs);
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveAsync(this IReceiveChannel channel, ArraySegment<byte> data, TimeSpan timeout)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.ReceiveAsync(data).WithTimeout(timeout);
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer with cancellation support.
		/// </summary>
		public static Task<int> ReceiveAsync(this IReceiveChannel channel, ArraySegment<byte> data, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.ReceiveAsync(data).WithCancellationToken(cancellationToken);
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveAsync(this IReceiveChannel channel, ArraySegment<byte> data, int timeoutInMs, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// A single receive may fill less than the segment, and the returned count says how
			// much.
			return channel.ReceiveAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeoutInMs);
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveAsync(this IReceiveChannel channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.ReceiveAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeout);
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> SendAsync(this ISendChannel channel, ArraySegment<byte> data, int timeoutInMs)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithTimeout(timeoutInMs);
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> SendAsync(this ISendChannel channel, ArraySegment<byte> data, TimeSpan timeout)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithTimeout(timeout);
		}

		/// <summary>
		/// Sends the data over this channel with cancellation support.
		/// </summary>
		public static Task<int> SendAsync(this ISendChannel channel, ArraySegment<byte> data, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithCancellationToken(cancellationToken);
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> SendAsync(this ISendChannel channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeout);
		}

		/// <summary>
		/// Sends the data over this channel and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> SendAsync(this ISendChannel channel, ArraySegment<byte> data, int timeoutInMs, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeoutInMs);
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveWithDisposeIfTimeoutPolicyAsync(this IReceiveChannel channel, ArraySegment<byte> data, int timeoutInMs, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// The channel is disposed only when the receive times out; cancellation and other
			// faults leave it undisposed here.
			return channel.ReceiveAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeoutInMs)
				.SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveWithDisposeIfTimeoutPolicyAsync(this IReceiveChannel channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.ReceiveAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeout)
				.SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveWithDisposeIfTimeoutPolicyAsync(this IReceiveChannel channel, ArraySegment<byte> data, int timeoutInMs)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.ReceiveAsync(data).WithTimeout(timeoutInMs).SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Receives the data over this channel to a specified buffer and throws the <see cref="TimeoutException"/> exception
		/// if timeout limit is exceeded.
		/// </summary>
		public static Task<int> ReceiveWithDisposeIfTimeoutPolicyAsync(this IReceiveChannel channel, ArraySegment<byte> data, TimeSpan timeout)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.ReceiveAsync(data).WithTimeout(timeout).SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		public static Task<int> SendWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, int timeoutInMs, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			// A single send may accept fewer bytes than given, and the channel is disposed only on
			// timeout.
			return channel.SendAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeoutInMs)
				.SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		public static Task<int> SendWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithCancellationToken(cancellationToken).WithTimeout(timeout)
				.SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		public static Task<int> SendWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, TimeSpan timeout)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithTimeout(timeout).SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		public static Task<int> SendWithDisposeIfTimeoutPolicyAsync(this ISendChannel channel, ArraySegment<byte> data, int timeoutInMs)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			return channel.SendAsync(data).WithTimeout(timeoutInMs).SafeContinueWith((previous) => disposeChannelIfTimeout((IDisposable)channel, previous));
		}

		/// <summary>
		/// Reading Result after a possible dispose rethrows the original fault, wrapped in
		/// AggregateException, so a timeout still reaches the caller. On success it passes the byte
		/// count through unchanged.
		/// </summary>
		private static int disposeChannelIfTimeout(IDisposable channel, Task<int> previous)
		{
			if (taskTimedOut(previous))
				channel.Dispose();

			return previous.Result;
		}

		/// <summary>
		/// Same check for sends that produce no result. It returns nothing, so no fault is rethrown
		/// from here.
		/// </summary>
		private static void disposeChannelIfTimeout(IDisposable channel, Task previous)
		{
			if (taskTimedOut(previous))
				channel.Dispose();
		}

		/// <summary>
		/// Only the first inner exception is checked. A canceled task is not faulted, so
		/// cancellation never counts as a timeout, and a TimeoutException listed after another
		/// exception is not matched.
		/// </summary>
		private static bool taskTimedOut(Task previous)
		{
			return previous.IsFaulted && previous.Exception != null && previous.Exception.InnerExceptions != null &&
				   previous.Exception.InnerExceptions.Count > 0 && previous.Exception.InnerExceptions[0] is TimeoutException;
		}

		/// <summary>
		/// The data is taken by value and only the local copy is narrowed. SendAsync may send only
		/// part, so the loop advances by the returned length. Cancellation is checked before each
		/// chunk, not during one, and empty data completes without sending.
		/// </summary>
		private static async Task sendAllAsyncInner(ISendChannel channel, ArrayView<byte> data, CancellationToken cancellationToken)
		{
			while (!data.IsEmpty)
			{
				cancellationToken.ThrowIfCancellationRequested();
				int length = await channel.SendAsync(data).ConfigureAwait(false);
				data = data.Slice(length);
			}
		}
	}
}
