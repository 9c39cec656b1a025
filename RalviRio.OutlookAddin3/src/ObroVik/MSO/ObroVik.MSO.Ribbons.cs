/*
 * Defines four ribbon control components: a label, a separator, a custom combo box, and an edit
 * box derived from the combo box. Most of their settings are stored through the AsRibbon component
 * interface, and each component describes itself for ribbon XML generation. Each class answers
 * three questions from its base class: which element name to emit (GetXmlType), which attributes
 * to put on that element (GetAttributes, returned as a key-sorted list), and which child
 * collections it has. Attribute building branches on IdMso: a built-in control gets literal
 * values, while a custom control gets an id plus callback names. Only the combo box family handles
 * user input, forwarding committed text to its OnChange event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObroVik.MSO {

/// <summary>
/// Ribbon label component. It has no children, so every child-collection getter returns null, and
/// it declares no events.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
[System.ComponentModel.DesignTimeVisible(false)]
[System.ComponentModel.ToolboxItem(false)]
public class ADXRibbonLabel : ADXRibbonCustomControl {
    /// <summary>
    /// Set on the first disposing call, so later Dispose(true) calls skip the guarded block.
    /// base.Dispose still runs on every call.
    /// </summary>
    private bool disposed;
    private System.ComponentModel.Container components;

    /// <summary>
    /// Adds the component to the designer-supplied container before initialization, so disposing
    /// that container also disposes this label.
    /// </summary>
    public ADXRibbonLabel(System.ComponentModel.IContainer container) {
      container.Add(this);
      InitializeComponent();
    }
    /// <summary>
    /// Used when the label is created in code without a container; it then must be disposed by
    /// whoever created it.
    /// </summary>
    public ADXRibbonLabel() {
      InitializeComponent();
    }
    protected override void Dispose(bool disposing) {
      if (disposing && !disposed) {
        disposed = true;
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent() {
    this.components = new System.ComponentModel.Container();
    }

    /// <summary>
    /// The default is the combined flag value of the six listed ribbon types. The getter and setter
    /// only forward to AsRibbon, which holds the value, as most properties here do.
    /// </summary>
    [DefaultValue(ADXRibbons.msrOutlookMailRead| ADXRibbons.msrOutlookMailCompose| ADXRibbons.msrExcelWorkbook| ADXRibbons.msrWordDocument| ADXRibbons.msrAccessDatabase| ADXRibbons.msrPowerPointPresentation)]
    [Browsable(true)]
    [TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
    [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Description("Ribbon types for which the Ribbon control will be shown.")]
    public ADXRibbons Ribbons {get { return this.AsRibbon.Ribbons; } set { this.AsRibbon.Ribbons = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the control's Id.")]
    public string Id {get { return this.AsRibbon.Id; } set { this.AsRibbon.Id = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the Id of a built-in Ribbon control.")]
    public string IdMso {get { return this.AsRibbon.IdMso; } set { this.AsRibbon.IdMso = value;}}
    /// <summary>
    /// The four insert properties are not exclusive when set, but GetAttributes emits only one of
    /// them, chosen by a fixed priority.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
    public string InsertAfterIdMso {get { return this.AsRibbon.InsertAfterIdMso; } set { this.AsRibbon.InsertAfterIdMso = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
    public string InsertAfterId {get { return this.AsRibbon.InsertAfterId; } set { this.AsRibbon.InsertAfterId = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
    public string InsertBeforeIdMso {get { return this.AsRibbon.InsertBeforeIdMso; } set { this.AsRibbon.InsertBeforeIdMso = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
    public string InsertBeforeId {get { return this.AsRibbon.InsertBeforeId; } set { this.AsRibbon.InsertBeforeId = value;}}
    /// <summary>
    /// Localizable lets the designer store the caption per culture. The value itself still lives on
    /// AsRibbon.
    /// </summary>
    [SupportedInVisualDesigner]
    [Browsable(true)]
    [DefaultValue("")]
    [Localizable(true)]
    [Description("The caption string of the control.")]
    public string Caption {get { return this.AsRibbon.Caption; } set { this.AsRibbon.Caption = value;}}
    [SupportedInVisualDesigner]
    [Browsable(true)]
    [DefaultValue(true)]
    [Description("True if the caption is visible.")]
    public bool ShowCaption {get { return this.AsRibbon.ShowCaption; } set { this.AsRibbon.ShowCaption = value;}}
    [SupportedInVisualDesigner]
    [Browsable(true)]
    [DefaultValue(true)]
    [Description("True if the control is enabled.")]
    public bool Enabled {get { return this.AsRibbon.Enabled; } set { this.AsRibbon.Enabled = value;}}
    [SupportedInVisualDesigner]
    [Browsable(true)]
    [DefaultValue(true)]
    [Description("True if the control is visible.")]
    public bool Visible {get { return this.AsRibbon.Visible; } set { this.AsRibbon.Visible = value;}}
    [SupportedInVisualDesigner]
    [Browsable(true)]
    [DefaultValue("")]
    [Localizable(true)]
    [Description("The text string shown when the user moves the mouse pointer over the control.")]
    public string SuperTip {get { return this.AsRibbon.SuperTip; } set { this.AsRibbon.SuperTip = value;}}
    [SupportedInVisualDesigner]
    [Browsable(true)]
    [DefaultValue("")]
    [Localizable(true)]
    [Description("The text string shown when the user moves the mouse pointer over the control.")]
    public string ScreenTip {get { return this.AsRibbon.ScreenTip; } set { this.AsRibbon.ScreenTip = value;}}

    /// <summary>
    /// With IdMso set, the generic "control" element refers to the built-in control. In design
    /// mode, labelControl is returned even when IdMso is set, so the designer keeps treating it as
    /// a label.
    /// </summary>
    protected override string GetXmlType() {
      if (this.IdMso != string.Empty && !this.DesignMode)
        return "control";
      else
        return "labelControl";
    }

    /// <summary>
    /// Builds the attribute map for the element named by GetXmlType. SortedList orders entries by
    /// key, so attributes come out sorted, whatever the order in which they are added below.
    /// </summary>
    protected override SortedList GetAttributes()
    {
      SortedList attributes = new SortedList();
      IADXRibbonComponent asRibbon = this.AsRibbon;
      // Built-in branch: the current property values are written as literals rather than as
      // callback names.
      if (this.IdMso != string.Empty){
          attributes["idMso"] = asRibbon.IdMso;
          // If the owning control is itself built-in (its IdMso is non-empty), the method returns
          // with idMso only. No label, tip, insert position or getVisible is added. Example: a
          // label with IdMso "X" in an owner with IdMso "Y" yields just {idMso="X"}.
          if (this.AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
              return attributes;
          // Empty strings are skipped, so an unset caption or tip adds no attribute at all.
          if (asRibbon.Caption != string.Empty)
              attributes["label"] = asRibbon.Caption;
          if (asRibbon.SuperTip != string.Empty)
              attributes["supertip"] = asRibbon.SuperTip;
          if (asRibbon.ScreenTip != string.Empty)
              attributes["screentip"] = asRibbon.ScreenTip;
          // Booleans are written as the lowercase strings "true" or "false".
          attributes["showLabel"] = asRibbon.ShowCaption ? "true" : "false"; 
          attributes["enabled"] = asRibbon.Enabled ? "true" : "false";          
      } 
      else {
        // Custom branch: a non-empty module Namespace switches to the qualified idQ form with a
        // "default:" prefix. Example: Id "lbl1" gives idQ="default:lbl1"; with an empty namespace
        // it gives id="lbl1".
        if (asRibbon.ADXModule.Namespace != string.Empty)
          attributes["idQ"] = "default:" + asRibbon.Id;
        else
          attributes["id"] = asRibbon.Id;
        // Caption, tips, label visibility and enabled state are given as callback names, not
        // values, so they are read through those callbacks when the ribbon asks for them.
        attributes["getLabel"] = "getLabel_Callback";
        attributes["getSupertip"] = "getSuperTip_Callback";
        attributes["getScreentip"] = "getScreenTip_Callback";
        attributes["getShowLabel"] = "getShowLabel_Callback";
        attributes["getEnabled"] = "getEnabled_Callback";
      }
      // Only the first non-empty position is emitted, in this order: after built-in, after custom,
      // before built-in, before custom. Example: InsertAfterIdMso "A" together with InsertBeforeId
      // "B" yields only insertAfterMso="A".
      if (asRibbon.InsertAfterIdMso != string.Empty)
          attributes["insertAfterMso"] = asRibbon.InsertAfterIdMso;
      else if (asRibbon.InsertAfterId != string.Empty)
          attributes["insertAfterQ"] = asRibbon.InsertAfterId;
      else if (asRibbon.InsertBeforeIdMso != string.Empty)
          attributes["insertBeforeMso"] = asRibbon.InsertBeforeIdMso;
      else if (asRibbon.InsertBeforeId != string.Empty)
          attributes["insertBeforeQ"] = asRibbon.InsertBeforeId;      
      // getVisible is added in both branches (unless the early return above fired), so visibility
      // goes through the callback even for a built-in control.
      attributes["getVisible"] = "getVisible_Callback";
      return attributes;
    }

    /// <summary>
    /// Takes the root from the owner of the collection that holds this control. Collection and its
    /// Owner must therefore be set before this is called, or a NullReferenceException follows.
    /// </summary>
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
  }

/// <summary>
/// Separator component. It emits a separator element carrying only an id and an optional insert
/// position, with no caption, enabled or visibility attributes.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
[System.ComponentModel.DesignTimeVisible(false)]
[System.ComponentModel.ToolboxItem(false)]
public class ADXRibbonSeparator : ADXRibbonCustomControl {
    private bool disposed;
    private System.ComponentModel.Container components;

    public ADXRibbonSeparator(System.ComponentModel.IContainer container) {
      container.Add(this);
      InitializeComponent();
    }
    public ADXRibbonSeparator() {
      InitializeComponent();
    }
    protected override void Dispose(bool disposing) {
      if (disposing && !disposed) {
        disposed = true;
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent() {
    this.components = new System.ComponentModel.Container();
    }

    [DefaultValue(ADXRibbons.msrOutlookMailRead| ADXRibbons.msrOutlookMailCompose| ADXRibbons.msrExcelWorkbook| ADXRibbons.msrWordDocument| ADXRibbons.msrAccessDatabase| ADXRibbons.msrPowerPointPresentation)]
    [TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
    [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Browsable(true)]
    [Description("Ribbon types for which the Ribbon control will be shown.")]
    public ADXRibbons Ribbons {get { return this.AsRibbon.Ribbons; } set { this.AsRibbon.Ribbons = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the control's Id.")]
    public string Id {get { return this.AsRibbon.Id; } set { this.AsRibbon.Id = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
    public string InsertAfterIdMso {get { return this.AsRibbon.InsertAfterIdMso; } set { this.AsRibbon.InsertAfterIdMso = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
    public string InsertAfterId {get { return this.AsRibbon.InsertAfterId; } set { this.AsRibbon.InsertAfterId = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
    public string InsertBeforeIdMso {get { return this.AsRibbon.InsertBeforeIdMso; } set { this.AsRibbon.InsertBeforeIdMso = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
    public string InsertBeforeId {get { return this.AsRibbon.InsertBeforeId; } set { this.AsRibbon.InsertBeforeId = value;}}

    /// <summary>
    /// Unlike the label, the element name does not depend on design mode, and the class has no
    /// IdMso property.
    /// </summary>
    protected override string GetXmlType() {
      return  "separator";
    }

    protected override SortedList GetAttributes()
    {
      SortedList attributes = new SortedList();
      IADXRibbonComponent asRibbon = this.AsRibbon;
      // Same id rule as the other controls: an idQ with a "default:" prefix when the module has a
      // namespace, otherwise a plain id.
      if (asRibbon.ADXModule.Namespace != string.Empty)
        attributes["idQ"] = "default:" + asRibbon.Id;
      else
        attributes["id"] = asRibbon.Id;
      // Same insert priority as the other controls: only the first non-empty position is emitted.
      if (asRibbon.InsertAfterIdMso != string.Empty)
          attributes["insertAfterMso"] = asRibbon.InsertAfterIdMso;
      else if (asRibbon.InsertAfterId != string.Empty)
          attributes["insertAfterQ"] = asRibbon.InsertAfterId;
      else if (asRibbon.InsertBeforeIdMso != string.Empty)
          attributes["insertBeforeMso"] = asRibbon.InsertBeforeIdMso;
      else if (asRibbon.InsertBeforeId != string.Empty)
          attributes["insertBeforeQ"] = asRibbon.InsertBeforeId;      
      // No getVisible attribute is added, so a separator has no visibility callback.
      return attributes;
    }

    /// <summary>
    /// Rejects a separator only when it sits directly in an ADXRibbonButtonGroup and the host's
    /// major version is below 14. With no collection or module yet, it passes. Example: inside a
    /// button group with major version 12 it returns false; at 14 it returns true; inside any other
    /// owner it returns true.
    /// </summary>
    protected override bool Validate()
    {
      if (Collection == null || AsRibbon.ADXModule == null || !(Collection.Owner is ADXRibbonButtonGroup) || 
          ObroVik.Projects.Common.Utilities.GetMajorHostVersion(AsRibbon.ADXModule.HostVersion) >= 14
          )
        return true;
      else
        return false;
    }

    /// <summary>
    /// Same root lookup as the label, with the same requirement that Collection and Owner are set.
    /// </summary>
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
  }

/// <summary>
/// Combo box component. It holds its own Items collection of child controls and raises OnChange for
/// committed text. ADXRibbonEditBox reuses everything here except the element name.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
[System.ComponentModel.ToolboxItem(false)]
[System.ComponentModel.DesignTimeVisible(false)]
public class ADXRibbonCustomComboBox : ADXRibbonCustomControl {
    private bool disposed;
    private System.ComponentModel.Container components;
    /// <summary>
    /// sizeString and maxLength are kept in fields on this class, not on AsRibbon as most other
    /// properties are.
    /// </summary>
    private string sizeString = string.Empty;
    private int maxLength;
    /// <summary>
    /// Protected so that subclasses share the same collection. It is created in InitializeComponent
    /// and disposed in Dispose.
    /// </summary>
    protected ADXRibbonControlCollection items;
    /// <summary>
    /// Re-entrancy flag that is true while OnChange handlers run. A change arriving from inside a
    /// handler still updates the text but does not call the handlers again.
    /// </summary>
    private bool inUse;
    [Description("Occurs when the value in the control is changed and committed by the user.")]
    public event ADXRibbonOnActionChange_EventHandler OnChange;

    public ADXRibbonCustomComboBox(System.ComponentModel.IContainer container) {
      container.Add(this);
      InitializeComponent();
    }
    public ADXRibbonCustomComboBox() {
      InitializeComponent();
    }
    protected override void Dispose(bool disposing) {
      if (disposing && !disposed) {
        disposed = true;
        // Runs once thanks to the disposed flag, and before base.Dispose, so the child collection
        // is released ahead of the base component.
        this.items.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.items = new ADXRibbonControlCollection(this, 1000, "Items");
    }

    [Browsable(true)]
    [DefaultValue(ADXRibbons.msrOutlookMailRead| ADXRibbons.msrOutlookMailCompose| ADXRibbons.msrExcelWorkbook| ADXRibbons.msrWordDocument| ADXRibbons.msrAccessDatabase| ADXRibbons.msrPowerPointPresentation)]
    [TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
    [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Description("Ribbon types for which the Ribbon control will be shown.")]
    public ADXRibbons Ribbons {get { return this.AsRibbon.Ribbons; } set { this.AsRibbon.Ribbons = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the control's Id.")]
    public string Id {get { return this.AsRibbon.Id; } set { this.AsRibbon.Id = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the Id of a built-in Ribbon control.")]
    public string IdMso {get { return this.AsRibbon.IdMso; } set { this.AsRibbon.IdMso = value;}}
    [Browsable(true)]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [DefaultValue(-1)]
    [Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
    [SupportedInVisualDesigner]
    [Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
    public int Image {get { return this.AsRibbon.Image; } set { this.AsRibbon.Image = value;}}
    [Browsable(true)]
    [SupportedInVisualDesigner]
    [Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
    public System.Drawing.Color ImageTransparentColor { get { return this.AsRibbon.ImageTransparentColor; } set { this.AsRibbon.ImageTransparentColor = value; } }
    [Browsable(true)]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [DefaultValue((string)null)]
    [SupportedInVisualDesigner]
    [Description("The ImageList component providing images for the control.")]
    public ImageList ImageList {get { return this.AsRibbon.ImageList; } set { this.AsRibbon.ImageList = value;}}
    [Browsable(true)]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [DefaultValue("")]
    [Description("The Id of a built-in image.")]
    public string ImageMso {get { return this.AsRibbon.ImageMso; } set { this.AsRibbon.ImageMso = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
    public string InsertAfterIdMso {get { return this.AsRibbon.InsertAfterIdMso; } set { this.AsRibbon.InsertAfterIdMso = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
    public string InsertAfterId {get { return this.AsRibbon.InsertAfterId; } set { this.AsRibbon.InsertAfterId = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
    public string InsertBeforeIdMso {get { return this.AsRibbon.InsertBeforeIdMso; } set { this.AsRibbon.InsertBeforeIdMso = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
    public string InsertBeforeId {get { return this.AsRibbon.InsertBeforeId; } set { this.AsRibbon.InsertBeforeId = value;}}
    [Browsable(true)]
    [SupportedInVisualDesigner]
    [DefaultValue("")]
    [Localizable(true)]
    [Description("The caption string of the control.")]
    public string Caption {get { return this.AsRibbon.Caption; } set { this.AsRibbon.Caption = value;}}
    [Browsable(true)]
    [DefaultValue(true)]
    [SupportedInVisualDesigner]
    [Description("True if the caption is visible.")]
    public bool ShowCaption {get { return this.AsRibbon.ShowCaption; } set { this.AsRibbon.ShowCaption = value;}}
    /// <summary>
    /// The default of 0 emits no maxLength attribute; larger values are clamped to 1024 when
    /// emitted.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(0)]
    [SupportedInVisualDesigner]
    [Description("Returns or sets the maximum size of the string, in characters, that the user may type in an edit box or combo box.")]
    public int MaxLength {get { return this.maxLength; } set { this.maxLength = value;}}
    /// <summary>
    /// Only used for the sizeString attribute in the custom branch of GetAttributes; a built-in
    /// combo box ignores it.
    /// </summary>
    [Browsable(true)]
    [SupportedInVisualDesigner]
    [DefaultValue("")]
    [Localizable(true)]
    [Description("A string, such as 'wwwwwwwwww', that determines the size of the control.")]
    public string SizeString {get { return this.sizeString; } set { this.sizeString = value;}}
    [Browsable(true)]
    [SupportedInVisualDesigner]
    [DefaultValue("")]
    [Localizable(true)]
    [Description("Returns or sets the text displayed in the control.")]
    public string Text {get { return this.AsRibbon.Text; } set { this.AsRibbon.Text = value;}}
    [Browsable(true)]
    [DefaultValue(true)]
    [SupportedInVisualDesigner]
    [Description("True if the control is enabled.")]
    public bool Enabled {get { return this.AsRibbon.Enabled; } set { this.AsRibbon.Enabled = value;}}
    [Browsable(true)]
    [DefaultValue(true)]
    [SupportedInVisualDesigner]
    [Description("True if the control is visible.")]
    public bool Visible {get { return this.AsRibbon.Visible; } set { this.AsRibbon.Visible = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    [Description("The text string shown when the user moves the mouse pointer over the control.")]
    public string SuperTip {get { return this.AsRibbon.SuperTip; } set { this.AsRibbon.SuperTip = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    [Description("The text string shown when the user moves the mouse pointer over the control.")]
    public string ScreenTip {get { return this.AsRibbon.ScreenTip; } set { this.AsRibbon.ScreenTip = value;}}
    [Browsable(true)]
    [DefaultValue("")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    [Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
    public string KeyTip {get { return this.AsRibbon.KeyTip; } set { this.AsRibbon.KeyTip = value;}}

    /// <summary>
    /// Stores the text first, so the new value is kept even when there is no handler or one is
    /// already running. Handler exceptions are wrapped and passed to the module's DoError instead
    /// of reaching the caller. inUse is reset in finally, so a throwing handler does not block
    /// later changes.
    /// </summary>
    protected override void DoInternalAction(ADXRibbonOnActionEventArgs e) {
      base.textValue = e.Text;     
      if (this.OnChange != null && !this.inUse) {
        this.inUse = true;
        try {
          this.OnChange(this, e.Control, e.Text);
        }
        catch (Exception exception) {
          AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(exception));
        }
        finally {
          this.inUse = false;
        }
      }
    }

    /// <summary>
    /// Returned regardless of IdMso or design mode. ADXRibbonEditBox overrides this method to
    /// switch element names.
    /// </summary>
    protected override string GetXmlType() {
      return  "customComboBox";
    }

    protected override SortedList GetAttributes()
    {
      SortedList attributes = new SortedList();
      IADXRibbonComponent asRibbon = this.AsRibbon; 
      if (this.IdMso != string.Empty) {
        attributes["idMso"] = asRibbon.IdMso;
        // Same early return as the label: inside a built-in owner, only idMso is emitted.
        if (this.AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
            return attributes;
        if (asRibbon.KeyTip != string.Empty)
            attributes["keytip"] = asRibbon.KeyTip;
        if (asRibbon.Caption != string.Empty)
            attributes["label"] = asRibbon.Caption;
        if (asRibbon.SuperTip != string.Empty)
            attributes["supertip"] = asRibbon.SuperTip;
        if (asRibbon.ScreenTip != string.Empty)
            attributes["screentip"] = asRibbon.ScreenTip;
        attributes["showLabel"] = asRibbon.ShowCaption ? "true" : "false"; 
        attributes["enabled"] = asRibbon.Enabled ? "true" : "false";
        // In the built-in branch, showImage is "true" only when ImageMso is set. Example: with an
        // empty ImageMso there is no imageMso attribute and showImage="false".
        if (asRibbon.ImageMso != string.Empty)
            attributes["imageMso"] = asRibbon.ImageMso;
        if (asRibbon.ImageMso != string.Empty)
            attributes["showImage"] = "true";
        else
            attributes["showImage"] = "false";
      } else {
        if (asRibbon.ADXModule.Namespace != string.Empty)
          attributes["idQ"] = "default:" + asRibbon.Id; 
        else
          attributes["id"] = asRibbon.Id;  
        // Example: a MaxLength of 0 or below adds nothing, 500 gives "500", and 5000 gives "1024".
        if (this.maxLength > 0)
            attributes["maxLength"] = this.maxLength > 1024 ? "1024" : this.maxLength.ToString();
        if (this.sizeString != string.Empty)
            attributes["sizeString"] = this.sizeString;
        if (asRibbon.ImageMso != string.Empty)
            attributes["imageMso"] = asRibbon.ImageMso;
        // The getImage callback is named only when an image index is set (Image >= 0, default -1).
        // A literal imageMso may appear alongside it when ImageMso is also set.
        if (asRibbon.Image >= 0)
            attributes["getImage"] = "getImage_Callback";
        attributes["getShowImage"] = "getShowImage_Callback";
        attributes["getKeytip"] = "getKeytip_Callback";
        attributes["getLabel"] = "getLabel_Callback";
        attributes["getSupertip"] = "getSuperTip_Callback";
        attributes["getScreentip"] = "getScreenTip_Callback";
        attributes["getShowLabel"] = "getShowLabel_Callback";
        attributes["getEnabled"] = "getEnabled_Callback";
        attributes["getText"] = "getText_Callback"; 
        // The built-in branch adds no onChange attribute; only a custom combo box names this
        // callback for committed text.
        attributes["onChange"] = "OnChange_Callback";
      }
      if (asRibbon.InsertAfterIdMso != string.Empty)
          attributes["insertAfterMso"] = asRibbon.InsertAfterIdMso;
      else if (asRibbon.InsertAfterId != string.Empty)
          attributes["insertAfterQ"] = asRibbon.InsertAfterId;
      else if (asRibbon.InsertBeforeIdMso != string.Empty)
          attributes["insertBeforeMso"] = asRibbon.InsertBeforeIdMso;
      else if (asRibbon.InsertBeforeId != string.Empty)
          attributes["insertBeforeQ"] = asRibbon.InsertBeforeId;      
      attributes["getVisible"] = "getVisible_Callback";
      return attributes;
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

    /// <summary>
    /// The only non-null child getter in this file; it returns the collection created in
    /// InitializeComponent.
    /// </summary>
    protected override ADXRibbonControlCollection GetItems()
    {
      return this.items;
    }
  }

/// <summary>
/// Edit box component. Properties, attributes, OnChange handling and Items all come from
/// ADXRibbonCustomComboBox, so it emits the same attribute set under a different element name.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
[System.ComponentModel.ToolboxItem(false)]
[System.ComponentModel.DefaultEvent("OnChange")]
[System.ComponentModel.DesignTimeVisible(false)]
public class ADXRibbonEditBox : ADXRibbonCustomComboBox {

    /// <summary>
    /// Separate from the base class's private disposed flag, so each level guards its own block
    /// independently.
    /// </summary>
    private bool disposed;
    private System.ComponentModel.Container components;

    public ADXRibbonEditBox(System.ComponentModel.IContainer container) {
      container.Add(this);
      InitializeComponent();
    }
    public ADXRibbonEditBox() {
      InitializeComponent();
    }
    protected override void Dispose(bool disposing) {
      if (disposing && !disposed) {
        disposed = true;
      }
      // base.Dispose reaches the combo box's Dispose, which disposes Items once.
      base.Dispose(disposing);
    }
    private void InitializeComponent() {
    this.components = new System.ComponentModel.Container();
    }

    /// <summary>
    /// Mirrors the label: "control" for a built-in IdMso outside design mode, otherwise "editBox".
    /// </summary>
    protected override string GetXmlType() {
      if (this.IdMso != string.Empty && !this.DesignMode)
        return "control";
      else
        return "editBox";
    }
  }
}
