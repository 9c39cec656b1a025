/*
 * Specializes ADXCommandBar for a host application's built-in main menu. Layout, visibility,
 * enabling, protection and description properties are overridden with empty setters and hidden
 * from the property grid, so assignments are ignored while the base getters still return values.
 * The host is chosen through SupportedApp, which writes base.SupportedApps directly because the
 * overridden SupportedApps setter discards values. BuiltIn reports true.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design;


namespace ObroVik.MSO
{
    [ToolboxBitmap(typeof(ObroVik.MSO.ADXMainMenu), "MainMenu.bmp")]
    [ComVisible(false)]
    [DesignTimeVisible(true)]
    [ToolboxItem(false)]
    [Designer("ObroVik.Design.ADXCommandBarDesigner, ObroVik.Design.2005")]
    public class ADXMainMenu : ADXCommandBar
    {
        public ADXMainMenu(System.ComponentModel.IContainer container)
            : base(container)
        {
            InitializeComponent();
        }

        public ADXMainMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes through base because the SupportedApps override below ignores assignments;
        /// ohaUnknown is also the DefaultValue declared for SupportedApp.
        /// </summary>
        private void InitializeComponent()
        {
            base.SupportedApps = ADXOfficeHostApp.ohaUnknown;
        }

        #region Visual Designer Blittable properties

        /// <summary>
        /// Overriding only the setter keeps the base getter, so reads still work while writes have
        /// no effect.
        /// </summary>
        [Browsable(false)]
        public override ADXOfficeHostApp SupportedApps
        {
            set { }
        }

        /// <summary>
        /// Single-host alias for base.SupportedApps that can be read and written, unlike the hidden
        /// SupportedApps.
        /// </summary>
        [DefaultValue(ADXOfficeHostApp.ohaUnknown)]
        [Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The host application supported by the component."),
        SupportedInVisualDesigner, TypeConverter("ObroVik.Design.ADXSupportedAppConverter, ObroVik.Design.2005"),
        RefreshPropertiesList("CommandBarName")]
        public ADXOfficeHostApp SupportedApp
        {
            get { return base.SupportedApps; }
            set { base.SupportedApps = value; }
        }

        [Browsable(false)]
        public override int Left 
        { 
            set { } 
        }

        /// <summary>
        /// Re-declared only to attach main-menu designer attributes; the value is still stored by
        /// the base property.
        /// </summary>
        [DefaultValue("")]
        [Browsable(true), Localizable(true), Description("The command bar name."), SupportedInVisualDesigner,
        Editor("ObroVik.Design.ADXMainMenuEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter2, ObroVik.Design.2005")]
        public override string CommandBarName
        {
            set { base.CommandBarName = value; }
        }

        /// <summary>
        ///  Controls on the command bar.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), Description("Controls on the command bar."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("ObroVik.Design.ADXMainMenuCollectionEditor, ObroVik.Design.2005",
         "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.Design.ADXCommandBarControlCollectionConverter, ObroVik.Design.2005")]
        public override ADXCommandBarControlCollection Controls
        {
            // Passes through to the base collection; Content serialization makes the designer
            // write the contained controls instead of assigning a new collection.
            set
            {
                base.Controls = value;
            }
        }

        [Browsable(false)]
        public override int Top
        {
            set { }
        }

        [Browsable(false)]
        public override bool Enabled
        {
            set { }
        }

        [Browsable(false)]
        public override ADXMsoBarPosition Position
        {
            set { }
        }

        [Browsable(false)]
        public override ADXMsoBarProtection Protection
        {
            set { }
        }

        [Browsable(false)]
        public override int RowIndex
        {
            set { }
        }

        [Browsable(false)]
        public override bool Visible
        {
            set { }
        }

        [Browsable(false)]
        public override string Description
        {
            set { }
        }

        /// <summary>
        /// Unlike the other hidden properties, this one still forwards writes to the base.
        /// </summary>
        [Browsable(false)]
        public override bool UseForRibbon
        {
            set
            {
                base.UseForRibbon = value;
            }
        }

        /// <summary>
        /// Getter-only override, so the menu is reported as built in whatever the base state is.
        /// </summary>
        [Browsable(false)]
        public override bool BuiltIn
        {
            get { return true; }
        }
        #endregion

    }

}
