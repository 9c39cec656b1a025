// Stands in for the Office type libraries (Microsoft.Office.Core, Microsoft.Office.Interop.Outlook,
// stdole) and the loader interop namespace that the add-in framework names. There is no COM on
// this machine: these are the types the framework's built code names, with only the members it
// calls (the framework declares most Office interfaces itself, in ObroVik.MSO).
namespace Microsoft.Office.Core
{
	/// <summary>An Office command bar; the framework only names it in a using alias.</summary>
	public interface CommandBar
	{
	}

	/// <summary>The base of Office's dispatch objects; the framework only names it in a using alias.</summary>
	public interface _IMsoDispObj
	{
	}
}

namespace Microsoft.Office.Interop.Outlook
{
}

namespace stdole
{
}

namespace ADXAddIn_Interop
{
}

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>A picture object as the spreadsheet type library declares it; the framework creates one for a command bar button's face.</summary>
	public interface IPictureDisp
	{
	}
}
