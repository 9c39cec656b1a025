using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>State and helpers shared across the framework.</summary>
	internal static class Globals
	{
		/// <summary>The proxy the ClickOnce module created last.</summary>
		public static MarshalByRefObject CurrentProxy;

		/// <summary>
		/// Releases a host object the framework got from a COM call. Null and objects that are not
		/// COM objects (a host running in this process) are left alone.
		/// </summary>
		public static void ReleaseComObject(object obj)
		{
			if (obj != null && Marshal.IsComObject(obj))
				Marshal.ReleaseComObject(obj);
		}
	}
}
