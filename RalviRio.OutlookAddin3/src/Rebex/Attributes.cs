using System;

namespace Rebex
{
	/// <summary>
	/// Marker with no members and no AttributeUsage, so it can be placed on any target.
	/// </summary>
	internal class NoUwpAttribute : Attribute
	{
	}

	internal class LogArea
	{
	}

	/// <summary>
	/// If applied to method, causes transformation of this method into an async method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal class AsyncMethodAttribute : Attribute
	{
		/// <summary>
		/// If true, return type is ignored and source method is always transformed into void method.
		/// Useful for UI event handlers etc.
		/// </summary>
		public bool IgnoreReturnType;

		/// <summary>
		/// If true, result of the method is returned using method's params argument instead of %Task object.
		/// </summary>
		public bool EventBasedStyle;

		/// <summary>
		/// If true, method will be transformed for .NET 4.0 build only (even if UWP build is enabled).
		/// </summary>
		public bool OldStyleOnly;

		/// <summary>
		/// All options start false, so a bare [AsyncMethod] keeps the return type and returns the
		/// result through a Task.
		/// </summary>
		public AsyncMethodAttribute()
		{
			this.IgnoreReturnType = false;
			this.EventBasedStyle = false;
			this.OldStyleOnly = false;
		}
	}
}
