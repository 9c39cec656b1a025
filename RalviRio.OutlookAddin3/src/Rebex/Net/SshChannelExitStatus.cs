namespace Rebex.Net
{
	/// <summary>
	/// Implements SSH exit status. This exit status is reported by remote system when
	/// terminating the connection.
	/// </summary>
	/// <remarks>
	/// Users don't have to create instances of this class; only properties
	/// and methods listed here are relevant.
	/// </remarks>
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshChannelExitStatus
	{
		/// <summary>
		/// Stays 0 until SetExitCode is called, so 0 is also what is seen when no exit code
		/// arrived.
		/// </summary>
		private int _exitCode = 0;
		private string _signalName;
		private bool _coreDumped;
		private string _errorMessage;

		/// <summary>
		/// Returns the exit code reported by the remote host when terminating the
		/// connection.
		/// </summary>
		public long ExitCode
		{
			get { return _exitCode; }
		}

		/// <summary>
		/// Gets the exit signal name. If the exit code is not a signal, the exit signal
		/// name is <code>null</code> or empty string.
		/// </summary>
		public string SignalName
		{
			get { return _signalName; }
		}

		/// <summary>
		/// Gets whether the core dump was created as a result of exit signal. Return value
		/// is not valid if the exit code is not a signal.
		/// </summary>
		public bool CoreDumped
		{
			get { return _coreDumped; }
		}

		/// <summary>
		/// Gets the error message. Return value is not valid if the exit code is not a signal.
		/// </summary>
		public string ErrorMessage
		{
			get { return _errorMessage; }
		}

		internal void SetExitCode(uint exitCode)
		{
			// The cast is unchecked: values above int.MaxValue wrap, so 4294967295 becomes -1, and
			// ExitCode then returns it widened to long.
			_exitCode = (int)exitCode;
		}

		internal void SetExitSignal(string signalName, bool coreDumped, string errorMessage)
		{
			// The signal fields are independent of the exit code; setting one leaves the other
			// unchanged.
			_signalName = signalName;
			_coreDumped = coreDumped;
			_errorMessage = errorMessage;
		}

		internal SshChannelExitStatus()
		{
		}
	}
}
