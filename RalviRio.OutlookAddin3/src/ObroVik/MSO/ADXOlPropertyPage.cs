using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using ObroVik.Localization;

namespace ObroVik.MSO
{
	/// <summary>
	/// Provides for the implementation of a custom property page displayed in the Tasks or Contact item form.
	/// </summary>
	/// <example><code>
	/// For an example, see <a href="578.htm">How To Create a Custom Folder Page</a>.
	/// </code></example>
	[ToolboxItem(false)]
	[Guid("7778C053-6FF1-409a-A0B9-CE47F50ECAC3")]
	public class ADXOlPropertyPage : System.Windows.Forms.UserControl, IPropertyPage
	{
		#region IPropertyPage member
		void IPropertyPage.GetPageInfo(ref string helpFile, ref int helpContext)
		{
			// Reports HelpFile and HelpContext as they are, "" and 0 unless set.
			helpFile = HelpFile;
			helpContext = HelpContext;
		}

		bool IPropertyPage.Dirty
		{
			get
			{
				// The handlers are asked on every read. With no handler, the page always reports
				// itself as dirty. With several handlers sharing one argument object, the last
				// value written to e.Dirty is the one returned.
				if (Dirty != null)
				{
					ADXDirtyEventArgs e = new ADXDirtyEventArgs();
					Dirty(this, e);
					return e.Dirty;
				}
				return true;

			}
		}
		
		void IPropertyPage.Apply()
		{
			// With no handler, Apply does nothing.
			if (Apply != null)
			{
				Apply(this, EventArgs.Empty);
			}
		}
		#endregion

		/// <summary>
		/// Event occurs whenever the OnStatusChange method is called.
		/// </summary>
		[Description("Occurs whenever the ADXOlPropertyPage.OnStatusChange method is called.")]
		[Category("Outlook")]
		public event ADXDirty_EventHandler Dirty;

		/// <summary>
		/// Occurs when the user has taken an action in the dialog box displaying the custom property page that requires your program to apply the property values changed by the user. 
		/// </summary>
		[Category("Outlook")]
		[Description("Occurs when the user has taken an action in the dialog box displaying the custom property page that requires your program to apply the property values changed by the user.")]
		public event System.EventHandler Apply;

