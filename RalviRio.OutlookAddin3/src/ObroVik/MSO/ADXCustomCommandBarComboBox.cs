/*
 * Base for combo-box style command bar controls. It keeps a cached copy of each setting and
 * mirrors it to the live Office combo box while connected. Getters read the live control when
 * connected and the cache otherwise. Setters write the live control first and then the cache
 * inside an empty catch, so a failing COM write leaves the cache unchanged. Item edits reach the
 * live list through insert and remove handlers on the string collection, InitComboBox replays the
 * cache after connection, and the Change handler updates the cache before raising Change.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region ADXCustomCommandBarComboBox
	[DesignTimeVisible(false), ToolboxItem(false), ComVisible(false)]
	public class ADXCustomCommandBarComboBox: ADXCommandBarControl
	{
		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.items = new ADXStringCollection(this);
			if (items != null)
			{
				items.OnInsertComplete += new ADXStringCollection.ADXOnInsertComplete_EventHandler(ItemInsertComplete);
				items.OnRemoveComplete += new ADXStringCollection.ADXOnRemoveComplete_EventHandler(ItemRemoveComplete);
			}
		}
		#endregion

        private bool disposed = false;
		private ICommandBarComboBox comboBox;
		private int dropDownLines;
		/// <summary>
		/// Default width used until one is set. InitComboBox pushes this value, like dropDownLines,
		/// to the control only when it is non-zero.
		/// </summary>
		private int dropDownWidth = 100;
		private ADXStringCollection items = null;
		private int listHeaderCount;
		private int listIndex;
		private string text = ""; 
		private ADXMsoComboStyle style;

        public ADXCustomCommandBarComboBox(System.ComponentModel.IContainer container):base(container){InitializeComponent();}
        public ADXCustomCommandBarComboBox() : base() { InitializeComponent(); }

		protected override void Dispose(bool disposing) 
		{
			// The handlers are detached before the items are cleared, so clearing does not reach
			// the live control through them.
			if (disposing && !disposed) 
			{
				disposed = true;
				if (items != null)
				{
					items.OnInsertComplete -= new ADXStringCollection.ADXOnInsertComplete_EventHandler(ItemInsertComplete);
					items.OnRemoveComplete -= new ADXStringCollection.ADXOnRemoveComplete_EventHandler(ItemRemoveComplete);
					items.Clear();
				}
			}
			base.Dispose(disposing);
		}

		#region Protected Methods

		protected virtual int GetDropdownLines() 
		{
			if (IsConnected) 
				return comboBox.DropDownLines;
			return dropDownLines;
		}

		protected virtual void SetDropdownLines(int value) 
		{
			try
			{
				if (IsConnected) 
					comboBox.DropDownLines = value;
				dropDownLines = value;	
			}
			catch{}
		}
	
		protected virtual int GetDropDownWidth() 
		{
			if(IsConnected) 
				return comboBox.DropDownWidth;
			return dropDownWidth;
		}

		protected virtual void SetDropDownWidth(int value) 
		{
			try
			{
				if (IsConnected) 
					comboBox.DropDownWidth = value;
				dropDownWidth = value;	
			}
			catch{}
		}

		protected virtual ADXStringCollection GetItems()
		{
			return items;
		}

		/// <summary>
		/// Indices here are 0-based while the Office list is 1-based, so GetItem(0) reads
		/// get_List(1). When not connected, the cached collection is indexed directly.
		/// </summary>
		protected virtual string GetItem(int index) 
		{
			if (IsConnected)	
				return comboBox.get_List(index + 1);
			return items[index];
		}

		protected virtual void SetItem(int index, string value) 
		{
			try
			{
				// The cached item is set only after the live write succeeds; any exception is
				// swallowed.
				if (IsConnected)	
					comboBox.set_List(index + 1, value);
				items[index] = value;
			}
			catch{}
		}

		/// <summary>
		/// Unlike the setters, the getters have no try block, so a failing COM read propagates to
		/// the caller.
		/// </summary>
		protected virtual int GetListCount() 
		{
			if (IsConnected)	
				return comboBox.ListCount;
			return items.Count;
		}

		protected virtual int GetListHeaderCount() 
		{
			if (IsConnected) 
				return comboBox.ListHeaderCount;
			return listHeaderCount;
		}

		protected virtual void SetListHeaderCount(int value) 
		{
			try
			{
				if (IsConnected)	
					comboBox.ListHeaderCount = value;
				listHeaderCount = value;	
			}
			catch{}
		}
	
		protected virtual int GetListIndex() 
		{
			if (IsConnected) 
				return comboBox.ListIndex;
			return listIndex;
		}

		protected virtual void SetListIndex(int value) 
		{
			try
			{
				if (IsConnected)	
					comboBox.ListIndex = value;
				listIndex = value;	
			}
			catch{}
		}

		//Style
		//
		[SupportedInVisualDesigner,
		DefaultValue(ADXMsoComboStyle.adxMsoComboNormal),
		Browsable(true),
		Description("Returns or sets the way a command bar combo box is displayed.")]
		public ADXMsoComboStyle Style
		{
			get
			{
				if(this.IsConnected) 
					return this.comboBox.Style;
				return this.style;
			}
			set
			{
				try
				{
					if (this.IsConnected)	
						this.comboBox.Style = value;
					this.style = value;
				}
				catch{}
			}
		}

		protected virtual string GetText() 
		{
			if (IsConnected) 
				return this.comboBox.Text;
			return text;
		}

		protected virtual void SetText(string value) 
		{
			try
			{
				if (IsConnected)	
					this.comboBox.Text = value;
				this.text = value;	
			}
			catch{}
		}

		#endregion

		#region Properties			

		[DefaultValue(null)]
		[Browsable(false)]
		public override object ControlObj
		{
			get{return this.comboBox;}
			set{this.Connect(value);}
		}

		#endregion
		
		#region Event handling

		private void ItemInsertComplete(int index, string value)
		{
			if (IsConnected)
			{
				try
				{
					// Instead of inserting one item, rebuilds the whole live list from the cache
					// and then restores the previous selection when it lies in 1..Count. For
					// example, selection 2 with three items is kept, while 0 is left alone.
					int currentListIndex = this.comboBox.ListIndex;
					this.comboBox.Clear();
					for (int i = 0; i < GetItems().Count; i++)
						this.comboBox.AddItem(GetItems()[i], Type.Missing);
					if (currentListIndex > 0 && currentListIndex <= GetItems().Count)
						this.SetListIndex(currentListIndex);
				}
				catch{}
			}
		}

		private void ItemRemoveComplete(int index)
		{
			// Converts to the 1-based position and removes the item only if that position exists;
			// removing item 0 from a three-item list removes live entry 1.
			if (IsConnected && (index + 1) <= this.comboBox.ListCount)
			{
				try	{this.comboBox.RemoveItem(index + 1);}
				catch{}
			}
		}

		public void Clear()
		{
			this.items.Clear();
		}

        [Description("Occurs when the user changes the selection in the command bar combo box.")]
        public event ADXChange_EventHandler Change;
		private void OnControlChange(ICommandBarComboBox combo)
		{
            // Only events whose combo tag matches this control's tag are handled. List-type
            // controls cache the new index and others cache the new text before Change is raised;
            // handler exceptions go to the add-in module's DoError.
            if (combo.Tag == this._ControlTag)
            {
                MsoControlType controlType = (MsoControlType)this.GetSupportedTypeControl();
                if (controlType == MsoControlType.msoControlComboBox || controlType == MsoControlType.msoControlDropdown)
                    this.listIndex = this.GetListIndex();
                else
                    this.text = this.GetText();
                if (Change != null)
                {
                    try
                    {
                        Change(this);
                    }
                    catch (Exception e)
                    {
                        AddinModule.DoError(this, ADXExternalException.Wrap(e));
                    }
                }
            }
			// The COM object passed to the event is released on every path, whether or not the tag
			// matched.
			Marshal.ReleaseComObject(combo);
		}

		#endregion

		protected override void Connect(object comboBox)
		{
			// A combo box already held is disconnected first. The handler is attached only when
			// the new object is a combo box, and a failure to attach is ignored.
			if(this.comboBox != null)
				this.Disconnect();
			base.Connect (comboBox);
			this.comboBox = comboBox as ICommandBarComboBox;
			if(this.comboBox != null)
			{
				try
				{
					// Hook up the event handler
					this.comboBox.Change += new _CommandBarComboBoxEvents_ChangeEventHandler(this.OnControlChange);
				}
				catch{}
			}
		}

		protected override void Disconnect()
		{
			// Acts only while isConnectedControl is set; the Change handler is removed before the
			// base disconnects.
			if (isConnectedControl)
			{
				if(this.comboBox != null)
				{
					try
					{
						// Reverse the hookup
						this.comboBox.Change -= new _CommandBarComboBoxEvents_ChangeEventHandler(this.OnControlChange);
					}
					catch{}
				}
				base.Disconnect();
			}	
		}

		protected override ADXBaseControlCollection GetSubCollection()
		{
			// Combo boxes hold no child controls, so there is no sub-collection.
			return null;
		}

		protected override object GetSupportedTypeControl()
		{
			return MsoControlType.msoControlComboBox;
		}

		public override void UpdateControlObj(ADXAddinModule addinModule)
		{
            base.UpdateControlObj(addinModule);
			if(this.IsConnected)
			{
				this.InitComboBox();
			}
		}

        internal void InitComboBox()
        {
            try
            {
                // Assigning the cached style through the property writes it to the live control.
                this.Style = this.style;
                MsoControlType controlType = (MsoControlType)this.GetSupportedTypeControl();
                if (controlType == MsoControlType.msoControlComboBox || controlType == MsoControlType.msoControlDropdown)
                {
                    // The live index is read before the list is cleared and refilled, and then
                    // clamped: with live index 5 and three items after the refill, index 3 is
                    // selected. Without a live selection, the cached listIndex is clamped the same
                    // way. The header count is restored only when it lies between 1 and ListCount.
                    int index = this.GetListIndex();
                    if (dropDownLines != 0)
                        this.SetDropdownLines(this.dropDownLines);
                    if (dropDownWidth != 0)
                        this.SetDropDownWidth(this.dropDownWidth);
                    this.comboBox.Clear();
                    for (int i = 0; i < GetItems().Count; i++)
                        this.comboBox.AddItem(GetItems()[i], Type.Missing);
                    if (this.comboBox.ListCount > 0)
                    {
                        if (index > 0)
                        {
                            if (index <= this.comboBox.ListCount)
                                this.SetListIndex(index);
                            else
                                this.SetListIndex(this.comboBox.ListCount);
                        }
                        else
                            if (this.listIndex > 0)
                        {
                            if (this.listIndex <= this.comboBox.ListCount)
                                this.SetListIndex(this.listIndex);
                            else
                                this.SetListIndex(this.comboBox.ListCount);
                        }

                        if (this.listHeaderCount > 0 && this.listHeaderCount <= this.comboBox.ListCount)
                            this.SetListHeaderCount(this.listHeaderCount);
                    }
                }
                else
                    if (controlType == MsoControlType.msoControlEdit)
                    {
                        // For edit boxes, non-empty live text is written back as it is, while
                        // empty live text is replaced with the cached text.
                        string text = this.GetText();
                        if (text == String.Empty)
                            this.SetText(this.text);
                        else
                            this.SetText(text);
                    }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override bool UpdateProperties(string regKey, bool forceUpdate)
        {
            return base.UpdateProperties(regKey, forceUpdate);
        }
	}
	#endregion

}
