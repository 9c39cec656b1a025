using System.Collections.Generic;

namespace Rebex.Net
{
	/// <summary>
	/// This class is used when forwarding port is requested. It contains information
	/// about the bound port.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	/// <remarks>Users don't have to create instances of this class nor they
	/// can access its internal constructs.</remarks>
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshForwardingHandle
	{
		/// <summary>
		/// Pending channel-open requests in arrival order; the queue object itself serves as the
		/// lock.
		/// </summary>
		private Queue<ChannelOpen> _queue;

		/// <summary>
		/// Gets the address where the port is bound at (local for SSH client,
		/// remote for SSH server).
		/// </summary>
		public string Address
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets the port number that is being forwarded.
		/// </summary>
		public int Port
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets or sets the tag, which can be used for storing application-defined
		/// object associated with this port forward.
		/// </summary>
		public object Tag
		{
			get;
			set;
		}

		internal SshForwardingHandle()
		{
			_queue = new Queue<ChannelOpen>();
		}

		internal void Enqueue(ChannelOpen co)
		{
			lock (_queue)
			{
				_queue.Enqueue(co);
			}
		}

		internal ChannelOpen Dequeue()
		{
			lock (_queue)
			{
				// An empty queue yields null rather than an exception, so callers have to check
				// for null.
				if (_queue.Count == 0)
				{
					// no requests
					return null;
				}
				return _queue.Dequeue();
			}
		}
	}
}
