/*
 * Wraps an Office command bar popup and the child controls it hosts. AddinModule and Temporary are
 * pushed down to every child when set, and Connect swaps the held COM popup after disconnecting
 * any earlier one. Uninstall and UninstallControl find each child's live object, first inside this
 * popup's command bar and then anywhere, and then delete it or recurse into a nested popup.
 * ReconnectControls uses the same lookup to rebind children and creates the ones it cannot find.
 * Most COM calls sit in empty catch blocks, so a failure leaves cached state unchanged instead of
 * raising.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region ADXCommandBarPopup
	[ComVisible(false), DesignTimeVisible(false), ToolboxItem(false), 
	Designer("ObroVik.Design.ADXCommandBarPopupDesigner, ObroVik.Design.2005")]
	public sealed class ADXCommandBarPopup: ADXCommandBarControl
	{
		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.controls = new ObroVik.MSO.ADXCommandBarPopupControlCollection(this);
		}
		#endregion
		private bool disposed = false;
		private ICommandBarPopup popup;
		/// <summary>
		/// Created in InitializeComponent, disposed once in Dispose, and returned by
		/// GetSubCollection as this popup's child list.
		/// </summary>
		private ADXCommandBarPopupControlCollection controls;
		
		public ADXCommandBarPopup(System.ComponentModel.IContainer container):base(container){InitializeComponent();}
		public ADXCommandBarPopup():base(){InitializeComponent();}

		protected override void Dispose(bool disposing) 
		{
			// The disposed flag stops a repeated Dispose from disposing the child collection
			// again.
			if (disposing && !disposed) 
			{
                disposed = true;
                this.controls.Dispose();
			}
			base.Dispose(disposing);
		}

        internal override ADXAddinModule AddinModule
        {
            get { return base.AddinModule; }
            set
            {
                base.AddinModule = value;
                // Children are updated after the base stores the value, so each child receives
                // what the base getter now returns.
                for (int i = 0; i < Controls.Count; i++)
                    Controls[i].AddinModule = this.AddinModule;
            }
        }	

		//Id		   
		[SupportedInVisualDesigner]
		[DefaultValue(1)]
		[Browsable(true)]
		public override int Id
		{
			get{return base.Id;}
			set{base.Id = value;}
		}

        // Temporary
        [SupportedInVisualDesigner]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("True if the control is temporary.")]
        public override bool Temporary
        {
            get { return base.Temporary; }
            set
            {
                base.Temporary = value;
                for (int i = 0; i < Controls.Count; i++)
                    Controls[i].Temporary = this.Temporary;
            }
        }

		// popup Controls
		[SupportedInVisualDesigner]
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ADXCommandBarPopupControlCollection Controls
		{
			get{return this.controls;}
			set{this.controls = value;}
		}

		[DefaultValue(true)]
		[Browsable(true)]
		[Description("Enables or disables the control.")]
        [SupportedInVisualDesigner]
		public override bool Enabled
		{
			get{return base.Enabled;}
			set
			{
				try
				{ 
					// Writes to the live control only when connected and the value differs. The
					// cached enabled field is set even when not connected, but not when the COM
					// write throws, because the catch skips it.
					if (this.IsConnected)
					{
						ICommandBarControl control = this.ControlObj as ICommandBarControl;
						if(control.Enabled != value)
						{
							control.Enabled = value;
							// Adds one to the width and then takes it away again, so the net width
							// is unchanged.
							control.Width += 1;
							control.Width -= 1;
						}
					}					
					enabled = value;
				}
				catch{}
			}
		}	

		[Browsable(false)]
		[DefaultValue(null)]
		public override object ControlObj{get{return this.popup;} set{this.Connect(value);}}
		
		[Browsable(false)]
		[DefaultValue(null)]
		public object CommandBarObj
		{
			get
			{
				// Returns null when not connected or when reading the command bar fails.
				if(this._IsConnected)
				try
				{
					return this.popup.CommandBar;
				}
				catch{}
				return null;
			}
		}

		internal bool IsCollectionExists
		{
			get
			{
				if(this._IsConnected)
				try
				{
					return this.popup.Controls != null;
				}
				catch{}
				return false;
			}
		}
	
		protected override void Connect(object popup)
		{
			// Any earlier popup is disconnected before the base records the new object. A null
			// argument leaves popup null, which is how Delete detaches the wrapper.
			if(this.popup != null)
				this.Disconnect();
			base.Connect (popup);
			this.popup = popup as ICommandBarPopup;
		}

		protected override ADXBaseControlCollection GetSubCollection()
		{
			return this.controls;
		}
		
		protected override object GetSupportedTypeControl()
		{
			return MsoControlType.msoControlPopup;
		}

		internal void UninstallControl(ADXCommandBarControl control)
		{
			// Does nothing unless the add-in module exists and its disconnect mode is user-closed.
			if(this.AddinModule != null && this.AddinModule.DisconnectMode == ADXDisconnectMode.adx_dm_UserClosed)
			{
				// A popup whose Id is not 1 is found by Id, and every other control by type and
				// tag. Each search tries this popup's command bar first and then falls back to a
				// global search.
				if (control is ADXCommandBarPopup && control._Id != 1)
				{
					control.ControlObj = this.AddinModule.FindControlObj(this.CommandBarObj, MsoControlType.msoControlPopup, control._Id);
					if (control.ControlObj == null) 
						control.ControlObj = this.AddinModule.FindControlObj(control._ControlType, control._Id);
				}
				else
				{
					control.ControlObj = this.AddinModule.FindControlObj(this.CommandBarObj, control._ControlType, control._ControlTag);
					if (control.ControlObj == null) 
						control.ControlObj = this.AddinModule.FindControlObj(control._ControlType, control._ControlTag);
				}
		
				// A nested popup recurses through Uninstall; a plain control is deleted only when
				// a live object was found.
				if (control is ADXCommandBarPopup)
				{
					(control as ADXCommandBarPopup).Uninstall();
				}
				else
					if (control.ControlObj != null) 
					control.Delete(false);
			}
			
		}


		internal void Uninstall()
		{
			if(this.AddinModule != null)
			{
				// Walks from the last child down, so the indices still to visit stay valid if
				// deleting a child removes it from Controls. The popup deletes itself only after
				// its children.
				for (int i = (Controls.Count - 1); i >= 0; i--)
					this.UninstallControl(Controls[i]);

				this.Delete(false);
			}
		}
	
		//Removes controls from the collection
		private void ClearLostControls( ICommandBarControls collection)
		{
			try
			{
				// COM collections are 1-based, so the loop runs from Count down to 1, and going
				// backwards keeps the unvisited indices in place as items are deleted. Nested
				// popups are emptied before they are deleted. A failure inside the nested block is
				// ignored, but a failure in the outer loop ends the whole sweep.
				for (int i = collection.Count ; i > 0; i--)
				{
					if (collection[i].Type == MsoControlType.msoControlPopup ) 
					{
						try 
						{
							ICommandBarPopup popup = collection[i] as ICommandBarPopup;
							if (popup.Controls != null) 
								ClearLostControls(popup.Controls);
						}
						catch{}
					}
					collection[i].Delete(false);
				}

			}
			catch
			{
			}
		}			

		//Finalizes the popup
		private void FinalizePopup(bool temp)
		{
			if(this.AddinModule != null)
			{
				// Disconnects first. The live deletions below happen only when the user closed the
				// add-in, and only a popup whose Id is 1 has its children cleared and is itself
				// deleted.
				Disconnect();
				if(this.AddinModule.DisconnectMode == ADXDisconnectMode.adx_dm_UserClosed)
				{
					this.AddinModule.DeleteFromContainer(this);
                    if (this.popup.Id == 1)
                    {
                        if (this.IsCollectionExists)
                            this.ClearLostControls(popup.Controls);
                        this.popup.Delete(temp);
                    }
				}
			}
		}
	
		//Finalizes the control 
		internal override void Delete(bool temp)
		{
            try
            {
                // ControlObj is set to null in the finally block, so the wrapper ends up detached
                // even when finalizing throws.
                if (this.IsConnected)
                    this.FinalizePopup(temp);
            }
            finally
            {
                this.ControlObj = null;
            }
		}

		//Reconnects all controls
		internal void ReconnectControls(ADXCommandBar commandBar)
		{
			for (int i = 0; i < Controls.Count; i++)
			{
				ADXCommandBarControl control = Controls[i];
				object controlObj;
				// Uses the same lookup as UninstallControl, but against the given command bar. A
				// non-popup found nowhere is added through InternalAddControl and then looked up
				// again in the bar.
				if (control is ADXCommandBarPopup && control._Id != 1)
				{
					controlObj = this.AddinModule.FindControlObj(commandBar.CommandBarObj, MsoControlType.msoControlPopup, control._Id);
					if (controlObj == null) 
						controlObj = this.AddinModule.FindControlObj(MsoControlType.msoControlPopup, control._Id);

				}
				else
				{
				
					controlObj = this.AddinModule.FindControlObj(commandBar.CommandBarObj, control._ControlType, control._ControlTag);
					if (controlObj == null) 
					{
						controlObj = this.AddinModule.FindControlObj(control._ControlType, control._ControlTag);
						if (controlObj == null )
						{
							AddinModule.InternalAddControl(control, commandBar, this, true, false);
							controlObj = this.AddinModule.FindControlObj(commandBar.CommandBarObj, control._ControlType, control._ControlTag);
						}
					}
				}

				if (control is ADXCommandBarPopup)
				{
					// The module is assigned before ControlObj so that the child already has it
					// when it connects. Nested popups then rebind their own children, and combo
					// boxes that connected replay their cached state through InitComboBox.
					control.AddinModule = this.AddinModule;
					control.ControlObj = controlObj;
					(control as ADXCommandBarPopup).ReconnectControls(commandBar);
				}
				else
				{
					control.AddinModule = this.AddinModule;
					control.ControlObj = controlObj;
					if(control is ADXCustomCommandBarComboBox)
						if(control._IsConnected)
							(control as ADXCustomCommandBarComboBox).InitComboBox();
				}
			}
		}
	
		internal void CheckControls()
		{
			// Acts only for Word hosts: combo boxes receive this popup's add-in module, and nested
			// popups are checked recursively.
			if (AddinModule.HostType == ADXOfficeHostApp.ohaWord)
			{
				for (int i = 0; i < Controls.Count; i++)
				{
					ADXCommandBarControl control = Controls[i];
					if(control is ADXCustomCommandBarComboBox)
					{
						control.AddinModule = this.AddinModule;
						if(control.IsConnected) continue;
					}
					else if (control is ADXCommandBarPopup)
						(control as ADXCommandBarPopup).CheckControls();
				}
			}
		}

        protected override bool UpdateProperties(string regKey, bool forceUpdate)
        {
            // A popup with Id 1 uses the base logic. Any other popup reads changes from the
            // Controls subkey named by its tag; for example, regKey K and tag T give K\Controls\T.
            // The changes are applied only to non-temporary popups, and true means they were
            // applied.
            if (_Id == 1) return base.UpdateProperties(regKey, forceUpdate);

            if (forceUpdate || IsKeyChanged(regKey + @"\Controls\" + _ControlTag))
            {
                if (!Temporary)
                {
                    this.ApplyChanges(regKey + @"\Controls\" + _ControlTag);
                    return true;
                }
            }
            return false;
        }
	}

	#endregion

}
