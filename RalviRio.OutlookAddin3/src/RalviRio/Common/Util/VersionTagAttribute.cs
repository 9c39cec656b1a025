using System;

namespace RalviRio.Common.Util
{
	/// <summary>
	/// Names the stable tag under which an enum member is stored, independent of its name and number.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	internal sealed class VersionTagAttribute : Attribute
	{
		public VersionTagAttribute(string tag)
		{
			Tag = tag;
		}

		public string Tag { get; private set; }
	}
}
