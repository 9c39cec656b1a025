/*
 * Describes a ribbon split button: a "splitButton" element that wraps an inner button or toggle
 * button and holds at most one menu. GetAttributes writes the outer element, either a built-in
 * control by idMso or a custom one by id with callbacks. GetWrappedAttributes and
 * GetWrappedXmlType describe the inner button. Clicks come in through DoInternalAction, which
 * records the pressed state and raises OnClick. Setting Pressed on a toggle asks the loaded ribbon
 * to refresh the inner button, using the same "_wrapped" id suffix. Most properties read and write
 * values on AsRibbon.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
#endregion

namespace ObroVik.MSO
{
    #region ADXRibbonSplitButton
    [ToolboxItem(false)]
    [DefaultEvent("OnClick")]
	[ComVisible(false)]
    [DesignTimeVisible(false)]
	public class ADXRibbonSplitButton : ADXRibbonCustomControl
    {
        /// <summary>
        /// Raised from DoInternalAction with the acting control and the pressed state.
        /// </summary>
        [Description("Occurs when the user clicks the control.")]
        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>
        /// Guards Dispose so the child collection is disposed only once.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Plain field. It selects the inner element type and its onAction callback.
        /// </summary>
        private bool toggleButton = false;
        private Container components = null;
        private ADXRibbonControlCollection controls;
        /// <summary>
        /// Set while OnClick runs, so a click arriving during the handler is ignored instead of
        /// raising the event again.
        /// </summary>
        private bool inUse;

        /// <summary>
        /// With only ADXRibbonMenu allowed, a limit of 1 means the split button holds a single
        /// menu.
        /// </summary>
        private int collectionRestricted = 1;
        private Type[] allowedTypes = { typeof(ADXRibbonMenu) };

        /// <summary>
        /// Registers with the designer container, then creates the child collection.
        /// </summary>
        public ADXRibbonSplitButton(IContainer container)
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			container.Add(this);
			InitializeComponent();
		}
		public ADXRibbonSplitButton()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// The child collection is disposed only when disposing is true and only the first time,
		/// while base.Dispose always runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing && !this.disposed)
            {
                this.disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
		}
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controls = new ObroVik.MSO.ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
        }
        #endregion
    
#region Ribbons

		///<summary>Ribbon types for which the Ribbon control will be shown</summary>
		[DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook
			| ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Browsable(true)]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		public ADXRibbons Ribbons
		{
			get {return this.AsRibbon.Ribbons;}
			set {this.AsRibbon.Ribbons = value;}
		}
#endregion
#region Internal
        /// <summary>
        /// The pressed state is stored before any handler check, so it is updated even when OnClick
        /// has no subscribers or is already running. An exception from a handler is wrapped and
        /// sent to the module's DoError, not thrown back to the caller, and the finally block
        /// clears inUse so later clicks still reach OnClick.
        /// </summary>
        protected override void DoInternalAction(ObroVik.MSO.ADXRibbonOnActionEventArgs e)
        {
            this.pressed_ = e.Pressed;

            if (this.OnClick != null && !this.inUse)
            {
                this.inUse = true;
                try
                {
                    this.OnClick(this, e.Control, e.Pressed);
                }
                catch (Exception error)
                {
                    this.AsRibbon.ADXModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(error));
                }
                finally
                {
                    this.inUse = false;
                }
            }
            else
            {
                return;
            }
        }

		protected override string GetXmlType()
		{
			return "splitButton";
		}

		/// <summary>
		/// Builds the outer element's attributes. A built-in split button (IdMso set) gets fixed
		/// showLabel, enabled and keytip values. A custom one gets an id and callbacks instead.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList list = new SortedList();

            IADXRibbonComponent component = this.AsRibbon;

            if (this.IdMso != string.Empty)
            {
                list["idMso"] = component.IdMso;
                // Inside a built-in parent, only idMso is written. The method returns before the
                // insert, size and visibility attributes.
                if (this.AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
                    return list;
                list["showLabel"] = component.ShowCaption ? "true" : "false";
                list["enabled"] = component.Enabled ? "true" : "false";
                if (component.KeyTip != string.Empty)
                    list["keytip"] = component.KeyTip;
            }
            else
            {
                // Namespace case: Id "sb1" gives idQ "default:sb1".
                if (component.ADXModule.Namespace != string.Empty)
                    list["idQ"] = string.Format("{0}:{1}", "default", component.Id);
                else
                {
                    // A non-zero unique id is appended, e.g. Id "sb1" with unique id 3 gives
                    // "sb1_adx_context_menu_3". Zero leaves the plain Id.
                    int uniqueId = this.GetUniqueId();
                    if (uniqueId != 0)
                        list["id"] = string.Format("{0}_adx_context_menu_{1}", component.Id, uniqueId);
                    else
                        list["id"] = (object)component.Id;
                }
                list["getShowLabel"] = "getShowLabel_Callback";
                list["getEnabled"] = "getEnabled_Callback";
                list["getKeytip"] = "getKeytip_Callback";
            }

            // Only the first non-empty insert property, in the order after-Mso, after, before-Mso,
            // before, is emitted.
            if (component.InsertAfterIdMso != string.Empty)
                list["insertAfterMso"] = component.InsertAfterIdMso;
            else if (component.InsertAfterId != string.Empty)
                list["insertAfterQ"] = component.InsertAfterId;
            else if (component.InsertBeforeIdMso != string.Empty)
                list["insertBeforeMso"] = component.InsertBeforeIdMso;
            else if (component.InsertBeforeId != string.Empty)
                list["insertBeforeQ"] = component.InsertBeforeId;

            // getSize is added only when the split button is not directly inside a menu or button
            // group and its root is neither an Office menu nor a context menu.
            if (!(this.AsRibbon.Collection.Owner is ADXRibbonMenu) && !(this.AsRibbon.Collection.Owner is ADXRibbonButtonGroup)
                && (!(this.GetRoot() is ADXRibbonOfficeMenu) && !(this.GetRoot() is ADXRibbonContextMenu)))
                list["getSize"] = "getSize_Callback";

            list["getVisible"] = "getVisible_Callback";

			return list;
		}

        /// <summary>
        /// The inner button's attributes. For a built-in split button (IdMso set) the list stays
        /// empty. Ids carry "_wrapped" so they differ from the outer id: "default:sb1_wrapped" with
        /// a namespace, "sb1_wrapped_adx_context_menu_3" with unique id 3, otherwise "sb1_wrapped".
        /// </summary>
        protected override SortedList GetWrappedAttributes()
        {
            SortedList list = new SortedList();

            IADXRibbonComponent component = this.AsRibbon;

            if (this.IdMso == string.Empty)
            {
                if (component.ADXModule.Namespace != string.Empty)
                    list["idQ"] = string.Format("{0}:{1}_wrapped", "default", component.Id);
                else
                {
                    int uniqueId = this.GetUniqueId();
                    if (uniqueId != 0)
                        list["id"] = string.Format("{0}_wrapped_adx_context_menu_{1}", component.Id, uniqueId);
                    else
                        list["id"] = string.Format("{0}_{1}", component.Id, "wrapped");
                }

                if (component.ImageMso != string.Empty)
                    list["imageMso"] = component.ImageMso;
                // Image defaults to -1. Only a zero or positive index adds the image callback.
                if (component.Image >= 0)
                    list["getImage"] = "getImage_Callback";

                list["getShowImage"] = "getShowImage_Callback";
                list["getLabel"] = "getLabel_Callback";
                list["getSupertip"] = "getSuperTip_Callback";
                list["getScreentip"] = "getScreenTip_Callback";
                list["getDescription"] = "getDescription_Callback";

                // A toggle needs getPressed and the state-aware action callback. A plain button
                // uses the common action callback.
                if (this.ToggleButton)
                {
                    list["getPressed"] = "getPressed_Callback";
                    list["onAction"] = "onActionState_Callback";
                }
                else
                    list["onAction"] = "onActionCommon_Callback";
            }

            return list;
        }

        protected override ADXRibbonCustomControl GetRoot()
        {
            // Requires the split button to sit in a collection whose owner exposes a root.
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		/// <summary>
		/// Only the Controls slot is used. The other collection getters return null.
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
		/// Must agree with GetWrappedAttributes, which adds getPressed only for the toggle form.
		/// </summary>
		protected override string GetWrappedXmlType()
		{
			if (this.ToggleButton)
				return "toggleButton";
			else
				return "button";
		}

		/// <summary>
		/// Uses the first child's title when the collection has any items, otherwise the base
		/// title.
		/// </summary>
		protected override string GetTitle()
		{
			if (this.Controls != null && this.Controls.Count > 0)
				return this.Controls[0].AsRibbon.Title;
			else
				return base.GetTitle();
		}

        /// <summary>
        /// A custom split button is valid only with at least one child, while a built-in one (IdMso
        /// set) passes with none.
        /// </summary>
        protected override bool Validate()
        {
            if (this.IdMso == string.Empty && this.Controls.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Same field that sized the collection in InitializeComponent, so the limit of 1 is
        /// reported consistently.
        /// </summary>
        protected override int GetControlsRestricted()
        {
            return collectionRestricted;
        }

        /// <summary>
        /// The collection name is ignored, so every collection gets the same list.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return this.allowedTypes;
        }
        
        #endregion
#region Predefined Properties
        ///<summary>True if a toggle button</summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [SupportedInVisualDesigner]
        [RefreshPropertiesList("Pressed")]
        [Description("Specifies if the control is a ToggleButton control.")]
        public bool ToggleButton
        {
            get
            { return this.toggleButton;}
            set
            {
                this.toggleButton = value;
            }
        }

        ///<summary>True if the control is pressed</summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [SupportedInVisualDesigner]
        [RefreshPropertiesList("ToggleButton")]
        [Description("True if the control is pressed.")]
        public bool Pressed
        {
            // Stored on AsRibbon. DoInternalAction also records the state in pressed_.
            get { return this.AsRibbon.Pressed; }
            set
            {
                this.AsRibbon.Pressed = value;
                // Invalidation happens only for toggle buttons and only once the module and its
                // ribbon UI exist. Before that, the value is just stored.
                if (this.ToggleButton && this.AsRibbon.ADXModule != null && this.AsRibbon.ADXModule.RibbonUI != null)
                {
                    // Built as GetWrappedAttributes builds it when no unique id applies:
                    // "default:sb1_wrapped" with a namespace, else "sb1_wrapped".
                    string id;
                    if (this.AsRibbon.ADXModule.Namespace != string.Empty)
                        id = string.Concat("default:", this.AsRibbon.Id, "_wrapped");
                    else
                        id = this.AsRibbon.Id + "_wrapped";
                    // Invalidating the inner button makes the ribbon query its callbacks again,
                    // including getPressed.
                    this.AsRibbon.ADXModule.RibbonUI.InvalidateControl(id);
                }
            }
        }
		#region Custom Properties
		///<summary>A string value representing the Id of a built-in Ribbon control</summary>
		[DefaultValue("")]
		[Browsable(true)]
		[Description("A string value representing the Id of a built-in Ribbon control.")]
		public string IdMso
		{
			get {return this.AsRibbon.IdMso;}
			set {this.AsRibbon.IdMso = value;}
		}

		[Browsable(false)]
		[SupportedInVisualDesigner]
		[Description("Controls of the ribbon split button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ADXRibbonControlCollection Controls
		{
			get {return this.controls;}
			// The setter replaces the collection that Dispose, GetTitle and Validate use.
			set {this.controls = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
		[Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[DefaultValue(-1)]
		[Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
		public int Image
		{
			// Index into ImageList. The default -1 means no image callback is emitted.
			get {return this.AsRibbon.Image;}
			set {this.AsRibbon.Image = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
		public Color ImageTransparentColor
		{
			get {return this.AsRibbon.ImageTransparentColor;}
			set {this.AsRibbon.ImageTransparentColor = value;}
		}

		[Browsable(true)]
		[DefaultValue(null)]
		[SupportedInVisualDesigner]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The ImageList component providing images for the control.")]
		public ImageList ImageList
		{
			get {return this.AsRibbon.ImageList;}
			set {this.AsRibbon.ImageList = value;}
		}

		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Description("The Id of a built-in image.")]
		public string ImageMso
		{
			// Written as a fixed imageMso on the inner button when not empty.
			get {return this.AsRibbon.ImageMso;}
			set {this.AsRibbon.ImageMso = value;}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
		public string InsertAfterIdMso
		{
			get {return this.AsRibbon.InsertAfterIdMso;}
			set {this.AsRibbon.InsertAfterIdMso = value;}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
		public string InsertAfterId
		{
			get {return this.AsRibbon.InsertAfterId;}
			set {this.AsRibbon.InsertAfterId = value;}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
		public string InsertBeforeIdMso
		{
			get {return this.AsRibbon.InsertBeforeIdMso;}
			set {this.AsRibbon.InsertBeforeIdMso = value;}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
		public string InsertBeforeId
		{
			get {return this.AsRibbon.InsertBeforeId;}
			set {this.AsRibbon.InsertBeforeId = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Localizable(true)]
		[DefaultValue("")]
		[Description("The caption string of the control.")]
		public string Caption
		{
			get {return this.AsRibbon.Caption;}
			set {this.AsRibbon.Caption = value;}
		}

		[Browsable(true)]
        [SupportedInVisualDesigner]
		[DefaultValue(true)]
		[Description("True if the caption is visible.")]
		public bool ShowCaption
		{
			get {return this.AsRibbon.ShowCaption;}
			// For a built-in split button this becomes a fixed showLabel value. Otherwise it is
			// supplied through the getShowLabel callback.
			set {this.AsRibbon.ShowCaption = value;}
		}

		[Browsable(true)]
        [SupportedInVisualDesigner]
		[Localizable(true)]
		[DefaultValue("")]
		[Description("The description of the control.")]
		public string Description
		{
			get {return this.AsRibbon.Description;}
			set {this.AsRibbon.Description = value;}
		}

        [Browsable(true)]
        [DefaultValue(ADXRibbonXControlSize.Regular)]
		[Description("Returns or sets the size of the control.")]
        [SupportedInVisualDesigner]
		public ADXRibbonXControlSize Size
        {
            // Emitted only as the getSize callback, and only outside menus, button groups, Office
            // menus and context menus.
            get { return this.AsRibbon.Size; }
            set { this.AsRibbon.Size = value; }
        }

		#endregion
        #endregion
#region Standard Properties
		[Browsable(true)]
		[DefaultValue("")]
		[Description("A string value representing the control's Id.")]
		public string Id
		{
			get {return this.AsRibbon.Id;}
			set {this.AsRibbon.Id = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[DefaultValue(true)]
		[Description("True if the control is enabled.")]
		public bool Enabled
		{
			// Written as a fixed enabled value for built-in split buttons, or through getEnabled
			// for custom ones.
			get {return this.AsRibbon.Enabled;}
			set {this.AsRibbon.Enabled = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[DefaultValue(true)]
		[Description("True if the control is visible.")]
		public bool Visible
		{
			get {return this.AsRibbon.Visible;}
			set {this.AsRibbon.Visible = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Localizable(true)]
		[DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string SuperTip
		{
			get {return this.AsRibbon.SuperTip;}
			set {this.AsRibbon.SuperTip = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Localizable(true)]
		[DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string ScreenTip
		{
			get {return this.AsRibbon.ScreenTip;}
			set {this.AsRibbon.ScreenTip = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Localizable(true)]
		[DefaultValue("")]
		[Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
		public string KeyTip
		{
			// A non-empty value is written as a fixed keytip for built-in split buttons. Custom
			// ones use getKeytip.
			get {return this.AsRibbon.KeyTip;}
			set {this.AsRibbon.KeyTip = value;}
		}

		#endregion
    }
    #endregion
}
