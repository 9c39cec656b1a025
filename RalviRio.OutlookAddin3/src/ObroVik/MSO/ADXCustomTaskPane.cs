using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    #region ADXCustomTaskPane
    /// <summary>
    /// The fixed Guid gives the pane a stable COM class identity; keep it unchanged or existing
    /// registrations break.
    /// </summary>
    [
    Guid("412D0254-52FB-434e-81EC-6B0A26A62DE4"),
    ToolboxItem(false)
    ]
    public class ADXCustomTaskPane : System.Windows.Forms.UserControl
	{
		#region UserControls Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public ADXCustomTaskPane()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
    }
    #endregion

}
