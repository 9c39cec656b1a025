/// <summary>
/// Reads named properties, either as raw strings through the indexer or as typed values. Typed
/// reads return nullable results, and passwords have their own method.
/// </summary>
internal interface IPropertyReader
{
	string this[string name]
	{
		get;
	}

	System.Nullable<bool> ReadBoolean(string name);

	string ReadString(string name);

	System.Nullable<System.DateTime> ReadDateTime(string name);

	System.Nullable<int> ReadInt32(string name);

	System.Nullable<long> ReadInt64(string name);

	PropertyBag ReadPropertySet(string name);

	string ReadPassword(string name);
}
