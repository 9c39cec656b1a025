/*
 * A user group's name, optional description and optional user count. Groups sort by name, ignoring
 * case under the invariant culture. The binary form is "DUGI1", the name, the description, a flag,
 * and the count only when the flag is set.
 */
using System;
using System.IO;

internal sealed class UserGroupSummary : IComparable<UserGroupSummary>
{
	private string _name;

	private string _description;

	private int? _userCount;

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}

	public string Description
	{
		get
		{
			return _description;
		}
		set
		{
			_description = value;
		}
	}

	public int? UserCount
	{
		get
		{
			return _userCount;
		}
		set
		{
			_userCount = value;
		}
	}

	public UserGroupSummary()
	{
	}

	public UserGroupSummary(string name, string description, int? userCount)
	{
		Name = name;
		Description = description;
		UserCount = userCount;
	}

	public int CompareTo(UserGroupSummary other)
	{
		// other must not be null, because other.Name is read directly.
		return string.Compare(Name, other.Name, StringComparison.InvariantCultureIgnoreCase);
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "DUGI1");
		BinaryWriteHelper.MSWriteString(writer, Name);
		BinaryWriteHelper.MSWriteString(writer, Description);
		// The presence flag lets Deserialize leave UserCount null when no count was written.
		writer.Write(UserCount.HasValue);
		if (UserCount.HasValue)
		{
			writer.Write(UserCount.Value);
		}
	}

	public static UserGroupSummary Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, "DUGI1");
		UserGroupSummary userGroupSummary = new UserGroupSummary();
		userGroupSummary.Name = BinaryReadHelper.MSReadString(reader);
		userGroupSummary.Description = BinaryReadHelper.MSReadString(reader);
		if (reader.ReadBoolean())
		{
			userGroupSummary.UserCount = reader.ReadInt32();
		}
		return userGroupSummary;
	}
}
