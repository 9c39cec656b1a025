/*
 * Backstage parts of a Ribbon UI are defined here as designer components: a task-group category,
 * its tasks, a generic menu and a primary menu derived from it. Nearly every property stores
 * nothing locally and reads or writes through AsRibbon. GetAttributes later reads those values
 * back and turns them into an attribute map for the element name that GetXmlType returns. Where a
 * value is dynamic, the map holds a callback name instead of the value. The category and the menus
 * own a child ADXRibbonControlCollection that is created in InitializeComponent and disposed once
 * in Dispose. GetAllowedTypes limits which child types the category and primary menu accept.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
#region ADXBackstageTaskGroupCategory

    /// <summary>
    /// Emits a "category" element. Its only child slot is Controls, and GetAllowedTypes restricts
    /// it to ADXBackstageTaskGroupTask.
    /// </summary>
    [ComVisible(false),ToolboxItem(false),DesignTimeVisible(false)]
    public class ADXBackstageTaskGroupCategory : ADXRibbonCustomControl
    {
        /// <summary>
        /// Set on the first Dispose(true) so the child collection is disposed at most once, however
        /// often Dispose runs.
        /// </summary>
        private bool disposed = false;
        private System.ComponentModel.Container components = null;
        private ADXRibbonControlCollection controls = null;
        /// <summary>
        /// Passed to the Controls collection constructor and returned by GetControlsRestricted, so
        /// both see the same number.
        /// </summary>
        private int collectionRestricted = 1000;
        /// <summary>
        /// The single type GetAllowedTypes returns, whatever collection name is asked for.
        /// </summary>
        private System.Type[] allowedTypes = new System.Type[] { typeof(ADXBackstageTaskGroupTask) };

        /// <summary>
        /// The component is added to the container first, then the collection is built. Both
        /// constructors end with the same InitializeComponent, so Controls is never null after
        /// construction.
        /// </summary>
        public ADXBackstageTaskGroupCategory(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ADXBackstageTaskGroupCategory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The child collection is disposed before base.Dispose runs. A call with disposing false
        /// skips the collection and goes straight to the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The collection gets this control as its owner and the name "Controls", which matches the
        /// designer property below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
        }


        /// <summary>
        /// Like the other forwarding properties, the value lives in the AsRibbon component, and
        /// GetAttributes reads it back from there.
        /// </summary>
        [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
        [Description("Ribbon types for which the Ribbon control will be shown."), Browsable(true), SupportedInVisualDesigner, Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        public ADXRibbons Ribbons
        {
            get { return this.AsRibbon.Ribbons; }
            set { this.AsRibbon.Ribbons = value; }
        }

        /// <summary>
        /// The setter swaps the reference outright. GetControls and Dispose both act on whatever
        /// collection the field holds at the time they run.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Controls of the Backstage Task Group Category."),
         Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"), SupportedInVisualDesigner]
        public ADXRibbonControlCollection Controls
        {
            get{return this.controls;}
            set{this.controls = value;}
        }

        [DefaultValue(""), Browsable(true), Description("A string value representing the control's Id."), SupportedInVisualDesigner]
        public string Id
        {
            get { return this.AsRibbon.Id; }
            set { this.AsRibbon.Id = value; }
        }

        /// <summary>
        /// A non-empty value switches GetAttributes to the built-in form: idMso with a literal
        /// label and visibility, and no callbacks.
        /// </summary>
        [DefaultValue(""), Browsable(true), Description("A string value representing the Id of a built-in Ribbon control."), SupportedInVisualDesigner]
        public string IdMso
        {
            get { return this.AsRibbon.IdMso; }
            set { this.AsRibbon.IdMso = value; }
        }

        /// <summary>
        /// Of the four insertion properties, GetAttributes writes only the first non-empty one, in
        /// the order InsertAfterIdMso, InsertAfterId, InsertBeforeIdMso, InsertBeforeId.
        /// </summary>
        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property."), SupportedInVisualDesigner]
        public string InsertAfterIdMso
        {
            get { return this.AsRibbon.InsertAfterIdMso; }
            set { this.AsRibbon.InsertAfterIdMso = value; }
        }

        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property."), SupportedInVisualDesigner]
        public string InsertAfterId
        {
            get { return this.AsRibbon.InsertAfterId; }
            set { this.AsRibbon.InsertAfterId = value; }
        }

        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property."), SupportedInVisualDesigner]
        public string InsertBeforeIdMso
        {
            get { return this.AsRibbon.InsertBeforeIdMso; }
            set { this.AsRibbon.InsertBeforeIdMso = value; }
        }

        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property."), SupportedInVisualDesigner]
        public string InsertBeforeId
        {
            get { return this.AsRibbon.InsertBeforeId; }
            set { this.AsRibbon.InsertBeforeId = value; }
        }

        [DefaultValue(""), Browsable(true), Localizable(true), Description("The caption string of the control."), SupportedInVisualDesigner]
        public string Caption
        {
            get { return this.AsRibbon.Caption; }
            set { this.AsRibbon.Caption = value; }
        }

        [DefaultValue(true), Browsable(true), Description("True if the control is visible."), SupportedInVisualDesigner]
        public bool Visible
        {
            get { return this.AsRibbon.Visible; }
            set { this.AsRibbon.Visible = value; }
        }

        #region IMsoCustomUI realization
        /// <summary>
        /// Element name for this control in the generated markup.
        /// </summary>
        protected override string GetXmlType()
        {
            return "category";
        }

        /// <summary>
        /// Builds the attribute map keyed by attribute name. SortedList keeps the keys in sorted
        /// order rather than insertion order. The identity part depends on IdMso; the placement
        /// part is shared by both branches.
        /// </summary>
        protected override SortedList GetAttributes()
        {
            SortedList sl = new SortedList();
            IADXRibbonComponent self = this.AsRibbon;

            // Built-in branch: values are written literally. An empty Caption omits label, so only
            // a set caption is written. Visibility is written as the lowercase string "true" or
            // "false".
            if (this.IdMso != string.Empty)
            {
                sl["idMso"] = self.IdMso;
                if (self.Caption != string.Empty)
                    sl["label"] = self.Caption;
                sl["visible"] = (self.Visible ? "true" : "false");
            }
            else
            {
                // Custom branch: when the module has a namespace, the Id is qualified with the
                // "default:" prefix, so Id "cat1" becomes idQ="default:cat1". Otherwise it is
                // written as a plain id.
                if (self.ADXModule.Namespace != string.Empty)
                    sl["idQ"] = "default:" + self.Id;
                else
                    sl["id"] = self.Id;
                // In the custom branch, label and visibility come from these named callbacks at
                // run time, so Caption and Visible are not written into the markup.
                sl["getLabel"] = "getLabel_Callback";
                sl["getVisible"] = "getVisible_Callback";
            }

            // At most one placement attribute is written. For example, with InsertAfterId "a" and
            // InsertBeforeIdMso "b" both set, only insertAfterQ="a" appears. Custom ids go into
            // the Q attributes as stored, without the "default:" prefix.
            if (self.InsertAfterIdMso != string.Empty)
                sl["insertAfterMso"] = self.InsertAfterIdMso;
            else if (self.InsertAfterId != string.Empty)
                sl["insertAfterQ"] = self.InsertAfterId;
            else if (self.InsertBeforeIdMso != string.Empty)
                sl["insertBeforeMso"] = self.InsertBeforeIdMso;
            else if (self.InsertBeforeId != string.Empty)
                sl["insertBeforeQ"] = self.InsertBeforeId;
            return sl;
        }

        /// <summary>
        /// Reaches the root through the owner of the collection that holds this control, so it
        /// relies on the control having been added to an owned collection.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }


        protected override ADXRibbonControlCollection GetControls()
        {
            return this.controls;
        }

        /// <summary>
        /// Controls is the only child slot of a category. This and the other column and item
        /// getters return null.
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
        /// <summary>
        /// Returns the same value that was passed to the Controls collection in
        /// InitializeComponent.
        /// </summary>
        protected override int GetControlsRestricted()
        {
            return this.collectionRestricted;
        }

        /// <summary>
        /// The collectionName argument is ignored, so every collection name yields the task type.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return allowedTypes;
        }
        #endregion



    }
#endregion

#region ADXBackstageTaskGroupTask
    /// <summary>
    /// Emits a "task" element with no child slots. A call to DoInternalAction raises OnClick.
    /// </summary>
    [ComVisible(false), ToolboxItem(false), DesignTimeVisible(false), DefaultEvent("OnClick")]
    public class ADXBackstageTaskGroupTask : ADXRibbonCustomControl
    {
        [Description("Occurs when the user clicks the button.")]
        public event ADXRibbonOnClick_EventHandler OnClick;

        private bool disposed = false;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// True while OnClick handlers run. A nested DoInternalAction during that time does
        /// nothing.
        /// </summary>
        bool inUse = false;

        public ADXBackstageTaskGroupTask(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ADXBackstageTaskGroupTask()
        {
            InitializeComponent();
        }

        /// <summary>
        /// There is no child collection here, so disposal only sets the flag and defers to the
        /// base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }


        [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
        [Browsable(true), Description("Ribbon types for which the Ribbon control will be shown."), Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"), SupportedInVisualDesigner]
        public ADXRibbons Ribbons
        {
            get { return this.AsRibbon.Ribbons; }
            set { this.AsRibbon.Ribbons = value; }
        }

        [DefaultValue(""), Browsable(true), Description("A string value representing the control's Id."), SupportedInVisualDesigner]
        public string Id
        {
            get { return this.AsRibbon.Id; }
            set { this.AsRibbon.Id = value; }
        }

        [DefaultValue(""), Browsable(true), Description("A string value representing the Id of a built-in Ribbon control."), SupportedInVisualDesigner]
        public string IdMso
        {
            get { return this.AsRibbon.IdMso; }
            set { this.AsRibbon.IdMso = value; }
        }

        /// <summary>
        /// The default of -1 means no list image. GetAttributes emits getImage only for values of 0
        /// or more.
        /// </summary>
        [DefaultValue(-1), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("Specifies the index of an image in an Imagelist that supplies images for the control."), Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"), SupportedInVisualDesigner]
        public int Image
        {
            get { return this.AsRibbon.Image; }
            set { this.AsRibbon.Image = value; }
        }

        
        [Browsable(true), Description("Returns or sets the button image color to be transparent when the bitmap is drawn."), SupportedInVisualDesigner]
        public Color ImageTransparentColor
        {
            get { return this.AsRibbon.ImageTransparentColor; }
            set { this.AsRibbon.ImageTransparentColor = value; }
        }


        [DefaultValue(null), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The ImageList component providing images for the control."), SupportedInVisualDesigner]
        public ImageList ImageList
        {
            get { return this.AsRibbon.ImageList; }
            set { this.AsRibbon.ImageList = value; }
        }


        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The Id of a built-in image."), SupportedInVisualDesigner]
        public string ImageMso
        {
            get { return this.AsRibbon.ImageMso; }
            set { this.AsRibbon.ImageMso = value; }
        }

        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property."), SupportedInVisualDesigner]
        public string InsertAfterIdMso
        {
            get { return this.AsRibbon.InsertAfterIdMso; }
            set { this.AsRibbon.InsertAfterIdMso = value; }
        }

        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property."), SupportedInVisualDesigner]
        public string InsertAfterId
        {
            get { return this.AsRibbon.InsertAfterId; }
            set { this.AsRibbon.InsertAfterId = value; }
        }

        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property."), SupportedInVisualDesigner]
        public string InsertBeforeIdMso
        {
            get { return this.AsRibbon.InsertBeforeIdMso; }
            set { this.AsRibbon.InsertBeforeIdMso = value; }
        }

        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property."), SupportedInVisualDesigner]
        public string InsertBeforeId
        {
            get { return this.AsRibbon.InsertBeforeId; }
            set { this.AsRibbon.InsertBeforeId = value; }
        }

        [DefaultValue(""), Browsable(true), Localizable(true), Description("The caption string of the control."), SupportedInVisualDesigner]
        public string Caption
        {
            get { return this.AsRibbon.Caption; }
            set { this.AsRibbon.Caption = value; }
        }

        [DefaultValue(""), Browsable(true), Description("The description of the control."), Localizable(true), SupportedInVisualDesigner]
        public string Description
        {
            get { return this.AsRibbon.Description; }
            set { this.AsRibbon.Description = value; }
        }

        [DefaultValue(true), Browsable(true), Description("True if the control is enabled."), SupportedInVisualDesigner]
        public bool Enabled
        {
            get { return this.AsRibbon.Enabled; }
            set { this.AsRibbon.Enabled = value; }
        }

        [DefaultValue(true), Browsable(true), Description("True if the control is visible."), SupportedInVisualDesigner]
        public bool Visible
        {
            get { return this.AsRibbon.Visible; }
            set { this.AsRibbon.Visible = value; }
        }

        [DefaultValue(""), Browsable(true), Localizable(true), Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control."), SupportedInVisualDesigner]       
        public string KeyTip
        {
            get { return this.AsRibbon.KeyTip; }
            set { this.AsRibbon.KeyTip = value; }
        }

        /// <summary>
        /// Unlike the forwarding properties, this value is kept in this instance rather than in
        /// AsRibbon. Only GetAttributes reads it.
        /// </summary>
        private bool isDefinitive = false;

        [DefaultValue(false), Browsable(true), Description("If true, closes the Backstage view and return to the worksheet."), SupportedInVisualDesigner]
        public bool IsDefinitive
        {
            get { return this.isDefinitive; }
            set { this.isDefinitive = value; }
        }

        #region IMsoCustomUI realization
        /// <summary>
        /// Handlers run only if OnClick has subscribers and no run is in progress. They receive
        /// this control and e.Control. Any exception is wrapped and reported through the module's
        /// DoError instead of propagating.
        /// </summary>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            if (this.OnClick != null && !this.inUse)
			{
                this.inUse = true;
                try
				{
                    this.OnClick(this, e.Control);
				}
                catch(Exception exc)
				{
                    this.AsRibbon.ADXModule.DoError((object)this, ADXExternalException.Wrap(exc));
				}
				finally
				{
                    // Clearing the flag in finally means later clicks still run after a handler
                    // throws.
                    this.inUse = false;
				}
			}
		}

        protected override string GetXmlType()
        {
            return "task";
        }

        /// <summary>
        /// Follows the same two-branch shape as the category. The custom branch adds isDefinitive,
        /// an image source, and callbacks for enabled, description, keytip and action.
        /// </summary>
        protected override SortedList GetAttributes()
        {
            SortedList sl = new SortedList();
            IADXRibbonComponent self = this.AsRibbon;

            if (this.IdMso != string.Empty)
            {
                sl["idMso"] = self.IdMso;
                if (self.Caption != string.Empty)
                    sl["label"] = self.Caption;
                sl["visible"] = (self.Visible ? "true" : "false");
                // An empty description is omitted, as label is. This branch writes no onAction, so
                // a built-in task gets no click callback from this map.
                if (self.Description != string.Empty)
                    sl["description"] = self.Description;        
            }
            else
            {
                if (self.ADXModule.Namespace != string.Empty)
                    sl["idQ"] = "default:" + self.Id;
                else
                    sl["id"] = self.Id;

                // Always written as an explicit "true" or "false" string, so the attribute is
                // present on every custom task.
                if (this.isDefinitive)
                    sl["isDefinitive"] = "true";
                else
                    sl["isDefinitive"] = "false";

                // A list image wins over ImageMso. Image 0 with ImageMso "X" yields only getImage.
                // Image -1 with an empty ImageMso yields neither attribute.
                if (self.Image >= 0)
                    sl["getImage"] = "getImage_Callback";
                else if (self.ImageMso != string.Empty)
                    sl["imageMso"] = self.ImageMso;
                // Enabled, Caption, Visible, Description and KeyTip reach the UI through these
                // named callbacks and are not written literally.
                sl["getEnabled"] = "getEnabled_Callback";
                sl["getLabel"] = "getLabel_Callback";
                sl["getVisible"] = "getVisible_Callback";
                sl["getDescription"] = "getDescription_Callback";
                sl["getKeytip"] = "getKeytip_Callback";
                // The action callback name is shared, not specific to this control.
                sl["onAction"] = "onActionCommon_Callback"; 
            }

            // The same single-placement precedence as the category applies.
            if (self.InsertAfterIdMso != string.Empty)
                sl["insertAfterMso"] = self.InsertAfterIdMso;
            else if (self.InsertAfterId != string.Empty)
                sl["insertAfterQ"] = self.InsertAfterId;
            else if (self.InsertBeforeIdMso != string.Empty)
                sl["insertBeforeMso"] = self.InsertBeforeIdMso;
            else if (self.InsertBeforeId != string.Empty)
                sl["insertBeforeQ"] = self.InsertBeforeId;
            return sl;
        }

        protected override ADXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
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
#endregion

#region ADXBackstageMenuBase
    /// <summary>
    /// Emits a "menu" element whose Controls collection holds its children. It has no IdMso or
    /// insertion properties, so its markup always takes the custom form.
    /// </summary>
    [ComVisible(false), ToolboxItem(false), DesignTimeVisible(false)]
    public class ADXBackstageMenuBase : ADXRibbonCustomControl
    {
        private bool disposed = false;
        private System.ComponentModel.Container components = null;
        private ADXRibbonControlCollection controls = null;
        /// <summary>
        /// Passed to the collection and returned by GetControlsRestricted, as in the category.
        /// </summary>
        private int collectionRestricted = 1000;
        
        /// <summary>
        /// The component is sited in the container before the Controls collection is created.
        /// </summary>
        public ADXBackstageMenuBase(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ADXBackstageMenuBase() {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the child collection once, before handing off to the base. A derived class's
        /// Dispose reaches this method through base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is private, so the derived class's InitializeComponent does not replace it;
        /// both run when a primary menu is built.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
        }


        [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
        [Browsable(true), Description("Ribbon types for which the Ribbon control will be shown."), SupportedInVisualDesigner, Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        public ADXRibbons Ribbons
        {
            get { return this.AsRibbon.Ribbons; }
            set { this.AsRibbon.Ribbons = value; }
        }

        [DefaultValue(""), Browsable(true), Description("A string value representing the control's Id."), SupportedInVisualDesigner]
        public string Id
        {
            get { return this.AsRibbon.Id; }
            set { this.AsRibbon.Id = value; }
        }

        [DefaultValue(-1), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("Specifies the index of an image in an Imagelist that supplies images for the control."), SupportedInVisualDesigner, Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
        public int Image
        {
            get { return this.AsRibbon.Image; }
            set { this.AsRibbon.Image = value; }
        }

        [Browsable(true), Description("Returns or sets the button image color to be transparent when the bitmap is drawn."), SupportedInVisualDesigner]
        public Color ImageTransparentColor
        {
            get { return this.AsRibbon.ImageTransparentColor; }
            set { this.AsRibbon.ImageTransparentColor = value; }
        }

        
        [DefaultValue(null), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The ImageList component providing images for the control."), SupportedInVisualDesigner]
        public ImageList ImageList
        {
            get { return this.AsRibbon.ImageList; }
            set { this.AsRibbon.ImageList = value; }
        }


        [DefaultValue(""), Browsable(true), RefreshProperties(RefreshProperties.Repaint), Description("The Id of a built-in image."), SupportedInVisualDesigner]
        public string ImageMso
        {
            get { return this.AsRibbon.ImageMso; }
            set { this.AsRibbon.ImageMso = value; }
        }

        [DefaultValue(""), Browsable(true), Localizable(true), Description("The caption string of the control."), SupportedInVisualDesigner]
        public string Caption
        {
            get { return this.AsRibbon.Caption; }
            set { this.AsRibbon.Caption = value; }
        }

        [DefaultValue(true), Browsable(true), Description("True if the control is enabled."), SupportedInVisualDesigner]
        public bool Enabled
        {
            get { return this.AsRibbon.Enabled; }
            set { this.AsRibbon.Enabled = value; }
        }

        [DefaultValue(true), Browsable(true), Description("True if the control is visible."), SupportedInVisualDesigner]
        public bool Visible
        {
            get { return this.AsRibbon.Visible; }
            set { this.AsRibbon.Visible = value; }
        }

        [DefaultValue(""), Browsable(true), Localizable(true), Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control."), SupportedInVisualDesigner]       
        public string KeyTip
        {
            get { return this.AsRibbon.KeyTip; }
            set { this.AsRibbon.KeyTip = value; }
        }

        /// <summary>
        /// The setter replaces the reference. Dispose disposes whichever collection is assigned at
        /// that point.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Controls of the Backstage Menu."),
         Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"), SupportedInVisualDesigner]
        public ADXRibbonControlCollection Controls
        {
            get{return this.controls;}
            set{this.controls = value;}
        }


        #region IMsoCustomUI realization
        /// <summary>
        /// Element name for this control in the generated markup.
        /// </summary>
        protected override string GetXmlType()
        {
            return "menu";
        }

        /// <summary>
        /// Always writes a custom id, qualified with the "default:" prefix when the module has a
        /// namespace. There is no built-in branch and no placement attribute. The derived primary
        /// menu extends this map.
        /// </summary>
        protected override SortedList GetAttributes()
        {
            SortedList sl = new SortedList();
            IADXRibbonComponent self = this.AsRibbon;

            if (self.ADXModule.Namespace != string.Empty)
                sl["idQ"] = "default:" + self.Id;
            else
                sl["id"] = self.Id;
            // Enabled, label, visibility and keytip are served by named callbacks rather than
            // literal values.
            sl["getEnabled"] = "getEnabled_Callback";
            sl["getLabel"] = "getLabel_Callback";
            sl["getVisible"] = "getVisible_Callback";
            sl["getKeytip"] = "getKeytip_Callback";

            // Uses the same image precedence as the task: an index of 0 or more gives getImage;
            // otherwise a non-empty ImageMso gives imageMso.
            if (self.Image >= 0)
                sl["getImage"] = "getImage_Callback";
            else if (self.ImageMso != string.Empty)
                sl["imageMso"] = self.ImageMso;

            return sl;
        }

        protected override ADXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// Controls is the menu's only child slot. The getters that follow return null.
        /// </summary>
        protected override ADXRibbonControlCollection GetControls()
        {
            return this.controls;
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
        

        /// <summary>
        /// Returns the same value that was passed to the Controls collection.
        /// </summary>
        protected override int GetControlsRestricted()
        {
            return this.collectionRestricted;
        }
        #endregion

    }
#endregion

#region ADXBackstagePrimaryMenu
    /// <summary>
    /// Reuses the base menu's properties, collection and markup, adds supertip and screentip
    /// callbacks, and restricts children to ADXBackstageMenuGroup.
    /// </summary>
    [ComVisible(false), ToolboxItem(false), DesignTimeVisible(false)]
    public class ADXBackstagePrimaryMenu : ADXBackstageMenuBase
    {
        /// <summary>
        /// These fields are private to this class and separate from the base's fields of the same
        /// name, so each level tracks its own disposal.
        /// </summary>
        private bool disposed = false;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The single type GetAllowedTypes returns for this menu.
        /// </summary>
        private System.Type[] allowedTypes = new System.Type[] { typeof(ADXBackstageMenuGroup) };

        /// <summary>
        /// C# runs the base parameterless constructor first, so the base has already created
        /// Controls. Only then is the component added to the container, and its own
        /// InitializeComponent runs.
        /// </summary>
        public ADXBackstagePrimaryMenu(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ADXBackstagePrimaryMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// base.Dispose then disposes the inherited Controls collection under the base's own flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        

        /// <summary>
        /// Both tip properties forward to AsRibbon, but the markup carries only the callback names
        /// that GetAttributes adds, not these strings.
        /// </summary>
        [DefaultValue(""), Browsable(true), Localizable(true), Description("The text string shown when the user moves the mouse pointer over the control."), SupportedInVisualDesigner]
        public string SuperTip
        {
            get { return this.AsRibbon.SuperTip; }
            set { this.AsRibbon.SuperTip = value; }
        }

        [DefaultValue(""), Browsable(true), Localizable(true), Description("The text string shown when the user moves the mouse pointer over the control."), SupportedInVisualDesigner]
        public string ScreenTip
        {
            get { return this.AsRibbon.ScreenTip; }
            set { this.AsRibbon.ScreenTip = value; }
        }

        #region IMsoCustomUI realization
        /// <summary>
        /// Returns the same element name as the base menu.
        /// </summary>
        protected override string GetXmlType()
        {
            return "menu";
        }

        /// <summary>
        /// Starts from the base map, so the id, callbacks and image are kept. The indexer adds the
        /// two tip callback keys, or overwrites them if already present.
        /// </summary>
        protected override SortedList GetAttributes()
        {
            SortedList sl = base.GetAttributes();
            sl["getSupertip"] = "getSuperTip_Callback"; 
            sl["getScreentip"] = "getScreenTip_Callback";
            return sl;
        }

        /// <summary>
        /// The collectionName argument is ignored, so every child collection accepts only menu
        /// groups.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return this.allowedTypes;
        }
        #endregion
    }
#endregion

}
