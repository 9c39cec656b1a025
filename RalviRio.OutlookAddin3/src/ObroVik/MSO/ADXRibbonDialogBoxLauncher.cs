/*
 * Defines a Ribbon dialog box launcher control that stores its settings on the component returned
 * by AsRibbon and describes itself to the Ribbon XML builder. GetXmlType and GetWrappedXmlType
 * name its elements, and GetAttributes builds its attribute map. DoInternalAction raises OnAction
 * with a re-entry guard and sends handler exceptions to the module's DoError. It has no children:
 * every collection getter returns null, and GetRoot takes the root from the owning control.
 */
using System;
using System.ComponentModel;
using System.Collections;


namespace ObroVik.MSO
{
	[System.Runtime.InteropServices.ComVisible(false), DesignTimeVisible(false), DefaultEvent("OnAction"), ToolboxItem(false)]
	public class ADXRibbonDialogBoxLauncher : ADXRibbonCustomControl
	{
		private bool disposed;
		private System.ComponentModel.Container components;
		[Description("Occurs when the user clicks the control.")]
		public event ADXRibbonOnAction_EventHandler OnAction;

		/// <summary>
		/// Re-entry guard: true while an OnAction handler runs, so a nested action raised from
		/// inside the handler is dropped.
		/// </summary>
		private bool inUse;

		public ADXRibbonDialogBoxLauncher(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonDialogBoxLauncher()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag is set only on the first disposing call; base disposal runs on every call.
			if (disposing)
			{
				if (!disposed)
				{
					disposed = true;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#region Properties

		/// <summary>
		/// The default combines six ribbon types; like the other properties here, reads and writes
		/// go to AsRibbon.
		/// </summary>
		[SupportedInVisualDesigner()]
		[Browsable(true)]
		[DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		public new ADXRibbons Ribbons
		{
			get { return this.AsRibbon.Ribbons; }
			set { this.AsRibbon.Ribbons = value; }
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("A string value representing the control's Id.")]
		public new string Id
		{
			get { return this.AsRibbon.Id; }
			set { this.AsRibbon.Id = value; }
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("A string value representing the Id of a built-in Ribbon control.")]
		public new string IdMso
		{
			get { return this.AsRibbon.IdMso; }
			set { this.AsRibbon.IdMso = value; }
		}

		[Browsable(true)]
		[DefaultValue(true)]
		[Description("True if the control is enabled.")]
		[SupportedInVisualDesigner()]
		public bool Enabled
		{
			get { return this.AsRibbon.Enabled; }
			set { this.AsRibbon.Enabled = value; }
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
		[Localizable(true)]
		[SupportedInVisualDesigner()]
		public string KeyTip
		{
			get { return this.AsRibbon.KeyTip; }
			set { this.AsRibbon.KeyTip = value; }
		}

		[Browsable(true)]
		[DefaultValue(true)]
		[Description("True if the control is visible.")]
		[SupportedInVisualDesigner()]
		public bool Visible
		{
			get { return this.AsRibbon.Visible; }
			set { this.AsRibbon.Visible = value; }
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		[Localizable(true)]
		[SupportedInVisualDesigner()]
		public string SuperTip
		{
			get { return this.AsRibbon.SuperTip; }
			set { this.AsRibbon.SuperTip = value; }
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		[Localizable(true)]
		[SupportedInVisualDesigner()]
		public string ScreenTip
		{
			get { return this.AsRibbon.ScreenTip; }
			set { this.AsRibbon.ScreenTip = value; }
		}

		#endregion

		protected override string GetXmlType()
		{
			return "dialogBoxLauncher";
		}

		protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
		{
			// With no subscriber, or while a handler is still running, the action is ignored
			// without any notice.
			if ((this.OnAction != null) && (!this.inUse))
			{
				this.inUse = true;
				try
				{
					this.OnAction(this, e.Control, false);
				}
				catch (Exception exception)
				{
					// Handler exceptions do not reach the caller; they are wrapped and reported
					// through the module's DoError.
					this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(exception));
				}
				finally
				{
					// Clearing the flag in finally matters: if it stayed true after an exception,
					// every later click would be ignored.
					this.inUse = false;
				}
			}
		}
		/// <summary>
		/// Example: IdMso set and the owner's IdMso also set gives only idMso. IdMso set and the
		/// owner's IdMso empty gives idMso plus getVisible. IdMso empty gives id or idQ, the five
		/// callbacks and getVisible.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList attributes = new SortedList();
			IADXRibbonComponent asRibbonComponent = AsRibbon;
			if (this.IdMso != string.Empty)
			{
				attributes["idMso"] = asRibbonComponent.IdMso;
				// This early return skips getVisible, so a built-in launcher inside a built-in
				// owner carries only idMso.
				if (asRibbonComponent.Collection.Owner.AsRibbon.IdMso != string.Empty)
					return attributes;
			}
			else
			{
				// With a module namespace, the id is qualified, e.g. Id "launcher1" becomes idQ
				// "default:launcher1"; otherwise plain id is used.
				if (asRibbonComponent.ADXModule.Namespace != string.Empty)
					attributes["idQ"] = "default" + ":" + asRibbonComponent.Id;
				else
					attributes["id"] = asRibbonComponent.Id;
				attributes["getEnabled"] = "getEnabled_Callback";
				attributes["getKeytip"] = "getKeytip_Callback";
				attributes["getSupertip"]= "getSuperTip_Callback";
				attributes["getScreentip"] = "getScreenTip_Callback";
				attributes["onAction"] = "onActionCommon_Callback";
			}


			attributes["getVisible"] = "getVisible_Callback";

			return attributes;
		}
		/// <summary>
		/// Needs Collection, Owner and the owner's AsRibbon to be non-null.
		/// </summary>
		protected override ADXRibbonCustomControl GetRoot()
		{
			return AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		/// <summary>
		/// The launcher holds no child controls, so this and the other collection getters below
		/// return null.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			return null;
		}

		protected override ADXRibbonControlCollection GetFirstColumn()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetSecondColumn()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetPrimaryItem()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetTopItems()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetBottomItems()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}
		/// <summary>
		/// Supplies "button" as the wrapped element name, separate from the "dialogBoxLauncher"
		/// type returned by GetXmlType.
		/// </summary>
		protected override string GetWrappedXmlType()
		{
			return "button";
		}
	}
}
