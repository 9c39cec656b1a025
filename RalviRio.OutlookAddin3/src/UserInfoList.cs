/*
 * A list of users that can be written to and read from a binary stream, searched by user name, and
 * inverted into a lookup from external mapping values to the users that carry them.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RalviRio.Common.Types;

internal sealed class UserInfoList : List<UserInfo>
{
	#region Serialization

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, UserInfoList.serializationSignature);
		int count = this.Count;
		writer.Write(count);

		// Each UserInfo writes its own record after the count, and Deserialize reads that many
		// records back.
		for (int index = 0; index < count; index++)
		{
			this[index].Serialize(writer);
		}
	}

	public static UserInfoList Deserialize(BinaryReader reader)
	{
		UserInfoList userInfoList = new UserInfoList();
		BinaryStreamHelper.RequireSignature(reader, UserInfoList.serializationSignature);

		int count = reader.ReadInt32();
		for (int index = 0; index < count; index++)
		{
			userInfoList.Add(UserInfo.Deserialize(reader));
		}

		return userInfoList;
	}

	#endregion
	#region Helpers

	/// <summary>
	/// Comparison ignores case under the invariant culture, so "Admin" and "admin" match.
	/// </summary>
	public bool ContainsUserName(string userName)
	{
		foreach (UserInfo u in this)
		{
			if (string.Equals(u.UserName, userName, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first match in list order, or null.
	/// </summary>
	public UserInfo FindByUserName(string userName)
	{
		foreach (UserInfo u in this)
		{
			if (string.Equals(u.UserName, userName, StringComparison.InvariantCultureIgnoreCase))
			{
				return u;
			}
		}
		return null;
	}

	/// <summary>
	/// For one mapping type, turns each user's external values into keys that list every user
	/// holding them, in list order. Example: A maps to x and y and B maps to x, giving x: [A, B]
	/// and y: [A]. Keys compare case-sensitively.
	/// </summary>
	public Dictionary<string, UserInfo[]> BuildMappingDictionary(string type)
	{
		if (type == null)
		{
			throw new ArgumentNullException("type");
		}

		Dictionary<string, UserInfo[]> result = new Dictionary<string, UserInfo[]>();
		foreach (UserInfo u in this)
		{
			string[] mappings;
			if (u.Mappings.TryGetValue(type, out mappings))
			{
				foreach (string external in mappings)
				{
					UserInfo[] existingMapping;
					if (result.TryGetValue(external, out existingMapping))
					{
						// already known external... add the current user as a mapping partner
						UserInfo[] newMapping = new UserInfo[existingMapping.Length + 1];
						Array.Copy(existingMapping, newMapping, existingMapping.Length);
						newMapping[newMapping.Length - 1] = u;
						result[external] = newMapping;
					}
					else
					{
						// external not yet known...
						result.Add(external, new UserInfo[] { u });
					}
				}
			}
		}

		return result;
	}

	#endregion

	static private readonly string serializationSignature = "ULST4";
}
