using System;
using System.ComponentModel;
using System.Globalization;
using System.ServiceProcess;
using System.Threading;
using RalviRio.Common;
using RalviRio.Common.Win32;
using RalviRio.Core;

internal static class ServiceRunner
{
  public static void Run(IWindowsService service)
  {
    new ServiceRunnerInternal(service).Run();
  }


  public static void RunConsole(IWindowsService service, ConsoleColor? logoColor = null)
  {
    var runnerDescription = service is IPausableService
      ? "p = pause, c = continue, s = stop"
      : "s = stop";

    if (logoColor != null)
    {
      Console.ForegroundColor = logoColor.Value;
    }

    Console.WriteLine("\r\n" +
      "*******************************************************************\r\n" +
      "\r\n" +
      $"      {service.DisplayName}\r\n" +
      $"      {MSEnv.AppCopyright}\r\n" +
      "\r\n" +
      "      Console Debug Mode. Press ENTER to stop.\r\n" +
      $"      Commands: {runnerDescription}\r\n" +
      "\r\n" +
      "*******************************************************************\r\n");
    Console.ResetColor();

    DebugLog.AddOutput(new ConsoleLogWriter());
    // Stops any installed instance of this service with net.exe and waits for it to finish before
    // the console copy starts. If none is running, net.exe just fails and startup continues.
    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("net.exe", $"stop \"{service.ServiceName}\"") { CreateNoWindow = true, UseShellExecute = false }).WaitForExit();

    ConsoleWriteHighlighted(ServiceRunnerSR.Starting(service.DisplayName));
    try
    {
      service.Start();
      ConsoleWriteHighlighted(ServiceRunnerSR.Started(service.DisplayName));
    }
    catch (Exception ex)
    {
      ConsoleWriteHighlighted(ServiceRunnerSR.StartError(service.DisplayName));
      WriteExceptionInfoToConsole(ex);
      return;
    }

    var paused = false;
    var end = false;
    // Enter and S both end the loop. P and C are ignored when the service is not pausable or is
    // already in the requested state.
    while (!end)
    {
      switch (Console.ReadKey(true).Key)
      {
        case ConsoleKey.P:
          if ((service is IPausableService) && !paused)
          {
            ConsoleWriteHighlighted(ServiceRunnerSR.Pausing(service.DisplayName));
            try
            {
              ((IPausableService)service).Pause();
              paused = true;
              ConsoleWriteHighlighted(ServiceRunnerSR.Paused(service.DisplayName));
            }
            catch (Exception ex)
            {
              ConsoleWriteHighlighted(ServiceRunnerSR.PauseError(service.DisplayName));
              WriteExceptionInfoToConsole(ex);
            }
          }

          break;
        case ConsoleKey.C:
          if ((service is IPausableService) & paused)
          {
            ConsoleWriteHighlighted(ServiceRunnerSR.Continuing(service.DisplayName));
            try
            {
              ((IPausableService)service).Continue();
              paused = false;
              ConsoleWriteHighlighted(ServiceRunnerSR.Continued(service.DisplayName));
            }
            catch (Exception ex)
            {
              ConsoleWriteHighlighted(ServiceRunnerSR.ContinueError(service.DisplayName));
              WriteExceptionInfoToConsole(ex);
            }
          }

          break;
        case ConsoleKey.Enter:
        case ConsoleKey.S:
          end = true;
          break;
      }
    }

    // A paused service is continued before Stop, so Stop always runs on a running service in
    // console mode.
    if ((service is IPausableService) & paused)
    {
      ConsoleWriteHighlighted(ServiceRunnerSR.Continuing(service.DisplayName));
      try
      {
        ((IPausableService)service).Continue();
        paused = false;
        ConsoleWriteHighlighted(ServiceRunnerSR.Continued(service.DisplayName));
      }
      catch (Exception ex)
      {
        ConsoleWriteHighlighted(ServiceRunnerSR.ContinueError(service.DisplayName));
        WriteExceptionInfoToConsole(ex);
      }
    }

