/*
 * Modal picker for a ResX file. SelectResX fills a list with the base file, shown as (default),
 * followed by each culture-specific file beside it. It returns the chosen full path, or null on
 * cancel. A StringCollection kept parallel to the list maps each visible entry back to its path.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace RalviRio.Controls.Design {
    /// <summary>
    /// Represents a dialog that lets the user select which ResX file should
    /// be used for opening, saving, etc.
    /// </summary>
    ///
    internal sealed class SelectResXDialog : System.Windows.Forms.Form {
      private System.Windows.Forms.ListBox listBox;
      private System.Windows.Forms.Button btnOK;
      private System.Windows.Forms.Button btnCancel;
      private System.ComponentModel.Container components = null;

      /// <summary>
      /// The constructor for the SelectResXDialog class.
      /// </summary>
      public SelectResXDialog() {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
        if( disposing )
        {
          if(components != null)
          {
            components.Dispose();
          }
        }
        base.Dispose(disposing);
      }

      #region Windows Form Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
        this.listBox = new System.Windows.Forms.ListBox();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.SuspendLayout();
        //
        // listBox
        //
        this.listBox.Font = new System.Drawing.Font("Courier New", 10F);
        this.listBox.IntegralHeight = false;
        this.listBox.ItemHeight = 16;
        this.listBox.Location = new System.Drawing.Point(8, 8);
        this.listBox.Name = "listBox";
        this.listBox.Size = new System.Drawing.Size(256, 160);
        this.listBox.TabIndex = 0;
        this.listBox.DoubleClick += new System.EventHandler(this.listBox_DoubleClick);
        //
        // btnOK
        //
        this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnOK.Location = new System.Drawing.Point(96, 176);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(80, 23);
        this.btnOK.TabIndex = 1;
        this.btnOK.Text = "OK";
        //
        // btnCancel
        //
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(184, 176);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(80, 23);
        this.btnCancel.TabIndex = 2;
        this.btnCancel.Text = "Cancel";
        //
        // SelectResXDialog
        //
        this.AcceptButton = this.btnOK;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(272, 209);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.listBox);
        this.Font = new System.Drawing.Font("Tahoma", 8F);
        this.Name = "SelectResXDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "LocalizerSelectResXDialog";
        this.ResumeLayout(false);

      }
      #endregion

      public static string SelectResX(string defaultFileName, string title, string currentFileName) {
        using (SelectResXDialog dlg = new SelectResXDialog()) {
          dlg.Text = title;

          dlg.listBox.Items.Clear();
          // fileNames holds full paths at the same indexes as the list entries, so the selected
          // index reads out the path.
          StringCollection fileNames = new StringCollection();
          
          dlg.listBox.Items.Add("(default)");
          fileNames.Add(defaultFileName);

          DirectoryInfo dirinfo = new DirectoryInfo(Path.GetDirectoryName(defaultFileName));

          FileInfo[] files = dirinfo.GetFiles(Path.GetFileNameWithoutExtension(defaultFileName) + ".*.resx");
          foreach (FileInfo file in files) {
            // The label is the text after the first dot of the name without .resx. Main.de.resx
            // becomes Main.de and then de, while a base name containing a dot, such as
            // My.Main.fr.resx, shows Main.fr.
            string name = Path.GetFileNameWithoutExtension(file.Name);
            int i = name.IndexOf( "." );
            name = name.Substring(i + 1);
            dlg.listBox.Items.Add(name);
            fileNames.Add(file.FullName);
          }

          // The entry for currentFileName is preselected; a null or unlisted name gives -1, which
          // falls back to the default entry.
          int selectedIndex = fileNames.IndexOf(currentFileName);
          selectedIndex = selectedIndex == -1 ? 0 : selectedIndex;

          dlg.listBox.SelectedIndex = selectedIndex;

          // Closing the window without OK also yields Cancel and returns null.
          if (dlg.ShowDialog() == DialogResult.Cancel) {
            return null;
          }

          return fileNames[dlg.listBox.SelectedIndex];
        }
      }

      /// <summary>
      /// Double-clicking an entry accepts it and closes the modal dialog as OK.
      /// </summary>
      private void listBox_DoubleClick(object sender, EventArgs e) {
        this.DialogResult = DialogResult.OK;
      }
    }
}
