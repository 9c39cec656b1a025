using System;

namespace Rebex.Net
{
	/// <summary>
	/// Provides data for <see cref="T:Rebex.Net.SshClient.TcpIpForwardingRequest"/> event.
	/// </summary>
	/// <remarks>
	/// Users don't have to create instances of this class; only properties
	/// and methods listed here are relevant.
	/// </remarks>
	/// <threadsafety instance="false"/>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class ForwardingRequestEventArgs : EventArgs
	{
		private SshSession _session;
		private ChannelOpen _info;

		/// <summary>
		/// The handle associated with the connection request.
		/// </summary>
		/// <value></value>
		public SshForwardingHandle Handle
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ForwardingRequestEventArgs"/> is accepted.
		/// </summary>
		/// <value><c>null</c> if not acted upon; <c>true</c> if accepted; <c>false</c> if rejected.</value>
		internal bool? Accepted
		{
			get;
			private set;
		}

		/// <summary>
		/// Accepts the request to open a local or remote port.
		/// </summary>
		/// <returns>The accepted channel.</returns>
		public SshChannel Accept()
		{
			// Each request can be answered only once; Accept and Reject share this guard.
			if (Accepted.HasValue)
			{
				throw new InvalidOperationException("Already accepted or rejected.");
			}

			// Marked before the session call, so if that call throws, the request still counts as
			// answered and any further Accept or Reject throws.
			Accepted = true;
			return _session.AcceptTcpIpForward(_info);
		}

		/// <summary>
		/// Rejects the request to open a local or remote port.
		/// </summary>
		public void Reject()
		{
			if (Accepted.HasValue)
			{
				throw new InvalidOperationException("Already accepted or rejected.");
			}

			Accepted = false;
			_session.RejectTcpIpForward(_info);
		}

		internal ForwardingRequestEventArgs(SshSession session, SshForwardingHandle handle, ChannelOpen info)
		{
			_session = session;
			Handle = handle;
			_info = info;
		}
	}
}
