/*
 * Raises Access application events (database opened or closed, current object changed, idle timer)
 * to add-in code that subscribes to them. Other code in the assembly calls the internal Do
 * methods; each one checks for subscribers, raises the event with this component as sender, and
 * catches any exception a handler throws. A caught exception is wrapped with
 * ADXExternalException.Wrap and passed to the add-in module's DoError, so handler failures are
 * reported there rather than thrown back to the code that raised the event.
 */
namespace ObroVik.MSO
{
   #region Using directives

   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Runtime.InteropServices;

   #endregion

    /// <summary>
    /// Represents the Add-in Express for Access Programming object.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(true)]
    [ToolboxBitmap(typeof(ADXAccessAppEvents), "Access.bmp")]
    
    [ComVisible(false)]
    public class ADXAccessAppEvents : ADXBaseAppEvents
    {
        #region Designer generated code 
        
        private System.ComponentModel.Container components = null;

        [Category("Application"), Description("Occurs when a database is opened.")]
        public event EventHandler OpenDatabase;
        [Category("Application"), Description("Occurs when a database is closed.")]
        public event EventHandler CloseDatabase;
        /// <summary>
        /// Unlike the other events, this one uses its own delegate so handlers receive the object
        /// name, type and state directly.
        /// </summary>
        [Category("Application"), Description("Occurs when the user manipulates the UI.")]
        public event ADXAccessObjectChanged_EventHandler CurrentObjectChanged;
        [Category("Application"), Description("Occurs when the internal timer interval has elapsed.")]
        public event EventHandler AccessIdle;

        // Designer

        public ADXAccessAppEvents(System.ComponentModel.IContainer container)
        {
    	    // Required by Windows.Forms Class Composition Designer
    	    container.Add(this);
    	    InitializeComponent();
        }

        public ADXAccessAppEvents()
        {
    	    // Required by Windows.Forms Class Composition Designer
    	    InitializeComponent();
        }
       
        private void InitializeComponent()
        {
    	    components = new System.ComponentModel.Container();
        }
       #endregion

        #region Properties
        /// <summary>
        /// A fixed display name for this event source, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string ClassName
        { 
            get
            { 
                return "Microsoft Access Events";
            } 
        }
        #endregion

        #region Internal Access Events
        /// <summary>
        /// The null check matters because invoking an event with no subscribers would throw
        /// NullReferenceException.
        /// </summary>
        internal void DoOpenDatabase()
        {
            if (this.OpenDatabase != null)
            {
                try
                {
                    this.OpenDatabase(this, EventArgs.Empty);
                }
                catch (System.Exception E)
                {
                    // The exception is not rethrown, and because a multicast invocation stops at
                    // the first throwing handler, any handlers after it do not run for this raise.
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        internal void DoCloseDatabase()
        {
            if (this.CloseDatabase != null)
            {
                try
                {
                    this.CloseDatabase(this, EventArgs.Empty);
                }
                catch (System.Exception E)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// The name, type and state are passed to handlers exactly as received, with no validation.
        /// </summary>
        internal void DoCurrentObjectChanged(string name, ADXAcObjectType objType, ADXAcObjectState objState)
        {
            if (this.CurrentObjectChanged != null)
            {
                try
                {
                    this.CurrentObjectChanged(this, name, objType, objState);
                }
                catch (System.Exception E)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Follows the same check, raise and report pattern as the other events, so an idle handler
        /// failure goes to DoError.
        /// </summary>
        internal void DoAccessIdle()
        {
            if (this.AccessIdle != null)
            {
                try
                {
                    this.AccessIdle(this, EventArgs.Empty);
                }
                catch (System.Exception E)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }
        #endregion
    }
}
