using System;
using System.Threading.Tasks;
using Rebex.Tasks;

namespace Rebex.Net.Channels
{
	/// <summary>
	/// Proxy object implementing the channel that initializes the actual channel lazily (i.e. upon first use) by invoking the creating function on demand.
	/// </summary>
	internal class LazyChannelProxy : IChannel
	{
		readonly LazyChannelProxyBehavior _behavior;
		/// <summary>
		/// Lazy&lt;T&gt; built from only a factory is thread-safe: the creating function runs at
		/// most once, even on concurrent first use. If it throws, that exception is cached and
		/// rethrown on every later access.
		/// </summary>
		readonly Lazy<IChannel> _lazyChannel;

		/// <summary>
		/// Constructor for LazyChannelProxy.
		/// </summary>
		/// <param name="createChannelFunc">The function to invoke for creating the channel.</param>
		public LazyChannelProxy(Func<IChannel> createChannelFunc)
			: this(createChannelFunc, LazyChannelProxyBehavior.Default)
		{
		}

		/// <summary>
		/// Constructor for LazyChannelProxy.
		/// </summary>
		/// <param name="createChannelFunc">The function to invoke for creating the channel.</param>
		/// <param name="behavior">Tweaks specifying behavior of the proxy.</param>
		public LazyChannelProxy(Func<IChannel> createChannelFunc, LazyChannelProxyBehavior behavior)
		{
			if (createChannelFunc == null)
				throw new ArgumentNullException("createChannelFunc");

			_lazyChannel = new Lazy<IChannel>(createChannelFunc);
			_behavior = behavior;
		}

		/// <summary>
		/// Returns true if the actual channel is already created.
		/// </summary>
		public bool IsChannelCreated
		{
			get { return _lazyChannel.IsValueCreated; }
		}


		#region IChannel implementation

		/// <summary>
		/// If the channel is of kind <see cref="ISendChannel"/>, sends all given data through the channel.
		/// Throws an exception when the operation fails or if client is not connected. 
		/// </summary>
		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			// The first send or receive creates the channel. A failure of the creating function is
			// thrown here directly, not through the returned task.
			return _lazyChannel.Value.SendAsync(data);
		}

		/// <summary>
		/// If the channel is of kind <see cref="IReceiveChannel"/>, receives available data from the channel. 
		/// Throws an exception when the operation fails or if client is not connected. 
		/// </summary>
		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			return _lazyChannel.Value.ReceiveAsync(data);
		}

		/// <summary>
		/// If the channel is of kind <see cref="IChannelLifecycle"/> and <see cref="LazyChannelProxy.IsChannelCreated"/> is true, then the internal channel is disposed.
		/// See <see cref="LazyChannelProxyBehavior"/> for the exact behavior of this method.
		/// </summary>
		public void Dispose()
		{
			var mustCallDisposeOnSubject = MustCallDisposeOnSubject();

			// Without CallDisposeAlwaysOnSubject, a channel that was never created stays
			// uncreated. With the flag, reading Value creates the channel just so it can be
			// disposed.
			if (_lazyChannel.IsValueCreated || mustCallDisposeOnSubject)
				_lazyChannel.Value.Dispose();
		}

		/// <summary>
		/// If the channel is of kind <see cref="IChannelLifecycle"/> and <see cref="LazyChannelProxy.IsChannelCreated"/> is true, then the internal channel is shut down.
		/// </summary>
		public Task ShutdownAsync()
		{
			// Shutdown never forces creation. An uncreated channel counts as already shut down.
			if (_lazyChannel.IsValueCreated)
				return _lazyChannel.Value.ShutdownAsync();

			return TaskTools.CompletedTask;
		}

		/// <summary>
		/// If the channel is of kind <see cref="IChannelLifecycle"/> and <see cref="LazyChannelProxy.IsChannelCreated"/> is true, then the internal channel is disposed.
		/// See <see cref="LazyChannelProxyBehavior"/> for the exact behavior of this method.
		/// </summary>
		public Task DisposeAsync()
		{
			var mustCallDisposeOnSubject = MustCallDisposeOnSubject();

			// Same rule as Dispose: with CallDisposeAlwaysOnSubject, this may run the creating
			// function.
			if (_lazyChannel.IsValueCreated || mustCallDisposeOnSubject)
				return _lazyChannel.Value.DisposeAsync();

			return TaskTools.CompletedTask;
		}

		#endregion

		/// <summary>
		/// Enforces that the channel is created.
		/// </summary>
		public void EnsureChannelCreated()
		{
			// Reading Value is what triggers creation. The value itself is discarded.
			var _ = _lazyChannel.Value;
		}

		bool MustCallDisposeOnSubject()
		{
			// This is a flag test, so other bits combined with CallDisposeAlwaysOnSubject do not
			// affect it.
			return (_behavior & LazyChannelProxyBehavior.CallDisposeAlwaysOnSubject) != 0;
		}
	}
}
