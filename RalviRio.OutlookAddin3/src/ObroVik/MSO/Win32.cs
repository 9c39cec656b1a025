/*
 * Declares the native entry points as P/Invoke signatures, with each handle passed as IntPtr or
 * int just as the declaration spells it. Callers keep the native rules: every handle from a Create
 * or Get call is freed with its matching Delete or Release call, and a hook delegate stays
 * referenced while the hook is installed, since the runtime may otherwise collect it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace ObroVik.MSO
{
	/// <summary>
	/// The Windows functions, messages and structures the module calls: the keyboard hook, posting
	/// to its own window, drawing command bar pictures, the clipboard and the type library.
	/// Outside Windows the DLLs are missing and a call throws DllNotFoundException.
	/// </summary>
	internal static class Win32
	{
		/// <summary>
		/// Callback for a thread keyboard hook: wParam carries the virtual-key code and lParam the
		/// key flags; it should return CallNextHookEx's result so later hooks still see the key.
		/// </summary>
		public delegate int KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam);
		public delegate void SendAsyncProc(int hwnd, uint uMsg, uint dwData, int lResult);

		/// <summary>
		/// The hook kind that watches one thread's keyboard messages, chosen through
		/// SetWindowsHookEx's dwThreadId.
		/// </summary>
		public const int WH_KEYBOARD = 2;
		/// <summary>The module's own message: a keyboard shortcut was pressed (WM_USER + 601).</summary>
		public const int WM_ADXKEYDOWN = 0x0400 + 601;
		public const uint CF_BITMAP = 2;
		public const int PICTYPE_BITMAP = 1;

		/// <summary>
		/// The first three codes match either side of the keyboard; the rest name the left or right
		/// key alone.
		/// </summary>
		public const int VK_SHIFT = 0x10;
		public const int VK_CONTROL = 0x11;
		public const int VK_MENU = 0x12;
		public const int VK_LSHIFT = 0xA0;
		public const int VK_RSHIFT = 0xA1;
		public const int VK_LCONTROL = 0xA2;
		public const int VK_RCONTROL = 0xA3;
		public const int VK_LMENU = 0xA4;
		public const int VK_RMENU = 0xA5;

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// cbSizeOfStruct must hold the marshalled size of this layout before
		/// OleCreatePictureIndirect reads it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct PICTDESC
		{
			public int cbSizeOfStruct;
			public int picType;
			public long handle1;
			public long handle2;
		}

		/// <summary>
		/// PostMessage queues the message and returns at once; SendMessage waits until the window
		/// has handled it.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Returns the hook handle as an int, 0 when installation fails; UnhookWindowsHookEx and
		/// CallNextHookEx take that same value.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SetWindowsHookEx(int idHook, KeyboardHookProc lpfn, IntPtr hMod, int dwThreadId);
		[DllImport("user32.dll")]
		public static extern bool UnhookWindowsHookEx(int hhk);
		[DllImport("user32.dll")]
		public static extern int CallNextHookEx(int hhk, int nCode, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// The high bit of the result is set, making it negative, while the key is down.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern short GetKeyState(int nVirtKey);
		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);
		[DllImport("user32.dll")]
		public static extern bool SetRect(ref RECT lprc, int xLeft, int yTop, int xRight, int yBottom);
		[DllImport("user32.dll")]
		public static extern int FillRect(IntPtr hdc, ref RECT lprc, IntPtr hbr);
		[DllImport("user32.dll")]
		public static extern IntPtr GetSysColorBrush(int nIndex);
		/// <summary>
		/// Every successful OpenClipboard needs a CloseClipboard; once SetClipboardData succeeds,
		/// the system owns the handle passed to it.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool OpenClipboard(int hWndNewOwner);
		[DllImport("user32.dll")]
		public static extern bool EmptyClipboard();
		[DllImport("user32.dll")]
		public static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);
		[DllImport("user32.dll")]
		public static extern bool CloseClipboard();
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int cx, int cy);
		/// <summary>
		/// Returns the object previously selected into the DC, which must be selected back before
		/// the DC or the new object is deleted.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);
		[DllImport("gdi32.dll")]
		public static extern int SetBkColor(IntPtr hdc, int color);
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdc, int x, int y, int cx, int cy, IntPtr hdcSrc, int x1, int y1, uint rop);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(int color);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr ho);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		/// <summary>
		/// Pixels of colour crTransparent are not copied, so the background shows through them.
		/// </summary>
		[DllImport("msimg32.dll")]
		public static extern bool TransparentBlt(IntPtr hdcDest, int xoriginDest, int yoriginDest, int wDest, int hDest, IntPtr hdcSrc, int xoriginSrc, int yoriginSrc, int wSrc, int hSrc, uint crTransparent);
		/// <summary>
		/// Returns an HRESULT; with fOwn true the picture frees the bitmap handle when it is
		/// released.
		/// </summary>
		[DllImport("oleaut32.dll")]
		public static extern int OleCreatePictureIndirect(ref PICTDESC pPictDesc, ref Guid riid, bool fOwn, [MarshalAs(UnmanagedType.Interface)] ref Microsoft.Office.Interop.Excel.IPictureDisp ppvObj);
		[DllImport("oleaut32.dll")]
		public static extern int UnRegisterTypeLib(ref Guid libID, ushort wVerMajor, ushort wVerMinor, int lcid, System.Runtime.InteropServices.ComTypes.SYSKIND syskind);
	}
}
