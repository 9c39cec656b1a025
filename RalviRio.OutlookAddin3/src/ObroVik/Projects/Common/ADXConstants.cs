namespace ObroVik.Projects.Common
{
	using System;
	using System.Windows.Forms;
	using System.Resources;
	using System.Runtime.InteropServices;

	using ObroVik.Projects;

	using Microsoft.Win32;

	/// <summary>
	/// ComVisible(false) keeps this type out of COM exposure even if the assembly itself is marked
	/// visible to COM.
	/// </summary>
	[ComVisible(false)]
	internal class ADXConstants
	{
		/// <summary>
		/// Every member is static, so an instance made through this constructor carries no state of
		/// its own.
		/// </summary>
		public ADXConstants()
		{}

		/// <summary>
		/// Position 0 here names version 7.0.3300.0 with a different token from the other
		/// positions, unlike most arrays below, which use 10.0.4504.0 at position 0.
		/// </summary>
		public static readonly string[] Office_PIANames = {"Office, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
															  "Office, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															  "Office, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															  "Office, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		public static readonly string[] Excel_PIANames = {"Microsoft.Office.Interop.Excel, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
															 "Microsoft.Office.Interop.Excel, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															 "Microsoft.Office.Interop.Excel, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															 "Microsoft.Office.Interop.Excel, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		public static readonly string[] Word_PIANames = {"Microsoft.Office.Interop.Word, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
															"Microsoft.Office.Interop.Word, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															"Microsoft.Office.Interop.Word, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															"Microsoft.Office.Interop.Word, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C" };

		public static readonly string[] Outlook_PIANames = {"Microsoft.Office.Interop.Outlook, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
															   "Microsoft.Office.Interop.Outlook, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															   "Microsoft.Office.Interop.Outlook, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															   "Microsoft.Office.Interop.Outlook, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		public static readonly string[] PowerPoint_PIANames = {"Microsoft.Office.Interop.PowerPoint, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
																"Microsoft.Office.Interop.PowerPoint, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
																"Microsoft.Office.Interop.PowerPoint, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
																"Microsoft.Office.Interop.PowerPoint, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		public static readonly string[] Access_PIANames = {"Microsoft.Office.Interop.Access, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
															  "Microsoft.Office.Interop.Access, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															  "Microsoft.Office.Interop.Access, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															  "Microsoft.Office.Interop.Access, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		public static readonly string[] Project_PIANames = {"Microsoft.Office.Interop.MSProject, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
															   "Microsoft.Office.Interop.MSProject, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															   "Microsoft.Office.Interop.MSProject, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															   "Microsoft.Office.Interop.MSProject, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		/// <summary>
		/// Only positions 0 and 1 are filled; a lookup at index 2 or 3 returns an empty string
		/// rather than throwing, so callers must test for it.
		/// </summary>
		public static readonly string[] FrontPage_PIANames = {"Microsoft.Office.Interop.FrontPage, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
																 "Microsoft.Office.Interop.FrontPage, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
																 "",
																 "" };

		/// <summary>
		/// This has the same layout as the array above, with names only at positions 0 and 1.
		/// </summary>
		public static readonly string[] FrontPageEditor_PIANames = {"Microsoft.Office.Interop.FrontPageEditor, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
																	   "Microsoft.Office.Interop.FrontPageEditor, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
																	   "",
																	   ""};

		public static readonly string[] Visio_PIANames = {"Microsoft.Office.Interop.Visio, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
															 "Microsoft.Office.Interop.Visio, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															 "Microsoft.Office.Interop.Visio, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															 "Microsoft.Office.Interop.Visio, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		public static readonly string[] Publisher_PIANames = {"Microsoft.Office.Interop.Publisher, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
																"Microsoft.Office.Interop.Publisher, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
																"Microsoft.Office.Interop.Publisher, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
																"Microsoft.Office.Interop.Publisher, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		public static readonly string[] Vbe_PIANames = {  "Microsoft.Vbe.Interop, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
															 "Microsoft.Vbe.Interop, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
															 "Microsoft.Vbe.Interop, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
															 "Microsoft.Vbe.Interop, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		/// <summary>
		/// This is the reverse of the arrays above: positions 0 and 1 are empty and only positions
		/// 2 and 3 name an assembly.
		/// </summary>
		public static readonly string[] InfoPath_PIANames = {	"",
																"",
																"Microsoft.Office.Interop.InfoPath, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
																"Microsoft.Office.Interop.InfoPath, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"};

		/// <summary>
		/// Only position 2 is filled, so this cannot be looked up with the same index at position 3
		/// even though the array above has an entry there.
		/// </summary>
		public static readonly string[] InfoPathXml_PIANames = {"",
																  "",
																  "Microsoft.Office.Interop.InfoPath.Xml, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
																  ""};

		/// <summary>
		/// Positions 0 to 2 repeat one identical name, and position 3 switches to a different
		/// assembly name and token, so the same index does not always mean the same assembly name.
		/// </summary>
		public static readonly string[] DAO_PIANames = {"dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
														   "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
														   "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
														   "Microsoft.Office.Interop.Access.Dao, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c"};

		/// <summary>
		/// All four positions are identical, so any index gives the same name.
		/// </summary>
		public static readonly string[] ADODB_PIANames = {"ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
															 "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
															 "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
															 "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"};

		/// <summary>
		/// Only position 0 names an assembly; indexes 1 to 3 give empty strings.
		/// </summary>
		public static readonly string[] OWC_PIANames = {"Microsoft.Office.Interop.Owc, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
														   "",
														   "",
														   "" };

		/// <summary>
		/// This uses the same pattern as the array above, with a name only at position 0.
		/// </summary>
		public static readonly string[] MSCOMCtl_PIANames = {"mscomctl, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
																"",
																"",
																""};

		/// <summary>
		/// The array holds three names in a fixed order, so an index read from it must stay in the
		/// range 0 to 2.
		/// </summary>
		public static readonly string[] adxStartModeNames = {"FIRSTSTART", "NORMAL", "UNINSTALL"};

		/// <summary>
		/// This array is parallel to the next two: index i in each refers to the same application.
		/// For example, index 6 gives "Microsoft Project", "MS Project" and
		/// "MSProject.Application". Adding or reordering an entry means changing all three
		/// together.
		/// </summary>
		public static readonly string[] adxOfficeAppNames = {"(None)", "Excel", "Word", "Outlook", "PowerPoint", "Access", "Microsoft Project", "FrontPage", "Microsoft MapPoint", "Visio", "Microsoft Publisher", "Microsoft Office InfoPath"};
		/// <summary>
		/// These are short key forms that differ from the display names at some positions, such as
		/// index 8, "MapPoint" against "Microsoft MapPoint".
		/// </summary>
		public static readonly string[] adxOfficeAppKeys = {"(None)", "Excel", "Word", "Outlook", "PowerPoint", "Access", "MS Project", "FrontPage", "MapPoint", "Visio", "Publisher", "InfoPath"};
		/// <summary>
		/// Index 9 holds an InvisibleApp identifier rather than an .Application one like the other
		/// entries.
		/// </summary>
		public static readonly string[] adxOfficeProgIDs = {"(None)", "Excel.Application", "Word.Application", "Outlook.Application", "PowerPoint.Application", "Access.Application", "MSProject.Application", "FrontPage.Application", "MapPoint.Application", "Visio.InvisibleApp", "Publisher.Application", "InfoPath.Application"};

		/// <summary>
		/// Each Guid is parsed from its braced string when the type is first used. A malformed
		/// string would throw there and make the whole class unusable.
		/// </summary>
		public static readonly Guid guidProjectSubtypePkg = new Guid("{51A7043B-8099-407a-A56F-DD67A37CE205}");
		public static readonly Guid guidProjectSubtypeCmdSet = new Guid("{5B325B7D-354C-47bb-B97D-F8B896CB79B7}");
		public static readonly Guid guidProjectFactory = new Guid("{58E9A6B7-70DD-4d68-B672-C556CB364C7B}");

		/// <summary>
		/// This holds the same text as guidProjectSubtypeCmdSet above, as a string, so the two must
		/// be edited together.
		/// </summary>
		public static readonly string guidProjectSubtypeCmdSet_s = "{5B325B7D-354C-47bb-B97D-F8B896CB79B7}";

		public static readonly Guid guidADXPackagePkg = new Guid("{5F3E14E2-C83A-47D7-9679-ACD08147E061}");
		public static readonly Guid guidADXPackageCmdSet = new Guid("{B0FCCA2D-C6A2-4f0c-B066-B63B5BD84BE1}");
	}
}
