/*
 * Presents an Office command bar edit box as a component built on the shared combo-box base. It
 * reports its control type as an edit box, so the base's connection and initialization code treats
 * it as text rather than a list. Every list hook is overridden to return zero or an empty string
 * and to ignore writes. Text routes through the base's GetText and SetText, which use the live
 * control when connected and a cached string otherwise.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
    #region ADXCommandBarEdit
    [ToolboxItem(false), DesignTimeVisible(false), System.Runtime.InteropServices.ComVisible(false)]
    [Designer("ObroVik.Design.ADXCommandBarEditDesigner, ObroVik.Design.2005"), 
    DefaultEvent("Click")]
    public sealed class ADXCommandBarEdit: ADXCustomCommandBarComboBox
    {
        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // ADXCommandBarEdit
            // 
        }
        #endregion

        public ADXCommandBarEdit(System.ComponentModel.IContainer container) : base(container) { InitializeComponent(); }
        public ADXCommandBarEdit() : base() { InitializeComponent(); }

        protected override void Dispose(bool disposing)
        {
            base.Dispose( disposing );
        }

        // Methods
        protected override int GetDropdownLines() { return default(int); }
        /// <summary>
        /// Together with GetDropdownLines, these overrides neutralise every list hook: reads give 0
        /// or an empty string and writes are dropped, so no list call reaches the live control.
        /// </summary>
        protected override void SetDropdownLines(int value) { }
        protected override int GetDropDownWidth() { return default(int); }
        protected override void SetDropDownWidth(int value) { }
        protected override string GetItem(int index) { return ""; }
        protected override void SetItem(int index, string value) { }
        protected override int GetListCount() { return default(int); }
        protected override int GetListHeaderCount() { return default(int); }
        protected override void SetListHeaderCount(int value) { }
        protected override int GetListIndex() { return default(int); }
        protected override void SetListIndex(int value) { }

        // Text
        [
        DefaultValue(""), 
        SupportedInVisualDesigner, 
        Localizable(true), 
        Browsable(true), 
        Description("The text associated with the edit box.")
        ]
        public new string Text
        {
            // Reads the live control's text when connected and the cached copy otherwise; a
            // failing write is swallowed inside SetText and leaves the cached text unchanged.
            get { return GetText(); }
            set { SetText(value); }
        }

        protected override object GetSupportedTypeControl()
        {
            return MsoControlType.msoControlEdit;
        }
    }
    #endregion
}
