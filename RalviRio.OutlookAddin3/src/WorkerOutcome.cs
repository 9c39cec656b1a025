using System;
using RalviRio.Common.WorkerFramework;

/// <summary>
/// Stores information about the result of a finished operation.
/// </summary>
internal sealed class WorkerOutcome {

    private WorkerResultStatus type;
    private string message;
    private string exceptionDetail;
	private MessageList primaryMessageList;
	private MessageList secondaryMessageList;

    public WorkerOutcome(WorkerResultStatus type) {
        this.type = type;
        // Null for a status OutcomeText does not list; the Message setter can replace it.
        message = OutcomeText.Format(this.type);
    }

	/// <summary>
	/// The type of the worker result.
	/// </summary>
	public WorkerResultStatus Type {
		get {
			return type;
		}
	}

	/// <summary>
	/// Contains a short summary about the result (e.g. "Succeeded", "Failed", etc.).
	/// </summary>
	public string Message {
		get {
			return message;
		}
		set {
			message = value;
		}
	}

	/// <summary>
	/// Contains detailed information about the exception if the worker failed.
	/// Accessing this property is suggested if the user asks for further details.
	/// </summary>
	public string ExceptionDetail {
		get {
			return exceptionDetail;
		}
		set {
			exceptionDetail = value;
		}
	}

	/// <summary>
	/// Contains the messages added directly to the result.
	/// </summary>
	public MessageList PrimaryMessageList {
		get {
			return primaryMessageList;
		}
		set {
			primaryMessageList = value;
		}
	}

	/// <summary>
	/// Contains the messages collected while the worker was running.
	/// </summary>
	public MessageList SecondaryMessageList {
		get {
			return secondaryMessageList;
		}
		set {
			secondaryMessageList = value;
		}
	}

	/// <summary>
	/// Adds the text as a separate error to the contained message list
	/// </summary>
	public void AddPrimaryError(string text) {
		// Created on first use, so PrimaryMessageList stays null until an error is added.
		if (primaryMessageList == null) {
			primaryMessageList = new MessageList();
		}

		primaryMessageList.Error(text, false);
	}

	/// <summary>
	/// Throws an ApplicationException with the result message unless the type is the default value or Succeeded.
	/// </summary>
	public void RequireSucceeded() {
		// The default value counts as success; otherwise Message becomes the exception text, even
		// when null.
		if (type == default(WorkerResultStatus) || type == WorkerResultStatus.Succeeded) {
			return;
		}

		throw new System.ApplicationException(message);
	}
}
