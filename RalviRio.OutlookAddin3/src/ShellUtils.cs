/*
 * Wraps Windows shell actions for the add-in. It launches Notepad, Explorer, a file's default
 * handler or the Open With dialog, and the web browser as separate processes. It also attaches
 * shell autocompletion to text boxes, flags risky file extensions, writes .lnk shortcuts, reads
 * common folder paths and drives taskbar progress. The Notepad, Explorer and browser launchers log
 * any exception and return false (the browser one can rethrow on request), while OpenFile catches
 * only Win32Exception. Taskbar calls share one ITaskBarList created on first use, and progress
 * updates from another thread are posted to the owning control's thread first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal static class ShellUtils
{
  private static object syncLockObject = new object();
  /// <summary>
  /// Shared taskbar object, null until TaskBarList is first read; it is only assigned inside that
  /// getter.
  /// </summary>
  private static ITaskBarList taskBarList = null;

  /// <summary>
  /// Hooks the shell's file-system autocompletion to an edit control handle; both callers ignore
  /// the returned HRESULT.
  /// </summary>
  [DllImport("Shlwapi.dll", SetLastError=false, ExactSpelling=true)]
  private static extern int SHAutoComplete(IntPtr window, ShellUtils.AutoCompleteFlags flags);
  internal static ITaskBarList TaskBarList
  {
    get
    {
      if (ShellUtils.taskBarList != null)
        return ShellUtils.taskBarList;
      // Double-checked creation: the unlocked read skips the lock once the object exists, and the
      // second check inside the lock stops two threads that both saw null from each creating an
      // instance.
      lock (ShellUtils.syncLockObject)
      {
        if (ShellUtils.taskBarList != null)
          return ShellUtils.taskBarList;
        ShellUtils.taskBarList = (ITaskBarList) new TaskBarListImplementation();
        return ShellUtils.taskBarList;
      }
    }
  }
  /// <summary>
  /// Resolves Notepad by full path under the system directory rather than through the search path,
  /// and quotes the file path so spaces survive; any exception is logged and reported as false.
  /// </summary>
  public static bool OpenInNotepad(string path)
  {
    try
    {
      ProcessStartInfo startInfo = new ProcessStartInfo();
      startInfo.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "notepad.exe");
      startInfo.Arguments = "\"" + path + "\"";
      startInfo.UseShellExecute = true;
      Process.Start(startInfo);
      return true;
    }
    catch (Exception ex)
    {
      DebugLog.Exception("ShellUtils.OpenInNotepad failed.", ex);
      return false;
    }
  }
  /// <summary>
  /// The /select, switch opens the containing folder with the item highlighted; for C:\a\b.txt the
  /// argument becomes /select,"C:\a\b.txt".
  /// </summary>
  public static bool SelectInWindowsExplorer(string path)
  {
    try
    {
      ProcessStartInfo startInfo = new ProcessStartInfo();
      startInfo.FileName = "explorer.exe";
      startInfo.Arguments = "/select,\"" + path + "\"";
      startInfo.UseShellExecute = true;
      Process.Start(startInfo);
      return true;
    }
    catch (Exception ex)
    {
      DebugLog.Exception("ShellUtils.SelectInWindowsExplorer failed.", ex);
      return false;
    }
  }
  public static bool OpenInWindowsExplorer(string path)
  {
    try
    {
      ProcessStartInfo startInfo = new ProcessStartInfo();
      startInfo.FileName = "explorer.exe";
      startInfo.Arguments = "\"" + path + "\"";
      startInfo.UseShellExecute = true;
      Process.Start(startInfo);
      return true;
    }
    catch (Exception ex)
    {
      DebugLog.Exception("ShellUtils.OpenInWindowsExplorer failed.", ex);
      return false;
    }
  }
  /// <summary>
  /// Tries the file's registered handler first; if that throws Win32Exception (for example when no
  /// program is associated), or if alwaysShowOpenAsDialog is true, it falls back to the shell's
  /// Open With dialog. Returns false only when the fallback also throws Win32Exception; other
  /// exception types propagate to the caller.
  /// </summary>
  public static bool OpenFile(string path, bool alwaysShowOpenAsDialog)
  {
    if (!alwaysShowOpenAsDialog)
    {
      try
      {
        // Disposing the Process object only releases its handle; the started program keeps
        // running.
        using (Process process = new Process())
        {
          process.StartInfo.FileName = path;
          process.StartInfo.UseShellExecute = true;
          process.Start();
        }
        return true;
      }
      catch (Win32Exception)
      {
      }
    }

    try
    {
      using (Process process = new Process())
      {
        // Both rundll32 and shell32 are resolved under the system directory, and shell32's
        // OpenAs_RunDLL entry point receives the file path as its argument.
        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
        process.StartInfo.FileName = Path.Combine(folderPath, "rundll32.exe");
        process.StartInfo.Arguments = Path.Combine(folderPath, "shell32.dll") + ",OpenAs_RunDLL " + path;
        process.StartInfo.UseShellExecute = true;
        process.Start();
      }
      return true;
    }
    catch (Win32Exception)
    {
      return false;
    }
  }
  /// <summary>
  /// Both autocomplete helpers need an edit control's window handle; FileSysDirs suggests folders
  /// only, while FileSysOnly suggests file-system entries without URLs.
  /// </summary>
  public static void AutoCompleteDirectories(IWin32Window textBox)
  {
    ShellUtils.SHAutoComplete(textBox.Handle, ShellUtils.AutoCompleteFlags.FileSysDirs);
  }
  public static void AutoCompleteFiles(IWin32Window textBox)
  {
    ShellUtils.SHAutoComplete(textBox.Handle, ShellUtils.AutoCompleteFlags.FileSysOnly);
  }
  /// <summary>
  /// Compares the lower-cased extension against a fixed list of executable, script, shortcut,
  /// installer and similar types, so ".EXE" and ".exe" both return true. A path without a listed
  /// extension returns false, and a null path throws ArgumentNullException.
  /// </summary>
  public static bool IsUnsafeFile(string path)
  {
    if (path == null)
      throw new ArgumentNullException("path");
    string lowerInvariant = PathHelpers.SafeGetExtension(path).ToLowerInvariant();
    switch (lowerInvariant)
    {
      case ".ade":
      case ".adp":
      case ".app":
      case ".asp":
      case ".bas":
      case ".bat":
      case ".cer":
      case ".chm":
      case ".cmd":
      case ".com":
      case ".cpl":
      case ".crt":
      case ".csh":
      case ".exe":
      case ".fxp":
      case ".gadget":
      case ".hlp":
      case ".hta":
      case ".inf":
      case ".ins":
      case ".isp":
      case ".its":
      case ".js":
      case ".jse":
      case ".ksh":
      case ".lnk":
      case ".mad":
      case ".maf":
      case ".mag":
      case ".mam":
      case ".maq":
      case ".mar":
      case ".mas":
      case ".mat":
      case ".mau":
      case ".mav":
      case ".maw":
      case ".mda":
      case ".mdb":
      case ".mde":
      case ".mdt":
      case ".mdw":
      case ".mdz":
      case ".msc":
      case ".msi":
      case ".msp":
      case ".mst":
      case ".ops":
      case ".pcd":
      case ".pif":
      case ".prf":
      case ".prg":
      case ".pst":
      case ".reg":
      case ".scf":
      case ".scr":
      case ".sct":
      case ".shb":
      case ".shs":
      case ".tmp":
      case ".url":
      case ".vb":
      case ".vbe":
      case ".vbs":
      case ".vsmacros":
      case ".vss":
      case ".vst":
      case ".vsw":
      case ".ws":
      case ".wsc":
      case ".wsf":
      case ".wsh":
        return true;
      default:
        return false;
    }
  }
  /// <summary>
  /// A null window is ignored. When the window is a Control owned by another thread, the update is
  /// queued to that thread with BeginInvoke, so this call can return before the value is applied.
  /// Example: 3 of 10 items done is passed as progCurrent 3 and progTotal 10.
  /// </summary>
  public static void SetWindowTaskbarProgress(IWin32Window window, ulong progCurrent, ulong progTotal)
  {
    if (window == null)
      return;
    Control control = window as Control;
    if (control != null && control.InvokeRequired)
    {
      control.BeginInvoke(new MethodInvoker(() => ShellUtils.SetWindowTaskbarProgressInternal(control.Handle, progCurrent, progTotal)));
    }
    else
    {
      ShellUtils.SetWindowTaskbarProgressInternal(window.Handle, progCurrent, progTotal);
    }
  }
  /// <summary>
  /// Swallows every exception, including one from creating the taskbar object, so a progress update
  /// cannot fail its caller.
  /// </summary>
  private static void SetWindowTaskbarProgressInternal(IntPtr handle, ulong progCurrent, ulong progTotal)
  {
    try
    {
      if (ShellUtils.TaskBarList == null)
        return;
      ShellUtils.TaskBarList.SetProgressValue(handle, progCurrent, progTotal);
    }
    catch
    {
    }
  }
  /// <summary>
  /// Takes a raw handle and runs on the calling thread without marshalling, unlike
  /// SetWindowTaskbarProgress; the enum's numeric value is passed through as the state flag.
  /// </summary>
  public static void SetWindowsTaskbarProgressBarState(IntPtr handle, TaskBarProgressButtonState state)
  {
    try
    {
      if (ShellUtils.TaskBarList == null)
        return;
      ShellUtils.TaskBarList.SetProgressState(handle, (uint) state);
    }
    catch
    {
    }
  }
  /// <summary>
  /// Writes a .lnk at linkFile that targets fileName, using the target's folder as the working
  /// directory; null arguments skip setting Arguments.
  /// </summary>
  public static void CreateShortcut(string linkFile, string fileName, string arguments)
  {
    using (Shortcut shortcut = new Shortcut())
    {
      shortcut.Target = fileName;
      shortcut.WorkingDirectory = Path.GetDirectoryName(fileName);
      if (arguments != null)
        shortcut.Arguments = arguments;
      shortcut.DisplayMode = Shortcut.DisplayModeState.edmNormal;
      shortcut.Save(linkFile);
    }
  }
  /// <summary>
  /// Makes the name file-system safe, then picks the first free desktop name: if "Tool.lnk" exists
  /// it tries "Tool (2).lnk", then "Tool (3).lnk" and so on. Returns the chosen name without .lnk,
  /// for example "Tool (2)".
  /// </summary>
  public static string CreateShortcutOnDesktop(string name, string fileName, string arguments)
  {
    string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
    string safeFileName = PathHelpers.CreateSafeFileName(name);
    string path = Path.Combine(folderPath, safeFileName + ".lnk");
    if (File.Exists(path))
    {
      int num = 1;
      do
      {
        ++num;
        path = Path.Combine(folderPath, safeFileName + " (" + num.ToString() + ").lnk");
      }
      while (File.Exists(path));
    }
    ShellUtils.CreateShortcut(path, fileName, arguments);
    return Path.GetFileNameWithoutExtension(path);
  }
  /// <summary>
  /// 23 is CSIDL_COMMON_PROGRAMS, the all-users Start Menu Programs folder.
  /// </summary>
  public static string GetCommonStartMenuProgramsPath()
  {
    return ShellUtils.ShellFolderNative.SHGetFolderPath(23U);
  }
  /// <summary>
  /// 25 is CSIDL_COMMON_DESKTOPDIRECTORY, the all-users desktop folder.
  /// </summary>
  public static string GetCommonDesktopPath()
  {
    return ShellUtils.ShellFolderNative.SHGetFolderPath(25U);
  }
  /// <summary>
  /// The URL must parse as an absolute URI. A relative one throws UriFormatException inside the
  /// try, which is logged and then either returns false or is rethrown when throwsExceptions is
  /// true.
  /// </summary>
  public static bool OpenInWebBrowser(string url, bool throwsExceptions = false)
  {
    try
    {
      ProcessStartInfo psi = new ProcessStartInfo(new Uri(url, UriKind.Absolute).ToString()) { UseShellExecute = true };
      Process.Start(psi);
      return true;
    }
    catch (Exception ex)
    {
      DebugLog.Exception("ShellUtils.OpenInWebBrowser failed.", ex);
      if (throwsExceptions)
        throw;
      else
        return false;
    }
  }

  private static class ShellFolderNative
  {
    internal const uint SHGFP_TYPE_CURRENT = 0U;
    internal const int MAX_PATH = 260;
    internal const uint CSIDL_COMMON_STARTMENU = 22U;
    internal const uint CSIDL_COMMON_PROGRAMS = 23U;
    internal const uint CSIDL_COMMON_DESKTOPDIRECTORY = 25U;
    internal const uint CSIDL_PROGRAM_FILES = 38U;
    internal const uint CSIDL_FLAG_CREATE = 32768U;

    /// <summary>
    /// PreserveSig = false turns a failing HRESULT into a thrown exception instead of a return
    /// value.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "SHGetFolderPathW", CharSet = CharSet.Unicode, PreserveSig = false)]
    private static extern void SHGetFolderPathW(IntPtr hwndOwner, uint nFolder, IntPtr hToken, uint dwFlags, IntPtr pszPath);

    internal static string SHGetFolderPath(uint nFolder)
    {
      // A BSTR of MAX_PATH spaces serves as the writable output buffer, and the native call writes
      // a NUL-terminated path into it.
      IntPtr buffer = Marshal.StringToBSTR(new string(' ', MAX_PATH));
      SHGetFolderPathW(IntPtr.Zero, nFolder, IntPtr.Zero, SHGFP_TYPE_CURRENT, buffer);
      string raw = Marshal.PtrToStringBSTR(buffer);
      // PtrToStringBSTR reads the whole 260-character BSTR, including the trailing spaces, so the
      // path is cut at the first NUL.
      int end = raw.IndexOf('\0');
      string result = raw.Substring(0, end);
      Marshal.FreeBSTR(buffer);
      return result;
    }
  }

  /// <summary>
  /// Mirrors the shell's autocomplete flags and can be combined; UrlAll is UrlHistory | UrlMru,
  /// that is 2 | 4 = 6.
  /// </summary>
  [Flags]
  private enum AutoCompleteFlags : uint
  {
    Default = 0U,
    Filesystem = 1U,
    UrlAll = 6U,
    UrlHistory = 2U,
    UrlMru = 4U,
    UseTab = 8U,
    FileSysOnly = 16U,
    FileSysDirs = 32U,
    AutoSuggestForceOn = 268435456U,
    AutoSuggestForceOff = 536870912U,
    AutoAppendForceOn = 1073741824U,
    AutoAppendForceOff = 2147483648U,
  }
}
