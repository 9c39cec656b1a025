#pragma warning disable CS1591
#pragma warning disable CS8019

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObroVik.MSO
{
    [ToolboxItem(false), DesignTimeVisible(false), System.Runtime.InteropServices.ComVisible(false)]
    public class ADXBackstageGroupBox : ADXRibbonCustomControl
    {
        bool disposed;
        private System.ComponentModel.Container components = null;
        ADXRibbonControlCollection controls;
        /// <summary>
        /// Capacity passed to the Controls collection and reported by GetControlsRestricted, so
        /// both stay equal.
        /// </summary>
        int collectionRestricted = 1000;

        ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;

        /// <summary>
        /// Group boxes and layout containers are allowed inside each other, so nesting can go to
        /// any depth.
        /// </summary>
        Type[] allowedTopBottomItemsTypes = new Type[]
        {
            typeof (ADXBackstageCheckBox),
            typeof (ADXBackstageGroupButton),
            typeof (ADXBackstageEditBox),
            typeof (ADXBackstageComboBox),
            typeof (ADXBackstageDropDown),
            typeof (ADXBackstageRadioGroup),
            typeof (ADXBackstageHyperlink),
            typeof (ADXBackstageLabelControl),
            typeof (ADXBackstageImageControl),
            typeof (ADXBackstageGroupBox),
            typeof (ADXBackstageLayoutContainer)
        };

        /// <summary>
        /// Constructs a new instance of the ADXBackstageGroupBox class.
        /// </summary>
        /// <param name="container">a component container.</param>
        public ADXBackstageGroupBox(IContainer container)
        {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);

            // Required for VS Forms Designer support
            InitializeComponent();
        }
        /// <summary>
        /// Constructs a new instance of the ADXBackstageGroupBox class.
        /// </summary>
        public ADXBackstageGroupBox()
        {
            // Required for VS Forms Designer support
            InitializeComponent();
        }
        /// <summary>
        /// Overrided. Disposes the resources used by the component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                // The collection was created in InitializeComponent, so it is non-null here unless
                // the Controls setter replaced it with null; the disposed flag keeps a second
                // Dispose call from disposing the children twice.
                controls.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support. Do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            controls = new ADXRibbonControlCollection(this, collectionRestricted, "Controls");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Ribbon types for which the Ribbon control will be shown.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation),
        TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"),
        Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons { get { return AsRibbon.Ribbons; } set { AsRibbon.Ribbons = value; } }
        /// <summary>
        /// Controls of the Backstage Group Box.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"),
        Description("Controls of the Backstage Group Box."),
        Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public ADXRibbonControlCollection Controls { get { return controls; } set { controls = value; } }
        /// <summary>
        /// Specifies how this control expands within its container.
        /// </summary>
        [Browsable(true), DefaultValue(ADXBackstageControlExpandStyle.Neither)]
        [SupportedInVisualDesigner]
        [Description("Specifies how this control expands within its container.")]
        public ADXBackstageControlExpandStyle Expand { get => expand; set => expand = value; }
        /// <summary>
        /// A string value representing the control's Id.
        /// </summary>
        [Browsable(true), DefaultValue(""), SupportedInVisualDesigner]
        [Description("A string value representing the control's Id.")]
        public string Id { get { return AsRibbon.Id; } set { AsRibbon.Id = value; } }
        /// <summary>
        /// The caption string of the control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), SupportedInVisualDesigner]
        [Description("The caption string of the control.")]
        public string Caption { get { return AsRibbon.Caption; } set { AsRibbon.Caption = value; } }

        #endregion

        #region Generated functions

        /// <summary>
        /// A string representing the root tag of this instance.
        /// </summary>
        protected override string GetXmlType()
        {
            return "groupBox";
        }

        /// <summary>
        /// A SortedList of the attributes specific to the instance.
        /// </summary>
        protected override System.Collections.SortedList GetAttributes()
        {
            SortedList attributes = new SortedList();
            IADXRibbonComponent asRibbon = AsRibbon;

            // When the add-in module declares a namespace, the id is written as a qualified idQ
            // under the "default" prefix; otherwise a plain id is written. Example: Id
            // "grpArchive" becomes idQ="default:grpArchive".
            if (asRibbon.ADXModule.Namespace != string.Empty)
                attributes["idQ"] = "default:" + asRibbon.Id;
            else
                attributes["id"] = asRibbon.Id;

            // Every defined expand style maps to a value, so the attribute is always present for
            // known values; an undefined enum value leaves it out.
            switch (expand)
            {
                case ADXBackstageControlExpandStyle.Both:
                    attributes["expand"] = "both";
                    break;
                case ADXBackstageControlExpandStyle.Horizontal:
                    attributes["expand"] = "horizontal";
                    break;
                case ADXBackstageControlExpandStyle.Neither:
                    attributes["expand"] = "neither";
                    break;
                case ADXBackstageControlExpandStyle.Vertical:
                    attributes["expand"] = "vertical";
                    break;
            }

            // The label is never written as a static attribute; the host asks for it through this
            // callback, so a changed Caption shows on the next label request.
            attributes["getLabel"] = "getLabel_Callback";

            return attributes;
        }

        /// <summary>
        /// Returns the root ribbon control.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            // Throws if this control is not yet in a collection or the owner is missing, because
            // Collection and Owner are dereferenced without checks.
            return (ADXRibbonCustomControl)AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        protected override ADXRibbonControlCollection GetControls()
        {
            return controls;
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

        protected override int GetControlsRestricted()
        {
            return collectionRestricted;
        }

        /// <summary>
        /// The same type list is returned whatever collection name is asked for, since Controls is
        /// the only child collection.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return allowedTopBottomItemsTypes;
        }
        #endregion
    }
}
