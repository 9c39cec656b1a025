using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using RalviRio.Core;
using RalviRio.Common.DebugLogOutputs;

#pragma warning disable CS0618 // Type or member is obsolete

namespace RalviRio.Common {

	/// <summary>
	/// Provides methods for writing information to a debug log
	/// </summary>
	public static class DebugLog {

		/// <summary>
		/// Registers whether or not an OutputDebugString()-based debug log should be used.
		/// </summary>
		public static void SetUseOutputDebugString(bool useOutputDebugString) {
			lock (debugLogOutputsLock) {
				if (useOutputDebugString) {
					// Only one OutputDebugString output is kept even if this is called repeatedly
					// with true.
					if (debugLogOutputs.FindIndex(output => (output is OutputDebugStringOutput)) == -1) {
						var outputDebugStringOutput = new OutputDebugStringOutput();
						// The new output is passed to RunOnce before being added to the list.
						ExceptionReport.WriteEnvironmentInfo(outputDebugStringOutput.OutputLine);
						debugLogOutputs.Add(outputDebugStringOutput);
						debugLogOutputsSet = true;
					}
				}
				else {
					// Removing the output does not clear debugLogOutputsSet, so WriteLine keeps
					// formatting even if the list becomes empty.
					debugLogOutputs.RemoveAll(output => (output is OutputDebugStringOutput));
				}
			}
		}

		/// <summary>
		/// Registers an output to the thread-neutral debug log.
		/// </summary>
		public static void RegisterLogOutput(DebugLogOutput output) {
			lock (debugLogOutputsLock) {
				debugLogOutputs.Add(output);
				debugLogOutputsSet = true;
			}
		}

		/// <summary>
		/// Registers an output to the thread-specific debug log.
		/// </summary>
		public static void RegisterLogOutputForThread(DebugLogOutput output) {
			threadLogOutput = output;
		}

		/// <summary>
		/// Unregisters the currently set thread-specific debug log output.
		/// </summary>
		public static void UnregisterLogOutputForThread() {
			threadLogOutput = null;
		}

		/// <summary>
		/// Write a line of text to the log.
		/// </summary>
		/// <param name="area">The debug area to write to, e. g. "SOAP", "I/O" or "Exception".</param>
		/// <param name="text">The text to write.</param>
		public static void WriteLine(string area, string text) {
			// Cheap early exit before any formatting work when nothing is registered for this
			// thread or globally.
			if (!debugLogOutputsSet && (threadLogOutput == null)) {
				return;
			}
			WriteLine(area, text, null);
		}

		/// <summary>
		/// Used only as a monitor object with lock; its reader/writer methods are never called.
		/// </summary>
		static object debugLogOutputsLock = new ReaderWriterLock();
		static List<DebugLogOutput> debugLogOutputs = new List<DebugLogOutput>();
		/// <summary>
		/// Set once the first shared output is registered and never cleared, so the fast path in
		/// WriteLine only skips work before any registration.
		/// </summary>
		static volatile bool debugLogOutputsSet = false;
		/// <summary>
		/// Each thread has its own slot, so registering here affects only the calling thread.
		/// </summary>
		[ThreadStatic]
		static DebugLogOutput threadLogOutput;

		/// <summary>
		/// Write formatted text to the debug log.
		/// </summary>
		/// <param name="area">The debug area to write to, e. g. "SOAP", "I/O" or "Exception".</param>
		/// <param name="format">A <see cref="String.Format(string, object[])">format string</see>.</param>
		/// <param name="args">
		/// Arguments referenced in the format specification.
		/// </param>
		public static void WriteLine(string area, string format, object[] args) {
			try {
				if (!debugLogOutputsSet && (threadLogOutput == null)) {
					return;
				}
				if (args != null) {
					// Formatting happens only when args is non-null, so a text containing braces
					// is written unchanged through the single-string overload.
					format = string.Format(CultureInfo.InvariantCulture, format, args);
				}
				// A message spanning several lines becomes one entry, e.g. "a\r\nb" is written as
				// "a¦b", so each entry carries a single timestamp.
				if (format.IndexOfAny(new char[] { '\r', '\n' }) != -1) {
					// Only line terminators are \r and \n. The most well-known other line terminator, U+2028, is much less common.

					// Strip any \r and \n characters, since combining multiple lines in a single line entry a) looks horrible
					// and, more importantly, b) suggests to contain multiple timestamps.
					var debugText = new StringBuilder();
					var debugTextLines = new StringReader(format);
					string line;
					while ((line = debugTextLines.ReadLine()) != null) {
						if (debugText.Length != 0) {
							debugText.Append("\u00A6"); // broken vertical bar
						}
						debugText.Append(line);
					}
					format = debugText.ToString();
				}
				// One timestamp is taken per call so every output receives the same time for the
				// same entry.
				var logTime = DateTime.Now;
				// Holding the lock during output writes serialises all logging threads; a slow
				// output delays every caller.
				lock (debugLogOutputsLock) {
					foreach (var output in debugLogOutputs) {
						// A failing output is skipped so the remaining outputs and the thread
						// output still receive the line.
						try {
							output.Write(logTime, Thread.CurrentThread.ManagedThreadId, area, format);
						}
						catch {
							// Ignore
						}
					}
					if (threadLogOutput != null) {
						try {
							threadLogOutput.Write(logTime, Thread.CurrentThread.ManagedThreadId, area, format);
						}
						catch {
							// Ignore
						}
					}
				}
			}
			catch {
				// Ignore failure to log.
			}
		}

