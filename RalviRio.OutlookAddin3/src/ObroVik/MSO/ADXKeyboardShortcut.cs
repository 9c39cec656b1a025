/*
 * Holds one keyboard shortcut: whether it is enabled, which Office host applications it applies
 * to, and its key combination. The ShortcutText setter normalizes the key combination into a Ctrl,
 * Shift, Alt prefix followed by the remaining letters and digits. DoAction raises the Action event
 * and reports any handler exception through the module assigned to AddinModule, so the exception
 * does not escape.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    [ToolboxBitmap(typeof(ObroVik.MSO.ADXKeyboardShortcut), "Shortcut.bmp")]
    [DesignTimeVisible(true)]
    [ComVisible(false)]
    [Designer("ObroVik.Design.ADXShortcutsDesigner, ObroVik.Design.2005")]
    [ToolboxItem(false)]
    public sealed class ADXKeyboardShortcut : System.ComponentModel.Component
    {
        private System.ComponentModel.Container components;

        private bool enabled = true;
        private string shortcutText = "";
        /// <summary>
        /// Defaults to all eleven host flags combined; the DefaultValue on SupportedApps repeats
        /// the same set, so the designer writes the property only after it has been changed.
        /// </summary>
        private ADXOfficeHostApp adxHostAppSet = ADXOfficeHostApp.ohaExcel |
            ADXOfficeHostApp.ohaWord |
            ADXOfficeHostApp.ohaOutlook |
            ADXOfficeHostApp.ohaPowerPoint |
            ADXOfficeHostApp.ohaAccess |
            ADXOfficeHostApp.ohaProject |
            ADXOfficeHostApp.ohaFrontPage |
            ADXOfficeHostApp.ohaMapPoint |
            ADXOfficeHostApp.ohaVisio |
            ADXOfficeHostApp.ohaPublisher |
            ADXOfficeHostApp.ohaInfoPath;

        private ADXAddinModule addinModule;


        /// <summary>
        /// Registers the component with the container for disposal; a null container throws before
        /// initialization.
        /// </summary>
        public ADXKeyboardShortcut(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ADXKeyboardShortcut()
        {
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        [Browsable(true)]
        [DefaultValue(true)]
        [Description("True if the keyboard shortcut is enabled.")]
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

        [Description("Returns or sets the host applications supported by the shortcut.")]
        [Browsable(true)]
        [DefaultValue(ADXOfficeHostApp.ohaExcel |
            ADXOfficeHostApp.ohaWord |
            ADXOfficeHostApp.ohaOutlook |
            ADXOfficeHostApp.ohaPowerPoint |
            ADXOfficeHostApp.ohaAccess |
            ADXOfficeHostApp.ohaProject |
            ADXOfficeHostApp.ohaFrontPage |
            ADXOfficeHostApp.ohaMapPoint |
            ADXOfficeHostApp.ohaVisio |
            ADXOfficeHostApp.ohaPublisher |
            ADXOfficeHostApp.ohaInfoPath)]
        [TypeConverter("ObroVik.Design.ADXHostAppSetConvertor, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXSupportedAppsEditor, ObroVik.Design.2005",
			"System.Drawing.Design.UITypeEditor, System.Drawing")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public ADXOfficeHostApp SupportedApps
        {
            get
            {
                return adxHostAppSet;
            }
            set
            {
                adxHostAppSet = value;
            }
        }

        [Description("Returns or sets the key combination for the current instance of the shortcut component.")]
        [Browsable(true)]
        [DefaultValue("")]
        [Editor("ObroVik.Design.ADXShortcutEditor, ObroVik.Design.2005",
			"System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Localizable(true)]
        public string ShortcutText
        {
            get
            {
                return this.shortcutText;
            }
            set
            {
                if (value != null)
                {
                    // Surrounding spaces are trimmed first; a whitespace-only value becomes empty,
                    // skips normalization and is stored as the empty string.
                    shortcutText = value.Trim();

                    if (shortcutText != string.Empty)
                    {
                        // Modifiers are collected in a fixed order, Ctrl then Shift then Alt,
                        // whatever their order in the input, and only the first occurrence of each
                        // word is removed.
                        string sHotKeyText = string.Empty;

                        int iStartIndex = Utilities.IndexOfADXString(shortcutText, "CTRL");
                        if (iStartIndex >= 0)
                        {
                            sHotKeyText += "Ctrl+";
                            // Removing the matched word keeps its letters out of the key scan
                            // below; the count passed is the word's length, 4 here, 5 for SHIFT
                            // and 3 for ALT.
                            shortcutText = shortcutText.Remove(iStartIndex, 4);
                        }

                        iStartIndex = Utilities.IndexOfADXString(shortcutText, "SHIFT");
                        if (iStartIndex >= 0)
                        {
                            sHotKeyText += "Shift+";
                            shortcutText = shortcutText.Remove(iStartIndex, 5);
                        }

                        iStartIndex = Utilities.IndexOfADXString(shortcutText, "ALT");
                        if (iStartIndex >= 0)
                        {
                            sHotKeyText += "Alt+";
                            shortcutText = shortcutText.Remove(iStartIndex, 3);
                        }

                        // After Utilities.ToUpperADXString, every character that is not a letter
                        // or digit is dropped, including '+' separators and spaces. Example:
                        // 'CTRL+ALT+ F10' loses CTRL to give '+ALT+ F10', then ALT to give '++
                        // F10'; the loop keeps 'F10', so 'Ctrl+Alt+F10' is stored.
                        shortcutText = Utilities.ToUpperADXString(shortcutText);

                        for (int i = 0; i < shortcutText.Length; i++)
                        {
                            if (char.IsLetterOrDigit(shortcutText[i]))
                            {
                                sHotKeyText += shortcutText[i];
                            }
                        }

                        // Input made only of modifiers yields text ending in '+', for example
                        // 'Ctrl+' from 'CTRL'.
                        shortcutText = sHotKeyText;
                    }
                }
                else
                {
                    // Null is stored as the empty string, so the getter never returns null.
                    shortcutText = string.Empty;
                }
            }
        }

        internal ADXAddinModule AddinModule
        {
            get
            {
                return addinModule;
            }
            set
            {
                addinModule = value;
            }
        }

        [Description("Occurs when the user presses the shortcut key combination in the host application.")]
        public event ADXAction_EventHandler Action;


        /// <summary>
        /// The component is the only argument passed to handlers; a handler exception is wrapped
        /// and sent to the AddinModule's DoError instead of propagating.
        /// </summary>
        internal void DoAction()
        {
            if (Action != null)
            {
                try
                {
                    Action(this);
                }
                catch (Exception ex)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }


        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
