/*
 * Finds the native window handle behind a late-bound Outlook Explorer or Inspector object.
 * GetOutlookWindowHandle reads the object's Class property and passes both kinds to
 * GetNewInspectorWindowHandle. That method first asks the object for IOLEWindow; otherwise, for
 * Word-mail inspectors, it searches windows by class name and climbs to the top-level ancestor
 * with GetAppHandle. In the v2003 case it briefly sets the Word window caption to a marker so the
 * window can be found by title, then restores it. The nested FindWindow, built on _EnumWindows,
 * performs the search, and EnumWindowsItem reads the text, class, style and geometry of one
 * handle.
 */
namespace ObroVik.MSO {

  internal class OutlookWindowHandle : System.IDisposable {

    #region win32
    /// <summary>
    /// Win32 extended-style bits that type the GWL_EXSTYLE value read by
    /// EnumWindowsItem.ExtendedWindowStyle; members equal to zero are defaults and cannot be
    /// detected with a bit test.
    /// </summary>
    [System.Flags]
    internal enum ExtendedWindowStyleFlags: int
    {
      WS_EX_DLGMODALFRAME =0x00000001,
      WS_EX_NOPARENTNOTIFY =0x00000004,
      WS_EX_TOPMOST =0x00000008,
      WS_EX_ACCEPTFILES =0x00000010,
      WS_EX_TRANSPARENT =0x00000020,
      WS_EX_MDICHILD =0x00000040,
      WS_EX_TOOLWINDOW =0x00000080,
      WS_EX_WINDOWEDGE =0x00000100,
      WS_EX_CLIENTEDGE =0x00000200,
      WS_EX_CONTEXTHELP =0x00000400,
      WS_EX_RIGHT =0x00001000,
      WS_EX_LEFT =0x00000000,
      WS_EX_RTLREADING =0x00002000,
      WS_EX_LTRREADING =0x00000000,
      WS_EX_LEFTSCROLLBAR =0x00004000,
      WS_EX_RIGHTSCROLLBAR =0x00000000,
      WS_EX_CONTROLPARENT =0x00010000,
      WS_EX_STATICEDGE =0x00020000,
      WS_EX_APPWINDOW =0x00040000,
      WS_EX_LAYERED =0x00080000,
      WS_EX_NOINHERITLAYOUT =0x00100000, // Disable inheritence of mirroring by children
      WS_EX_LAYOUTRTL =0x00400000, // Right to left mirroring
      WS_EX_COMPOSITED =0x02000000,
      WS_EX_NOACTIVATE =0x08000000
    }
    /// <summary>
    /// Win32 style bits for EnumWindowsItem.WindowStyle. WS_MINIMIZEBOX shares its value with
    /// WS_GROUP and WS_MAXIMIZEBOX with WS_TABSTOP, so formatting such a value shows only one of
    /// the two names.
    /// </summary>
    [System.Flags]
    internal enum WindowStyleFlags: uint
    {
      WS_OVERLAPPED  = 0x00000000, 
      WS_POPUP       = 0x80000000, 
      WS_CHILD       = 0x40000000, 
      WS_MINIMIZE    = 0x20000000, 
      WS_VISIBLE     = 0x10000000, 
      WS_DISABLED    = 0x08000000, 
      WS_CLIPSIBLINGS= 0x04000000, 
      WS_CLIPCHILDREN= 0x02000000, 
      WS_MAXIMIZE    = 0x01000000, 
      WS_BORDER      = 0x00800000, 
      WS_DLGFRAME    = 0x00400000, 
      WS_VSCROLL     = 0x00200000, 
      WS_HSCROLL     = 0x00100000, 
      WS_SYSMENU     = 0x00080000, 
      WS_THICKFRAME  = 0x00040000, 
      WS_GROUP       = 0x00020000, 
      WS_TABSTOP     = 0x00010000, 
      WS_MINIMIZEBOX = 0x00020000, 
      WS_MAXIMIZEBOX = 0x00010000
    }
    #endregion win32

