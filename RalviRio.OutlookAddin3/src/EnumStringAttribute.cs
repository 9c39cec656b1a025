using System;

/// <summary>
/// Names the text under which an enum member is written and read.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal sealed class EnumStringAttribute : Attribute {

	public EnumStringAttribute(string value) {
		Value = value;
	}

	public string Value { get; private set; }

}
