/*
 * Creates remoting proxies for classes marked with the proxy attribute, and provides a designer
 * component that raises ClickOnce-related events. Each proxy the attribute creates is stored in
 * MSO.Globals.CurrentProxy before being returned. The component's private Do methods raise its
 * events. Any exception a handler throws is wrapped as an external exception and passed to
 * DoError, which shows an error dialog unless an OnError handler marks the error handled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    [AttributeUsage(AttributeTargets.Class)]
    internal class ADXProxyAttribute : System.Runtime.Remoting.Proxies.ProxyAttribute
    {
        /// <summary>
        /// Types registered as well-known or remotely activated client types use the base remoting
        /// proxy; all others get an ADXProxy transparent proxy. Either way Globals.CurrentProxy is
        /// overwritten, so it holds only the most recently created instance.
        /// </summary>
        public override MarshalByRefObject CreateInstance(Type serverType)
        {
            if (System.Runtime.Remoting.RemotingConfiguration.IsWellKnownClientType(serverType) != null 
                || System.Runtime.Remoting.RemotingConfiguration.IsRemotelyActivatedClientType(serverType) != null)
            {
                MSO.Globals.CurrentProxy = base.CreateInstance(serverType);
                return MSO.Globals.CurrentProxy;
            }

            MSO.Globals.CurrentProxy = (MarshalByRefObject)new MSO.ADXProxy(serverType).GetTransparentProxy();
            return MSO.Globals.CurrentProxy;
        }
    }

    [ToolboxItem(false)]
    [ComVisible(false)]
    public class ADXClickOnceModule : Component
    {                                    
        private bool disposed;
        private string moduleName = string.Empty;
                     
        #region ctors & disposer
        public ADXClickOnceModule(IContainer container)
        {
            // Adding to the container first lets the container dispose this component along with
            // its other members.
            container.Add(this);            
            InitializeComponent();
        }
        public ADXClickOnceModule()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)        
        {
            // The flag records only the first disposing call; base.Dispose still runs on every
            // call.
            if(disposing && !disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion ctors & disposer     
        
        #region Component Designer generated code
        private void InitializeComponent()
        {                        
        }      
        #endregion Component Designer generated code

        #region public              
        [Description("A custom string value that identifies the component.")]
        [DefaultValue("")]
        [Browsable(true)]
        public string ModuleName
        {
            get { return this.moduleName; }
            set
            {
                // Null and empty values are ignored, so once a name is set it cannot be cleared
                // back to the empty default.
                if (value != string.Empty && value != null)
                {
                    this.moduleName = value;
                }
            }
        }

        #endregion public              

        #region Events       
        [Description("Occurs when the code of the ClickOnce module generates an exception.")]
        public event ADXError_EventHandler OnError;
        [Browsable(true), Description("Occurs when handling of a ClickOnce action is required.")]
        public event ADXClickOnceAction_EventHandler OnClickOnceAction;
        [Browsable(true), Description("Occurs when the ClickOnce Application is invoked by the user.")]
        public event ADXClickOnceUI_EventHandler OnShowClickOnceCustomUI;

        /// <summary>
        /// The sender's type name goes into the dialog title, and OnError handlers get the first
        /// chance to handle the exception.
        /// </summary>
        private void DoError(object sender, Exception e)
        {
            ADXErrorEventArgs ex = new ADXErrorEventArgs(e);
            if (this.OnError != null)
            {
                this.OnError(ex);
            }
            // The dialog appears whenever Handled is still false after OnError, including when no
            // OnError handler is attached.
            if (!ex.Handled)
            {
                string ssss;
                // Exceptions wrapped by the Do methods below come from handler code, so they get
                // the add-in wording rather than the library wording.
                if (e is ADXExternalException)
                    ssss = "An error occured in the code of the add-in. See 'Details' section to get more detailed information about the error.";
                else
                    ssss = "An error occured in the code of Add-in Express .NET (MS Office) library. See 'Details' section to get more detailed information about the error.";
                ADXExceptionManager.ShowDialog(String.Format("{0} error: the add-in has fired an exception. ", sender.GetType().FullName),
                    ssss, e, MessageBoxButtons.OK, MessageBoxIcon.Hand, ADXExceptionManager.UserErrorDefaultButton.Default);
            }
        }

        /// <summary>
        /// The raw flags are cast to ADXClickOnceAction without checking, so an undefined value
        /// reaches handlers as an unnamed enum value. A throwing handler is reported through
        /// DoError with this module as sender.
        /// </summary>
        private void DoClickOnceAction(int flags)
        {
            if (this.OnClickOnceAction != null)
            {
                try
                {
                    this.OnClickOnceAction(this, (ADXClickOnceAction)flags);
                }
                catch(Exception ex)
                {
                    this.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        private void DoShowClickOnceCustomUI(Dictionary<string, object> properties)
        {
            // The event args wrapping the properties dictionary are built only when a handler is
            // attached.
            if (this.OnShowClickOnceCustomUI != null)
            {
                try
                {
                    ADXClickOnceUIEventArgs E = new ADXClickOnceUIEventArgs(properties);
                    this.OnShowClickOnceCustomUI(this, E);
                }
                catch (Exception ex)
                {
                    this.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        #endregion Events
    }
}
