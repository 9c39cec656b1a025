/*
 * Defines a top-level custom Quick Access Toolbar whose one control collection accepts only
 * buttons and separators. Ribbons is stored through AsRibbon. Both constructors call
 * InitializeComponent, which creates the collection, and Dispose releases it once. The overrides
 * report "qat" as the element name, an empty attribute list, the toolbar itself as root, and
 * Controls as its only collection, with null for every other slot.
 */
using Microsoft.Office.Core;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents a custom Ribbon Quick Access Toolbar with no user control content. 
    /// </summary>
    [DesignTimeVisible(true)]
    [ToolboxItem(false)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::System.Drawing.ToolboxBitmap(typeof(ADXRibbonQuickAccessToolbar), "RibbonQAT.bmp")]
    public sealed class ADXRibbonQuickAccessToolbar : ADXRibbonCustomControl
    {
        private bool disposed;
        private global::System.ComponentModel.Container components;
        private ADXRibbonControlCollection controls;
        /// <summary>
        /// Passed to the collection constructor and returned by GetControlsRestricted.
        /// </summary>
        private int collectionRestricted = 1000;
        /// <summary>
        /// Only two child types are listed, the smallest set of the top-level controls here;
        /// GetAllowedTypes returns it for any collection name.
        /// </summary>
        private Type[] allowedTypes = new Type[] { typeof(ADXRibbonButton), typeof(ADXRibbonSeparator) };
        /// <summary>
        /// Initializes a new instance of the ADXRibbonQuickAccessToolbar class
        /// </summary>
        /// <param name="container">The container of this instance</param>
        public ADXRibbonQuickAccessToolbar(System.ComponentModel.IContainer container)
        {
            // Registers with the container before initialization. A null container throws before
            // the collection is created.
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the ADXRibbonQuickAccessToolbar class
        /// </summary>
        public ADXRibbonQuickAccessToolbar()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds the collection owned by this toolbar under the name "Controls".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
        }

        /// <summary>
        /// A method called when the instance is disposing.
        /// </summary>
        /// <param name="disposing">Whether the instance is disposing or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The flag stops a repeated disposing call from disposing the collection twice.
                if (!this.disposed)
                {
                    this.disposed = true;
                    this.controls.Dispose();
                }
            }
            // Reached on every call, including repeats.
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
        /// Controls of the Quick Access Toolbar.
        /// </summary>
        [global::System.ComponentModel.TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        [global::System.ComponentModel.Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [global::System.ComponentModel.Description("Controls of the Quick Access Toolbar.")]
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
                // Replaces the reference without disposing the previous collection.
                this.controls = value;
            }
        }
        protected override ADXRibbonControlCollection GetControls()
        {
            return this.controls;
        }
        /// <summary>
        /// Only Controls is exposed; the other collection slots return null.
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
            return "qat";
        }
        protected override global::System.Collections.SortedList GetAttributes()
        {
            // A new, empty list each call, so the qat element gets no attributes from this class.
            return new global::System.Collections.SortedList();
        }
        protected override ADXRibbonCustomControl GetRoot()
        {
            // Top-level control, so it is its own root.
            return this;
        }
        protected override int GetControlsRestricted()
        {
            return this.collectionRestricted ;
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