		//--------------------------------------------------------------------------
		// The following methods actually write to the debug log.

		//--------------------------------------
		// Util methods

		/// <summary>
		/// Write a plain text line or pre-formatted string to the debug log.
		/// </summary>
		/// <param name="text">The text to write.</param>
		public static void WriteUtil(string text) {
			WriteLine("UTIL", text);
		}

		/// <summary>
		/// Write a formatted string to the debug log.
		/// </summary>
		/// <param name="format">A <see cref="String.Format(string, object[])">format string</see>.</param>
		/// <param name="args">
		/// Arguments referenced in the format specification.
		/// </param>
		public static void WriteUtil(string format, params object[] args) {
			WriteLine("UTIL", format, args);
		}

		//--------------------------------------
		// SOAP methods

		/// <summary>
		/// Write a plain text line or pre-formatted string to the debug log.
		/// </summary>
		/// <param name="text">The text to write.</param>
		public static void WriteSoap(string text) {
			WriteLine("SOAP", text);
		}

		/// <summary>
		/// Write a formatted string to the debug log.
		/// </summary>
		/// <param name="format">A <see cref="String.Format(string, object[])">format string</see>.</param>
		/// <param name="args">
		/// Arguments referenced in the format specification.
		/// </param>
		public static void WriteSoap(string format, params object[] args) {
			WriteLine("SOAP", format, args);
		}

		//--------------------------------------
		// I/O methods

		/// <summary>
		/// Write a plain text line or pre-formatted string to the debug log.
		/// </summary>
		/// <param name="text">The text to write.</param>
		public static void WriteIo(string text) {
			WriteLine("I/O", text);
		}

		/// <summary>
		/// Write a formatted string to the debug log.
		/// </summary>
		/// <param name="format">A <see cref="String.Format(string, object[])">format string</see>.</param>
		/// <param name="args">
		/// Arguments referenced in the format specification.
		/// </param>
		public static void WriteIo(string format, params object[] args) {
			WriteLine("I/O", format, args);
		}

		//--------------------------------------
		// Exception methods

		/// <summary>
		/// Write a message and an exception's details to the debug log.
		/// </summary>
		/// <param name="message">A message describing where or under which circumstances the exception was thrown.</param>
		/// <param name="ex">The exception.</param>
		public static void WriteException(string message, Exception ex) {
			WriteLine("EXC", message + ": " + ExceptionFormatter.SafeFormatExceptionInfo(ex));
		}

		/// <summary>
		/// Writes a <see cref="System.Exception"/>'s details to the debug log.
		/// </summary>
		/// <param name="message">The additional message.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="lineNumber">Line number available at compile-time.</param>
		public static void WriteException(string message, Exception ex, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = -1) {
			WriteException(message, string.Empty, ex, memberName, lineNumber);
		}

		/// <summary>
		/// Writes a <see cref="System.Exception"/>'s details to the debug log.
		/// </summary>
		/// <param name="message">The additional message.</param>
		/// <param name="additionalInfo">Additional information that will be written directly after the line number.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="lineNumber">Line number available at compile-time.</param>
		public static void WriteException(string message, string additionalInfo, Exception ex, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = -1) {
			// Produces a prefix like "(Saving -> Run@42) " followed by additionalInfo, then ": "
			// and the exception text.
			WriteException(string.Format("({0} -> {1}@{2}) ", message, memberName, lineNumber) + additionalInfo, ex);
		}

		/// <summary>
		/// Write an exception's details to the debug log.
		/// </summary>
		/// <param name="ex">The exception.</param>
		public static void WriteException(Exception ex) {
			WriteLine("EXC", ExceptionFormatter.SafeFormatExceptionInfo(ex));
		}

		//--------------------------------------------------------------------------
		// The following methods actually write to the debug log, but do so only in debug mode.

		//--------------------------------------
		// Util methods

		/// <summary>
		/// Determines the calling function in debug builds; nothing is written to the log.
		/// </summary>
		[Conditional("DEBUG")]
		public static void WriteUtilFunction() {
			try {
#pragma warning disable CS0612 // Type or member is obsolete
				// The calling frame is looked up but its result is not used; no line is written.
				if (new StackFrame(1).GetMethod() != null) {
#pragma warning restore CS0612 // Type or member is obsolete
				}
			}
			catch {
				// Ignore failure to log.
			}
		}

