/*
 * Holds the design-time settings for one parameter of an XLL function wrapper: its name, Unicode
 * name, the description Excel shows, and whether a range argument arrives as a 2-D array (the
 * default) or as a Range reference. The owning parameter collection attaches it through
 * SetCollection, which also records that collection's Owner as the function this parameter belongs
 * to. The owning function descriptor pushes AddinModule into it. Disposal detaches the parameter
 * from its collection once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
	/// <summary>
	/// Provides information to created a wrapper for a custom function parameter.
	/// </summary>
	[Designer("ObroVik.Design.ADXExcelParameterDesigner, ObroVik.Design.2005")]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public sealed class ADXExcelParameterDescriptor : Component
	{
		#region Private variables

		private bool disposed;
		private string parameterName = "";
		private string unicodeName = "";
		private string description = "";
		/// <summary>
		/// Starts as true to match the DefaultValue(true) attribute, so the designer writes this
		/// property only when it is set to false.
		/// </summary>
		private bool acceptAsArray = true;
		private ADXXLLModule addinModule = null;
		/// <summary>
		/// Taken from the owning collection's Owner in SetCollection, and null until then.
		/// </summary>
		private ADXExcelFunctionDescriptor function = null;
		private ADXExcelParameterDescriptors collection = null;
		#endregion

		#region Constructors

		public ADXExcelParameterDescriptor(IContainer container)
		{
			container.Add(this);
			this.InitializeComponent();
		}

		public ADXExcelParameterDescriptor()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			// Cleanup runs only for an explicit Dispose. The flag is set first, so repeated calls
			// do not remove the parameter from its collection again.
			if (disposing && !this.disposed) 
			{
				this.disposed = true;

				// A parameter created on its own and never attached has no collection to leave.
				if (this.collection != null)
					this.collection.Remove(this);
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent() 
		{
		}

		#endregion

		#region Internal propetries

		/// <summary>
		/// ADXExcelFunctionDescriptor's AddinModule setter assigns this for each parameter in that
		/// function's collection.
		/// </summary>
		internal ADXXLLModule AddinModule 
		{
			get
			{
				return addinModule;
			}
			set
			{
				addinModule = value;
			}
		}

		#endregion

		#region Public properties

		[TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005")]
		[Localizable(true)]
		[Editor("ObroVik.Design.ADXExcelParameterDescriptorEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The name of the corresponding parameter of the custom function in the XllContainer class. Add a custom function parameter and choose it via the property editor.")]
		public string ParameterName
		{
			get
			{
				return parameterName;
			}
			set
			{
				parameterName = value;
			}
		}

		[DefaultValue("")]
		[Localizable(true)]
		[Description("The unicode name of the corresponding parameter of the custom function in the XllContainer class.")]
		[Browsable(true)]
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
		[Description("The parameter description as it will be shown in Excel UI.")]
		[Browsable(true)]
		[DefaultValue("")]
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
		[Description("If True, Excel will convert the range values to a 2-D array and pass it to the function. If False, the parameter can accept a reference to an Excel Range object.")]
		[DefaultValue(true)]
		public bool AcceptAsArray
		{
			get
			{
				return acceptAsArray;
			}
			set
			{
				acceptAsArray = value;
			}
		}

		[Browsable(false)]
		public ADXExcelParameterDescriptors Collection
		{
			get
			{
				return this.collection;
			}
		}

		#endregion

		#region Internal methods
		internal void SetCollection(ADXExcelParameterDescriptors collection)
		{
			this.collection = collection;

			// Passing null clears the collection link but keeps the function reference taken from
			// the previous collection.
			if (collection != null)
				this.function = collection.Owner;
		}

		#endregion
	}
}
