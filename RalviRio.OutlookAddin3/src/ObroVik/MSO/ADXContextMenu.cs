/*
 * Describes a context menu as a command bar component. The constructor sets the host to unknown
 * and turns UseForRibbon on. Writes through the overridden SupportedApps are dropped, so the host
 * is chosen through SupportedApp, which writes the base value directly. Layout and visibility
 * properties inherited from command bars are hidden from the property grid and ignore writes, and
 * BuiltIn always reports true. BeforeAddControls is raised from DoBeforeAddControls, and any
 * handler exception is passed to the add-in module's error routine.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    #region ADXContextMenu
    [ToolboxItem(false), DesignTimeVisible(true), System.Runtime.InteropServices.ComVisible(false)]
    [Designer("ObroVik.Design.ADXCommandBarDesigner, ObroVik.Design.2005"), 
    ToolboxBitmap(typeof(ADXContextMenu), "ContextMenu.bmp")]
    public class ADXContextMenu : ADXCommandBar
    {
        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            base.SupportedApps = ADXOfficeHostApp.ohaUnknown;
            base.UseForRibbon = true;
        }
        #endregion
        /// <summary>
        /// Both constructors run InitializeComponent, which writes base.SupportedApps directly;
        /// going through this class's SupportedApps would discard the value.
        /// </summary>
        public ADXContextMenu(System.ComponentModel.IContainer container) : base(container) { InitializeComponent(); }
        public ADXContextMenu() : base() { InitializeComponent(); }
        #region Properties
        // SupportedApps
        [Browsable(false)]
        public override ADXOfficeHostApp SupportedApps
        {
            get { return base.SupportedApps; }
            // Ignores writes, so neither designer nor serialized values can change the host here;
            // SupportedApp is the settable route.
            set {  }
        }

        // SupportedApp
        [DefaultValue(ADXOfficeHostApp.ohaUnknown)]
        [TypeConverter("ObroVik.Design.ADXSupportedAppConverter, ObroVik.Design.2005")]
        [Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint),
        RefreshPropertiesList("CommandBarName"),
        Description(@"The host application supported by the component.")]
        public ADXOfficeHostApp SupportedApp
        {
            get { return base.SupportedApps; }
            set { base.SupportedApps = value; }
        }

        // Left
        [Browsable(false)]
        public override int Left
        {
            get { return base.Left; }
            // Left, Top, Enabled, Position, RowIndex, Visible and Description all ignore writes
            // and return the base value.
            set { ; }
        }

        // CommandBarName
        [DefaultValue(""), 
        SupportedInVisualDesigner, 
        Localizable(true), 
        Browsable(true), 
        TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005"),
        Editor("ObroVik.Design.ADXContextMenuEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
        Description(@"The command bar name.")]
        public override string CommandBarName
        {
            get { return base.CommandBarName; }
            set
            {
                base.CommandBarName = value;
            }
        }

        // Controls
        [SupportedInVisualDesigner, Browsable(true),
		TypeConverter("ObroVik.Design.ADXCommandBarControlCollectionConverter, ObroVik.Design.2005"),
        Editor("ObroVik.Design.ADXContextMenuCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Controls on the command bar.")]
        public override ADXCommandBarControlCollection Controls
        {
            // Only the attributes differ from the base; the getter and setter forward unchanged.
            get { return base.Controls; }
            set { base.Controls = value; }
        }

        // Top
        [Browsable(false)]
        public override int Top
        {
            get { return base.Top; }
            set {  }
        }

        // Enabled
        [Browsable(false)]
        public override bool Enabled
        {
            get { return base.Enabled; }
            set {  }
        }

        // Position
        [Browsable(false)]
        public override ADXMsoBarPosition Position
        {
            get { return base.Position; }
            set {  }
        }

        //Protection
        [Browsable(false)]
        public override ADXMsoBarProtection Protection
        {
            get { return base.Protection; }
            // Unlike the other hidden properties, Protection still passes writes to the base.
            set { base.Protection = value; }
        }

        // RowIndex
        [Browsable(false)]
        public override int RowIndex
        {
            get { return base.RowIndex; }
            set {  }
        }

        // Visible
        [Browsable(false)]
        public override bool Visible
        {
            get { return base.Visible; }
            set {  }
        }

        // Description
        [Browsable(false)]
        public override string Description
        {
            get { return base.Description; }
            set {  }
        }

        // UseForRibbon
        [Browsable(true), DefaultValue(true)]
        public override bool UseForRibbon
        {
            get { return base.UseForRibbon; }
            set { base.UseForRibbon = value; }
        }

        // BuiltIn
        [Browsable(false)]
        public override bool BuiltIn
        {
            // Reports true without consulting the base value or CommandBarName.
            get { return true; }
        }
        #endregion Properties

		#region Events
        [Description("")]
		public event System.EventHandler BeforeAddControls;

		internal override void DoBeforeAddControls()
		{
			// Handlers run only when subscribed. An exception is wrapped and sent to the add-in
			// module's DoError instead of being raised to the code that is adding controls.
			if(BeforeAddControls != null) 
			{
                try
                {
                    BeforeAddControls(this, System.EventArgs.Empty);
                }
				catch (Exception e)
				{
                    AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		#endregion Events

	}
    #endregion

}
