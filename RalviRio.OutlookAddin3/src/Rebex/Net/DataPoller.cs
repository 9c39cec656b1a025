using System;
using System.Threading;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// A class for unexpected socket events polling.
	/// Polling ends when object is destroyed or when ReceivePacket() returns false.
	/// </summary>
	/// <exclude/>
	internal class DataPoller : IDisposable
	{
		readonly int _managedThreadId;
		/// <summary>
		/// The thread reaches the socket and owner only through this inner object. The owner is
		/// held weakly, so it can be collected while polling still runs.
		/// </summary>
		readonly DataPollerInner _inner;

		public DataPoller(IDataReceiver owner, string name)
		{
			_inner = new DataPollerInner(owner, name);
			// The id is copied at construction so it stays readable without going through _inner.
			_managedThreadId = _inner._processor.ManagedThreadId;
		}

		~DataPoller()
		{
			// The finalizer only raises the stop flag. The polling thread sees it once the current
			// Poll returns.
			Dispose(false);
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		void Dispose(bool disposing)
		{
			var pollerInner = _inner;
			if (pollerInner != null)
			{
				// This does not interrupt a Poll already waiting. The loop exits on its next check
				// of the flag.
				pollerInner._closed = true;
			}
		}

		public int ManagedThreadId
		{
			get { return _managedThreadId; }
		}

		#region DataPollerInner

		/// <summary>
		/// Holds all DataPoller's methods which hold reference to Socket. Otherwise can be put directly to DataPoller.
		/// </summary>
		private class DataPollerInner
		{
			internal readonly ISocket _socket;
			internal readonly WeakReference _owner;
			internal readonly Thread _processor;

			internal volatile bool _closed;

			public DataPollerInner(IDataReceiver owner, string name)
			{
				_socket = owner.Socket;
				// A weak reference keeps the polling thread from keeping the owner alive.
				_owner = new WeakReference(owner);

				_processor = new Thread(this.Processor);
				_processor.Name = name;
				// A background thread does not keep the process running.
				_processor.IsBackground = true;
				_processor.Start();
			}

			/// <summary>
			/// Updates send window in owner socket object
			/// </summary>
			/// <remarks>
			/// Putting function to separate method prevents optimizer to extend life of one local variable (owner) to all
			/// calls within loop.
			/// </remarks>
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private bool ReceivePacket()
			{
				// The owner is a local here only, so the loop never holds a strong reference to it
				// between rounds.
				var owner = _owner.Target as IDataReceiver;
				if (owner == null)
				{
					return false;
				}
				return owner.ReceiveData();
			}

			private void Processor()
			{
				while (_closed == false)
				{
					bool pollResult;
					try
					{
						pollResult = _socket.Poll(5000000, SocketSelectMode.SelectRead);
					}
					catch // SSL tunnelling module would throw ObjectDisposedException when socket were closed
					{
						// Forces one last ReceivePacket call. If that returns true, the loop still
						// ends because _closed is set.
						pollResult = true; // allows to exit cycle
						_closed = true;
					}

					if (pollResult)
					{
						if (ReceivePacket() == false)
						{
							return; // callback requested end of polling (TCP/TLS connection closed)
						}
						continue;
					}
					// no data in socket
					if (_owner.IsAlive == false)
					{
						// Polling stops when nothing arrived and the owner has been collected.
						break;
					}
				} // cycle
			}
		}

		#endregion
	}
}
