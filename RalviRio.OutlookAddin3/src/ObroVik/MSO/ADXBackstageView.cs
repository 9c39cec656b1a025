/*
 * Defines the root component for a custom Backstage View. It owns one control collection, which
 * accepts only backstage tabs and fast command buttons. Its Ribbons, Id, Enabled and Visible
 * settings are stored on the ribbon component reached through AsRibbon. It raises OnShow and
 * OnHide through DoInternalOnShow and DoInternalOnHide. Both constructors call
 * InitializeComponent, which creates the collection, and Dispose releases it once. The Get
 * overrides report the element name "backstage", an empty attribute list, the control itself as
 * root, Controls as the only collection, and null for every other collection slot.
 */
using Microsoft.Office.Core;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the Backstage View control.
    /// </summary>
    [global::System.ComponentModel.ToolboxItem(false)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::System.Drawing.ToolboxBitmap(typeof(ADXBackstageView), "BackstageView.bmp")]
    [global::System.ComponentModel.DesignTimeVisible(true)]
    public class ADXBackstageView : ADXRibbonCustomControl
    {
        /// <summary>
        /// Set on the first disposing call, so the control collection is disposed at most once even
        /// if Dispose runs again.
        /// </summary>
        private bool disposed;
        private global::System.ComponentModel.Container components;
        /// <summary>
        /// The only child collection. InitializeComponent creates it, Controls and GetControls hand
        /// it out, and Dispose disposes it.
        /// </summary>
        private ADXRibbonControlCollection controls;
        /// <summary>
        /// Passed to the collection's constructor and returned unchanged by GetControlsRestricted.
        /// The other top-level controls in this namespace use 1000 instead.
        /// </summary>
        private int collectionRestricted = 255;
        /// <summary>
        /// Re-entrancy guard shared by both event raisers. While an OnShow or OnHide handler is
        /// running, any further OnShow or OnHide raised from inside it is skipped, not queued.
        /// </summary>
        private bool inUse;
        /// <summary>
        /// Returned by GetAllowedTypes for every collection name, so only backstage tabs and fast
        /// command buttons are listed as allowed children.
        /// </summary>
        private global::System.Type[] allowedTypes = new global::System.Type[] {
             typeof(ADXBackstageTab), typeof(ADXBackstageFastCommandButton)
        };

        /// <summary>
        /// OnShow is fired when the Backstage is shown.
        /// </summary>
        [global::System.ComponentModel.Description("Fires when the Backstage is shown.")]
        public event ObroVik.MSO.ADXBackstage_EventHandler OnShow;
        /// <summary>
        /// OnHide is fired when the Backstage is hidden.
        /// </summary>
        [global::System.ComponentModel.Description("Fires when the Backstage is hidden.")]
        public event ObroVik.MSO.ADXBackstage_EventHandler OnHide;

        /// <summary>
        /// Initializes a new instance of the ADXBackstageView class
        /// </summary>
        /// <param name="container">The container of this instance</param>
        public ADXBackstageView(global::System.ComponentModel.IContainer container)
        {
            // Registers with the container before initialization. A null container throws here,
            // before any collection exists.
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the ADXBackstageView class
        /// </summary>
        public ADXBackstageView()
        {
            // Same initialization without container registration, so disposing the control is left
            // to whoever created it.
            this.InitializeComponent();
        }

        /// <summary>
        /// A method called when the instance is disposing.
        /// </summary>
        /// <param name="disposing">Whether the instance is disposing or not</param>
        protected override void Dispose(bool disposing)
        {
            // Children are released only when disposing is true. When disposing is false, only the
            // base call below runs.
            if (disposing)
            {
                if (!this.disposed)
                {
                    this.disposed = true;
                    // Disposes whichever collection Controls holds at this moment, which may be
                    // one assigned through the setter.
                    this.controls.Dispose();
                }
            }
            // Runs on every call, including repeated ones, so base cleanup is reached whether or
            // not this class had work to do.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the collection with this control as owner, the restriction value and the name
        /// "Controls". Field initializers have already run, so collectionRestricted holds 255 here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
        }

        /// <summary>
        /// Controls of the Backstage View.
        /// </summary>
        [global::System.ComponentModel.TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        [global::System.ComponentModel.Editor("ObroVik.Design.ADXRibbonBackstageCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Description("Controls of the Backstage View.")]
        [global::System.ComponentModel.Browsable(true)]
        public ADXRibbonControlCollection Controls
        {
            get 
            {
                return this.controls;
            }
            set 
            {
                // Replaces the collection reference without disposing the previous one.
                this.controls = value;
            }
        }

        /// <summary>
        /// Ribbon types for which the Ribbon control will be shown.
        /// </summary>
        [global::System.ComponentModel.Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [global::System.ComponentModel.TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        [global::System.ComponentModel.DefaultValue(ADXRibbons.msrOutlookMailRead |
                 ADXRibbons.msrOutlookMailCompose |
                 ADXRibbons.msrExcelWorkbook |
                 ADXRibbons.msrWordDocument |
                 ADXRibbons.msrAccessDatabase |
                 ADXRibbons.msrPowerPointPresentation)]
        [global::System.ComponentModel.Description("Ribbon types for which the Ribbon control will be shown.")]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Browsable(true)]
        public ADXRibbons Ribbons
        {
            get
            {
                // Ribbons, Id and Enabled keep no state in this class; each reads and writes
                // through AsRibbon.
                return this.AsRibbon.Ribbons;
            }
            set
            {
                this.AsRibbon.Ribbons = value;
            }
        }

        /// <summary>
        /// A string value representing the control's Id.
        /// </summary>
        [global::System.ComponentModel.DefaultValue("")]
        [global::System.ComponentModel.Description("A string value representing the control's Id.")]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Browsable(true)]
        public string Id
        {
            get
            {
                return this.AsRibbon.Id;
            }
            set
            {
                this.AsRibbon.Id = value;
            }
        }

        /// <summary>
        /// True if the control is enabled.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(true)]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Browsable(true)]
        [global::System.ComponentModel.Description("True if the control is enabled.")]
        public bool Enabled
        {
            get
            {
                return this.AsRibbon.Enabled;
            }
            set
            {
                this.AsRibbon.Enabled = value;
            }
        }

        /// <summary>
        /// True if the control is visible.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(true)]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Description("True if the control is visible.")]
        [global::System.ComponentModel.Browsable(false)]
        public bool Visible
        {
            get
            {
                // Read-only here and hidden from the property grid; the value comes from AsRibbon.
                return this.AsRibbon.Visible;
            }
        }

        /// <summary>
        /// Raises OnShow with the given context. Does nothing when no handler is attached or when a
        /// show or hide handler is already running on this control.
        /// </summary>
        internal void DoInternalOnShow(object context)
        {
            if (this.OnShow != null && !this.inUse)
            {
                // Set before invoking, so a handler that makes the Backstage show or hide again
                // does not re-enter.
                this.inUse = true;
                try
                {
                    this.OnShow(this, context);
                }
                catch (global::System.Exception ex)
                {
                    // A handler exception does not escape to the caller. It is wrapped and
                    // reported to the owning module's DoError, with this control as the source.
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
                }
                finally
                {
                    // Cleared in finally, so a throwing handler does not leave later show and hide
                    // events blocked.
                    this.inUse = false;
                }
            }
        }

        /// <summary>
        /// Mirror of DoInternalOnShow for OnHide. It shares the same inUse flag, so a hide raised
        /// while a show handler runs is dropped.
        /// </summary>
        internal void DoInternalOnHide(object context)
        {
            if (this.OnHide != null && !this.inUse)
            {
                this.inUse = true;
                try
                {
                    this.OnHide(this, context);
                }
                catch (global::System.Exception ex)
                {
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
                }
                finally
                {
                    this.inUse = false;
                }
            }
        }

        protected override ADXRibbonControlCollection GetControls()
        {
            return this.controls;
        }

        /// <summary>
        /// This control exposes only Controls, so the first column, second column, primary item,
        /// top items and bottom items slots all return null.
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

        protected override string GetXmlType()
        {
            return "backstage";
        }

        /// <summary>
        /// Returns a new, empty list on each call, so the backstage element gets no attributes from
        /// this class.
        /// </summary>
        protected override global::System.Collections.SortedList GetAttributes()
        {
            return new global::System.Collections.SortedList();
        }

        /// <summary>
        /// Backstage is a top-level control, so it is its own root.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            return this;
        }

        protected override ADXRibbonControlCollection GetItems()
        {
            return null;
        }

        protected override int GetControlsRestricted()
        {
            return this.collectionRestricted;
        }

        /// <summary>
        /// collectionName is ignored; the same array is returned for any collection.
        /// </summary>
        internal override global::System.Type[] GetAllowedTypes(string collectionName)
        {
            return this.allowedTypes;
        }
    }
}
