using System;

namespace Rebex.Net
{
	/// <summary>
	/// Provides data for <see cref="T:Rebex.Net.SshClient.AuthenticationRequest"/> event.
	/// </summary>
	/// <remarks>
	/// Users don't have to create instances of this class; only properties
	/// and methods listed here are relevant.
	/// </remarks>
	/// <threadsafety instance="false"/>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshAuthenticationRequestEventArgs : EventArgs
	{
		private readonly string _name;
		private readonly string _instructions;
		/// <summary>
		/// Tri-state: false means answer the prompts, true means cancel, and null means the request
		/// was ignored through Ignore().
		/// </summary>
		private bool? _cancel;
		private SshAuthenticationRequestItemCollection _items;

		/// <summary>
		/// Gets a message to be displayed to the user. It may be <see langword="null"/> or empty,
		/// in which case nothing should be shown to the user.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets an "instructions" message to be displayed to the user. It may be <see langword="null"/>
		/// or empty, in which case nothing should be shown to the user.
		/// </summary>
		public string Instructions
		{
			get { return _instructions; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether data requested to be entered by user should be
		/// canceled.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <see langword="true"/> to cancel the requested data, otherwise <see langword="false"/>
		/// </returns>
		public bool Cancel
		{
			// An ignored request (null) reads as not canceled here; WasIgnored tells the two cases
			// apart.
			get { return _cancel == true; }
			set { _cancel = value; }
		}

		internal bool WasIgnored
		{
			get { return _cancel == null; }
		}

		/// <summary>
		/// Denies the request for requested fields to be entered by the user.
		/// </summary>
		/// <remarks>
		/// If you ignore this request, the authentication methods defined in <see cref="SshParameters.SshAuthenticationMethods"/> will be tried in defined order.
		/// </remarks>
		public void Ignore()
		{
			// Setting Cancel afterwards overwrites this, so the last call wins.
			_cancel = null;
		}

		/// <summary>
		/// Gets a collection of request items (prompts).
		/// </summary>
		/// <value></value>
		public SshAuthenticationRequestItemCollection Items
		{
			get { return _items; }
		}

		internal SshAuthenticationRequestEventArgs(string name, string instructions, string[] prompt, bool[] echo)
		{
			// Starts as false, so a handler that does nothing neither cancels nor ignores the
			// request.
			_cancel = false;
			_name = name;
			_instructions = instructions;
			_items = new SshAuthenticationRequestItemCollection(prompt, echo);
		}
	}
}
