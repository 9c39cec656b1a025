/*
 * Tracks one outgoing global request of a given kind until it finishes; Finish with a success
 * message stores its arguments, while the plain Finish only marks completion and leaves Arguments
 * null.
 */
namespace Rebex.Net
{
	internal class SshGlobalRequest
	{
		private readonly object _sync;
		private readonly ConnectGlobalRequest _request;
		private readonly GlobalRequestKind _kind;
		private bool _done = false;

		private object[] _arguments = null;

		public bool Done
		{
			// Read under the same lock that both Finish overloads take, so it never interleaves
			// with an update.
			get { lock (_sync) { return _done; } }
		}

		public object[] Arguments
		{
			get { return _arguments; }
		}

		public ConnectGlobalRequest Request
		{
			get { return _request; }
		}

		public GlobalRequestKind Kind
		{
			get { return _kind; }
		}

		public SshGlobalRequest(ConnectGlobalRequest request, GlobalRequestKind kind)
		{
			_sync = new object();
			_request = request;
			_kind = kind;
		}

		public void Finish(ConnectRequestSuccess success)
		{
			lock (_sync)
			{
				_arguments = success.Arguments;
				_done = true;
			}
		}

		public void Finish()
		{
			lock (_sync)
			{
				_done = true;
			}
		}
	}
}
