/*
 * Holds the design-time settings for one XLL function wrapper: its name, Unicode name,
 * description, help topic and the volatile, hidden and thread-safe flags, plus a parameter
 * descriptor collection that the descriptor creates in InitializeComponent. The owning
 * function-descriptor collection links itself in through SetCollection, which also takes that
 * collection's Owner as the category. Setting AddinModule passes the same module to every
 * parameter descriptor held at that moment. Disposing disposes the parameter collection and
 * detaches the descriptor from its owning collection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
	/// <summary>
	/// Provides information to register a wrapper for a function contained in an XLL.
	/// </summary>
	[Designer("ObroVik.Design.ADXExcelFunctionDesigner, ObroVik.Design.2005")]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public sealed class ADXExcelFunctionDescriptor : Component
	{
		#region Private variables

		/// <summary>
		/// Set on the first explicit Dispose, so disposing the parameters and removing this
		/// descriptor from its owner happen at most once.
		/// </summary>
		private bool disposed;
		private string functionName = "";
		private string unicodeName = "";
		private string description = "";
		private string helpTopic = "";
		private bool isVolatile = false;
		private ADXExcelParameterDescriptors parameters;
		private ADXXLLModule addinModule = null;
		private ADXExcelFunctionCategory category = null;
		private ADXExcelFunctionDescriptors collection = null;
		private bool isHidden = false;
		private bool isThreadSafe = false;
		#endregion

		#region Constructors
		/// <summary>
		/// The descriptor is added to the container before InitializeComponent runs, and both
		/// constructors build a parameter collection owned by this descriptor.
		/// </summary>
		public ADXExcelFunctionDescriptor(IContainer container)
		{
			container.Add(this);
			this.InitializeComponent();
		}

		public ADXExcelFunctionDescriptor()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			// Cleanup runs only for an explicit Dispose, not from a finalizer. The flag is set
			// before the calls, so any later Dispose skips this block.
			if (disposing && !this.disposed) 
			{
				this.disposed = true;
				parameters.Dispose();

				// A descriptor that was never attached through SetCollection has no owner to
				// detach from.
				if (this.collection != null)
					this.collection.Remove(this);
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent() 
		{
			this.parameters = new ADXExcelParameterDescriptors(this);
		}

		#endregion

		#region Internal propetries

		internal ADXXLLModule AddinModule 
		{
			get
			{
				return addinModule;
			}
			set
			{
				addinModule = value;
				// Only the parameters present now receive the module. Parameters added later, or a
				// collection swapped in through ParameterDescriptors, do not receive it unless
				// this setter runs again.
				for (int i = 0; i < ParameterDescriptors.Count; i++)
					ParameterDescriptors[i].AddinModule = addinModule;
			}
		}

		/// <summary>
		/// Read-only. It is filled only as a side effect of SetCollection, so it stays null until
		/// the descriptor joins a collection.
		/// </summary>
		internal ADXExcelFunctionCategory Category
		{
			get
			{
				return category;
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// With Content visibility the designer serializes the parameters inside the collection
		/// rather than assigning a new collection object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Description("A design-time collection of parameter descriptors.")]
		public ADXExcelParameterDescriptors ParameterDescriptors
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}

		[DefaultValue("")]
		[TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005")]
		[Editor("ObroVik.Design.ADXExcelFunctionDescriptorEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Browsable(true)]
		[Description("The name of the corresponding custom function in the XllContainer class. Add a custom function to this class and choose it via the property editor.")]
		public string FunctionName
		{
			get
			{
				return functionName;
			}
			set
			{
				functionName = value;
			}
		}

		[Localizable(true)]
		[DefaultValue("")]
		[Browsable(true)]
		[Description("The unicode name of the corresponding custom function in the XllContainer class.")]
		public string UnicodeName
		{
			get
			{
				return unicodeName;
			}
			set
			{
				unicodeName = value;
			}
		}

		[Localizable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The function description as it will be shown in Excel UI.")]
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("The ID of the help topic associated with the function.")]
		public string HelpTopicId
		{
			get
			{
				return helpTopic;
			}
			set
			{
				helpTopic = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("If True, Excel will call the function specified in the FunctionName property whenever the worksheet is recalculated.")]
		public bool IsVolatile
		{
			get
			{
				return isVolatile;
			}
			set
			{
				isVolatile = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("")]
		public bool IsHidden
		{
			get
			{
				return isHidden;
			}
			set
			{
				isHidden = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("")]
		public bool IsThreadSafe
		{
			get
			{
				return isThreadSafe;
			}
			set
			{
				isThreadSafe = value;
			}
		}

		[Browsable(false)]
		public ADXExcelFunctionDescriptors Collection
		{
			get
			{
				return this.collection;
			}
		}

		#endregion

		#region Internal methods
		internal void SetCollection(ADXExcelFunctionDescriptors collection)
		{
			this.collection = collection;

			// Passing null clears the collection link but leaves the category taken from the
			// previous collection in place.
			if (this.collection != null)
				this.category = this.collection.Owner; 
		}

		#endregion
	}
}
