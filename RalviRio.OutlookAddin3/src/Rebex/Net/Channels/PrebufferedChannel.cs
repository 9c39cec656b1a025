/*
 * Makes a channel yield a given block of bytes before anything from the wrapped channel. Sends,
 * shutdown and disposal pass straight through.
 */
using System;
using System.Threading.Tasks;
using Rebex.Tasks;

namespace Rebex.Net.Channels
{
	/// <summary>
	/// Wraps existing channel and prepends custom contents.
	/// </summary>
	internal class PrebufferedChannel : IChannel
	{
		readonly IChannel _inner;
		ArraySegment<byte> _prebuffered;

		/// <summary>
		/// Constructs new <see cref="PrebufferedChannel"/>.
		/// </summary>
		public PrebufferedChannel(IChannel inner, ArraySegment<byte> prebuffered)
		{
			_inner = inner;
			_prebuffered = prebuffered;
		}

		/// <inheritdoc/>
		public void Dispose()
		{
			_inner.Dispose();
		}

		/// <inheritdoc/>
		public Task DisposeAsync()
		{
			return _inner.DisposeAsync();
		}

		/// <inheritdoc/>
		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			// Prebuffered bytes are served first, at most data.Count per call and never mixed with
			// inner data. For example, with 10 bytes left and a 4-byte buffer, the call returns 4
			// and leaves 6.
			if (_prebuffered.Count > 0)
			{
				var count = Math.Min(_prebuffered.Count, data.Count);
				Array.Copy(_prebuffered.Array, _prebuffered.Offset, data.Array, data.Offset, count);
				// Advances the segment past the copied bytes, so the next call continues where
				// this one stopped.
				_prebuffered = new ArraySegment<byte>(_prebuffered.Array, _prebuffered.Offset + count, _prebuffered.Count - count);
				return TaskTools.FromResult(count);
			}

			return _inner.ReceiveAsync(data);
		}

		/// <inheritdoc/>
		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			return _inner.SendAsync(data);
		}

		/// <inheritdoc/>
		public Task ShutdownAsync()
		{
			return _inner.ShutdownAsync();
		}
	}
}
