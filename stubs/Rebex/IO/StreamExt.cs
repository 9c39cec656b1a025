// Stands in for the mail library's Rebex.IO.StreamExt: the Stream base class its filter streams
// derive from, which calls OnClosing once when the stream is closed or disposed.
using System.IO;

namespace Rebex.IO
{
	internal abstract class StreamExt : Stream
	{
		bool _closing;

		/// <summary>Called once, on the first Close or Dispose, before the stream counts as closed.</summary>
		protected virtual void OnClosing()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !_closing)
			{
				_closing = true;
				OnClosing();
			}
			base.Dispose(disposing);
		}
	}
}
