/*
 * Serializable copy of a report message: its severity, its text and whether it is a sub-item,
 * taken from any MessageItemBase.
 */
using Newtonsoft.Json;

[JsonObject( MemberSerialization.OptIn )]
internal sealed class ReportMessage : MessageItemBase {
	public ReportMessage() {
	}

	/// <summary>
	/// Copies the three values, so later changes to the source are not seen here.
	/// </summary>
	public ReportMessage( MessageItemBase source ) {
		this.Type = source.Type;
		this.Text = source.Text;
		this.IsSubItem = source.IsSubItem;
	}

	[JsonProperty( "type" )]
	[JsonConverter( typeof( DateIntervalJsonConverter ) )]
	public MessageSeverity Type {
		get { return this.type; }
		set { this.type = value; }
	}

	[JsonProperty( "text" )]
	public string Text {
		get { return this.text; }
		set { this.text = value; }
	}

	[JsonProperty( "isSubItem" )]
	public bool IsSubItem {
		get { return this.isSubItem; }
		set { this.isSubItem = value; }
	}

	private MessageSeverity type;
	private string text;
	private bool isSubItem;
}
