/*
 * Defines a Backstage button that either stands for a built-in control named by IdMso or is a
 * custom button whose text and state come from host callbacks, and that can be placed relative to
 * other controls. It inherits click handling, image properties and IsDefinitive from
 * ADXBackstageButtonBase and adds identity and placement properties that forward to AsRibbon. Its
 * own GetAttributes replaces the base version and decides which attributes the button element
 * carries.
 */
using System.ComponentModel;
using System.Collections;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the command fast button of the Backstage view.
    /// </summary>
    [DesignTimeVisible(false)]
    [DefaultEvent("OnClick")]
    [ToolboxItem(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ADXBackstageFastCommandButton: ADXBackstageButtonBase
    {
        #region Members
        private bool disposed;
        private System.ComponentModel.Container components;
        #endregion

        #region Constructors
        public ADXBackstageFastCommandButton(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        public ADXBackstageFastCommandButton()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion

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

        #region Properties
        /// <summary>
        /// A non-empty IdMso switches GetAttributes to the built-in branch, which writes idMso
        /// instead of an id.
        /// </summary>
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [System.ComponentModel.Description("A string value representing the Id of a built-in Ribbon control.")]
        public string IdMso
        {
            get { return this.AsRibbon.IdMso; }
            set { this.AsRibbon.IdMso = value; }
        }

        /// <summary>
        /// Of the four placement properties, GetAttributes uses only the first non-empty one, in
        /// the order InsertAfterIdMso, InsertAfterId, InsertBeforeIdMso, InsertBeforeId.
        /// </summary>
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
        public string InsertAfterIdMso
        {
            get { return this.AsRibbon.InsertAfterIdMso; }
            set { this.AsRibbon.InsertAfterIdMso = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
        public string InsertAfterId
        {
            get { return this.AsRibbon.InsertAfterId; }
            set { this.AsRibbon.InsertAfterId = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
        public string InsertBeforeIdMso
        {
            get { return this.AsRibbon.InsertBeforeIdMso; }
            set { this.AsRibbon.InsertBeforeIdMso = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
        public string InsertBeforeId
        {
            get { return this.AsRibbon.InsertBeforeId; }
            set { this.AsRibbon.InsertBeforeId = value; }
        }
        #endregion

        #region GetXmlType
        protected override string GetXmlType()
        {
            return "button";
        }
        #endregion

        #region GetAttributes
        protected override SortedList GetAttributes()
        {
            SortedList list = new SortedList();
            var ribbon = this.AsRibbon;
            // Built-in reference: only static values are written here, with no id, image or
            // callback attributes.
            if (this.IdMso != string.Empty)
            {
                list["idMso"] = ribbon.IdMso;
                // When the owner of the containing collection is itself built-in (non-empty
                // IdMso), the list is returned with idMso alone, skipping label, tips, enabled and
                // the placement attributes below.
                if (this.AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
                {
                    return list;
                }
                // Each text attribute is added only when non-empty, so empty strings never appear
                // as attribute values.
                if (ribbon.Caption != string.Empty)
                {
                    list["label"] = ribbon.Caption;
                }
                if (ribbon.SuperTip != string.Empty)
                {
                    list["supertip"] = ribbon.SuperTip;
                }
                if (ribbon.ScreenTip != string.Empty)
                {
                    list["screentip"] = ribbon.ScreenTip;
                }
                // Enabled, unlike the text values, is always written, as true or false.
                list["enabled"] = ribbon.Enabled ? "true" : "false";
            }
            else
            {
                // Custom button: the same id rule as the base class, an idQ with the default:
                // prefix when the module has a namespace, otherwise a plain id.
                if (ribbon.ADXModule.Namespace != string.Empty)
                {
                    list["idQ"] = "default:" + ribbon.Id;
                }
                else
                    list["id"] = ribbon.Id;
                if (ribbon.Image >= 0)
                {
                    list["getImage"] = "getImage_Callback";
                }
                else if (ribbon.ImageMso != string.Empty)
                {
                    list["imageMso"] = ribbon.ImageMso;
                }
                // Unlike the built-in branch, this one writes isDefinitive and hands keytip,
                // label, enabled and visible state to named callbacks.
                list["isDefinitive"] = this.IsDefinitive ? "true" : "false";
                list["getKeytip"] = "getKeytip_Callback";
                list["getLabel"] = "getLabel_Callback";
                list["getEnabled"] = "getEnabled_Callback";
                list["onAction"] = "onActionCommon_Callback";
                list["getVisible"] = "getVisible_Callback";
            }
            // Only one placement attribute is written; e.g. with both InsertAfterId and
            // InsertBeforeIdMso set, only insertAfterQ appears.
            if (ribbon.InsertAfterIdMso != string.Empty)
            {
                list["insertAfterMso"] = ribbon.InsertAfterIdMso;
            }
            else if (ribbon.InsertAfterId != string.Empty)
            {
                list["insertAfterQ"] = ribbon.InsertAfterId;
            }
            else if (ribbon.InsertBeforeIdMso != string.Empty)
            {
                list["insertBeforeMso"] = ribbon.InsertBeforeIdMso;
            }
            else if (ribbon.InsertBeforeId != string.Empty)
            {
                list["insertBeforeQ"] = ribbon.InsertBeforeId;
            }
            return list;
        }
        #endregion
    }
}