    ConsoleWriteHighlighted(ServiceRunnerSR.Stopping(service.DisplayName));
    try
    {
      service.Stop();
      ConsoleWriteHighlighted(ServiceRunnerSR.Stopped(service.DisplayName));
    }
    catch (Exception ex)
    {
      ConsoleWriteHighlighted(ServiceRunnerSR.StopError(service.DisplayName));
      WriteExceptionInfoToConsole(ex);
    }
  }


  /// <summary>
  /// One lock shared by the log writer and the highlighted writers, so a colour change and its line
  /// are never interleaved with lines from other threads.
  /// </summary>
  static readonly object _consoleOutputLock = new object();

  class ConsoleLogWriter : DebugOutputBase
  {
    public override void WriteLine(string line)
    {
      lock (_consoleOutputLock)
      {
        Console.WriteLine(line);
      }
    }
  }


  static void ConsoleWriteHighlighted(string message)
  {
    lock (_consoleOutputLock)
    {
      Console.ForegroundColor = ConsoleColor.White;
      Console.WriteLine(message);
      Console.ResetColor();
    }
  }


  static void WriteExceptionInfoToConsole(Exception ex)
  {
    lock (_consoleOutputLock)
    {
      Console.ForegroundColor = ConsoleColor.Gray;
      Console.WriteLine();
      Console.WriteLine(ExceptionFormatter.SafeFormatExceptionInfo(ex).TrimEnd());
      Console.WriteLine();
      Console.ResetColor();
    }
  }


  static class Win32ServiceApi
  {
    public const int SERVICE_TYPE_WIN32_OWN_PROCESS = 0x00000010;
    public const int SERVICE_ACCEPT_PAUSE_CONTINUE = 0x00000002;
    public const int SERVICE_ACCEPT_PRESHUTDOWN = 0x00000100;
    public const int SERVICE_ACCEPT_SHUTDOWN = 0x00000004;
    public const int SERVICE_ACCEPT_STOP = 0x00000001;

    public const int SERVICE_CONTROL_CONTINUE = 0x00000003;
    public const int SERVICE_CONTROL_INTERROGATE = 0x00000004;
    public const int SERVICE_CONTROL_NETBINDADD = 0x00000007;
    public const int SERVICE_CONTROL_NETBINDDISABLE = 0x0000000A;
    public const int SERVICE_CONTROL_NETBINDENABLE = 0x00000009;
    public const int SERVICE_CONTROL_NETBINDREMOVE = 0x00000008;
    public const int SERVICE_CONTROL_PARAMCHANGE = 0x00000006;
    public const int SERVICE_CONTROL_PAUSE = 0x00000002;
    public const int SERVICE_CONTROL_POWEREVENT = 0x0000000D;
    public const int SERVICE_CONTROL_SHUTDOWN = 0x00000005;
    public const int SERVICE_CONTROL_STOP = 0x00000001;
    public const int SERVICE_CONTROL_DEVICEEVENT = 0x0000000B;
    public const int SERVICE_CONTROL_SESSIONCHANGE = 0x0000000E;
    public const int SERVICE_CONTROL_PRESHUTDOWN = 0x0000000F;

    public const int ERROR_EXCEPTION_IN_SERVICE = 1064;

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "StartServiceCtrlDispatcher", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern bool StartServiceCtrlDispatcher(ServiceTableEntry entry);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegisterServiceCtrlHandlerEx", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern IntPtr RegisterServiceCtrlHandlerEx(string serviceName, ServiceControlHandler callback, IntPtr userData);

    [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "SetServiceStatus", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern bool SetServiceStatus(IntPtr serviceStatusHandle, ServiceStatusData status);

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public class ServiceTableEntry
    {
      public string name;

      public ServiceMainFunction callback;

      /// <summary>
      /// The second name/callback pair is the table's terminating entry; leaving it zero ends the
      /// list StartServiceCtrlDispatcher reads.
      /// </summary>
      public IntPtr item2Name;
      public ServiceMainFunction item2Callback;
    }


    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public class ServiceStatusData
    {
      public int serviceType;
      public ServiceControllerStatus currentState;
      public int controlsAccepted;
      public int win32ExitCode;
      public int serviceSpecificExitCode;
      public int checkPoint;
      public int waitHint;
    }


    public delegate void ServiceMainFunction(int argCount, IntPtr argPointer);

    public delegate int ServiceControlHandler(int command, int eventType, IntPtr eventData, IntPtr eventContext);
  }


  class ServiceRunnerInternal
  {
    public ServiceRunnerInternal(IWindowsService service)
    {
      if (service == null)
      {
        throw new ArgumentNullException(nameof(service));
      }

      _service = service;

      _status = new Win32ServiceApi.ServiceStatusData
      {
        serviceType = Win32ServiceApi.SERVICE_TYPE_WIN32_OWN_PROCESS,
        win32ExitCode = 0,
        serviceSpecificExitCode = 0,
        checkPoint = 0,
        waitHint = 0,
        currentState = 0
      };
    }


    public void Run()
    {
      try
      {
        // The culture is captured here because SCM callbacks and BeginInvoke workers run on other
        // threads; EnsureCulture copies it onto each one.
        _culture = Thread.CurrentThread.CurrentCulture;
        _uiCulture = Thread.CurrentThread.CurrentUICulture;

        var dispatcherEntry = new Win32ServiceApi.ServiceTableEntry
        {
          name = _service.ServiceName,
          callback = ServiceMain
        };

        // The delegate is stored in a static list so the garbage collector keeps it while native
        // code holds a pointer to it. Without this, a later callback could call into a collected
        // delegate.
        lock (_keepAlive)
        {
          _keepAlive.Add(dispatcherEntry.callback);
        }

        DebugLog.Info("Starting service control dispatcher...");
        // StartServiceCtrlDispatcher blocks this thread until every service in the process has
        // stopped, and fails when the process was not started by the SCM.
        if (!Win32ServiceApi.StartServiceCtrlDispatcher(dispatcherEntry))
        {
          throw new Win32Exception();
        }
      }
      catch (Exception ex)
      {
        DebugLog.Exception("ServiceRunnerInternal.Run", ex);
        LogError(ServiceRunnerSR.StartError(_service.DisplayName), ex);
      }
    }


    void EnsureCulture()
    {
      Thread.CurrentThread.CurrentCulture = _culture;
      Thread.CurrentThread.CurrentUICulture = _uiCulture;
    }


    void ServiceMain(int argCount, IntPtr argPointer)
    {
      DebugLog.Info("ServiceMain has been called by the service control manager.");
      EnsureCulture();

      Log(ServiceRunnerSR.StartingBackground(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);

      try
      {
        DebugLog.Info("Registering service control handler...");
        Win32ServiceApi.ServiceControlHandler serviceCommandCallbackExDelegate = ServiceCommandCallbackEx;

        // Same keep-alive reason as in Run: the handler delegate must stay reachable for as long
        // as the SCM can call it.
        lock (_keepAlive)
        {
          _keepAlive.Add(serviceCommandCallbackExDelegate);
        }

        _serviceStatusHandle = Win32ServiceApi.RegisterServiceCtrlHandlerEx(_service.ServiceName, serviceCommandCallbackExDelegate, IntPtr.Zero);
        if (_serviceStatusHandle.Equals(IntPtr.Zero))
        {
          throw new Win32Exception();
        }
      }
      catch (Exception ex)
      {
        DebugLog.Exception("ServiceRunnerInternal.ServiceMain:RegisterServiceCtrlHandlerEx", ex);
        LogError(ServiceRunnerSR.StartError(_service.DisplayName), ex);
        return;
      }
      // Running is reported before the service has actually started. The real Start runs in the
      // background, so ServiceMain returns quickly. A later failed start switches the state to
      // Stopped.
      SetServiceStatus(ServiceControllerStatus.Running);

      // Fire-and-forget start. Pause, continue and stop handlers wait on
      // _backgroundStartCompleted, so a control that arrives during startup runs only after Start
      // has finished.
      new Action(InternalStartBackground).BeginInvoke(null, null);
    }


    void Execute(Action action, bool withStatusUpdates = true)
    {
      if (withStatusUpdates)
      {
        lock (_statusLock)
        {
          // Reports the current state again with a 10000 ms wait hint, twice the 5000 ms poll
          // interval below, so the SCM's deadline is always further out than the next report.
          SetServiceStatus(_status.currentState, WaitHintSafetyMargin + WaitHintSafetyMargin);
        }
      }

      DebugLog.Info("Executing action...");

      var startTask = new Action(() =>
      {
        EnsureCulture();
        action();
      });

      var asyncResult = startTask.BeginInvoke(null, null);
      var waitHandle = asyncResult.AsyncWaitHandle;

      // Loops every 5000 ms until the action ends, and each pass bumps the checkpoint through
      // SetServiceStatus so the SCM sees progress during a long Pause, Continue or Stop.
      do
      {
        if (withStatusUpdates)
        {
          lock (_statusLock)
          {
            SetServiceStatus(_status.currentState, WaitHintSafetyMargin + WaitHintSafetyMargin);
          }
        }
      }
      while (!waitHandle.WaitOne(WaitHintSafetyMargin));

      try
      {
        // EndInvoke rethrows any exception from the action on this thread, so callers can catch it
        // and roll the reported state back.
        startTask.EndInvoke(asyncResult);
      }
      finally
      {
        DebugLog.Info("Action executed.");
      }
    }


    void SetServiceStatus(ServiceControllerStatus state, int waitHint = 0)
    {
      lock (_statusLock)
      {
        // Checkpoint resets to 0 on each state change and only counts up while the same state is
        // reported again with a nonzero wait hint. Example: StopPending reported three times with
        // 10000 gives checkpoints 0, 1, 2.
        if (_status.currentState != state)
        {
          _status.currentState = state;
          _status.checkPoint = 0;
        }
        else if (waitHint != 0)
        {
          _status.checkPoint++;
        }

        // Stop, preshutdown, and pause/continue for pausable services are offered only in Running
        // or Paused; in pending or stopped states no controls are accepted, so the SCM queues
        // nothing mid-transition.
        if ((state == ServiceControllerStatus.Running) || (state == ServiceControllerStatus.Paused))
        {
          _status.controlsAccepted = Win32ServiceApi.SERVICE_ACCEPT_STOP | Win32ServiceApi.SERVICE_ACCEPT_PRESHUTDOWN;
          if (_service is IPausableService)
          {
            _status.controlsAccepted |= Win32ServiceApi.SERVICE_ACCEPT_PAUSE_CONTINUE;
          }
        }
        else
        {
          _status.controlsAccepted = 0;
        }

        _status.waitHint = waitHint;

        DebugLog.Info("SetServiceStatus(currentState = $, checkPoint = $, waitHint = $, controlsAccepted = $)",
          _status.currentState, _status.checkPoint, _status.waitHint, _status.controlsAccepted);

        // Throws if the SCM rejects the update. During pending states this runs inside Execute, so
        // the exception ends the action the same way a failure in the service would.
        if (!Win32ServiceApi.SetServiceStatus(_serviceStatusHandle, _status))
        {
          throw new Win32Exception();
        }
      }
    }


    void InternalStartBackground()
    {
      DebugLog.Info("InternalStartBackground has been called.");
      EnsureCulture();

      try
      {
        DebugLog.Info("Executing action...");
        try
        {
          _service.Start();
        }
        finally
        {
          DebugLog.Info("Action executed.");
        }
        Log(ServiceRunnerSR.Started(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);
        _backgroundStartSuccessful = true;
      }
      catch (Exception ex)
      {
        DebugLog.Exception("ServiceRunnerInternal.InternalStartBackground", ex);
        LogError(ServiceRunnerSR.StartError(_service.DisplayName), ex);

        // Reports Stopped with ERROR_EXCEPTION_IN_SERVICE so the SCM records the start failure;
        // the earlier Running report is replaced here.
        lock (_statusLock)
        {
          _status.win32ExitCode = Win32ServiceApi.ERROR_EXCEPTION_IN_SERVICE;
          SetServiceStatus(ServiceControllerStatus.Stopped);
        }
      }

      // Set in both outcomes, so waiters in EnsureStartedInBackground never block forever;
      // _backgroundStartSuccessful tells them which outcome happened.
      _backgroundStartCompleted.Set();
    }


    int ServiceCommandCallbackEx(int command, int eventType, IntPtr eventData, IntPtr eventContext)
    {
      string text;
      switch (command)
      {
        case Win32ServiceApi.SERVICE_CONTROL_CONTINUE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_CONTINUE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_INTERROGATE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_INTERROGATE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_NETBINDADD:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_NETBINDADD);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_NETBINDDISABLE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_NETBINDDISABLE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_NETBINDENABLE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_NETBINDENABLE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_NETBINDREMOVE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_NETBINDREMOVE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_PARAMCHANGE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_PARAMCHANGE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_PAUSE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_PAUSE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_POWEREVENT:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_POWEREVENT);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_SHUTDOWN:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_SHUTDOWN);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_STOP:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_STOP);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_DEVICEEVENT:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_DEVICEEVENT);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_SESSIONCHANGE:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_SESSIONCHANGE);
          break;

        case Win32ServiceApi.SERVICE_CONTROL_PRESHUTDOWN:
          text = nameof(Win32ServiceApi.SERVICE_CONTROL_PRESHUTDOWN);
          break;

        default:
          text = command.ToString(CultureInfo.InvariantCulture);
          break;
      }

      DebugLog.Info("ServiceCommandCallbackEx has been called by the service control manager (command = $).", text);
      EnsureCulture();

      // The SCM callback must return quickly. Each branch only changes the reported state and
      // hands the real work to a pool thread. Holding _statusLock keeps the state check and the
      // pending report together.
      lock (_statusLock)
      {
        switch (command)
        {
          case Win32ServiceApi.SERVICE_CONTROL_INTERROGATE:
            lock (_statusLock)
            {
              // State 0 means nothing has been reported yet, so an interrogate before the first
              // report sends nothing.
              if (_status.currentState != 0)
              {
                SetServiceStatus(_status.currentState, _status.waitHint);
              }
            }
            break;

          case Win32ServiceApi.SERVICE_CONTROL_PAUSE:
            if ((_service is IPausableService) && (_status.currentState == ServiceControllerStatus.Running))
            {
              // PausePending is reported before the worker starts, so a second pause finds the
              // state is no longer Running and is ignored.
              SetServiceStatus(ServiceControllerStatus.PausePending, WaitHintSafetyMargin + WaitHintSafetyMargin);
              new Action(InternalPause).BeginInvoke(null, null);
            }
            else
            {
              DebugLog.Warn("The command is not valid for the service's current state. It is ignored.");
            }
            break;

          case Win32ServiceApi.SERVICE_CONTROL_CONTINUE:
            if ((_service is IPausableService) && (_status.currentState == ServiceControllerStatus.Paused))
            {
              SetServiceStatus(ServiceControllerStatus.ContinuePending, WaitHintSafetyMargin + WaitHintSafetyMargin);
              new Action(InternalContinue).BeginInvoke(null, null);
            }
            else
            {
              DebugLog.Warn("The command is not valid for the service's current state. It is ignored.");
            }
            break;

          case Win32ServiceApi.SERVICE_CONTROL_STOP:
          case Win32ServiceApi.SERVICE_CONTROL_SHUTDOWN:
          case Win32ServiceApi.SERVICE_CONTROL_PRESHUTDOWN:
            // Stop is accepted only from Running or Paused; requests that arrive during another
            // pending transition are ignored with a warning.
            if ((_status.currentState == ServiceControllerStatus.Running) || (_status.currentState == ServiceControllerStatus.Paused))
            {
              // The previous state is kept so InternalStop knows whether the service was paused
              // when the stop arrived.
              var previousStatus = _status.currentState;
              SetServiceStatus(ServiceControllerStatus.StopPending, WaitHintSafetyMargin + WaitHintSafetyMargin);
              // All three stop-type controls share this path; true means pending-status updates
              // are sent while the stop runs.
              new Action<ServiceControllerStatus, bool>(InternalStop).BeginInvoke(previousStatus, true, null, null);
            }
            else
            {
              DebugLog.Warn("The command is not valid for the service's current state. It is ignored.");
            }
            break;

          default:
            DebugLog.Warn("The command is not valid for the service's current state. It is ignored.");
            break;
        }
      }

      // Returns 0 for every control, including ignored ones.
      return 0;
    }


    bool EnsureStartedInBackground(bool withStatusUpdates = true)
    {
      // A zero timeout only checks the event. If start is still running, the wait goes through
      // Execute, so the SCM still gets pending-state reports.
      if (!_backgroundStartCompleted.WaitOne(0))
      {
        DebugLog.Info("Background start has not yet been completed. Waiting for completion...");
        Execute(() =>
        {
          _backgroundStartCompleted.WaitOne();
        }, withStatusUpdates);
        DebugLog.Info("Background start has completed.");
      }

      if (_backgroundStartSuccessful)
      {
        return true;
      }

      // After a failed start, InternalStartBackground has already reported Stopped, so callers
      // only return.
      DebugLog.Info("Background start was not successful and the server has stopped.");
      return false;
    }


    void InternalPause()
    {
      DebugLog.Info("InternalPause has been called.");
      EnsureCulture();

      if (!EnsureStartedInBackground())
      {
        return;
      }

      Log(ServiceRunnerSR.Pausing(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);
      try
      {
        Execute(((IPausableService)_service).Pause);
        SetServiceStatus(ServiceControllerStatus.Paused);
        Log(ServiceRunnerSR.Paused(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);
      }
      catch (Exception ex)
      {
        DebugLog.Exception("ServiceRunnerInternal.Pause", ex);

        // A failed pause goes back to Running, so the SCM does not stay in PausePending.
        SetServiceStatus(ServiceControllerStatus.Running);
        LogError(ServiceRunnerSR.PauseError(_service.DisplayName), ex);
      }
    }


    void InternalContinue()
    {
      DebugLog.Info("InternalContinue has been called.");
      EnsureCulture();

      if (!EnsureStartedInBackground())
      {
        return;
      }
      
      Log(ServiceRunnerSR.Continuing(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);
      try
      {
        Execute(((IPausableService)_service).Continue);
        SetServiceStatus(ServiceControllerStatus.Running);
        Log(ServiceRunnerSR.Continued(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);
      }
      catch (Exception ex)
      {
        DebugLog.Exception("ServiceRunnerInternal.Continue", ex);
        
        // A failed continue goes back to Paused, the state the service was in before.
        SetServiceStatus(ServiceControllerStatus.Paused);
        LogError(ServiceRunnerSR.ContinueError(_service.DisplayName), ex);
      }
    }


    void InternalStop(ServiceControllerStatus previousStatus, bool withStatusUpdates)
    {
      DebugLog.Info("InternalStop has been called (previousStatus = $, reportPendingStatus = $).", previousStatus, withStatusUpdates);

      EnsureCulture();

      if (!EnsureStartedInBackground(withStatusUpdates))
      {
        return;
      }

      Log(ServiceRunnerSR.Stopping(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);

      var success = true;
      // Kept in this order: when the stop arrives while paused, Continue runs on the service
      // before Stop. A failure here is logged and Stop still runs.
      if (previousStatus == ServiceControllerStatus.Paused)
      {
        try
        {
          Execute(((IPausableService)_service).Continue, withStatusUpdates);
        }
        catch (Exception ex)
        {
          DebugLog.Exception("ServiceRunnerInternal.Stop:Continue", ex);

          success = false;
          LogError(ServiceRunnerSR.StopError(_service.DisplayName), ex);
        }
      }

      try
      {
        Execute(_service.Stop, withStatusUpdates);
      }
      catch (Exception ex)
      {
        DebugLog.Exception("ServiceRunnerInternal.Stop:Stop", ex);

        success = false;
        LogError(ServiceRunnerSR.StopError(_service.DisplayName), ex);
      }

      // Any failure in continue or stop sets the exit code. Stopped is always reported at the end, so
      // the SCM never stays in StopPending.
      if (!success)
      {
        lock (_statusLock)
        {
          _status.win32ExitCode = Win32ServiceApi.ERROR_EXCEPTION_IN_SERVICE;
        }
      }

      if (success)
      { 
        Log(ServiceRunnerSR.Stopped(_service.DisplayName), System.Diagnostics.EventLogEntryType.Information);
      }
      SetServiceStatus(ServiceControllerStatus.Stopped);
    }


    void Log(string message, System.Diagnostics.EventLogEntryType eventLogEntryType)
    {
      switch (eventLogEntryType)
      {
        case System.Diagnostics.EventLogEntryType.Information:
          DebugLog.Info(message);
          break;

        case System.Diagnostics.EventLogEntryType.Warning:
          DebugLog.Warn(message);
          break;

        case System.Diagnostics.EventLogEntryType.Error:
          DebugLog.Error(message);
          break;
      }

      try
      {
        EventLogWriter.WriteEntry(EventLogWriter.FormatBaseSourceName(_service.ServiceName), message, eventLogEntryType, 0);
      }
      catch (Exception ex)
      {
        DebugLog.ExceptionInContext(nameof(ServiceRunnerInternal), ":EventLog.WriteEntry", ex);
      }
    }


    void LogError(string messagePrefix, Exception ex)
    {
      var message = $"{messagePrefix} {ExceptionFormatter.Format(ex)}{Environment.NewLine}{Environment.NewLine}{ExceptionFormatter.SafeFormatExceptionInfo(ex)}";
      Log(message, System.Diagnostics.EventLogEntryType.Error);
    }


    readonly IWindowsService _service;
    readonly object _statusLock = new object();
    Win32ServiceApi.ServiceStatusData _status;
    /// <summary>
    /// Static, so callbacks handed to native code stay alive for the life of the process, not just
    /// the life of this runner.
    /// </summary>
    static System.Collections.ArrayList _keepAlive = new System.Collections.ArrayList();
    CultureInfo _culture;
    CultureInfo _uiCulture;
    IntPtr _serviceStatusHandle;
    readonly ManualResetEvent _backgroundStartCompleted = new ManualResetEvent(false);
    volatile bool _backgroundStartSuccessful;

    const int DefaultWaitHint = 10_000;
    const int WaitHintSafetyMargin = 5_000;
  }
}
