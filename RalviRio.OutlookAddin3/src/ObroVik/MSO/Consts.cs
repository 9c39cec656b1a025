using System;

namespace ObroVik.MSO
{
	/// <summary>The IDs of the connection points the module offers to its extensions and Office tools.</summary>
	internal static class Consts
	{
		public static readonly Guid ADXExtensionsID = new Guid("6A8D1B5E-3C2F-4E71-9B04-2F5D7C1A9E30");
		public static readonly Guid ADXOfficeToolsID = new Guid("0C4E7F21-8D3A-4B56-A1E9-5B7C2D3F4A61");
	}

	/// <summary>The Access SysCmd actions the module calls.</summary>
	internal enum ADXAcSysCmdAction
	{
		/// <summary>Returns the state of a database object.</summary>
		acSysCmdAccessObjState = 8
	}
}
