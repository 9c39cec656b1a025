/*
 * Defines a Backstage tab that holds two column collections of groups and writes itself out as a
 * tab element in ribbon markup. The columns are created in InitializeComponent with a shared
 * capacity value and disposed together with the tab. Identity, caption, title and placement
 * forward to AsRibbon, while the column width and size limits are kept in this class,
 * range-checked in their setters and emitted only when set. GetAttributes chooses between a
 * built-in tab named by IdMso and a custom tab driven by callbacks, and GetAllowedTypes tells
 * callers which group types each column may take given what the first column already holds.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace ObroVik.MSO
{
    /// <summary>
    /// Provides the essential container for customization of the Backstage view.
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ADXBackstageTab : ADXRibbonCustomControl
    {
        #region Members
        private bool disposed;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Child collections for the two columns, handed out by GetFirstColumn and GetSecondColumn
        /// and disposed in Dispose.
        /// </summary>
        private ADXRibbonControlCollection firstColumn;
        private ADXRibbonControlCollection secondColumn;

        /// <summary>
        /// A value of 0 in any of these five fields means unset: GetAttributes leaves out every
        /// field that is 0.
        /// </summary>
        private int columnWidthPercent;
        private int firstColumnMinWidth;
        private int firstColumnMaxWidth;
        private int secondColumnMinWidth;
        private int secondColumnMaxWidth;

        /// <summary>
        /// Passed to both column collections when they are created and returned by
        /// GetControlsRestricted.
        /// </summary>
        private int collectionRestricted = 1000;
        /// <summary>
        /// Type sets handed out by GetAllowedTypes: set 1 holds only task form groups, set 2 groups
        /// and task groups, set 3 all three.
        /// </summary>
        private Type[] allowedFirstColumnTypes1 = {typeof(ADXBackstageTaskFormGroup)};
        private Type[] allowedFirstColumnTypes2 = {typeof(ADXBackstageGroup),typeof(ADXBackstageTaskGroup)};
        private Type[] allowedFirstColumnTypes3 = {typeof(ADXBackstageTaskFormGroup), typeof(ADXBackstageGroup),typeof(ADXBackstageTaskGroup)};
        /// <summary>
        /// The second column never accepts task form groups.
        /// </summary>
        private Type[] allowedSecondColumnTypes = { typeof(ADXBackstageGroup), typeof(ADXBackstageTaskGroup) };
        #endregion

        #region Constructors
        public ADXBackstageTab(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }
        public ADXBackstageTab()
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
                // Reached only on the first disposing call, so the column collections are disposed
                // once even if Dispose runs again.
                this.firstColumn.Dispose();
                this.secondColumn.Dispose();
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
            this.firstColumn = new ADXRibbonControlCollection(this, this.collectionRestricted, "FirstColumn");
            this.secondColumn = new ADXRibbonControlCollection(this, this.collectionRestricted, "SecondColumn");
        }
        #endregion

        #region Properties

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook
            | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
        [TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [System.ComponentModel.Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons
        {
            get { return this.AsRibbon.Ribbons; }
            set { this.AsRibbon.Ribbons = value; }
        }

        /// <summary>
        /// Hidden from the property grid but serialized by content, so the designer writes out the
        /// controls inside the collection rather than the collection object.
        /// </summary>
        [Browsable(false)]
        [ObroVik.MSO.SupportedInVisualDesigner]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [System.ComponentModel.Description("")]
        public ADXRibbonControlCollection FirstColumn
        {
            get { return this.firstColumn; }
            set { this.firstColumn = value; }
        }

        [Browsable(false)]
        [ObroVik.MSO.SupportedInVisualDesigner]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [System.ComponentModel.Description("")]
        public ADXRibbonControlCollection SecondColumn
        {
            get { return this.secondColumn; }
            set { this.secondColumn = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [System.ComponentModel.Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return this.AsRibbon.Id; }
            set { this.AsRibbon.Id = value; }
        }

        /// <summary>
        /// A non-empty value switches GetAttributes to the built-in tab branch.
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
        [Localizable(true)]
        [System.ComponentModel.Description("The caption string of the control.")]
        public string Caption
        {
            get { return this.AsRibbon.Caption;}
            set { this.AsRibbon.Caption = value; }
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

        /// <summary>
        /// Written as a fixed title attribute for a built-in tab and supplied through the getTitle
        /// callback for a custom one.
        /// </summary>
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [Localizable(true)]
        [System.ComponentModel.Description("The title of the control.")]
        public string Title
        {
            get { return this.AsRibbon.Title; }
            set { this.AsRibbon.Title = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(true)]
        [System.ComponentModel.Description("True if the control is enabled.")]
        public bool Enabled
        {
            get { return this.AsRibbon.Enabled; }
            set { this.AsRibbon.Enabled = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(true)]
        [System.ComponentModel.Description("True if the control is visible.")]
        public bool Visible
        {
            get { return this.AsRibbon.Visible; }
            set { this.AsRibbon.Visible = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [Localizable(true)]
        [System.ComponentModel.Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
        public string KeyTip
        {
            get { return this.AsRibbon.KeyTip; }
            set { this.AsRibbon.KeyTip = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(0)]
        [System.ComponentModel.Description("[1..99]")]
        public int ColumnWidthPercent
        {
            get
            {
                return this.columnWidthPercent;
            }
            set
            {
                // Values outside 1 to 99 are ignored and the stored value is kept; e.g. with 40
                // stored, setting 100 or 0 leaves 40. Since 0 is rejected, the field stays at its
                // unset 0 only while no valid value has ever been assigned.
                if (value > 0 && value < 100)
                {
                    this.columnWidthPercent = value;
                }
            }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(0)]
        [System.ComponentModel.Description("[1..10000]")]
        public int FirstColumnMinWidth
        {
            get
            {
                return this.firstColumnMinWidth;
            }
            set
            {
                // Same rule as ColumnWidthPercent with the range 1 to 10000; e.g. 12000 is
                // dropped. Each width is checked only against this range, independently of the
                // other widths.
                if (value > 0 && value <= 10000)
                {
                    this.firstColumnMinWidth = value;
                }
            }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(0)]
        [System.ComponentModel.Description("[1..10000]")]
        public int FirstColumnMaxWidth
        {
            get
            {
                return this.firstColumnMaxWidth;
            }
            set
            {
                // Same 1 to 10000 check; out-of-range values are ignored.
                if (value > 0 && value <= 10000)
                {
                    this.firstColumnMaxWidth = value;
                }
            }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(0)]
        [System.ComponentModel.Description("[1..10000]")]
        public int SecondColumnMinWidth
        {
            get
            {
                return this.secondColumnMinWidth;
            }
            set
            {
                // Same 1 to 10000 check; out-of-range values are ignored.
                if (value > 0 && value <= 10000)
                {
                    this.secondColumnMinWidth = value;
                }
            }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(0)]
        [System.ComponentModel.Description("[1..10000]")]
        public int SecondColumnMaxWidth
        {
            get
            {
                return this.secondColumnMaxWidth;
            }
            set
            {
                // Same 1 to 10000 check; out-of-range values are ignored.
                if (value > 0 && value <= 10000)
                {
                    this.secondColumnMaxWidth = value;
                }
            }
        }
        #endregion

        #region GetXmlType & GetAttributes
        protected override string GetXmlType()
        {
            return "tab";
        }

        /// <summary>
        /// Writes either the built-in or the custom set of attributes, then at most one placement
        /// attribute; SortedList keeps the keys in alphabetical order.
        /// </summary>
        protected override SortedList GetAttributes()
        {
            SortedList list = new SortedList();
            var ribbon = this.AsRibbon;
            // Built-in tab: label and title are written only when non-empty and visible is always
            // written as a fixed true or false; no callbacks, keytip, enabled or column sizes are
            // emitted in this branch.
            if (this.IdMso != string.Empty)
            {
                list["idMso"] = ribbon.IdMso;
                if (ribbon.Caption != string.Empty)
                {
                    list["label"] = ribbon.Caption;
                }
                if (ribbon.Title != string.Empty)
                {
                    list["title"] = ribbon.Title;
                }
                list["visible"] = ribbon.Visible ? "true" : "false";
            }
            else
            {
                // Custom tab: an idQ with the default: prefix when the module has a namespace,
                // otherwise a plain id.
                if (ribbon.ADXModule.Namespace != string.Empty)
                {
                    list["idQ"] = "default:" + ribbon.Id;
                }
                else
                    list["id"] = ribbon.Id;
                // Text and state come through named callbacks, including getTitle, which the
                // button classes do not emit.
                list["getKeytip"] = "getKeytip_Callback";
                list["getLabel"] = "getLabel_Callback";
                list["getEnabled"] = "getEnabled_Callback";
                list["getVisible"] = "getVisible_Callback";
                list["getTitle"] = "getTitle_Callback";

                // Column sizes are written as decimal strings only when set; e.g. a
                // columnWidthPercent of 40 becomes the attribute value 40, while 0 is left out.
                if (this.columnWidthPercent != 0)
                {
                    list["columnWidthPercent"] = this.columnWidthPercent.ToString();
                }
                if (this.firstColumnMinWidth != 0)
                {
                    list["firstColumnMinWidth"] = this.firstColumnMinWidth.ToString();
                }
                if (this.firstColumnMaxWidth != 0)
                {
                    list["firstColumnMaxWidth"] = this.firstColumnMaxWidth.ToString();
                }
                if (this.secondColumnMinWidth != 0)
                {
                    list["secondColumnMinWidth"] = this.secondColumnMinWidth.ToString();
                }
                if (this.secondColumnMaxWidth != 0)
                {
                    list["secondColumnMaxWidth"] = this.secondColumnMaxWidth.ToString();
                }
            }

            // Only the first non-empty placement value, in this order, is written.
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

        
        /// <summary>
        /// Walks to the root through the containing collection's owner, so the tab must already
        /// belong to an owned collection.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// Only the two column accessors return collections; every other child-collection accessor
        /// returns null for a tab.
        /// </summary>
        protected override ADXRibbonControlCollection GetControls() { return null; }
        protected override ADXRibbonControlCollection GetFirstColumn() { return this.firstColumn; }
        protected override ADXRibbonControlCollection GetSecondColumn() { return this.secondColumn; }
        protected override ADXRibbonControlCollection GetPrimaryItem() { return null; }
        protected override ADXRibbonControlCollection GetTopItems() { return null; }
        protected override ADXRibbonControlCollection GetBottomItems() { return null; }
        protected override ADXRibbonControlCollection GetItems() { return null; }

        /// <summary>
        /// Returns the same number the two columns were created with.
        /// </summary>
        protected override int GetControlsRestricted()
        {
            return this.collectionRestricted;
        }

        /// <summary>
        /// Returns the control types that the named collection may take, or null for any name other
        /// than FirstColumn or SecondColumn.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            if (Projects.Common.Utilities.CompareADXStrings(collectionName, "FirstColumn"))
            {
                bool hasGroup = false;
                bool hasTaskGroup = false;
                bool hasTaskFormGroup = false;
                // The loop stops at the first item that is one of the three group types, so only
                // that item decides the result; items of any other type are skipped.
                for (int i = 0; i < FirstColumn.Count; i++)
                {
                    if (FirstColumn[i] is ADXBackstageTaskFormGroup)
                    {
                        hasTaskFormGroup = true;
                        break;
                    }
                    else if (FirstColumn[i] is ADXBackstageGroup)
                    {
                        hasGroup = true;
                        break;
                    }
                    else if (FirstColumn[i] is ADXBackstageTaskGroup)
                    {
                        hasTaskGroup = true;
                        break;
                    }
                }
                // A first column starting with a task form group allows only more task form
                // groups; one starting with a group or task group allows groups and task groups
                // but no task form groups; an empty column allows all three.
                if (hasTaskFormGroup)
                    return allowedFirstColumnTypes1;
                else if (hasGroup | hasTaskGroup)
                    return allowedFirstColumnTypes2;
                else
                    return allowedFirstColumnTypes3;
            }

            // The second column's allowed set does not depend on what it already holds.
            if (Projects.Common.Utilities.CompareADXStrings(collectionName, "SecondColumn"))
            {
                return allowedSecondColumnTypes;
            }
            return null;
        }
    }
}
