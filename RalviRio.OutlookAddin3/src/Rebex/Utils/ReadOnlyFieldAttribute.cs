using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace Rebex.Utils
{
	/// <summary>
	/// When applied to a <see langword="static"/> field, the attribute is a hint for analysis
	/// tools that the field should be read-only and it is recommended that a warning is reported if it
	/// is modified, such as by a post-build static analysis tool. Value of the field MUST NOT be effectively
	/// changed during lifetime of the application. This attribute use shall be transparent for consumers.
	/// </summary>
	[ComVisible(false)]
	[AttributeUsage(AttributeTargets.Field)]
	[SuppressMessage("ReSharper", "RedundantNameQualifier")]
	public class ReadOnlyFieldAttribute
		: Attribute
	{
	}
}