    #region win32 API declaration
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern bool IsWindowVisible(System.IntPtr hWnd);

    [System.Runtime.InteropServices.DllImport("user32", SetLastError = true)]
    public static extern System.IntPtr GetParent(System.IntPtr hwnd);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern int GetWindowText(System.IntPtr hwnd, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] System.Text.StringBuilder lpClassName, int nMaxCount);
    #endregion win32 API declaration

    /// <summary>
    /// Compared with the Class property read in GetOutlookWindowHandle; only Explorer and Inspector
    /// are accepted there, so Folder leads to the exception.
    /// </summary>
    internal enum OutlookClass {
      Explorer = 0x22,
      Inspector = 0x23,
      Folder = 0x2,
    }

    /// <summary>
    /// After the IOLEWindow check, only v2002 and v2003 select a search in
    /// GetNewInspectorWindowHandle; v2007 is excluded explicitly, and every other value falls
    /// through to IntPtr.Zero.
    /// </summary>
    public enum ADXOutlookVersion {
      vUnknown,
      v2000 = 9,
      v2002 = 10,
      v2003 = 11,
      v2007 = 12,
      v2010 = 14
    }

    private ADXAddinModule module;
    /// <summary>
    /// Temporary caption written to the Word active window in the v2003 branch, so that its "_WwB"
    /// window can be matched by exact title; the earlier caption is written back afterwards.
    /// </summary>
    internal static string InspectorCaptionGuid = "ADE6F0D5-FFFF-406d-B0BF-F9879F100001";
    /// <summary>
    /// Message number that EnumWindowsItem.Text sends through SendMessageGetText.
    /// </summary>
    internal static int WM_GETTEXT = 13;
    public OutlookWindowHandle(ADXAddinModule module) {
      this.module = module;
    }

    /// <summary>
    /// Dispose holds nothing to release; it only suppresses finalization, so calling it early just
    /// skips this finalizer.
    /// </summary>
    ~OutlookWindowHandle() {
      Dispose();
    }

    public void Dispose() {
      System.GC.SuppressFinalize(this);
    }
    
		/// <summary>
		/// Returns IntPtr.Zero for null. Class is read by late-bound reflection, so a missing
		/// property or a COM failure propagates as an exception. Explorer and Inspector take the
		/// same path with Visibility true, and any other class value throws.
		/// </summary>
		public System.IntPtr GetOutlookWindowHandle(object ExplorerOrInspectorObj, ADXOutlookVersion OutlookVersion)
		{
			if (null == ExplorerOrInspectorObj)
				return System.IntPtr.Zero;

			int nClass = System.Convert.ToInt32(
			ExplorerOrInspectorObj.GetType().InvokeMember("Class", System.Reflection.BindingFlags.GetProperty, null, ExplorerOrInspectorObj, new object[] { }));

			switch (nClass)
			{
				case (int)OutlookClass.Inspector:
				case (int)OutlookClass.Explorer:
					return GetNewInspectorWindowHandle(ExplorerOrInspectorObj, OutlookVersion, true);

				default:
					throw new System.Exception(string.Format("The '{0}' Outlook class is not supported by this method.", nClass));
			}
		}

    /// <summary>
    /// Returns the topmost ancestor of the given window, not the window itself. For A, whose parent
    /// is B, whose parent is C with no parent, up becomes B and then C; GetParent(C) is zero, so C
    /// is returned. A window with no parent, or a zero handle, yields IntPtr.Zero.
    /// </summary>
    public static System.IntPtr GetAppHandle(System.IntPtr cmdBarHandle) {
      if (cmdBarHandle == System.IntPtr.Zero)
        return System.IntPtr.Zero;
      System.IntPtr up = GetParent(cmdBarHandle);
      while (up != System.IntPtr.Zero) {
        if (GetParent(up) == System.IntPtr.Zero)
          return up;
        up = GetParent(up);
      }
      return System.IntPtr.Zero;
    }

