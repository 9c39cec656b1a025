/*
 * Lets a background operation stream output lines to a caller that polls for them by ID.
 * CreateTerminalID registers a RemoteTerminal under a random GUID. The worker thread binds it with
 * SetTerminal and then uses the static Write, SetStatusText, Indent and cancellation members,
 * which act on that thread's terminal. The caller retrieves buffered lines with
 * RetrieveTerminalLines, which waits up to a timeout when none are ready, and can request
 * cancellation with CancelTerminal. Terminals unused for 15 minutes are dropped whenever a new one
 * is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using RalviRio.Common.Interfaces;

namespace RalviRio.Common.IO
{
    public static class Terminal
    {
        private sealed class RemoteTerminal : ITerminal
        {
            /// <summary>
            /// Guards the line buffer, access time, flags and indent level, and is also the monitor
            /// that AddLine pulses and GetLines waits on.
            /// </summary>
            private readonly object objLock = new object();
            public RemoteTerminal(Guid id)
            {
                TerminalID = id;
                UpdateLastAccessTime();
            }

            public Guid TerminalID { get; }

            public DateTime LastAccessTimeUtc
            {
                get
                {
                    lock(objLock)
                    {
                        return _lastAccessTimeUtc;
                    }
                }
            }

            private void UpdateLastAccessTime()
            {
                _lastAccessTimeUtc = DateTime.UtcNow;
            }

            /// <summary>
            /// Pulse wakes one thread blocked in GetLines on this terminal. Touching the access
            /// time on each write keeps an active terminal from being cleaned up.
            /// </summary>
            public void AddLine(TerminalLine line)
            {
                lock (objLock)
                {
                    UpdateLastAccessTime();
                    _lines.Add(line);
                    Monitor.Pulse(objLock);
                }
            }

            /// <summary>
            /// With no buffered lines, Wait releases the lock and blocks for up to timeout
            /// milliseconds. A timeout, or a wake-up with the buffer still empty, returns an empty
            /// array; otherwise a snapshot is returned and optionally cleared.
            /// </summary>
            public TerminalLine[] GetLines(int timeout, bool clear)
            {
                lock (objLock)
                {
                    UpdateLastAccessTime();
                    if (_lines.Count == 0 && !Monitor.Wait(objLock, timeout))
                    {
                        return new TerminalLine[0];
                    }
                    if (_lines.Count == 0)
                    {
                        return new TerminalLine[0];
                    }
                    var result = _lines.ToArray();
                    if (clear)
                    {
                        _lines.Clear();
                    }
                    return result;
                }
            }

            // ReSharper disable once InconsistentlySynchronizedField
            private readonly List<TerminalLine> _lines = new List<TerminalLine>();
            private DateTime _lastAccessTimeUtc;
            private IDisposable _handle;
            public bool CancelRequested { get; private set; }

            /// <summary>
            /// Last values already sent, so SetPreventDriveSleep and SetStatusText add a line only
            /// when the value actually changes.
            /// </summary>
            private int? _preventSleepSeconds;
            private string _statusText;
            private int _indentLevel;

            /// <summary>
            /// The returned guard undoes the increment when disposed, so indentation nests
            /// correctly inside using blocks.
            /// </summary>
            public IDisposable Indent()
            {
                lock (objLock)
                {
                    _indentLevel += 1;
                }
                return new IndentGuard(this);
            }

            public void DecrementIndentLevel()
            {
                lock (objLock)
                {
                    _indentLevel -= 1;
                }
            }

            public void Cancel()
            {
                lock (objLock)
                {
                    UpdateLastAccessTime();
                    CancelRequested = true;
                }
            }

            public void ThrowIfCancelled()
            {
                lock (objLock)
                {
                    UpdateLastAccessTime();
                    if (CancelRequested)
                    {
                        throw new ServerCancelledException();
                    }
                }
            }

            public bool IsCancellationRequested
            {
                get
                {
                    lock (objLock)
                    {
                        return CancelRequested;
                    }
                }
            }

            /// <summary>
            /// Keeps the IDisposable returned by ThreadContext.SetTerminal so ReleaseHandle can
            /// close it when the thread lets go of the terminal.
            /// </summary>
            public void SetupHandle()
            {
                _handle = ThreadContext.SetTerminal(this);
            }

            internal void ReleaseHandle()
            {
                ObjectUtil.CloseAndNull(ref _handle);
            }

            public void WriteLine(string text)
            {
                // Indentation is four spaces per level: at level 2, "done" becomes "        done".
                // The static Write method adds no indentation.
                AddLine(new TerminalLineText(new string(' ', _indentLevel * 4) + text));
            }

            public void SetPreventDriveSleep(int? value)
            {
                lock (objLock)
                {
                    if (_preventSleepSeconds != value)
                    {
                        // AddLine takes objLock again while it is already held here, which works
                        // because Monitor locks are reentrant.
                        AddLine(new TerminalLinePreventDriveSleep(value));
                        _preventSleepSeconds = value;
                    }
                }
            }

            public void SetStatusText(string statusText)
            {
                lock (objLock)
                {
                    if (_statusText != statusText)
                    {
                        AddLine(new TerminalLineSetStatusText(statusText));
                        _statusText = statusText;
                    }
                }
            }
        }

        private sealed class IndentGuard : IDisposable
        {
            private readonly RemoteTerminal _remoteTerminal;
            public IndentGuard(RemoteTerminal remoteTerminal)
            {
                _remoteTerminal = remoteTerminal;
            }
            public void Dispose()
            {
                // A guard made without a terminal does nothing, so Indent can always be used in a
                // using block.
                if (_remoteTerminal != null)
                {
                    _remoteTerminal.DecrementIndentLevel();
                }
            }
        }

        /// <summary>
        /// Registry of live terminals, locked on the dictionary itself in every access.
        /// </summary>
        private static readonly Dictionary<Guid, RemoteTerminal> _terminals = new Dictionary<Guid, RemoteTerminal>();
        /// <summary>
        /// ThreadStatic gives each thread its own current terminal, so the static output members
        /// only reach the terminal bound on the calling thread.
        /// </summary>
        [ThreadStatic]
        private static RemoteTerminal _terminal;

        public static Guid CreateTerminalID()
        {
            // The ID is built from 16 bytes of cryptographic random data rather than a sequential
            // value.
            var rng = RandomNumberGenerator.Create();
            var buffer = new byte[16];
            rng.GetBytes(buffer);
            var guid = new Guid(buffer);
            var terminal = new RemoteTerminal(guid);
            lock (_terminals)
            {
                CleanupTerminals();
                _terminals.Add(guid, terminal);
            }
            return guid;
        }

        private static void CleanupTerminals()
        {
            // A terminal whose last access is more than 15 minutes old is removed. For example,
            // one last polled 16 minutes ago is dropped, while one polled 14 minutes ago stays.
            var criterion = DateTime.UtcNow.AddMinutes(-15);
            List<Guid> removeList = new List<Guid>();
            foreach (var terminal in _terminals.Values)
            {
                if (terminal.LastAccessTimeUtc < criterion)
                {
                    removeList.Add(terminal.TerminalID);
                }
            }

            foreach (var terminalId in removeList)
            {
                _terminals.Remove(terminalId);
            }
        }

        private static RemoteTerminal GetRemoteTerminal(Guid terminalId)
        {
            lock (_terminals)
            {
                RemoteTerminal terminal;
                // Yields null for an unknown or already-removed ID.
                _terminals.TryGetValue(terminalId, out terminal);
                return terminal;
            }
        }

        public static TerminalLine[] RetrieveTerminalLines(Guid terminalId, int timeout, bool clear)
        {
            var terminal = GetRemoteTerminal(terminalId);
            // Returns null for an unknown ID, which a caller can tell apart from the empty array
            // returned on a timeout.
            return terminal?.GetLines(timeout, clear);
        }

        public static void CancelTerminal(Guid terminalId)
        {
            var terminal = GetRemoteTerminal(terminalId);
            terminal?.Cancel();
        }

        public static void KillTerminal(Guid terminalId)
        {
            lock (_terminals)
            {
                // Only unregisters the terminal. A thread already bound to it keeps writing into
                // an object no longer reachable by ID.
                _terminals.Remove(terminalId);
            }
        }

        public static bool SetTerminal(Guid terminalId)
        {
            // An empty GUID means no terminal was requested; the thread stays unbound and the
            // static output calls become no-ops.
            if (terminalId.Equals(Guid.Empty))
            {
                return false;
            }
            var terminal = GetRemoteTerminal(terminalId);
            if (terminal != null)
            {
                _terminal = terminal;
                _terminal.SetupHandle();
                return true;
            }
            return false;
        }

        public static void Write(string text)
        {
            DebugLog.LogDebug("Terminal.Write({0})", text);
            var terminal = _terminal;
            terminal?.AddLine(new TerminalLineText(text));
        }

        public static void SetPreventDriveSleep(int? value)
        {
            var terminal = _terminal;
            terminal?.SetPreventDriveSleep(value);
        }

        public static void SetStatusText(string statusText)
        {
            var terminal = _terminal;
            terminal?.SetStatusText(statusText);
        }

        public static void Stop()
        {
            DebugLog.LogDebug("Terminal.Stop()");
            var terminal = _terminal;
            terminal?.AddLine(TerminalLineStop.Instance);
        }

        public static IDisposable Indent()
        {
            var terminal = _terminal;
            if (terminal != null)
            {
                return terminal.Indent();
            }
            return new IndentGuard(null);
        }

        public static void ThrowIfCancellationRequested()
        {
            var terminal = _terminal;
            terminal?.ThrowIfCancelled();
        }

        /// <summary>
        /// False when no terminal is bound to this thread.
        /// </summary>
        public static bool IsCancellationRequested => _terminal != null && _terminal.IsCancellationRequested;

        /// <summary>
        /// Releases the thread binding and, by default, appends a stop line so the polling side
        /// learns the output has ended.
        /// </summary>
        public static void ReleaseTerminal(bool signalStop = true)
        {
            if (_terminal != null)
            {
                _terminal.ReleaseHandle();
                if (signalStop)
                {
                    _terminal.AddLine(TerminalLineStop.Instance);
                }
            }
            _terminal = null;
        }

        /// <summary>
        /// Captures the terminal bound at call time. Without one, it returns a callback that
        /// discards the text.
        /// </summary>
        public static WriteLineCallback GetWriteLineCallback()
        {
            if (_terminal != null)
            {
                return _terminal.WriteLine;
            }
            return text => { };
        }
    }
}
