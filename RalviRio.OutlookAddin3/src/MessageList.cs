/*
 * Collects messages in a list that refuses repeats of the same severity and text. It also offers a
 * per-thread current list, so code on one thread can report into a shared collector without
 * passing it around. The Information, Warning and Error helpers build a MessageItem and route it
 * through AddOnce. Serialize and Deserialize share one binary layout, so field order in both must
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class MessageList : List<MessageItem>
{
	/// <summary>
	/// Written ahead of the items and passed to RequireSignature on read, so both sides must use
	/// the same value.
	/// </summary>
	private const string serializationSignature = "UMSG3";

	#region Static properties

	/// <summary>
	/// Each thread has its own slot, so a list set on one thread is not seen on another.
	/// </summary>
	[ThreadStatic]
	private static MessageList threadStaticCurrent;

	public static MessageList Current
	{
		get
		{
			// Created lazily, so Current never returns null; assigning null makes the next read
			// start a fresh list.
			if (threadStaticCurrent == null)
			{
				threadStaticCurrent = new MessageList();
			}
			return threadStaticCurrent;
		}
		set
		{
			threadStaticCurrent = value;
		}
	}

	#endregion

	#region Instance properties

	public bool HasWarnings
	{
		get
		{
			foreach (MessageItem item in this)
			{
				if (item.Type == MessageSeverity.Warning)
				{
					return true;
				}
			}
			return false;
		}
	}

	public bool HasErrors
	{
		get
		{
			foreach (MessageItem item in this)
			{
				if (item.Type == MessageSeverity.Error)
				{
					return true;
				}
			}
			return false;
		}
	}

	#endregion
	#region Message handling

	/// <summary>
	/// Duplicates are judged by Type and Text only; Tag, Flags and IsSubItem are ignored, and the
	/// first copy wins.
	/// </summary>
	public void AddOnce(MessageItem message)
	{
		foreach (MessageItem item in this)
		{
			if ((item.Type == message.Type) && (item.Text == message.Text))
			{
				return;
			}
		}
		this.Add(message);
	}

	public MessageItem Information(string text, bool isSubItem = false)
	{
		MessageItem item = new MessageItem();
		item.Type = MessageSeverity.Information;
		item.Text = text;
		item.IsSubItem = isSubItem;
		// The item is returned even when AddOnce skipped it as a duplicate, so later changes to it
		// do not reach the list.
		AddOnce(item);
		return item;
	}

	public MessageItem Information(string format, params object[] args)
	{
		return Information(string.Format(format, args));
	}

	public MessageItem Warning(string text, bool isSubItem = false)
	{
		MessageItem item = new MessageItem();
		item.Type = MessageSeverity.Warning;
		item.Text = text;
		item.IsSubItem = isSubItem;
		AddOnce(item);
		return item;
	}

	public MessageItem Warning(string format, params object[] args)
	{
		return Warning(string.Format(format, args));
	}

	public MessageItem Error(string text, bool isSubItem = false)
	{
		MessageItem item = new MessageItem();
		item.Type = MessageSeverity.Error;
		item.Text = text;
		item.IsSubItem = isSubItem;
		AddOnce(item);
		return item;
	}

	public MessageItem Error(string format, params object[] args)
	{
		return Error(string.Format(format, args));
	}

	#endregion
	#region Serialization

	/// <summary>
	/// Layout: signature, item count, then for each item the severity as Int32, text, tag, the
	/// sub-item flag, and a bool saying whether a flag count and that many strings follow.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, MessageList.serializationSignature);
		writer.Write(this.Count);

		for (int i = 0; i < this.Count; ++i)
		{
			MessageItem message = this[i];
			writer.Write((int)message.Type);
			BinaryWriteHelper.MSWriteString(writer, message.Text);
			BinaryWriteHelper.MSWriteString(writer, message.Tag);
			writer.Write(message.IsSubItem);
			// The presence flag keeps null Flags distinct from an empty array across a round trip.
			if (message.Flags != null)
			{
				writer.Write(true);
				writer.Write(message.Flags.Length);
				for (int j = 0; j < message.Flags.Length; ++j)
				{
					BinaryWriteHelper.MSWriteString(writer, message.Flags[j]);
				}
			}
			else
			{
				writer.Write(false);
			}
		}
	}

	public static MessageList Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, MessageList.serializationSignature);
		MessageList list = new MessageList();

		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i)
		{
			MessageItem message = new MessageItem();
			message.Type = (MessageSeverity)reader.ReadInt32();
			message.Text = BinaryReadHelper.MSReadString(reader);
			message.Tag = BinaryReadHelper.MSReadString(reader);
			message.IsSubItem = reader.ReadBoolean();
			if (reader.ReadBoolean())
			{
				// The array length comes straight from the stream, and then that many strings are
				// read.
				message.Flags = new string[reader.ReadInt32()];
				for (int j = 0; j < message.Flags.Length; ++j)
				{
					message.Flags[j] = BinaryReadHelper.MSReadString(reader);
				}
			}
			list.Add(message);
		}

		return list;
	}
	#endregion
}
