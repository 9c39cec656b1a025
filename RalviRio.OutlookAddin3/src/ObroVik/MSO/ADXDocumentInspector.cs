/*
 * Base component for document inspectors. It exposes a name, a description, a default selection
 * and the supported hosts, and routes the interface calls to the OnInspect and OnFix events. Each
 * interface call first resets its ref outputs to an OK status and empty strings, passes them to
 * the handler in event arguments and copies the handler's values back. A handler exception is
 * shown in an error dialog and leaves the outputs at their reset values. The COM registration
 * hooks create an instance of the registered subclass, read its settings and write or remove
 * machine-wide registry keys for each host.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    #region ADXDocumentInspector
    [Guid("A8094684-690A-4ff2-BEAD-97C73BA8F80C"), ToolboxItem(false)]
    public class ADXDocumentInspector : System.ComponentModel.Component, IDocumentInspector
    {
        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion

        private System.ComponentModel.Container components = null;
        public ADXDocumentInspector()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        #region IDispose and OnDispose
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        /// <summary>
        /// A bit set of host applications; registration writes one key for each set bit that it
        /// checks.
        /// </summary>
        private ADXOfficeHostApp supportedApps;
        [DefaultValue(ADXOfficeHostApp.ohaUnknown),
        Editor("ObroVik.Design.ADXSupportedAppsEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
        Browsable(true), 
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter("ObroVik.Design.ADXHostAppSetConvertor, ObroVik.Design.2005"),
        Description("Specifies what host applications will be supported by the document inspector.")]
        public ADXOfficeHostApp SupportedApps
        {
            get { return supportedApps; }
            set { supportedApps = value;}
        }

        private string inspectorName = string.Empty;
        [Browsable(true), DefaultValue("")]
        [Description("")]
        public string InspectorName
        {
            get { return inspectorName;}
            set { inspectorName = value;}
        }

        /// <summary>
        /// Written to the registry as 1 or 0 under the Selected value.
        /// </summary>
        private bool selected = true;
        [DefaultValue(""),
        Browsable(true),
        Description("")]
        public bool Selected
        {
            get { return selected;}
            set { selected = value;}
        }

        private string description = string.Empty;
        [DefaultValue(""),
        Browsable(true),
        Description("")]
        public string Description
        {
            get { return description;}
            set { description = value;}
        }


        public event ADXDocumentInspect_EventHandler OnInspect;
        public event ADXDocumentFix_EventHandler OnFix;

        /// <summary>
        /// Returns the stored name and description through the ref parameters.
        /// </summary>
        void IDocumentInspector.GetInfo(ref string Name, ref string Desc)
        {
            Name = this.inspectorName;
            Desc = this.description;
        }

        void IDocumentInspector.Inspect(object Doc, ref ADXDocInspectorStatus Status, ref string Result, ref string Action)
        {
            // The outputs default to an OK status and empty strings, which is what the host
            // receives when no OnInspect handler is attached.
            Result = string.Empty;
            Action = string.Empty;
            Status = ADXDocInspectorStatus.isInspectorStatusDocOk;

            try
            {
                if (OnInspect != null)
                {
                    ADXDocumentInspectEventArgs ev = new ADXDocumentInspectEventArgs(Doc, Status, Result, Action);
                    OnInspect(this, ev);

                    // Values are copied back only after the handler returns; if it throws, the
                    // defaults set above remain.
                    Result =  ev.Result;
                    Action =  ev.Action;
                    Status =  ev.Status;
                }
            }
            catch(Exception e)
            {
                this.DoError(this, e);
            }
        }

        void IDocumentInspector.Fix(object Doc, int Hwnd, ref ADXDocInspectorStatus Status, ref string Result)
        {
            // Follows the same pattern as Inspect: the window handle is passed through to the
            // handler, and there is no Action output.
            Result = string.Empty;
            Status = ADXDocInspectorStatus.isInspectorStatusDocOk;

            try
            {
                if (OnFix != null)
                {
                    ADXDocumentFixEventArgs ev = new ADXDocumentFixEventArgs(Doc, Hwnd, Status, Result);
                    OnFix(this, ev);

                    Result = ev.Result;
                    Status = ev.Status;
                }
            }
            catch(Exception e)
            {
                this.DoError(this, e);
            }
        }

        private void DoError(object sender, Exception e)
        {
            // Builds a message naming the inspector and a caption naming the sender's full type
            // name, and shows both with the exception in an error dialog with an OK button.
            string message = string.Format(
                "Error occured in the code of the {0} document inspector. See 'Details' section to get more detailed information about the error.", this.InspectorName);
            ADXExceptionManager.ShowDialog(string.Format("{0} error: the add-in has fired an exception. ", sender.GetType().FullName),
               message, e, MessageBoxButtons.OK, MessageBoxIcon.Error, ADXExceptionManager.UserErrorDefaultButton.Default);
        }

        private static string GetRegKey(ADXOfficeHostApp host, string name)
        {
            // Maps the host flag to an index into adxOfficeAppKeys and places that application's
            // key name and the inspector name in the Document Inspectors path. An empty name gives
            // the Document Inspectors key itself, with a trailing separator.
            int index = ObroVik.Projects.Common.Utilities.IndexOfApp(host);
            return string.Format(@"Software\Microsoft\Office\12.0\{0}\Document Inspectors\{1}", ADXConstants.adxOfficeAppKeys[index], name);
        }

        [ComRegisterFunction()]
        public static void DocumentInspectorRegister(System.Type t)
        {
            // Skipped for the base class, so only subclasses register. The subclass is created
            // through its parameterless constructor to read its settings and is disposed in the
            // finally block.
            if (!t.Equals(typeof(ADXDocumentInspector)))
            {
                Guid guid = t.GUID;
                // The B format wraps the hyphenated GUID in braces.
                string clsid = guid.ToString("B");

                ADXDocumentInspector inspector = null;
                try
                {
                    inspector = Activator.CreateInstance(t) as ADXDocumentInspector;
                    // Nothing is written for an inspector without a name.
                    if (inspector.InspectorName != string.Empty)
                    {
                        // Tests each single-bit value 1, 2, 4 and so on up to 1024, eleven values
                        // in all. For example, SupportedApps 5 has bits 1 and 4 set, which gives
                        // two keys under the local machine hive, each holding CLSID and Selected
                        // values.
                        for (int i = 1; i <= 1024; i *= 2)
                        {
                            if (((int)inspector.SupportedApps & i) == i)
                            {
                                using (ADXRegistry reg = ADXRegistry.LocalMachine.CreateKey(GetRegKey((ADXOfficeHostApp)i, inspector.InspectorName)))
                                {
                                    if (reg.CurrentKey != null)
                                    {
                                        reg.CurrentKey.SetValue("CLSID", clsid);
                                        reg.CurrentKey.SetValue("Selected", inspector.Selected ? 1 : 0);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (inspector != null)
                        inspector.Dispose();
                }
                
            }
        }

        [ComUnregisterFunction()]
        public static void DocumentInspectorUnregister(System.Type t)
        {
            if (!t.Equals(typeof(ADXDocumentInspector)))
            {
                ADXDocumentInspector inspector = null;
                try
                {
                    inspector = Activator.CreateInstance(t) as ADXDocumentInspector;
                    if (inspector.InspectorName != string.Empty)
                    {
                        // Tries the single-bit values 1, 2, 4 and 8 without consulting
                        // SupportedApps. Where the inspector's key exists, it opens the parent key
                        // writable and deletes the inspector's subtree from it.
                        for (int i = 1; i <= 8; i *= 2)
                        {
                            using (ADXRegistry registry = ADXRegistry.LocalMachine.OpenKey(GetRegKey((ADXOfficeHostApp)i, inspector.InspectorName), false))
                            {
                                if(registry.CurrentKey != null)
                                {
                                    using (ADXRegistry innerRegistry = ADXRegistry.LocalMachine.OpenKey(GetRegKey((ADXOfficeHostApp)i, string.Empty), true))
                                    {
                                        if(innerRegistry.CurrentKey != null)
                                            innerRegistry.CurrentKey.DeleteSubKeyTree(inspector.InspectorName);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (inspector != null)
                        inspector.Dispose();
                }
            }
        }
    }
    #endregion

}