    #region IOLEWindow
    /// <summary>
    /// Managed view of the standard OLE IOleWindow interface. The is-test in
    /// GetNewInspectorWindowHandle performs a QueryInterface for this GUID, and the method order
    /// must stay as declared because it maps onto the COM vtable.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.Guid("00000114-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOLEWindow
    {
      // Returns the window handle
      void GetWindow(out System.IntPtr wnd);
      // Determines whether context-sensitive help mode should be entered during the next call to IOleInPlaceObject or IOleInPlaceActiveObject
      void ContextSensitiveHelp(bool fEnterMode);
    }
    #endregion IOLEWindow

    /// <summary>
    /// Any failure reading IsWordMail, including a null object, counts as false.
    /// </summary>
    public static bool IsWordMailInspector(object InspectorObj) {
      bool res = false;
      try {
        res = System.Convert.ToBoolean(
          InspectorObj.GetType().InvokeMember("IsWordMail",
          System.Reflection.BindingFlags.GetProperty, null, InspectorObj, null));
      }
      catch {
        res = false;
      }
      return res;
    }
            
    /// <summary>
    /// Returns null on null input or on any failure; the v2003 branch releases the returned COM
    /// object in its finally block.
    /// </summary>
    public static object GetInspectorWordEditor(object InspectorObj) {
      if (InspectorObj == null)
        return null;
      try {
        return InspectorObj.GetType().InvokeMember("WordEditor", System.Reflection.BindingFlags.GetProperty, null, InspectorObj, new object[] { });
      }
      catch {
        return null;
      }
    }
			
