/// <summary>
/// Writes named properties through overloads for string, nullable bool, long, DateTime and nested
/// PropertyBag, with passwords written separately.
/// </summary>
internal interface IPropertyWriter
{
	void Write(string name, string value);

	void Write(string name, System.Nullable<bool> value);

	void Write(string name, System.Nullable<long> value);

	void Write(string name, System.Nullable<System.DateTime> value);

	void Write(string name, PropertyBag value);

	void WritePassword(string name, string password);
}
