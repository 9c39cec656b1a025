/*
 * Lets an add-in receive FolderAdd, FolderChange and FolderRemove from Outlook folder collections.
 * ADXOutlookFoldersEvents is an abstract wrapper whose subclasses implement the Process methods,
 * while ADXOlFoldersEvents_SinkHelper advises itself on a folder's Folders collection and forwards
 * each event to that wrapper. The wrapper owns one main sink and, after a recursive connect, an
 * ArrayList of further sinks, one per subfolder found by a depth-first walk. Every sink shares the
 * same wrapper, so events from any depth reach the same Process methods without naming the folder
 * that raised them. Subfolder sinks are disconnected before each connect and before the main sink
 * in RemoveConnection.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ObroVik.MSO
{
	#region ADXOutlookFoldersEvents

	// ************************************************************************
	/// <summary>
	/// Provides the base class for the class allowing the add-in access to the
	/// Outlook object model folders events and actions.
	/// </summary>
    // ************************************************************************
    public abstract class ADXOutlookFoldersEvents : IDisposable
    {
        private bool disposed;
        /// <summary>
        /// Main sink, created once in the constructor and bound to this wrapper.
        /// </summary>
        private ADXOlFoldersEvents_SinkHelper sinkHelper;
        private ADXAddinModule module;
        /// <summary>
        /// Holds only subfolder sinks whose ConnectTo succeeded; DisconnectSubFolders just calls
        /// RemoveConnection on them, and Dispose disposes them.
        /// </summary>
        private ArrayList subEvents;
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlFoldersEvents_SinkHelper that a new folder has been added to the Folders collection.
        /// </summary>
        public abstract void ProcessFolderAdd(object item);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlFoldersEvents_SinkHelper that the properties of a folder in the Folders collection have been changed.
        /// </summary>
        public abstract void ProcessFolderChange(object item);
        /// <summary>
        /// An abstract method that notifies an ObroVik.MSO.ADXOlFoldersEvents_SinkHelper that a folder has been removed from the Folders collection.
        /// </summary>
        public abstract void ProcessFolderRemove();

        /// <summary>
        /// Creates an instance of the ObroVik.MSO.ADXOutlookFoldersEvents class.
        /// </summary>
        /// <param name="module"></param>
        public ADXOutlookFoldersEvents(ADXAddinModule module)
        {
            // A null module is rejected here, so every later use of module can assume a value.
            if (module == null)
                throw new ApplicationException("The reference is not set to an instance of the ADXAddinModule class.");
            this.module = module;
            this.sinkHelper = new ADXOlFoldersEvents_SinkHelper(module, this);
            this.subEvents = new System.Collections.ArrayList();
        }

        /// <exclude/>
        ~ADXOutlookFoldersEvents()
        {
            Dispose();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources. 
        /// </summary>
        public void Dispose()
        {
            // Free disposes the main sink once; the subfolder loop below is outside that guard,
            // but each sink's own Free has a guard of its own.
            Free();
            if (this.subEvents != null && this.subEvents.Count > 0)
                foreach (ADXOlFoldersEvents_SinkHelper oISH in this.subEvents)
                    oISH.Dispose();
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
        /// Represents a Folder object.
        /// </summary>
        public object FolderObj { get { return this.sinkHelper.FolderObj; } }
        /// <summary>
        /// Gets the add-in module instance.
        /// </summary>
        public ADXAddinModule Module { get { return this.module; } }
        /// <summary>
        /// Determines whether or not the ObroVik.MSO.ADXOlFoldersEvents_SinkHelper is connected to the Outlook application.
        /// </summary>
        public bool IsConnected { get { return this.sinkHelper.IsConnected; } }

        /// <summary>
        /// Gets a value indicating whether the ObroVik.MSO.ADXOlFoldersEvents_SinkHelper is connected to a specified folder.
        /// </summary>
        /// <param name="olFolder"></param>
        /// <param name="eventClassReleasesComObject"></param>
        /// <returns></returns>
        public bool ConnectTo(object olFolder, bool eventClassReleasesComObject)
        {
            // Subfolder sinks are disconnected here, while sinkHelper.ConnectTo drops the main
            // sink's previous connection itself.
            this.DisconnectSubFolders();
            return this.sinkHelper.ConnectTo(olFolder, eventClassReleasesComObject);
        }
        /// <summary>
        /// Gets a value indicating whether the ObroVik.MSO.ADXOlFoldersEvents_SinkHelper is connected to a specified folder.
        /// </summary>
        /// <param name="olFolder"></param>
        /// <param name="eventClassReleasesComObject"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public bool ConnectTo(object olFolder, bool eventClassReleasesComObject, bool recursive)
        {
            this.DisconnectSubFolders();
            bool res = this.sinkHelper.ConnectTo(olFolder, eventClassReleasesComObject);
            // The walk runs only when the main connect succeeded; if it throws, false is returned
            // even though the main sink stays connected and sinks added before the failure remain
            // in subEvents.
            if (res && recursive)
            {
                try
                {
                    ConnectToFolders(this.sinkHelper.FolderObj);
                }
                catch
                {
                    return false;
                }
            }
            return res;
        }

        /// <summary>
        /// The Folders object is released in finally even when the scan throws.
        /// </summary>
        private void ConnectToFolders(Object folderObj)
        {
            Object olFolders = null;
            try
            {
                olFolders = folderObj.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, folderObj, null);
                this.ScanSubFolders(olFolders);

            }
            finally
            {
                if (olFolders != null)
                    Marshal.ReleaseComObject(olFolders);
            }
        }

        /// <summary>
        /// Walks a Folders collection depth-first with GetFirst and GetNext, connecting a sink with
        /// own set to true to each folder and then recursing into that folder's Folders. For a root
        /// with A, which holds A1, and B, sinks are created in the order A, A1, B.
        /// </summary>
        private void ScanSubFolders(Object foldersObj)
        {
            // Count is read late-bound and converted; a count of zero skips this level entirely.
            if (Convert.ToInt32(foldersObj.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, foldersObj, null)) > 0)
            {
                Object olFolder = null;
                try
                {
                    // An exception from GetFirst is swallowed and leaves olFolder null, so this
                    // level is not scanned.
                    olFolder = foldersObj.GetType().InvokeMember("GetFirst", BindingFlags.InvokeMethod, null, foldersObj, null);
                }
                catch
                {
                }
                if (olFolder != null)
                {
                    ADXOlFoldersEvents_SinkHelper oISH = new ADXOlFoldersEvents_SinkHelper(this.module, this);
                    // Passing true lets the sink release the folder when it disconnects; a failed
                    // connect drops the sink, and the walk still descends into that folder.
                    if (oISH.ConnectTo(olFolder, true))
                        this.subEvents.Add(oISH);
                    Object olSubFolders = null;
                    try
                    {
                        olSubFolders = olFolder.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, olFolder, null);
                        // Recursion goes into a separate Folders object, which is released once
                        // the recursive call returns.
                        ScanSubFolders(olSubFolders);
                    }
                    finally
                    {
                        if (olSubFolders != null)
                            Marshal.ReleaseComObject(olSubFolders);
                    }
                    // Stops as soon as GetNext yields null or throws.
                    do
                    {
                        olFolder = null;
                        try
                        {
                            // GetNext is called on the same foldersObj as GetFirst, so it
                            // continues that object's enumeration.
                            olFolder = foldersObj.GetType().InvokeMember("GetNext", BindingFlags.InvokeMethod, null, foldersObj, null);
                        }
                        catch
                        {
                        }
                        if (olFolder != null)
                        {
                            oISH = new ADXOlFoldersEvents_SinkHelper(this.module, this);
                            if (oISH.ConnectTo(olFolder, true))
                                this.subEvents.Add(oISH);
                            olSubFolders = null;
                            try
                            {
                                olSubFolders = olFolder.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, olFolder, null);
                                ScanSubFolders(olSubFolders);
                            }
                            finally
                            {
                                if (olSubFolders != null)
                                    Marshal.ReleaseComObject(olSubFolders);
                            }
                        }
                    } while (olFolder != null);
                }
            }
        }

        /// <summary>
        /// Disconnects the ObroVik.MSO.ADXOlFoldersEvents_SinkHelper sub-folders.
        /// </summary>
        public void DisconnectSubFolders()
        {
            // Disconnects the subfolder sinks but keeps them in subEvents.
            if (this.subEvents.Count > 0)
                foreach (ADXOlFoldersEvents_SinkHelper oISH in this.subEvents)
                    oISH.RemoveConnection();
        }

        /// <summary>
        /// Removes the connection to the outlook application.
        /// </summary>
        public void RemoveConnection()
        {
            // Subfolder sinks go first, then the main sink.
            this.DisconnectSubFolders();
            this.sinkHelper.RemoveConnection();
        }
    }
    #endregion


    #region ADXOlFoldersEvents_SinkHelper

    /// <summary>
    /// Implements the interface containing all the members of the 
    /// Outlook.FoldersEvents interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ADXOlFoldersEvents_SinkHelper : IFoldersEvents, IDisposable
    {
        private bool disposed;
        private IConnectionPointContainer oConnPointContainer = null;
        private IConnectionPoint m_oConnectionPoint = null;
        /// <summary>
        /// Cookie from Advise; nonzero means RemoveConnection has a subscription to undo.
        /// </summary>
        private int m_Cookie = 0;
        private Object olFolderObj = null;
        private ADXAddinModule module;
        /// <summary>
        /// Folders collection of the connected folder, read during ConnectTo and released in
        /// RemoveConnection.
        /// </summary>
        private Object olFolders = null;
        private bool connected = false;
        /// <summary>
        /// Copied from the own argument; when true, RemoveConnection also releases the folder
        /// object.
        /// </summary>
        private bool owner4Folder = false;
        private ADXOutlookFoldersEvents wrapper;

        /// <summary>
        /// Unlike the items sink, this one holds no secondary sink; only the folder and its Folders
        /// collection are tracked.
        /// </summary>
        internal ADXOlFoldersEvents_SinkHelper(ADXAddinModule module, ADXOutlookFoldersEvents wrapper)
        {
            this.module = module;
            this.olFolderObj = null;
            this.wrapper = wrapper;
        }

        /// <exclude/>
        ~ADXOlFoldersEvents_SinkHelper()
        {
            Dispose();
        }

        /// <exclude/>
        public void Dispose()
        {
            Free();
            GC.SuppressFinalize(this);
        }

        private void Free()
        {
            // Here the connection is removed before disposed is set.
            if (!disposed)
            {
                RemoveConnection();
                disposed = true;
            }
        }

        internal object FolderObj
        {
            get
            {
                return this.olFolderObj;
            }
        }

        internal bool IsConnected
        {
            get
            {
                return connected;
            }
        }

        /// <summary>
        /// Returns false for a host other than Outlook; otherwise it calls RemoveConnection outside
        /// the lock, then under the lock checks the interface, reads Folders and advises,
        /// swallowing any exception.
        /// </summary>
        internal bool ConnectTo(object olFolder, bool own)
        {
            IntPtr pI = IntPtr.Zero;
            IntPtr ppv = IntPtr.Zero;

            if (module.HostType != ADXOfficeHostApp.ohaOutlook)
                return false;

            RemoveConnection();
            lock (this)
            {
                try
                {
                    // Stored before the check, so FolderObj reports it even when connecting fails.
                    this.olFolderObj = olFolder;
                    Guid GUID = new Guid("00063006-0000-0000-C000-000000000046");
                    pI = Marshal.GetIUnknownForObject(this.olFolderObj);
                    // A zero ppv means the object lacks the interface with this GUID, and nothing
                    // is subscribed.
                    Marshal.QueryInterface(pI, ref GUID, out ppv);
                    if (ppv != IntPtr.Zero)
                    {
                        this.owner4Folder = own;
                        this.olFolders = this.olFolderObj.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, this.olFolderObj, null);
                        GUID = new Guid("00063076-0000-0000-C000-000000000046");
                        // If Folders is not a container, this cast throws and connected stays
                        // false.
                        oConnPointContainer = (IConnectionPointContainer)this.olFolders;
                        oConnPointContainer.FindConnectionPoint(ref GUID, out m_oConnectionPoint);
                        if (m_oConnectionPoint != null)
                        {
                            m_oConnectionPoint.Advise(this, out m_Cookie);
                            connected = m_Cookie > 0;
                        }
                        this.oConnPointContainer = null;
                    }
                }
                catch
                {
                }
                finally
                {
                    // Gives back the references taken by GetIUnknownForObject and QueryInterface.
                    if (pI != IntPtr.Zero)
                        Marshal.Release(pI);
                    if (ppv != IntPtr.Zero)
                        Marshal.Release(ppv);
                }
            }
            return connected;
        }

        /// <summary>
        /// Unadvises only when a cookie and a connection point are both held; errors are swallowed,
        /// and finally clears every field either way.
        /// </summary>
        internal void RemoveConnection()
        {
            lock (this)
            {
                try
                {
                    if (m_Cookie != 0)
                    {
                        if (m_oConnectionPoint != null)
                        {
                            m_oConnectionPoint.Unadvise(m_Cookie);
                            Marshal.ReleaseComObject(m_oConnectionPoint);
                            // The Folders collection is released together with its connection
                            // point.
                            Marshal.ReleaseComObject(this.olFolders);
                            if (owner4Folder)
                                Marshal.ReleaseComObject(this.olFolderObj);
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    m_Cookie = 0;
                    this.olFolders = null;
                    connected = false;
                    this.olFolderObj = null;
                    this.owner4Folder = false;
                    m_oConnectionPoint = null;
                }
            }
        }

        /// <summary>
        /// Handler errors are wrapped and reported through module.DoError, and folder is passed to
        /// Globals.ReleaseComObject after the handler returns.
        /// </summary>
        void IFoldersEvents.FolderAdd(Object folder)
        {
            try
            {
                this.wrapper.ProcessFolderAdd(folder);
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                Globals.ReleaseComObject(folder);
            }
        }

        void IFoldersEvents.FolderChange(Object folder)
        {
            try
            {
                this.wrapper.ProcessFolderChange(folder);
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                Globals.ReleaseComObject(folder);
            }
        }

        /// <summary>
        /// No folder argument arrives with this event, so there is no finally release.
        /// </summary>
        void IFoldersEvents.FolderRemove()
        {
            try
            {
                this.wrapper.ProcessFolderRemove();
            }
            catch (Exception ex)
            {
                this.module.DoError(this, ADXExternalException.Wrap(ex));
            }
        }
	}
	#endregion

}