		private System.ComponentModel.Container components = null;
		private string helpFile = "";
		private int helpContext = 0;
		private string title = string.Empty;
		/// <summary>
		/// Default constructor of the ADXOlPropertyPage class.
		/// </summary>
		public ADXOlPropertyPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#region Dispose
		/// <summary>
		/// Removes the instance of the property page class and releases memory.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Initialization
		private void InitializeComponent()
		{
			this.Name = "OlPropertyPage";
			this.Size = new System.Drawing.Size(168, 136);
			
			this.Load += new System.EventHandler(this.OlPropertyPage_Load);
		}
		#endregion
		#region IPropertyPage
		/// <summary>
		/// Returns or sets the title of the property page tab.
		/// </summary>
		/// <example><code>
		/// For an example, see <a href="578.htm">How To Create a Custom Folder Page</a>.
		/// </code></example>
		[Description("Returns or sets the title of the property page tab.")]
		[DispId(-518)]		
		[Localizable(true)]
		public string Caption
		{			
			get
			{
				// The -518 dispatch id on Caption is the standard OLE caption id, so a host asking
				// by dispatch id finds this title.
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}
		
		/// <summary>
		/// Returns or sets the file name for the Help topic attached to the property page.
		/// </summary>
		[Description("Returns or sets the file name for the Help topic attached to the property page.")]
		[Category("Outlook")]
		[DefaultValue("")]
		[Browsable(true)]
		public string HelpFile
		{			
			get
			{
				return this.helpFile;
			}
			set
			{
				this.helpFile = value;
			}
		}
		
		/// <summary>
		/// Returns or sets the Help context Id number for the Help topic attached to the property page.
		/// </summary>
		[Description("Returns or sets the Help context Id number for the Help topic attached to the property page.")]
		[Category("Outlook")]
		[DefaultValue(0)]
		[Browsable(true)]
		public int HelpContext
		{			
			get
			{
				return this.helpContext;
			}
			set
			{
				this.helpContext = value;
			}
		}
		#endregion

		private PropertyInfo GetMemberByName(PropertyInfo[] pi, string suche)
		{
			// Names are matched exactly and case-sensitively. The first match is returned, or null
			// when there is none.
			foreach(PropertyInfo minfo in pi)
			{
				if (minfo.Name == suche)
				{
					return minfo;
				}
			}
			return null;
		}

		protected object clientSite = null;

		private void GetClientSite()
		{
			// This is skipped in the designer. It builds the path to System.Windows.Forms.dll
			// beside mscorlib from mscorlib's code base. It then reads the non-public
			// ActiveXInstance property of Control and calls that object's GetClientSite. Any
			// failure is shown in a message box and leaves clientSite unset.
			if (!this.DesignMode)
			{
				try 
				{
					string assemblyLocation = System.Type.GetType("System.Object").Assembly.CodeBase.Replace("mscorlib.dll", "System.Windows.Forms.dll");
					assemblyLocation = assemblyLocation.Replace("file:///", string.Empty);
					AssemblyName an = AssemblyName.GetAssemblyName(assemblyLocation);
					Type t = Type.GetType(Assembly.CreateQualifiedName(an.FullName, "System.Windows.Forms.Control"));
					BindingFlags c_BindFlags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
					PropertyInfo[] members = t.GetProperties(c_BindFlags);
					object activeX = this.GetMemberByName(members, "ActiveXInstance").GetValue(this, null);
					clientSite = activeX.GetType().InvokeMember("GetClientSite", BindingFlags.InvokeMethod | c_BindFlags, null, activeX, null);
				}
				catch(Exception ex)
				{
					MessageBox.Show(string.Format("{0} error: the add-in has fired an exception. ", this.GetType().Name) + ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void UpdateClientSite()
		{
			// The site is cached, and only a null cache triggers a new lookup.
			if (clientSite == null)
				GetClientSite();
		}

		/// <summary>
		/// Notifies Microsoft Outlook that the custom property page has changed.
		/// </summary>
		/// <example><code>
		/// For an example, see <a href="578.htm">How To Create a Custom Folder Page</a>.
		/// </code></example>
		[Description("Notifies Microsoft Outlook that the custom property page has changed.")]
		public void OnStatusChange()
		{
			// Calls made before Load are dropped. If the call on the cached site fails, the cache
			// is cleared, the site is fetched again and the call is retried once. A failure on the
			// retry is shown in a message box instead of being thrown.
			if (isLoaded)
			{
				try 
				{
					UpdateClientSite();
					clientSite.GetType().InvokeMember("OnStatusChange", BindingFlags.InvokeMethod, null, clientSite, null);
				}
				catch
				{
					clientSite = null;
					UpdateClientSite();
					try 
					{
						clientSite.GetType().InvokeMember("OnStatusChange", BindingFlags.InvokeMethod, null, clientSite, null);
					}
					catch(Exception ex)
					{
						MessageBox.Show(string.Format("{0} error: the add-in has fired an exception. ", this.GetType().Name) + ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}

		private bool isLoaded = false;

		private void OlPropertyPage_Load(object sender, System.EventArgs e)
		{
			// The flag is set before the lookup, so OnStatusChange takes effect from this point
			// on.
			isLoaded = true;
			UpdateClientSite();
		}

		#region Register
		/// <summary>
		/// This function is called on register and adds needed registry values required by Outlook.
		/// </summary>
		[ComRegisterFunction()]
		public static void OlPropertyPageRegister(string key)
		{
			try
			{
				// The key arrives as a full path under HKEY_CLASSES_ROOT. Stripping that prefix
				// lets it be opened relative to ClassesRoot. An empty "Control" subkey is then
				// created, which is the COM marker for a control class. All errors are swallowed
				// so registration still completes.
				StringBuilder k = new StringBuilder(key);
				k.Replace(@"HKEY_CLASSES_ROOT\", "");
				using (ObroVik.Projects.Common.ADXRegistry org = ObroVik.Projects.Common.ADXRegistry.ClassesRoot.OpenKey(k.ToString(), true))
				{
					if (org.CurrentKey != null)
					{
						using (ObroVik.Projects.Common.ADXRegistry.CreateSubKey(org, "Control")) 
						{
						}
					}
				}
			}
			catch
			{			
			}
		}
		#endregion

		#region Un-Register
		/// <summary>
		/// This function is called on un-register and removes needed registry values.
		/// </summary>
		[ComUnregisterFunction()]
		public static void OlPropertyPageUnregister(string key)
		{
			try
			{
				StringBuilder k = new StringBuilder(key);
				k.Replace(@"HKEY_CLASSES_ROOT\", "");
				using (ObroVik.Projects.Common.ADXRegistry org = ObroVik.Projects.Common.ADXRegistry.ClassesRoot.OpenKey(k.ToString(), true))
				{
					if (org.CurrentKey != null)
					{
						// Passing false means a missing "Control" subkey is not treated as an
						// error.
						org.CurrentKey.DeleteSubKey("Control", false);
					}
				}
			}
			catch
			{			
			}
		}
		#endregion
	}

}