    /// <summary>
    /// The steps are tried in order. An object exposing IOLEWindow returns its window directly,
    /// whatever the version. Otherwise only Word-mail inspectors on v2002 or v2003 are searched,
    /// and every other case returns IntPtr.Zero. Visibility is used only in the v2003 search.
    /// </summary>
    public static System.IntPtr GetNewInspectorWindowHandle(object InspectorObj, ADXOutlookVersion version, bool Visibility) {
      System.IntPtr ptrMenuBar = System.IntPtr.Zero;
      if (InspectorObj == null)
        return System.IntPtr.Zero;
      if (InspectorObj is IOLEWindow) {
				System.IntPtr p;
				(InspectorObj as IOLEWindow).GetWindow(out p);
				return p;
      }

      if (IsWordMailInspector(InspectorObj) && version != ADXOutlookVersion.v2007) {
        switch (version) {
          case ADXOutlookVersion.v2002:
            // Searches top-level windows and their descendants for class "_WwF" with no title
            // test. It returns the first such window whose top-level ancestor has a non-empty
            // title.
            foreach (System.IntPtr hwnd in new OutlookWindowHandle.FindWindow(System.IntPtr.Zero, 0, @"_WwF", "").Handles) {
              ptrMenuBar = OutlookWindowHandle.GetAppHandle(hwnd);
              System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
              // The 255-character buffer caps the title; an ancestor of IntPtr.Zero gives an empty
              // title, and the loop moves on.
              GetWindowText(ptrMenuBar, sb, 255);
              if (sb.Length > 0)
                return ptrMenuBar;
            }
            break;
          case ADXOutlookVersion.v2003:
            object WordEditor = null;
            object ActiveWindow = null;
            try {
              WordEditor = OutlookWindowHandle.GetInspectorWordEditor(InspectorObj);
              if (WordEditor != null) {
                ActiveWindow = WordEditor.GetType(). InvokeMember("ActiveWindow", System.Reflection.BindingFlags.GetProperty, null, WordEditor, new object[]{});
                if (ActiveWindow != null) {
                  // The current caption is saved before it is overwritten so it can be restored
                  // below.
                  string s = System.Convert.ToString(ActiveWindow.GetType().InvokeMember("Caption", 
                    System.Reflection.BindingFlags.GetProperty, null, ActiveWindow, new object[]{}));
                  ActiveWindow.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.SetProperty, null, ActiveWindow, new object[]{InspectorCaptionGuid});
                  // Relies on the marker caption being in place: a window of class "_WwB" whose
                  // title equals the marker is the Inspector's Word window.
                  OutlookWindowHandle.FindWindow wh = new OutlookWindowHandle.FindWindow(System.IntPtr.Zero, 0, @"_WwB", InspectorCaptionGuid);
                  foreach (System.IntPtr hwnd in wh.Handles) 
                    if (OutlookWindowHandle.IsWindowVisible(hwnd) == Visibility) {
                      ptrMenuBar = OutlookWindowHandle.GetAppHandle(hwnd);
                      break;
                    }
                  // When the saved caption was empty, the document Name is written back instead.
                  if (s == string.Empty) 
                    s = System.Convert.ToString(WordEditor.GetType().InvokeMember("Name", 
                      System.Reflection.BindingFlags.GetProperty, null, WordEditor, new object[]{}));
                  ActiveWindow.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.SetProperty, null, ActiveWindow, new object[]{s});
                  return ptrMenuBar;
                }
              }
            }
            catch {}
            finally{
              // The finally block runs on the early return too, so both COM references are
              // released before the caller gets the handle. An exception anywhere above is
              // swallowed and ends in IntPtr.Zero.
              if (WordEditor != null)
                System.Runtime.InteropServices.Marshal.ReleaseComObject(WordEditor);
              if (ActiveWindow != null)
                System.Runtime.InteropServices.Marshal.ReleaseComObject(ActiveWindow);
            }
            break;
        }
      }
      return System.IntPtr.Zero;
    }

    //========================================================= Native Classes =========================================================
    #region Native Classes
    internal class _EnumWindows{
      private class UnManagedMethods{
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern int EnumWindows(EnumWindowsProc lpEnumFunc, int lParam);

        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern int EnumChildWindows(System.IntPtr hWndParent, EnumWindowsProc lpEnumFunc, int lParam);
      }

      private delegate int EnumWindowsProc(System.IntPtr hwnd,int lParam);

      /// <summary>
      /// Replaced on each GetWindows call, so Items reflects only the latest enumeration.
      /// </summary>
      private EnumWindowsCollection items;

      internal EnumWindowsCollection Items{
        get {return items;}
      }

      public void GetWindows(){
        items = new EnumWindowsCollection();
        UnManagedMethods.EnumWindows(new EnumWindowsProc(WindowEnum),0);
      }

      public void GetWindows(System.IntPtr hWndParent){
        items = new EnumWindowsCollection();
        UnManagedMethods.EnumChildWindows(hWndParent,new EnumWindowsProc(WindowEnum),0);
      }
				
			/// <summary>
			/// Returning 0 stops the enumeration, which FindWindow relies on after a handle match.
			/// </summary>
			private int WindowEnum(System.IntPtr hWnd, int lParam)
			{
				if (OnWindowEnum(hWnd))
					return 1;

				return 0;
			}
 
			/// <summary>
			/// FindWindow overrides this without adding to items, so for it Items stays empty and
			/// results go to Handles instead.
			/// </summary>
			protected virtual bool OnWindowEnum(System.IntPtr hWnd)
			{
				items.Add(hWnd);
				return true;
			}
		}

		/// <summary>
		/// Wraps one handle; every property queries the live window on each read, and nothing is
		/// cached.
		/// </summary>
		internal class EnumWindowsItem
		{
			#region UnManagedMethods
			private class UnManagedMethods
			{
				[System.Runtime.InteropServices.DllImport("user32")]
				public static extern int IsWindowVisible(System.IntPtr hWnd);

				[System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
				public static extern int GetWindowText(System.IntPtr hWnd, System.Text.StringBuilder lpString, int cch);

				/// <summary>
				/// ANSI SendMessageA that takes the window handle as an int.
				/// </summary>
				[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
				public static extern int SendMessageGetText(int _WindowHandler, int _WM_USER, int textSize, [System.Runtime.InteropServices.Out]System.Text.StringBuilder windowText);

				[System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
				public static extern int GetWindowTextLength(System.IntPtr hWnd);

				[System.Runtime.InteropServices.DllImport("user32")]
				public static extern int BringWindowToTop(System.IntPtr hWnd);

				[System.Runtime.InteropServices.DllImport("user32")]
				public static extern int SetForegroundWindow(System.IntPtr hWnd);

				[System.Runtime.InteropServices.DllImport("user32")]
				public static extern int IsIconic(System.IntPtr hWnd);

				[System.Runtime.InteropServices.DllImport("user32")]
				public static extern int IsZoomed(System.IntPtr hwnd);

				[System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
				public static extern int GetClassName(System.IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

				[System.Runtime.InteropServices.DllImport("user32")]
				public static extern int FlashWindow(System.IntPtr hWnd, ref FLASHWINFO pwfi);

				[System.Runtime.InteropServices.DllImport("user32")]
				public static extern int GetWindowRect(System.IntPtr hWnd, ref RECT lpRect);

				[System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
				public static extern int SendMessage(System.IntPtr hWnd, int wMsg, System.IntPtr wParam, System.IntPtr lParam);

				[System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
				public static extern uint GetWindowLong(System.IntPtr hwnd, int nIndex);
			}
			#endregion 
			#region FLASHWINFO struct
			[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
			private struct FLASHWINFO 
			{
				public int cbSize;
				public System.IntPtr hwnd;
				public int dwFlags;
				public int uCount;
				public int dwTimeout;
			}
			#endregion 
			#region RECT struct
			/// <summary>
			/// Field order must match the Win32 RECT (left, top, right, bottom) that GetWindowRect
			/// fills.
			/// </summary>
			[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
			private struct RECT 
			{
				public int Left;
				public int Top;
				public int Right;
				public int Bottom;
			}
			#endregion 

			/// <summary>
			/// Standard Win32 values for the WM_SYSCOMMAND commands and GetWindowLong indexes used
			/// by the properties below.
			/// </summary>
			private const int WM_SYSCOMMAND = 0x0112;
			private const int SC_MINIMIZE = 0xF020;
			private const int SC_MAXIMIZE = 0xF030;
			private const int SC_RESTORE = 0xF120;
			private const int GWL_STYLE = -16;
			private const int GWL_EXSTYLE = -20;

			private System.IntPtr hWnd = System.IntPtr.Zero;

			public EnumWindowsItem(System.IntPtr hWnd)
			{
				this.hWnd = hWnd;
			}
			/// <summary>
			/// Derived from the handle value; Equals is not overridden, so equality stays by
			/// reference.
			/// </summary>
			public override int GetHashCode()
			{
				return (int)hWnd;
			}
			#region properties
			public System.IntPtr Handle{
				get{return hWnd;}
			}

			/// <summary>
			/// The returned text comes from GetWindowText into a 256-character buffer, so longer
			/// titles are cut.
			/// </summary>
			public string Text
			{
				get{
					System.Text.StringBuilder ClassName = new System.Text.StringBuilder(256, 256);
					UnManagedMethods.GetClassName(hWnd, ClassName, ClassName.Capacity);
					int WM_GETTEXT = 60;
					System.Text.StringBuilder Buffer = new System.Text.StringBuilder(WM_GETTEXT);
					UnManagedMethods.SendMessageGetText((int)hWnd, OutlookWindowHandle.WM_GETTEXT, 60, Buffer);
					System.Text.StringBuilder Title = new System.Text.StringBuilder(256);
					// Get all windows text...
					UnManagedMethods.GetWindowText(hWnd, Title, Title.Capacity);
					return Title.ToString();
				}
			}
			public string ClassName
			{
				get
				{
					// The fixed capacity of 260 bounds the length of the class name returned.
					System.Text.StringBuilder ClassName = new System.Text.StringBuilder(260, 260);
					UnManagedMethods.GetClassName(Handle, ClassName, ClassName.Capacity);
					return ClassName.ToString();
				}
			}
			public bool Iconic
			{
				get{
					if (UnManagedMethods.IsIconic(hWnd) != 0) 
						return true;
					return false;
				}
				// The setter sends SC_MINIMIZE whatever value is assigned.
				set{
					UnManagedMethods.SendMessage(hWnd, WM_SYSCOMMAND, (System.IntPtr)SC_MINIMIZE, System.IntPtr.Zero);
				}
			}
			public bool Maximised 
			{
				get {
					if (UnManagedMethods.IsZoomed(hWnd) != 0) return true;
					return false;
				}
				// The setter sends SC_MAXIMIZE whatever value is assigned.
				set{
					UnManagedMethods.SendMessage(hWnd, WM_SYSCOMMAND, (System.IntPtr)SC_MAXIMIZE, System.IntPtr.Zero);
				}
			}
			public bool Visible
			{
				get
				{
					if (UnManagedMethods.IsWindowVisible(hWnd) != 0) 
						return true;
					return false;
				}
			}
			public System.Drawing.Rectangle Rect
			{
				get{
					RECT r = new RECT();
					UnManagedMethods.GetWindowRect(hWnd, ref r);
					// Converts edges to a position and a size: Left 10, Top 20, Right 110, Bottom
					// 70 gives a 100x50 rectangle at (10,20). If GetWindowRect fails, r stays all
					// zero and an empty rectangle results.
					return new System.Drawing.Rectangle(r.Left, r.Top,r.Right-r.Left,r.Bottom - r.Top);
				}
			}
			public System.Drawing.Point Location
			{
				get{
					System.Drawing.Rectangle r = this.Rect;
					return new System.Drawing.Point(r.Left, r.Top);
				}
			}
			public System.Drawing.Size Size
			{
				get{
					System.Drawing.Rectangle r = this.Rect;
					// Rectangle.Right and Bottom are X+Width and Y+Height, so this yields the same
					// width and height as Rect.
					return new System.Drawing.Size(r.Right - r.Left, r.Bottom - r.Top);
				}
			}
			#endregion properties

			#region methods
			public void Restore()
			{
				// SC_RESTORE is sent only when the window is minimized, so a maximized window
				// stays maximized; the window is then raised and activated.
				if (this.Iconic) {
					UnManagedMethods.SendMessage(hWnd, WM_SYSCOMMAND, (System.IntPtr)SC_RESTORE, System.IntPtr.Zero);
				}
				UnManagedMethods.BringWindowToTop(hWnd);
				UnManagedMethods.SetForegroundWindow(hWnd);
			}
			#endregion methods
			internal OutlookWindowHandle.WindowStyleFlags WindowStyle{
				// The raw 32-bit GetWindowLong value is cast to the flags enum as it is.
				get{return (OutlookWindowHandle.WindowStyleFlags)UnManagedMethods.GetWindowLong(hWnd, GWL_STYLE);}		
			}

			internal OutlookWindowHandle.ExtendedWindowStyleFlags ExtendedWindowStyle{
				get{return (OutlookWindowHandle.ExtendedWindowStyleFlags)UnManagedMethods.GetWindowLong(hWnd, GWL_EXSTYLE);}	
			}
		}

		/// <summary>
		/// Same role as the namespace-level collection, but it holds
		/// OutlookWindowHandle.EnumWindowsItem wrappers.
		/// </summary>
		internal class EnumWindowsCollection : System.Collections.ReadOnlyCollectionBase
		{
			public void Add(System.IntPtr hWnd)
			{
				OutlookWindowHandle.EnumWindowsItem w = new OutlookWindowHandle.EnumWindowsItem(hWnd);
				InnerList.Add(w);
			}

			public OutlookWindowHandle.EnumWindowsItem this[int index]
			{
				get {return (OutlookWindowHandle.EnumWindowsItem)InnerList[index];}
			}
		}

		/// <summary>
		/// Runs its search in the constructor and reports matches in Handles. With a zero
		/// startHandle it enumerates top-level windows. For each one that does not end the search,
		/// it builds a nested FindWindow on that window to search its descendants and appends the
		/// nested results.
		/// </summary>
		internal class FindWindow : OutlookWindowHandle._EnumWindows
		{
			private System.IntPtr findHandle = System.IntPtr.Zero;
			private string findClassName;
			private string findTitle;
			private System.IntPtr startHandle = System.IntPtr.Zero;
			private System.Collections.ArrayList handles;

			public System.Collections.ArrayList Handles
			{
				get {return handles;}
			}

			/// <summary>
			/// findHandle arrives as an int and is turned into a handle; 0 disables handle
			/// matching, since no enumerated window has handle zero.
			/// </summary>
			public FindWindow(System.IntPtr startHandle, int findHandle, string findClassName, string findTitle)
			{
				this.findHandle = (System.IntPtr)findHandle;
				this.findClassName = findClassName;
				this.findTitle = findTitle;
				this.startHandle = startHandle;
				find();
			}

			private void find()
			{
				handles = new System.Collections.ArrayList(100);
				if (startHandle == System.IntPtr.Zero){
					GetWindows();
				}else{
					GetWindows(startHandle);
				}
			}

			/// <summary>
			/// Matching rules: an equal handle is added and stops the search. Otherwise a non-empty
			/// class and title must both match, a class alone must match the class name, and a
			/// title alone must match the text. With neither given, only a handle match counts.
			/// </summary>
			protected override bool OnWindowEnum(System.IntPtr hWnd)
			{
				try{
					bool findNext = true;
					if (hWnd == findHandle) {
						// Found Window by handle...
						handles.Add(hWnd);
						findNext = false;
					} else {
						EnumWindowsItem w = new EnumWindowsItem(hWnd);
						if ((findClassName != null) && (findClassName != "") && (findTitle != null) && (findTitle != "") && (findClassName == w.ClassName) && (findTitle == w.Text)) {
							handles.Add(hWnd);
						}
						if ((findClassName != null) && (findClassName != ""))
						{ 
							if ((findTitle == null) || (findTitle == "")) {
								if (findClassName == w.ClassName) {
									handles.Add(hWnd);
								}
							}
						}
						if ((findClassName == null) || (findClassName == ""))
						{ 
							if ((findTitle != null) && (findTitle != "") && (findTitle == w.Text)) {
									handles.Add(hWnd);
							}
						}
					}
					// The descendant search happens only in the top-level pass, because nested
					// instances have a non-zero startHandle. When searching by handle, a match
					// among descendants also stops the top-level enumeration.
					if (findNext && (startHandle == System.IntPtr.Zero))
					{
						FindWindow wh = new FindWindow(hWnd, (int)findHandle, findClassName, findTitle);
						foreach(System.IntPtr h in wh.Handles) {
							handles.Add(h);
							if (findHandle != System.IntPtr.Zero)
								findNext = false;
						}
					}
					return findNext;
				}catch{
					throw;
				}
			}

		}
		#endregion Native Classes
  }

  /// <summary>
  /// Visible defaults to true; the bool constructor overrides it.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class SupportedInVisualDesignerAttribute : System.Attribute {
    private bool visible = true;
    public SupportedInVisualDesignerAttribute() {}
    public SupportedInVisualDesignerAttribute(bool visible) {
      this.visible = visible;
    }

    public bool Visible {get{return this.visible;}}
  }

  [System.Runtime.InteropServices.ComVisible(false)]
  public class RefreshPropertiesListAttribute : System.Attribute
  {
    public System.Collections.ArrayList Properties;
    public RefreshPropertiesListAttribute(string properties)
    {
      // For example, "Left;Top" gives ["Left","Top"]; consecutive separators produce empty
      // entries, and a null argument throws NullReferenceException.
      string[] arr = properties.Split(';');
      Properties = new System.Collections.ArrayList(arr);
    }
  }
}
