using System;

/// <summary>
/// Provides data for the StatusTextChanged event.
/// </summary>
internal sealed class StatusTextEventArgs : EventArgs {

	/// <summary>
	/// May be null; ReportStatus passes its argument on unchecked.
	/// </summary>
	private string statusText;

    public StatusTextEventArgs(string statusText) {
        this.statusText = statusText;
    }

	/// <summary>
	/// The text that describes the worker status.
	/// </summary>
	public string StatusText {
		get {
			return statusText;
		}
	}
}
