using System;
using System.Globalization;

namespace RalviRio.Common.DebugLogOutputs {
	/// <summary>
	/// A generic <see cref="RalviRio.Common.DebugLog"/> output.
	/// </summary>
	public abstract class DebugLogOutput {

		/// <summary>
		/// Writes a message to the debug log.
		/// </summary>
		/// <param name="time">The time that the message was received at.</param>
		/// <param name="threadId">The thread ID that the message was received on.</param>
		/// <param name="area">The debug area that the message was received on.</param>
		/// <param name="message">The message.</param>
		public virtual void Write(DateTime time, int threadId, string area, string message) {
			// Example: "2020-01-02 03:04:05.678 12: I/O opened file"; the invariant culture keeps
			// the format fixed regardless of locale.
			var line =
				time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " "
				+ threadId.ToString(CultureInfo.InvariantCulture)
				+ ": " + area + " " + message;
			OutputLine(line);
		}

		/// <summary>
		/// Outputs a line of finalized text.
		/// </summary>
		/// <param name="text">The text to output.</param>
		public virtual void OutputLine(string text) {
			// empty by default.
		}
		
	}

}
