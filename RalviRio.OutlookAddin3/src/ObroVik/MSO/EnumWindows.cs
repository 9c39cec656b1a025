/*
 * Collects window handles through user32: GetWindows lists top-level windows, and the overload
 * lists the descendants of a given parent. Each call replaces Items with a fresh collection. The
 * callback adds every handle until OnWindowEnum returns false, which a subclass can override to
 * filter or stop early.
 */
namespace ObroVik.MSO {

  internal class EnumWindows
	{ 
		private class UnManagedMethods
		{
			[System.Runtime.InteropServices.DllImport("user32")]
			public static extern int EnumWindows(EnumWindowsProc lpEnumFunc, int lParam);

			[System.Runtime.InteropServices.DllImport("user32")]
			public static extern int EnumChildWindows(System.IntPtr hWndParent,EnumWindowsProc lpEnumFunc, int lParam);
		}

		private delegate int EnumWindowsProc(System.IntPtr hwnd,int lParam);

		private EnumWindowsCollection items;
		
		public EnumWindowsCollection Items
		{
			get
			{
				return items;
			}
		}

		public void GetWindows()
		{
			items = new EnumWindowsCollection();
			// The enumeration runs synchronously, so Items is complete when the call returns;
			// lParam is not used.
			UnManagedMethods.EnumWindows(new EnumWindowsProc(WindowEnum),0);
		}

		public void GetWindows(System.IntPtr hWndParent)
		{
			items = new EnumWindowsCollection();
			UnManagedMethods.EnumChildWindows(hWndParent,new EnumWindowsProc(WindowEnum),0);
		}

		private int WindowEnum(System.IntPtr hWnd,int lParam)
		{
			// Returning 0 tells Windows to stop enumerating.
			if (OnWindowEnum(hWnd))
				return 1;
			return 0;
		}
 
		protected virtual bool OnWindowEnum(System.IntPtr hWnd)
		{
			items.Add(hWnd);
			return true;
		}
	}

	internal class EnumWindowsCollection : System.Collections.ReadOnlyCollectionBase
	{
		public void Add(System.IntPtr hWnd)
		{
			EnumWindowsItem w = new EnumWindowsItem(hWnd);
			InnerList.Add(w);
		}

		public EnumWindowsItem this[int index]
		{
			get 
			{
				return (EnumWindowsItem)InnerList[index];
			}
		}
	}
}
