using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// A command bar (toolbar) of an Office host, the base of the Explorer, Inspector, main menu and
	/// context menu bars. The properties are kept here until the module connects the bar to the
	/// host's bar (CommandBarObj); from then on they are read from and written to the host's bar too.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
	public class ADXCommandBar : Component
	{
		private bool disposed;
		private ICommandBar commandBar;
		private ADXAddinModule addinModule;
		private ADXCommandBarControlCollection controls;
		private string commandBarName = string.Empty;
		private string commandBarNameLocal = string.Empty;
		private string commandBarTag = string.Empty;
		private string description = string.Empty;
		private string context = string.Empty;
		private ADXMsoBarPosition position = ADXMsoBarPosition.adxMsoBarTop;
		private ADXMsoBarProtection protection = ADXMsoBarProtection.adxMsoBarNoProtection;
		private ADXOfficeHostApp supportedApps;
		private int left = -1;
		private int top = -1;
		private int rowIndex = -1;
		private bool enabled = true;
		private bool visible = true;
		private bool temporary;
		private bool useForRibbon;
		private int updateCounter;
		/// <summary>Set by the bars that may stay visible next to a ribbon (the Outlook Explorer bars).</summary>
		protected bool ribbonSupport;

		public ADXCommandBar(IContainer container) : this()
		{
			container.Add(this);
		}

		public ADXCommandBar()
		{
			this.controls = new ADXCommandBarControlCollection(this);
			this.commandBarTag = Guid.NewGuid().ToString("N");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !this.disposed)
			{
				this.disposed = true;
				this.controls.Dispose();
				this.commandBar = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>True once the bar is connected to the host's command bar.</summary>
		[Browsable(false)]
		public bool IsConnected { get { return this.commandBar != null; } }

		/// <summary>The host's command bar, or null while the bar is not connected.</summary>
		[Browsable(false), DefaultValue(null)]
		public object CommandBarObj
		{
			get { return this.commandBar; }
			set { this.commandBar = value as ICommandBar; }
		}

		/// <summary>The module the bar belongs to.</summary>
		internal virtual ADXAddinModule AddinModule
		{
			get { return this.addinModule; }
			set { this.addinModule = value; }
		}

		/// <summary>The bar's controls, left to right.</summary>
		public virtual ADXCommandBarControlCollection Controls
		{
			get { return this.controls; }
			set { this.controls = value; }
		}

		/// <summary>The name the bar is created and found under.</summary>
		public virtual string CommandBarName
		{
			get { return this.commandBarName; }
			set
			{
				this.commandBarName = value ?? string.Empty;
				if (IsConnected && !BuiltIn)
					Try(() => this.commandBar.Name = this.commandBarName);
			}
		}

		/// <summary>
		/// The name the host shows for the connected bar; the module records it when it connects
		/// the bar. Until then it is the bar's name.
		/// </summary>
		[Browsable(false)]
		public string CommandBarNameLocal
		{
			get { return string.IsNullOrEmpty(this.commandBarNameLocal) ? this.commandBarName : this.commandBarNameLocal; }
			set { this.commandBarNameLocal = value ?? string.Empty; }
		}

		/// <summary>A tag that tells this bar from other bars of the same name.</summary>
		[Browsable(false)]
		public string CommandBarTag
		{
			get { return this.commandBarTag; }
			set { this.commandBarTag = value ?? string.Empty; }
		}

		public virtual string Description
		{
			get { return this.description; }
			set { this.description = value ?? string.Empty; }
		}

		/// <summary>The host's context string the bar is shown in.</summary>
		public string Context
		{
			get { return this.context; }
			set { this.context = value ?? string.Empty; }
		}

		public virtual ADXMsoBarPosition Position
		{
			get { return this.position; }
			set
			{
				this.position = value;
				if (IsConnected)
					Try(() => this.commandBar.Position = value);
			}
		}

		public virtual ADXMsoBarProtection Protection
		{
			get { return this.protection; }
			set
			{
				this.protection = value;
				if (IsConnected)
					Try(() => this.commandBar.Protection = value);
			}
		}

		public virtual ADXOfficeHostApp SupportedApps
		{
			get { return this.supportedApps; }
			set { this.supportedApps = value; }
		}

		public virtual int Left
		{
			get { return this.left; }
			set
			{
				this.left = value;
				if (IsConnected && value >= 0)
					Try(() => this.commandBar.Left = value);
			}
		}

		public virtual int Top
		{
			get { return this.top; }
			set
			{
				this.top = value;
				if (IsConnected && value >= 0)
					Try(() => this.commandBar.Top = value);
			}
		}

		public virtual int RowIndex
		{
			get { return this.rowIndex; }
			set
			{
				this.rowIndex = value;
				if (IsConnected && value >= 0)
					Try(() => this.commandBar.RowIndex = value);
			}
		}

		public virtual bool Enabled
		{
			get { return this.enabled; }
			set
			{
				this.enabled = value;
				if (IsConnected)
					Try(() => this.commandBar.Enabled = value);
			}
		}

		public virtual bool Visible
		{
			get { return this.visible; }
			set
			{
				this.visible = value;
				SetVisible(value);
			}
		}

		/// <summary>True for a bar of the host's own (a main menu).</summary>
		public virtual bool BuiltIn
		{
			get { return false; }
		}

		/// <summary>A temporary bar is removed by the host when it closes.</summary>
		public bool Temporary
		{
			get { return this.temporary; }
			set { this.temporary = value; }
		}

		/// <summary>Shows the bar in hosts with a ribbon too (on the Add-ins tab).</summary>
		public virtual bool UseForRibbon
		{
			get { return this.useForRibbon && this.ribbonSupport; }
			set { this.useForRibbon = value; }
		}

		/// <summary>Shows or hides the connected bar without changing the Visible setting.</summary>
		internal void SetVisible(bool value)
		{
			if (IsConnected)
				Try(() => this.commandBar.Visible = value);
		}

		/// <summary>Runs before the module adds the controls to the connected bar.</summary>
		internal virtual void DoBeforeAddControls()
		{
		}

		/// <summary>Connects the controls again after the host rebuilt the bar.</summary>
		public void ReconnectControls()
		{
			for (int i = 0; i < this.controls.Count; i++)
				this.controls[i].TryReconnect();
		}

		internal bool _IsConnected { get { return IsConnected; } }

		/// <summary>True when the connected bar's control collection can be reached.</summary>
		internal bool IsCollectionExists
		{
			get
			{
				if (IsConnected)
					try
					{
						return this.commandBar.Controls != null;
					}
					catch
					{
					}
				return false;
			}
		}

		/// <summary>
		/// A change marker: raising it makes the module push the bar's properties to the host
		/// again on the next start, over what the user changed.
		/// </summary>
		[DefaultValue(0)]
		public int UpdateCounter
		{
			get { return this.updateCounter; }
			set { this.updateCounter = value; }
		}

		/// <summary>
		/// Pushes the stored properties to the connected bar when forced, when the bar is temporary,
		/// or when the UpdateCounter recorded under "regKey\CommandBars\tag" differs (a permanent
		/// bar otherwise keeps what the user changed); records the counter and returns whether it
		/// pushed.
		/// </summary>
		internal bool SetProperties(string regKey, bool forceUpdate)
		{
			if (!IsConnected)
				return false;
			string key = regKey + "\\CommandBars\\" + this.commandBarTag;
			bool update = forceUpdate || this.temporary;
			if (!update)
			{
				update = true;
				Try(() =>
				{
					using (ObroVik.Projects.Common.ADXRegistry reg = ObroVik.Projects.Common.ADXRegistry.CurrentUser.CreateKey(key))
						if (reg.CurrentKey != null && reg.CurrentKey.GetValue("UpdateCounter") != null)
							update = Convert.ToInt32(reg.CurrentKey.GetValue("UpdateCounter")) != this.updateCounter;
				});
			}
			if (!update)
				return false;
			if (!this.temporary)
				Try(() =>
				{
					using (ObroVik.Projects.Common.ADXRegistry reg = ObroVik.Projects.Common.ADXRegistry.CurrentUser.CreateKey(key))
						if (reg.CurrentKey != null)
							reg.CurrentKey.SetValue("UpdateCounter", this.updateCounter);
				});
			Try(() => this.commandBar.Position = this.position);
			if (this.left >= 0) Try(() => this.commandBar.Left = this.left);
			if (this.top >= 0) Try(() => this.commandBar.Top = this.top);
			if (this.rowIndex >= 0) Try(() => this.commandBar.RowIndex = this.rowIndex);
			Try(() => this.commandBar.Protection = this.protection);
			Try(() => this.commandBar.Enabled = this.enabled);
			SetVisible(this.visible);
			return true;
		}

		/// <summary>
		/// Removes a control from the host when the user unloads the add-in; other disconnect modes
		/// leave the host's controls in place. A pop-up takes its own controls with it.
		/// </summary>
		internal void UninstallControl(ADXCommandBarControl control)
		{
			if (this.addinModule == null || this.addinModule.DisconnectMode != ADXDisconnectMode.adx_dm_UserClosed)
				return;
			if (control is ADXCommandBarPopup && control._Id != 1)
			{
				control.ControlObj = this.addinModule.FindControlObj(this.CommandBarObj, MsoControlType.msoControlPopup, control._Id);
				if (control.ControlObj == null)
					control.ControlObj = this.addinModule.FindControlObj(control._ControlType, control._Id);
			}
			else
			{
				control.ControlObj = this.addinModule.FindControlObj(this.CommandBarObj, control._ControlType, control._ControlTag);
				if (control.ControlObj == null)
					control.ControlObj = this.addinModule.FindControlObj(control._ControlType, control._ControlTag);
			}
			if (control is ADXCommandBarPopup)
				(control as ADXCommandBarPopup).Uninstall();
			else if (control.ControlObj != null)
				control.Delete(false);
		}

		/// <summary>
		/// Removes the bar's controls from the host, last first, and then the bar itself unless
		/// keepBar is set or the bar is one of the host's own.
		/// </summary>
		internal void Uninstall(bool keepBar)
		{
			if (this.addinModule == null)
				return;
			if (!IsConnected)
				this.CommandBarObj = this.addinModule.FindCommandBarObj(this.commandBarName);
			for (int i = this.controls.Count - 1; i >= 0; i--)
				UninstallControl(this.controls[i]);
			if (!keepBar && !BuiltIn && IsConnected)
			{
				Try(() => this.commandBar.Delete());
				this.commandBar = null;
			}
		}

		/// <summary>A host that refuses a property value leaves the stored value in place.</summary>
		private static void Try(Action action)
		{
			try
			{
				action();
			}
			catch (Exception)
			{
			}
		}
	}
}
