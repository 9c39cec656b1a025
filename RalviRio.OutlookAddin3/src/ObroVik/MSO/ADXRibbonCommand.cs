/*
 * Declares a ribbon component that repurposes an existing built-in control instead of adding a new
 * one. It writes a "command" element whose attributes name the built-in control by IdMso, send
 * enabled-state queries to a callback, and send clicks to a callback picked by ActionTarget. When
 * a click arrives, DoInternalAction raises OnAction and passes the handler's cancel decision back
 * through the event arguments. The command has no children, so GetRoot and every collection
 * accessor return null.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;

namespace ObroVik.MSO
{
	/// <summary>
	/// Its own state is only the ActionTarget value and a re-entrancy flag; Ribbons, Id, IdMso and
	/// Enabled forward to the IADXRibbonComponent view of this object.
	/// </summary>
	[
	ToolboxItem(false)
	, ComVisible(false)
	, DesignTimeVisible(true)
	, ToolboxBitmap(typeof(ADXRibbonCommand), "RibbonCommand.bmp")
	]
	public class ADXRibbonCommand : ADXRibbonCustomControl
	{
		#region private vars
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Picks which onAction callback name GetAttributes writes; Button matches the DefaultValue
		/// declared on ActionTarget.
		/// </summary>
		private ADXRibbonCommandTarget actionTarget = ADXRibbonCommandTarget.Button;
		/// <summary>
		/// Set while an OnAction handler runs, so a click raised again before the handler returns
		/// is ignored instead of re-entering it.
		/// </summary>
		private bool inUse = false;
		#endregion

		#region Events
		/// <summary>
		/// Occurs when the user clicks on the overridden control or presses the key combination associated with the control.
		/// </summary>
		[
		Description("Occurs when the user clicks on the overridden control or presses the key combination associated with the control.")
		]
		public event ADXRibbonCommand_EventHandler OnAction;
		#endregion

		#region Designer
		/// <summary>
		/// Registers with the designer container before initialising; a null container throws
		/// before InitializeComponent runs.
		/// </summary>
		public ADXRibbonCommand(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			this.InitializeComponent();
		}

		public ADXRibbonCommand()
		{
			this.InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!this.disposed)
				{
					this.disposed = true;
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Properties
		/// <summary>
		/// Ribbon types for which the Ribbon Command works.
		/// </summary>
		[
		Description("Ribbon types for which the Ribbon Command works."),
		DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | 
		ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | 
		ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation),
		TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"),
		Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
		Browsable(true)
		]
		public ADXRibbons Ribbons
		{
			get
			{
				return ((IADXRibbonComponent)this).Ribbons;
			}
			set
			{
				((IADXRibbonComponent)this).Ribbons = value;
			}
		}

		[
		Description("A string value representing the Id of the overridden control."),
		DefaultValue(""),
		Browsable(true)
		]
		public string Id
		{
			get
			{
				return ((IADXRibbonComponent)this).Id;
			}
			set
			{
				((IADXRibbonComponent)this).Id = value;
			}
		}

		[
		Description("A string value representing the Id of the overridden built-in Ribbon control."),
		DefaultValue(""),
		Browsable(true)
		]
		public string IdMso
		{
			get
			{
				return ((IADXRibbonComponent)this).IdMso;
			}
			set
			{
				((IADXRibbonComponent)this).IdMso = value;
			}
		}

		[
		Description("True if the overridden control is enabled."),
		DefaultValue(true),
		Browsable(true)
		]
		public bool Enabled
		{
			get
			{
				return ((IADXRibbonComponent)this).Enabled;
			}
			set
			{
				((IADXRibbonComponent)this).Enabled = value;
			}
		}

		[
		Description("The type of the Ribbon control that is overridden."),
		DefaultValue(ADXRibbonCommandTarget.Button),
		Browsable(true)
		]
		public ADXRibbonCommandTarget ActionTarget
		{
			get
			{
				return this.actionTarget;
			}
			set
			{
				this.actionTarget = value;
			}
		}
		#endregion

		#region ADXRibbonCustomControl
		protected override string GetXmlType()
		{
			return "command";
		}

		protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
		{
			// With no handler attached, or with a call already in progress, nothing runs and
			// e.CancelDefault keeps its incoming value.
			if (OnAction != null && !inUse)
			{
				this.inUse = true;
				try
				{
					ADXCancelEventArgs args = new ADXCancelEventArgs();
					// Setting args.Cancel to true inside the handler is copied into
					// e.CancelDefault for the caller to act on.
					OnAction(this, e.Control, e.Pressed, args);
					e.CancelDefault = args.Cancel;
				}
				catch (System.Exception ex)
				{
					// A throwing handler does not propagate: the exception is wrapped and reported
					// through the module's DoError, and CancelDefault is not updated.
					this.AsRibbon.ADXModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
				finally
				{
					// Cleared even after an exception; otherwise every later click would be
					// skipped.
					this.inUse = false;
				}
			}
		}
		protected override SortedList GetAttributes()
		{
			SortedList res = new SortedList();
			// Keyed by the built-in control's IdMso, not by Id, because the command points at an
			// existing control.
			res["idMso"] = this.AsRibbon.IdMso;
			res["getEnabled"] = "getEnabled_Callback";
			// Button maps to the common repurposed callback; CheckBox and ToggleButton share the
			// state callback. A value not listed here leaves onAction out.
			switch (this.actionTarget)
			{
				case ADXRibbonCommandTarget.Button:
					res["onAction"] = "onActionCommonRepurposed_Callback";
					break;
				case ADXRibbonCommandTarget.CheckBox:
					res["onAction"] = "onActionStateRepurposed_Callback";
					break;
				case ADXRibbonCommandTarget.ToggleButton:
					res["onAction"] = "onActionStateRepurposed_Callback";
					break;
			}
			return res;
		}
		/// <summary>
		/// A command stands outside the tab and group tree, so it reports no root and no child
		/// collections.
		/// </summary>
		protected override ADXRibbonCustomControl GetRoot()
		{
			return null;
		}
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
		#endregion
	}
}
