/*
 * Defines a top-level custom context menu. It owns one collection of menu-style children (buttons,
 * split buttons, check boxes, galleries, menus and menu separators) and a list of context menu
 * names. Both are created in InitializeComponent and released in Dispose. Ribbons is forwarded to
 * AsRibbon, while Enabled is a plain local field. The overrides report "contextMenu" as the
 * element name, an empty attribute list, the control itself as root, Controls as its only
 * collection, and null for every other slot.
 */
using Microsoft.Office.Core;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents a custom context menu with no user control content.
    /// </summary>
    [global::System.ComponentModel.ToolboxItem(false)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::System.Drawing.ToolboxBitmap(typeof(ADXRibbonOfficeMenu), "RibbonContextMenu.bmp")]
    [global::System.ComponentModel.DesignTimeVisible(true)]
    public sealed class ADXRibbonContextMenu : ADXRibbonCustomControl
    {
        private bool disposed;
        private global::System.ComponentModel.Container components;
        private ADXRibbonControlCollection controls;
        /// <summary>
        /// Names of the context menus this control is meant for. It starts empty, can be replaced
        /// through ContextMenuNames, and is cleared on dispose.
        /// </summary>
        private StringCollection contextMenuNames;
        private int collectionRestricted = 1000;
        /// <summary>
        /// Kept locally and starts true. Unlike Ribbons it is not stored through AsRibbon, and no
        /// member here besides its property reads it.
        /// </summary>
        private bool enabled = true;
        /// <summary>
        /// The only child types listed as allowed; GetAllowedTypes returns this array for any
        /// collection name.
        /// </summary>
        private Type[] allowedTypes = new Type[] { 
            typeof(ADXRibbonButton), typeof(ADXRibbonSplitButton), 
            typeof(ADXRibbonCheckBox), typeof(ADXRibbonGallery),
            typeof(ADXRibbonMenu), typeof(ADXRibbonMenuSeparator) };
        /// <summary>
        /// Initializes a new instance of the ADXRibbonContextMenu class
        /// </summary>
        /// <param name="container">The container of this instance</param>
        public ADXRibbonContextMenu(System.ComponentModel.IContainer container)
        {
            // Registers with the container before initialization. A null container throws here,
            // before either collection exists.
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the ADXRibbonContextMenu class
        /// </summary>
        public ADXRibbonContextMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Creates both collections, so Controls and ContextMenuNames are non-null after either
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
            this.contextMenuNames = new StringCollection();
        }

        /// <summary>
        /// A method called when the instance is disposing.
        /// </summary>
        /// <param name="disposing">Whether the instance is disposing or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!this.disposed)
                {
                    // The flag makes any later disposing call skip both steps below.
                    this.disposed = true;
                    this.controls.Dispose();
                    // Empties whichever names list is held at this moment; the list object itself
                    // stays referenced.
                    this.contextMenuNames.Clear();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Ribbon types for which the Ribbon control will be shown.
        /// </summary>
        [global::System.ComponentModel.TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        [global::System.ComponentModel.Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [global::System.ComponentModel.DefaultValue(ADXRibbons.msrOutlookMailRead |
                 ADXRibbons.msrOutlookMailCompose |
                 ADXRibbons.msrExcelWorkbook |
                 ADXRibbons.msrWordDocument |
                 ADXRibbons.msrAccessDatabase |
                 ADXRibbons.msrPowerPointPresentation)]
        [global::System.ComponentModel.Description("Ribbon types for which the Ribbon control will be shown.")]
        [global::System.ComponentModel.Browsable(true)]
        public ADXRibbons Ribbons
        {
            get
            {
                // Stored through AsRibbon, not in this class.
                return this.AsRibbon.Ribbons;
            }
            set
            {
                this.AsRibbon.Ribbons = value;
            }
        }
        /// <summary>
        /// Controls of the Ribbon Office menu.
        /// </summary>
        [global::System.ComponentModel.TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        [global::System.ComponentModel.Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [global::System.ComponentModel.Description("Controls of the Ribbon Office menu.")]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Browsable(true)]
        public ADXRibbonControlCollection Controls
        {
            get
            {
                return this.controls;
            }
            set
            {
                this.controls = value;
            }
        }
        /// <summary>
        /// True if the component is enabled.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(true)]
        [global::System.ComponentModel.Browsable(true)]
        [global::System.ComponentModel.Description("True if the component is enabled.")]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }
        /// <summary>
        /// A StringCollection with the context menu names
        /// that will be used to show the context menu.
        /// </summary>
        [global::System.ComponentModel.TypeConverter("ObroVik.Design.ADXRibbonCTXNamesCollectionConverter, ObroVik.Design.2005")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        [global::System.ComponentModel.Editor("ObroVik.Design.ADXRibbonCTXNamesCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [global::System.ComponentModel.Description(".")]
        [global::System.ComponentModel.Browsable(true)]
        public StringCollection ContextMenuNames
        {
            get
            {
                return this.contextMenuNames;
            }
            set
            {
                // Replaces the list reference; Dispose then clears the newly assigned list, not
                // the original.
                this.contextMenuNames = value;
            }
        }
        protected override ADXRibbonControlCollection GetControls()
        {
            return this.controls;
        }
        /// <summary>
        /// Only Controls is exposed; every other collection slot returns null.
        /// </summary>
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

        protected override string GetXmlType()
        {
            return "contextMenu";
        }

        /// <summary>
        /// A new, empty list each call, so the contextMenu element gets no attributes from this
        /// class.
        /// </summary>
        protected override global::System.Collections.SortedList GetAttributes()
        {
            return new global::System.Collections.SortedList();
        }

        /// <summary>
        /// Top-level control, so it is its own root.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            return this;
        }

        protected override int GetControlsRestricted()
        {
            return this.collectionRestricted;
        }        

        /// <summary>
        /// collectionName is ignored.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return this.allowedTypes;
        }
    }
}
