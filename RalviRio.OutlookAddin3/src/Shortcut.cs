using System;

/// <summary>
/// A shell link (.lnk) written through the Windows Script Host's shell object: target, arguments,
/// working directory and window mode, saved under the given file name.
/// </summary>
internal sealed class Shortcut : IDisposable
{
  public enum DisplayModeState
  {
    edmNormal = 1,
    edmMinimized = 7,
    edmMaximized = 3
  }

  public string Target { get; set; }

  public string Arguments { get; set; }

  public string WorkingDirectory { get; set; }

  public DisplayModeState DisplayMode { get; set; } = DisplayModeState.edmNormal;

  public void Save(string linkFile)
  {
    dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true));
    dynamic link = shell.CreateShortcut(linkFile);
    link.TargetPath = Target;
    link.Arguments = Arguments ?? string.Empty;
    link.WorkingDirectory = WorkingDirectory ?? string.Empty;
    link.WindowStyle = (int)DisplayMode;
    link.Save();
  }

  public void Dispose()
  {
  }
}
