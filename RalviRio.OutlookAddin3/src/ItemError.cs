/*
 * Copy of one item's display text and error text, taken from any ItemResultBase so it can be
 * serialized under the JSON property names below.
 */
using Newtonsoft.Json;

[JsonObject( MemberSerialization.OptIn )]
internal sealed class ItemError : ItemResultBase, IResultEntry {
	public ItemError() {
	}

	/// <summary>
	/// Copies only the three text fields; nothing else from the source is kept.
	/// </summary>
	public ItemError( ItemResultBase source ) {
		this.DisplayText = source.DisplayText;
		this.ErrorMessage = source.ErrorMessage;
		this.ErrorDetails = source.ErrorDetails;
	}

	[JsonProperty( "displayText" )]
	public string DisplayText {
		get { return this.displayText; }
		set { this.displayText = value; }
	}

	[JsonProperty( "errorMessage" )]
	public string ErrorMessage {
		get { return this.errorMessage; }
		set { this.errorMessage = value; }
	}

	[JsonProperty( "errorDetails" )]
	public string ErrorDetails {
		get { return this.errorDetails; }
		set { this.errorDetails = value; }
	}

	private string displayText;
	private string errorMessage;
	private string errorDetails;
}
