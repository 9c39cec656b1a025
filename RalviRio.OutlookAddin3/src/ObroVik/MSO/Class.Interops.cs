/*
 * Declares two user32 functions: GetClassName fills a buffer with a window's class name, and
 * GetFocus returns the handle of the focused window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using ObroVik.Projects.Common;

#pragma warning disable 1591

namespace ObroVik.MSO {
	#region internal Interops

	internal class Interops {

		[DllImport("user32")]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder buf, int nMaxCount);

		[DllImport("user32")]
		public static extern IntPtr GetFocus();
	}
	#endregion Interops
}
