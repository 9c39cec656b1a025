using System;
using System.Threading.Tasks;

namespace Rebex.Utils
{
	/// <summary>
	/// Represents a Dispose operation that can be asynchronous.
	/// </summary>
	internal interface IDisposableAsync
	{
		/// <summary>
		/// Releases the unmanaged and managed resources used by the instance.
		/// </summary>
		Task DisposeAsync();
	}

	/// <summary>
	/// Async form of SegmentWrite; the int result arrives through the Task.
	/// </summary>
	delegate Task<int> SegmentWriteAsync<T>(ArraySegment<T> segment);
	delegate int SegmentWrite<T>(ArraySegment<T> segment);
}
