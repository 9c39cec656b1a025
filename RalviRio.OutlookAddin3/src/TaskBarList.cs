using System;
using System.Runtime.InteropServices;

/// <summary>
/// The Windows shell's taskbar button interface (ITaskbarList3), as far as ShellUtils calls it:
/// progress value and progress state of a window's taskbar button.
/// </summary>
[ComImport]
[Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ITaskBarList
{
  void HrInit();
  void AddTab(IntPtr hwnd);
  void DeleteTab(IntPtr hwnd);
  void ActivateTab(IntPtr hwnd);
  void SetActiveAlt(IntPtr hwnd);
  void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fullscreen);
  void SetProgressValue(IntPtr hwnd, ulong completed, ulong total);
  void SetProgressState(IntPtr hwnd, uint state);
}

/// <summary>
/// The shell's TaskbarList object.
/// </summary>
[ComImport]
[Guid("56FDF344-FD6D-11d0-958A-006097C9A090")]
[ClassInterface(ClassInterfaceType.None)]
internal class TaskBarListImplementation
{
}

/// <summary>
/// The TBPF_* states of a taskbar button's progress display.
/// </summary>
internal enum TaskBarProgressButtonState
{
  NoProgress = 0,
  Indeterminate = 1,
  Normal = 2,
  Error = 4,
  Paused = 8
}
