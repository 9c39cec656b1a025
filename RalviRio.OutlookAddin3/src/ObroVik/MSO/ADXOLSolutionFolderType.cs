using System.Windows.Forms;
using System.Drawing.Design;

#pragma warning disable 1591
namespace ObroVik.MSO {
	#region public enum ADXOLSolutionFolderType

	/// <summary>
	/// Specifies the associated folder content type.
	/// </summary>
	public enum ADXOLSolutionFolderType {
		/// <summary>
		/// The values are sent to the host as ints when a folder is created, with Inbox as 0 and
		/// Other as 1, so their order must not change.
		/// </summary>
		Inbox = 0,
		Other
	}
	#endregion ADXOLSolutionFolderType

}
