/// <summary>
/// Mutable name/value pair. Name is fixed at construction, and the parameterless constructor leaves
/// both fields null.
/// </summary>
internal sealed class NameValue
{
    internal readonly string Name;
    internal string Value;

    internal NameValue()
    {
    }

    internal NameValue(string name) : this()
    {
        Name = name;
    }

    internal NameValue(string name, string value) : this(name)
    {
        Value = value;
    }
}
