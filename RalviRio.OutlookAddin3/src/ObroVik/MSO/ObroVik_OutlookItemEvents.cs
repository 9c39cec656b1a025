using System;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    #region ADXOutlookItemEvents

    /// <summary>
    /// Provides the base class for the classes that allow the add-in access to the
    /// Outlook object model item events and actions.
    /// </summary>
    public abstract class ADXOutlookItemEvents: IDisposable
    {
        /// <summary>
        /// Guards Free so the sink is disposed only once.
        /// </summary>
        private bool disposed = false;
        private ADXOlItemEvents_BaseLogic sinkHelper;
        private ADXAddinModule module;

        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that a new attachment has been added to the Attachments collection of an item.
        /// </summary>
        public abstract void ProcessAttachmentAdd(Object attachment);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an attachment has been read.
        /// </summary>
        public abstract void ProcessAttachmentRead(Object attachment);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an attachment is being saved.
        /// </summary>
        public abstract void ProcessBeforeAttachmentSave(Object attachment, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that contact names are being checked before the item is sent.
        /// </summary>
        public abstract void ProcessBeforeCheckNames(ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that a request to close an item is received.
        /// </summary>
        public abstract void ProcessClose(ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that a custom action has been invoked on a folder associated with an Outlook form.
        /// </summary>
        public abstract void ProcessCustomAction(Object action, Object response, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that the value of a Property of an item has changed.
        /// </summary>
        public abstract void ProcessCustomPropertyChange(string name);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an Item object has been forwarded.
        /// </summary>
        public abstract void ProcessForward(Object forward, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that a Mail or Appointment item is being opened via the Open method.
        /// </summary>
        public abstract void ProcessOpen(ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that the value of a Property of an item has changed.
        /// </summary>
        public abstract void ProcessPropertyChange(string name);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an Item object has been read.
        /// </summary>
        public abstract void ProcessRead();
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that the user has replied to an Item object.
        /// </summary>
        public abstract void ProcessReply(Object response, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that the user has replied to all recipients of an Item object.
        /// </summary>
        public abstract void ProcessReplyAll(Object response, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an item is about to be sent.
        /// </summary>
        public abstract void ProcessSend(ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that changes to an item are being saved.
        /// </summary>
        public abstract void ProcessWrite(ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an item is about to be deleted.
        /// </summary>
        public abstract void ProcessBeforeDelete(object item, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an attachment has been removed from an item.
        /// </summary>
        public abstract void ProcessAttachmentRemove(Object attachment);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that a file that was attached to an item is about to be added to a collection and become part of the item.
        /// </summary>
        public abstract void ProcessBeforeAttachmentAdd(Object attachment, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that the preview of an item that has a file attached to it is about to be displayed in the reading pane.
        /// </summary>
        public abstract void ProcessBeforeAttachmentPreview(Object attachment, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that a file that was attached to an item is about to be opened.
        /// </summary>
        public abstract void ProcessBeforeAttachmentRead(Object attachment, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that a file that was attached to an item is about to be written to a temporary file on the disk.
        /// </summary>
        public abstract void ProcessBeforeAttachmentWriteToTempFile(Object attachment, ADXCancelEventArgs e);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an item has been closed and that all references and pointers have been released.
        /// </summary>
        public abstract void ProcessUnload();
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an unsaved item is about to be saved automatically.
        /// </summary>
        public abstract void ProcessBeforeAutoSave(ADXCancelEventArgs e);
        /// <summary>
        /// A virtual method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an item reading action has been occurred.
        /// </summary>
        public virtual void ProcessBeforeRead() { }
        /// <summary>
        /// A virtual method that notifies an ObroVik.MSO.ADXOlItemEvents_SinkHelper that an item writing action has been occurred.
        /// </summary>
        public virtual void ProcessAfterWrite() { }

        /// <summary>
        /// Creates an instance of the ObroVik.MSO.ADXOutlookItemEvents class.
        /// </summary>
        /// <param name="module"></param>
        public ADXOutlookItemEvents(ADXAddinModule module)
        {
            if (module == null)
                throw new ApplicationException("The reference is not set to an instance of the ADXAddinModule class.");
            this.module = module;
            // Host major version 9 uses the older event interface; every other version gets the
            // version 10 helper.
            if (ObroVik.Projects.Common.Utilities.GetMajorHostVersion(module.HostVersion) == 9)
                this.sinkHelper = new ADXOlItemEvents_SinkHelper(module, this);
            else
                this.sinkHelper = new ADXOlItemEvents_10_SinkHelper(module, this);
        }

        /// <exclude/>
        ~ADXOutlookItemEvents()
        {
            Dispose();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources. 
        /// </summary>
        public void Dispose()
        {
            Free();
            GC.SuppressFinalize(this);
        }

        private void Free()
        {
            if (!disposed)
            {
                disposed = true;
                if (this.sinkHelper != null)
                    this.sinkHelper.Dispose();
            }
        }

        /// <summary>
        /// Represents an item.
        /// </summary>
        public object ItemObj { get { return this.sinkHelper.ItemObj; } }
        /// <summary>
        /// Gets the add-in module instance.
        /// </summary>
        public ADXAddinModule Module { get { return this.module; } }
        /// <summary>
        /// Determines whether or not the ObroVik.MSO.ADXOlItemEvents_SinkHelper is connected to the Outlook application.
        /// </summary>
        public bool IsConnected { get { return this.sinkHelper.IsConnected; } }

        /// <summary>
        /// Gets a value indicating whether the ObroVik.MSO.ADXOlItemEvents_SinkHelper is connected to a specified item.
        /// </summary>
        /// <param name="olItem"></param>
        /// <param name="eventClassReleasesComObject"></param>
        /// <returns></returns>
        public bool ConnectTo(Object olItem, bool eventClassReleasesComObject)
        {
            // Unlike the folder classes this does not check for a null item; a null item just
            // leaves the helper unconnected.
            return this.sinkHelper.ConnectTo(olItem, eventClassReleasesComObject);
        }

        /// <summary>
        /// Removes the connection to the Outlook application.
        /// </summary>
        public void RemoveConnection()
        {
            this.sinkHelper.RemoveConnection();
        }
    }
    #endregion

    #region ADXOlItemEvents_BaseLogic

    /// <summary>
    /// Implements the base interface containing all the members of the 
    /// Outlook.ItemEvents interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class ADXOlItemEvents_BaseLogic: IDisposable
    {
        /// <summary>
        /// Set only after RemoveConnection in Free, so a throwing disconnect would still run again
        /// on a later Dispose.
        /// </summary>
        private bool disposed = false;		
        private IConnectionPointContainer oConnPointContainer = null;		
        private IConnectionPoint m_oConnectionPoint = null;
        private int m_Cookie = 0;
        private Object olItemObj = null;
        protected ADXAddinModule module;
        private bool connected = false;
        private bool owner4Folder = false;
        protected ADXOutlookItemEvents wrapper;

        /// <exclude/>
        internal ADXOlItemEvents_BaseLogic(ADXAddinModule module, ADXOutlookItemEvents wrapper)
		{
			this.module = module;
            this.olItemObj = null;
            this.wrapper = wrapper;
        }

        // **********************************************************************
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources. 
        /// </summary>
        // **********************************************************************		
		public void Dispose()
		{
			Free();
			GC.SuppressFinalize(this); 
		}

        private void Free()
        {
            if (!disposed)
            {
                RemoveConnection();
                disposed = true;
            }
        }
        internal Object ItemObj
        {
            get
            {
                return this.olItemObj;
            }
        }

        internal bool IsConnected
        {
            get
            {
                return this.connected;
            }
        }

        /// <summary>
        /// Returns true only when the item's event sink was advised; errors are swallowed and leave
        /// false.
        /// </summary>
        internal bool ConnectTo(Object olItem, bool own)
        {
            if (module.HostType != ADXOfficeHostApp.ohaOutlook)
                return false;

            // An earlier advise is removed first, so one helper listens to at most one item.
            if (m_Cookie != 0)
				RemoveConnection();
            lock (this)
            {
                try
                {
                    this.olItemObj = olItem;
                    // A null item leaves the helper unconnected and returns false.
                    if (this.olItemObj != null)
                    {
                        this.owner4Folder = own;
                        // Subclasses supply the event interface id, so one advise routine serves
                        // each item event interface.
                        Guid GUID = new Guid(GetGUID());
                        oConnPointContainer = (IConnectionPointContainer)olItem;
                        oConnPointContainer.FindConnectionPoint(ref GUID, out m_oConnectionPoint);
                        if (m_oConnectionPoint != null)
                        {
                            m_oConnectionPoint.Advise(this, out m_Cookie);
                            // A non-zero cookie marks the advise as live.
                            this.connected = m_Cookie > 0;
                        }
                        this.oConnPointContainer = null;
                    }
                }
                catch
                {
                }
            }
            return this.connected;
        }

		internal void RemoveConnection()
		{
			lock(this)
			{
				try
				{
					if (m_Cookie != 0)
					{
						if (m_oConnectionPoint != null) 
						{
							m_oConnectionPoint.Unadvise(m_Cookie);
							Marshal.ReleaseComObject(m_oConnectionPoint);
							// The item is released only when the caller passed ownership on
							// connect.
							if (this.owner4Folder)
								Marshal.ReleaseComObject(olItemObj);
						}
					}
				}
				catch
				{}
				finally
				{
					// Fields are reset even when Unadvise throws, so the helper can always be
					// connected again.
					m_Cookie = 0;
					this.olItemObj = null;
					this.connected = false;
					this.owner4Folder = false;
					m_oConnectionPoint = null;
				}
			}
		}

        /// <summary>
        /// Must return the string form of the event interface id that this sink implements.
        /// </summary>
        protected abstract string GetGUID();
    }
    #endregion

    #region ADXOlItemEvents_SinkHelper

    /// 
    /// Implements the interface containing all the members of the 
    /// Outlook.ItemEvents interface.
    /// 
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ADXOlItemEvents_SinkHelper : ADXOlItemEvents_BaseLogic, IOutlookItemEvents
    {
        /// <exclude/>
        internal ADXOlItemEvents_SinkHelper(ADXAddinModule module, ADXOutlookItemEvents wrapper):
            base(module, wrapper)
		{
		}

		/// <exclude/>
		~ADXOlItemEvents_SinkHelper()
		{
			Dispose();
		}

        /// <summary>
        /// The id of the event interface this class implements; it must match IOutlookItemEvents or
        /// Advise fails.
        /// </summary>
        protected override string GetGUID()
        {
            return "0006303A-0000-0000-C000-000000000046";
        }

        #region Interface IOutlookItemEvents implementation
        void IOutlookItemEvents.AttachmentAdd(Object attachment)
        {
            try
            {
                this.wrapper.ProcessAttachmentAdd(attachment);
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                // The attachment passed in is released after the handler returns, so handlers must
                // not keep it.
                Globals.ReleaseComObject(attachment);
            }
        }

        void IOutlookItemEvents.AttachmentRead(Object attachment)
        {
            try
            {
                this.wrapper.ProcessAttachmentRead(attachment);
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                Globals.ReleaseComObject(attachment);
            }
        }

        void IOutlookItemEvents.BeforeAttachmentSave(Object attachment, ref Boolean cancel)
        {
            try
            {
                // A fresh args object per event; cancel is written back only if the handler
                // returns normally.
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessBeforeAttachmentSave(attachment, cea);
                // If the handler throws, this line is skipped and the cancel value from Outlook is
                // left as it was.
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                Globals.ReleaseComObject(attachment);
            }
        }

        void IOutlookItemEvents.BeforeCheckNames(ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessBeforeCheckNames(cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }

        void IOutlookItemEvents.Close(ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessClose(cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }

        void IOutlookItemEvents.CustomAction(Object action, Object response, ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessCustomAction(action, response, cea);
                // Both action and response are released in finally once the handler returns.
                cancel = cea.Cancel;

            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                Globals.ReleaseComObject(action);
                Globals.ReleaseComObject(response);
            }
        }

        /// <summary>
        /// Name-only events pass no COM object, so nothing is released.
        /// </summary>
        void IOutlookItemEvents.CustomPropertyChange(string name)
        {
            try
            {
                this.wrapper.ProcessCustomPropertyChange(name);
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }

        void IOutlookItemEvents.Forward(Object forward, ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessForward(forward, cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                // The forward item is released after the handler, so handlers must copy what they
                // need during the call.
                Globals.ReleaseComObject(forward);
            }
        }

        void IOutlookItemEvents.Open(ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessOpen(cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }

        void IOutlookItemEvents.PropertyChange(string name)
        {
            try
            {
                this.wrapper.ProcessPropertyChange(name);
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }

        void IOutlookItemEvents.Read()
        {
            try
            {
                this.wrapper.ProcessRead();
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }

        void IOutlookItemEvents.Reply(Object response, ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessReply(response, cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                // The reply item is released once the handler returns.
                Globals.ReleaseComObject(response);
            }
        }

        void IOutlookItemEvents.ReplyAll(Object response, ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessReplyAll(response, cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                Globals.ReleaseComObject(response);
            }
        }

        void IOutlookItemEvents.Send(ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessSend(cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }

        /// <summary>
        /// An exception in the handler leaves cancel untouched, so the save goes ahead unless
        /// Outlook had already set it.
        /// </summary>
        void IOutlookItemEvents.Write(ref Boolean cancel)
        {
            try
            {
                ADXCancelEventArgs cea = new ObroVik.MSO.ADXCancelEventArgs();
                this.wrapper.ProcessWrite(cea);
                cancel = cea.Cancel;
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }
        #endregion
    }
    #endregion
}
