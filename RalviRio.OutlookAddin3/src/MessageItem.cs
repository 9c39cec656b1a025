/*
 * Holds one user-facing message: a severity, its text, an optional tag, a flag list and whether it
 * is shown as a sub-item. Opt-in JSON exposes exactly these five properties.
 */
using System;

using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
internal sealed class MessageItem : MessageItemBase
{
	public MessageItem()
	{ }

	/// <summary>
	/// isSubItem defaults to false; Tag and Flags stay null until set.
	/// </summary>
	public MessageItem(MessageSeverity type, string text, bool isSubItem = false)
	{
		this.type = type;
		this.text = text;
		this.IsSubItem = isSubItem;
	}

	#region Properties
	
	[JsonConverter(typeof(DateIntervalJsonConverter))]
	[JsonProperty("type")]
	public MessageSeverity Type
	{
		get
		{
			return type;
		}
		set
		{
			this.type = value;
		}
	}

	[JsonProperty("text")]
	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			this.text = value;
		}
	}

	[JsonProperty("isSubItem")]
	public bool IsSubItem
	{
		get
		{
			return isSubItem;
		}
		set
		{
			this.isSubItem = value;
		}
	}

	[JsonProperty("tag")]
	public string Tag
	{
		get
		{
			return tag;
		}
		set
		{
			this.tag = value;
		}
	}

	[JsonProperty("flags")]
	public string[] Flags
	{
		get
		{
			return flags;
		}
		set
		{
			this.flags = value;
		}
	}

	#endregion
	#region Helpers

	public bool ContainsFlag(string flag)
	{
		// Exact, case-sensitive string match; a null flag array simply returns false.
		return (flags != null) && (Array.IndexOf(flags, flag) != -1);
	}

	#endregion

	private MessageSeverity type;
	private string text;
	private string tag;
	private string[] flags;
	private bool isSubItem;
}
