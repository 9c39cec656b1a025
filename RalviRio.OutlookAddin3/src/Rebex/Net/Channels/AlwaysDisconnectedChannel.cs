/*
 * A shared placeholder channel that is never connected: any send or receive throws
 * InvalidOperationException, while shutdown and both dispose methods finish at once without
 * effect.
 */
#region Using directives

using System;
using System.Threading.Tasks;
using Rebex.Tasks;

#endregion

namespace Rebex.Net.Channels
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification="This class has no explicitly set field")]
	class AlwaysDisconnectedChannel : IChannel
	{
		public static IChannel Default = new AlwaysDisconnectedChannel();
		/// <summary>
		/// Private, so Default is the only instance any caller can get.
		/// </summary>
		private AlwaysDisconnectedChannel()
		{

		}

		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			throw new InvalidOperationException("Attempt to call Send/Receive method on the instance of the AlwaysDisconnectedChannel rejected.");
		}

		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			throw new InvalidOperationException("Attempt to call Send/Receive method on the instance of the AlwaysDisconnectedChannel rejected.");
		}

		public Task ShutdownAsync()
		{
			// Returns an already completed task, so awaiting shutdown never waits.
			return TaskTools.CompletedTask;
		}

		public void Dispose()
		{

		}

        public Task DisposeAsync()
        {
            return TaskTools.CompletedTask;
        }
    }
}
