using System;

namespace Rebex.Utils
{
	/// <summary>
	/// Allows classes to provide private/protected interfaces that may not be declared by base classes.
	/// </summary>
	internal interface IExtensionInterface
	{
		TInterface GetInterface<TInterface>() where TInterface : class;
	}

	internal interface IForEachSegment<T>
	{
		/// <summary>
		/// ArraySegment hands the callee the array, offset and count in a single argument.
		/// </summary>
		void ForEachSegment(Action<ArraySegment<T>> action);
	}

	delegate System.Threading.Tasks.Task<int> SegmentReadAsync<T>(ArraySegment<T> segment);
	delegate int SegmentRead<T>(ArraySegment<T> segment);
}
