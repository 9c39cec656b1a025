namespace ObroVik.MSO
{
	/// <summary>
	/// Base class for document modules and user control documents.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("8BD267E8-037C-40fd-9472-54065D3E6333")]
	[System.ComponentModel.ToolboxItem(false)]
	public abstract class ADXDocumentModule: ADXAddinAdditionalModule
	{
		private bool disposed = false;
		private System.Collections.SortedList ctrlByName;
		private System.Collections.SortedList ctrlByIndex;
		private System.ComponentModel.IContainer adxComponents;

		/// <summary>
		/// Returns the name of the document this module is connected to.
		/// </summary>
		public abstract string GetDocumentName();

		/// <summary>
		/// Indicates whether this document module is connected.
		/// </summary>
		public abstract bool IsConnected {get;}

		/// <summary>
		/// Connects this document module to the specified target. Internal method.
		/// </summary>
		/// <param name="target">Target object.</param>
		/// <remarks>Do not call this method.</remarks> 
		internal abstract bool ConnectTo(object target);

		/// <summary>
		/// The empty default matches DefaultValue(""), so the designer does not serialize an
		/// unchanged value.
		/// </summary>
		private string propertyId = string.Empty;
		private string propertyValue = string.Empty;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public ADXDocumentModule(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			this.InitializeComponent();
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		public ADXDocumentModule()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		/// <summary>
		/// Releases the resources used by the ADXDocumentModule object.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			#region TEMPLATE ADDIN START DISPOSE
			// Setting the flag first means a second Dispose call skips the clearing. The lists are
			// emptied but kept, so the counts read zero afterwards.
			if( disposing && !disposed)
			{
				disposed = true;
				if(this.ctrlByIndex != null)
				{
					this.ctrlByIndex.Clear();
				}
				if(this.ctrlByName != null)
				{
					this.ctrlByName.Clear();
				}
			}
			#endregion

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
		}

		internal override void InitializeComponents()
		{
			base.InitializeComponents();
			this.adxComponents = this.GetContainer();
			// Both lists are rebuilt on every call, so controls added to the container afterwards
			// stay out of them until this runs again.
			this.ctrlByName = new System.Collections.SortedList();
			this.ctrlByIndex = new System.Collections.SortedList();
			if(this.adxComponents != null)
			{
				for(int i = 0; i < this.adxComponents.Components.Count; i ++)
				{
					System.ComponentModel.IComponent comp = this.adxComponents.Components[i];
					if(comp is ADXMSFormsControl)
					{
						// Keys are the component's position in the whole container, so positions
						// held by other components are skipped and keys can be sparse.
						this.ctrlByIndex[i] = comp;
						// If two controls share a ControlName, the later one replaces the earlier
						// one here. SortedList rejects a null key, so ControlName must not be
						// null.
						this.ctrlByName[(comp as ADXMSFormsControl).ControlName] = comp;
					}
				}
			}
		}

		#region Pubic Properties

		/// <summary>
		/// Specifies document principal domain ProgID.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Category("Document")]
		[System.ComponentModel.TypeConverterAttribute("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005")]
		[System.ComponentModel.Editor("ObroVik.Design.ADXDocumentPropertiesEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.Repaint)]
		public string PropertyId 
		{
			get
			{
				return this.propertyId;
			}
			set
			{
				this.propertyId = value;
			}
		}

		/// <summary>
		/// Specifies document principal domain property value.
		/// </summary>
		[System.ComponentModel.TypeConverterAttribute("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Document")]
		public string PropertyValue
		{
			get
			{
				return this.propertyValue;
			}
			set
			{
				this.propertyValue = value;
			}
		}
		#endregion

		#region MSForms Controls

		/// <summary>
		/// Number of MSForms controls held by this module.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public int MSFControlsCount
		{
			get
			{
				// This throws if InitializeComponents has not run yet, because ctrlByIndex is
				// still null.
				return this.ctrlByIndex.Count;
			}
		}

		/// <summary>
		/// Gets ADXMSFormsControl by index.
		/// </summary>
		public ADXMSFormsControl MSFControls(int index)
		{
			// This checks the container rather than the lists. With no container the lists stay
			// empty, so it returns null either way.
			if(this.adxComponents != null)
			{
				if(index >= 0 && index < this.ctrlByIndex.Count)
					return this.ctrlByIndex.GetByIndex(index) as ADXMSFormsControl;
			}
			return null;
		}

		/// <summary>
		/// Gets ADXMSFormsControl index by control name.
		/// </summary>
		public int MSFControlIndexByName(string controlName)
		{
			if(this.adxComponents != null)
			{
				// An empty name gives -1 without a lookup. An unknown name gives null, which
				// MSFControlIndexOf turns into -1.
				if(controlName != string.Empty)
				{
					return MSFControlIndexOf(this.ctrlByName[controlName] as ADXMSFormsControl);
				}
			}

			return -1;
		}

		/// <summary>
		/// Gets ADXMSFormsControl by control name.
		/// </summary>
		public ADXMSFormsControl MSFControlByName(string controlName)
		{
			if(this.adxComponents != null)
			{
				if(controlName != string.Empty)
					return this.ctrlByName[controlName] as ADXMSFormsControl;
			}
			return null;
		}

		/// <summary>
		/// Gets ADXMSFormsControl index.
		/// </summary>
		public int MSFControlIndexOf(ADXMSFormsControl control)
		{
			if(this.adxComponents != null)
			{
				if(control != null)
				{
					for(int i = 0; i < this.ctrlByIndex.Count; i++)
					{
						if(control.Equals(this.ctrlByIndex.GetByIndex(i)))
							return i;
					}
				}
			}
			return -1;
		}

		#endregion

		#region Internal Use
		/// <summary>
		/// This returns the live list, so changes made through it also change the lookups above.
		/// </summary>
		internal System.Collections.SortedList CtrlByName
		{
			get
			{
				return this.ctrlByName;
			}
		}

		internal System.Collections.SortedList CtrlByIndex
		{
			get
			{
				return this.ctrlByIndex;
			}
		}
		#endregion
	}
}