		/// <summary>
		/// Composes the calling function's name and parameter placeholders in debug builds; nothing is written to the log.
		/// </summary>
		[Conditional("DEBUG")]
		public static void WriteUtilFunction(params object[] args) {
			try {
#pragma warning disable CS0612 // Type or member is obsolete
				var mb = new StackFrame(1).GetMethod();
#pragma warning restore CS0612 // Type or member is obsolete
				if (mb != null) {
					var sb = new StringBuilder();
					sb.Append("--- Entering " + mb.DeclaringType.Name + "." + mb.Name + " (");
					if ((args != null) && (args.Length > 0)) {
						for (var i = 0; i < args.Length; ++i) {
							sb.Append("..., ");
						}
						// Drops only the trailing space, so three args give "(..., ..., ...,)
						// ---".
						sb.Remove(sb.Length - 1, 1);
					}
					sb.Append(") ---");
				}
			}
			catch {
				// Ignore failure to log.
			}
		}

		/// <summary>
		/// Write a plain text line or pre-formatted string to the debug log in debug mode.
		/// </summary>
		/// <param name="text">The text to write.</param>
		[Conditional("DEBUG")]
		public static void WriteUtilDebug(string text) {
			WriteLine("UTIL", text);
		}

		/// <summary>
		/// Write a formatted string to the debug log in debug mode.
		/// </summary>
		/// <param name="format">A <see cref="String.Format(string, object[])">format string</see>.</param>
		/// <param name="args">
		/// Arguments referenced in the format specification.
		/// </param>
		[Conditional("DEBUG")]
		public static void WriteUtilDebug(string format, params object[] args) {
			WriteLine("UTIL", format, args);
		}

		//--------------------------------------
		// SOAP methods

		/// <summary>
		/// Write a plain text line or pre-formatted string to the debug log in debug mode.
		/// </summary>
		/// <param name="text">The text to write.</param>
		[Conditional("DEBUG")]
		public static void WriteSoapDebug(string text) {
			WriteLine("SOAP", text);
		}

		/// <summary>
		/// Write a formatted string to the debug log in debug mode.
		/// </summary>
		/// <param name="format">A <see cref="String.Format(string, object[])">format string</see>.</param>
		/// <param name="args">
		/// Arguments referenced in the format specification.
		/// </param>
		[Conditional("DEBUG")]
		public static void WriteSoapDebug(string format, params object[] args) {
			WriteLine("SOAP", format, args);
		}

		//--------------------------------------
		// I/O methods

		/// <summary>
		/// Write a plain text line or pre-formatted string to the debug log in debug mode.
		/// </summary>
		/// <param name="text">The text to write.</param>
		[Conditional("DEBUG")]
		public static void WriteIoDebug(string text) {
			WriteLine("I/O", text);
		}

		/// <summary>
		/// Write a formatted string to the debug log in debug mode.
		/// </summary>
		/// <param name="format">A <see cref="String.Format(string, object[])">format string</see>.</param>
		/// <param name="args">
		/// Arguments referenced in the format specification.
		/// </param>
		[Conditional("DEBUG")]
		public static void WriteIoDebug(string format, params object[] args) {
			WriteLine("I/O", format, args);
		}

		//--------------------------------------
		// Exception methods

		/// <summary>
		/// Write a message and an exception's details to the debug log in debug mode.
		/// </summary>
		/// <param name="message">A message describing where or under which circumstances the exception was thrown.</param>
		/// <param name="ex">The exception.</param>
		[Conditional("DEBUG")]
		public static void WriteExceptionDebug(string message, Exception ex) {
			WriteLine("EXC", message + ": " + ExceptionFormatter.SafeFormatExceptionInfo(ex));
		}

		/// <summary>
		/// Write an exception's details to the debug log.
		/// </summary>
		/// <param name="ex">The exception.</param>
		[Conditional("DEBUG")]
		public static void WriteExceptionDebug(Exception ex) {
			WriteLine("EXC", ExceptionFormatter.SafeFormatExceptionInfo(ex));
		}

		//--------------------------------------------------------------------------

		/// <summary>
		/// A <see cref="DebugLogOutput"/> that forwards all output to the operating system's native debugger, if any is present.
		/// </summary>
		private sealed class OutputDebugStringOutput : DebugLogOutput {

			/// <summary>
			/// Writes a message to the OS debug log.
			/// </summary>
			/// <param name="time">The time that the message was received at.</param>
			/// <param name="threadId">The thread ID that the message was received on.</param>
			/// <param name="area">The debug area that the message was received on.</param>
			/// <param name="message">The message.</param>
			public override void Write(DateTime time, int threadId, string area, string message) {
				var line = new StringBuilder();
				line.Append('[');
				line.Append(threadId.ToString(CultureInfo.InvariantCulture));
				line.Append(']');
				// UTIL lines omit the area, e.g. "[7] text" versus "[7] SOAP: text".
				if (area != "UTIL") {
					line.Append(' ');
					line.Append(area);
					line.Append(':');
				}
				line.Append(' ');
				line.Append(message);
				OutputLine(line.ToString());
			}

			/// <summary>
			/// Outputs a string to the debug log.
			/// </summary>
			/// <param name="text">The text to output.</param>
			public override void OutputLine(string text) {
				// Null is sent as an empty string to the native call.
				OutputDebugString(text ?? string.Empty);
			}

			[DllImport("kernel32.dll", CharSet = CharSet.Auto, BestFitMapping = true)]
			private static extern void OutputDebugString(string text);

		}

	}

}
