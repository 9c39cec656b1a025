using System;

/// <summary>
/// Provides data for the Notification event.
/// </summary>
internal sealed class NotificationEventArgs : EventArgs {

	private NotificationType type;
	private object[] detail;

	public NotificationEventArgs(NotificationType type, object[] detail) {
		this.type = type;
		this.detail = detail;
	}

	/// <summary>
	/// The type of the event that has been thrown.
	/// </summary>
	public NotificationType Type {
		get {
			return type;
		}
	}

	/// <summary>
	/// Additional event-specific information.
	/// </summary>
	public object[] Detail {
		get {
			return detail;
		}
	}

	/// <summary>
	/// Convenience method to extract the first detail as a string.
	/// </summary>
	public string DetailStr {
		get {
			// Throws when Detail is empty or its first item is not a string; a null first item
			// gives null.
			return (string) detail[0];
		}
	}
}
