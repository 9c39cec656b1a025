#pragma warning disable CS1591
#pragma warning disable CS8019

using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObroVik.MSO
{
    [ToolboxItem(false), DesignTimeVisible(false), System.Runtime.InteropServices.ComVisible(false)]
    public class ADXBackstageItem : ADXRibbonCustomControl
    {
        bool disposed;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Constructs a new instance of the ADXBackstageItem class.
        /// </summary>
        /// <param name="container">a component container.</param>
        public ADXBackstageItem(IContainer container)
        {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);

            // Required for VS Forms Designer support
            InitializeComponent();
        }
        /// <summary>
        /// Constructs a new instance of the ADXBackstageItem class.
        /// </summary>
        public ADXBackstageItem()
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
                // Holds no child collection, so only the flag is set before the base class
                // releases its own resources.
                disposed = true;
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
        }
        #endregion
        #region Properties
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
            // Under a radio group the same item renders as a radioButton element; the null check
            // lets an item not yet in a collection fall back to "item".
            if (AsRibbon.Collection != null && AsRibbon.Collection.Owner is ADXBackstageRadioGroup)
                return "radioButton";
            return "item";
        }

        /// <summary>
        /// A SortedList of the attributes specific to the instance.
        /// </summary>
        protected override System.Collections.SortedList GetAttributes()
        {
            // No attributes are emitted here, so the Id and Caption set on the item do not appear
            // among the attributes this method returns.
            SortedList attributes = new SortedList();
            return attributes;
        }

        /// <summary>
        /// Returns the root ribbon control.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            // Unlike GetXmlType, this does not check for a missing collection and throws when the
            // item has no owner.
            return (ADXRibbonCustomControl)(AsRibbon.Collection.Owner.AsRibbon.Root);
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
}
