/*
 * Subscribes to the Items collection of an Outlook folder through COM connection points and
 * forwards ItemAdd, ItemChange and ItemRemove to the wrapper passed in at construction. Each
 * ConnectTo overload first obtains a folder, either as passed in or as a default folder looked up
 * through the MAPI namespace. It then advises this object on the folder's Items collection and,
 * only if that succeeds, advises the separate folder12Events sink on the folder itself.
 * RemoveConnection undoes both advises and resets every field, and ConnectTo calls it first when a
 * cookie is still held, so one instance follows at most one folder at a time. Connect and
 * disconnect run under a lock on the instance, and Dispose and the finalizer both go through Free.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ObroVik.MSO
{
	#region ADXOlItemsEvents_SinkHelper

	// ************************************************************************
	///<summary>
	///Provides the class containing all the members of the Outlook.ItemsEvents 
	///interface. This class supports the Add-in Express infrastructure 
	///and is not intended to be used directly from your code.
	///</summary>
	// ************************************************************************
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class ADXOlItemsEvents_SinkHelper: IFolderItemsEvents, IDisposable
	{
		/// <summary>
		/// Set by the first Free, so later Dispose calls or the finalizer do no further work.
		/// </summary>
		private bool disposed;
		private IConnectionPointContainer oConnPointContainer = null;		
		private IConnectionPoint m_oConnectionPoint = null;
		/// <summary>
		/// Connection point on the folder itself, advised with folder12Events rather than this; a
		/// zero m_Cookie12 means that advise never happened.
		/// </summary>
		private IConnectionPoint m_oConnectionPoint12 = null;
		/// <summary>
		/// Cookie from Advise on the Items connection point; a nonzero value tells RemoveConnection
		/// there is something to Unadvise.
		/// </summary>
		private int m_Cookie = 0;		
		private int m_Cookie12 = 0;
		private Object olFolderObj = null;
		/// <summary>
		/// Copied from the own argument; when true, RemoveConnection also releases the folder COM
		/// object.
		/// </summary>
		private bool owner4Folder = false;
		private ADXAddinModule module;
		private Object olItems = null;
		/// <summary>
		/// True only after Advise returned a positive cookie; this is the value ConnectTo returns.
		/// </summary>
		private bool connected = false;
		private ADXOutlookItemsEvents wrapper;
		private ADXOlItemsEvents_12_SinkHelper folder12Events;

		/// <exclude/>
		internal ADXOlItemsEvents_SinkHelper(ADXAddinModule module, ADXOutlookItemsEvents wrapper)
		{
			this.module = module;
			this.olFolderObj = null;
			this.wrapper = wrapper;
			// The secondary sink is created once and reused for every later connection; Free
			// disposes it.
			this.folder12Events = new ADXOlItemsEvents_12_SinkHelper(module, wrapper);
		}

		/// <exclude/>
		~ADXOlItemsEvents_SinkHelper()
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
			if (!disposed)
			{
				disposed = true;
				// The advise of folder12Events is removed here before folder12Events itself is
				// disposed below.
				RemoveConnection();
				if (folder12Events != null)
				{
					folder12Events.Dispose();
				}
			}
		}

		internal Object FolderObj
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
		/// Returns false without touching any state when the host is not Outlook; any exception
		/// inside is swallowed, so the result is simply whatever connected became.
		/// </summary>
		internal bool ConnectTo(Object olFolder, bool own)
		{
			lock (this)
			{
				IntPtr pI = IntPtr.Zero;
				IntPtr ppv = IntPtr.Zero;
				IntPtr ppv12 = IntPtr.Zero;

				if (module.HostType != ADXOfficeHostApp.ohaOutlook)
					return false;

				if (m_Cookie != 0)
					RemoveConnection();
				try
				{
					// Stored before the interface check, so FolderObj reports this object even
					// when the check fails and nothing is advised.
					this.olFolderObj = olFolder;
					Guid GUID = new Guid("00063006-0000-0000-C000-000000000046");
					// GetIUnknownForObject and QueryInterface each take a reference that the
					// finally block gives back; ppv stays zero when the object lacks the interface
					// with this GUID, and that skips the whole subscription.
					pI = Marshal.GetIUnknownForObject(this.olFolderObj);
					Marshal.QueryInterface(pI, ref GUID, out ppv);
					if (ppv != IntPtr.Zero)
					{
						this.owner4Folder = own;
						this.olItems = olFolder.GetType().InvokeMember("Items", BindingFlags.GetProperty, null, olFolder, null);
						GUID = new Guid("00063077-0000-0000-C000-000000000046");
						// If Items is not a connection point container, this cast throws and the
						// empty catch leaves connected false.
						oConnPointContainer = (IConnectionPointContainer)this.olItems;
						oConnPointContainer.FindConnectionPoint(ref GUID, out m_oConnectionPoint);
						if (m_oConnectionPoint != null)
						{
							m_oConnectionPoint.Advise(this, out m_Cookie);
							connected = m_Cookie > 0;
						}
						// The folder-level advise is tried only after the Items advise succeeded,
						// and its outcome never changes the return value.
						if (connected)
						{
							GUID = new Guid("00063006-0000-0000-C000-000000000046");
							// Queries the same GUID as the first check, into its own pointer
							// ppv12, which is released separately in finally.
							Marshal.QueryInterface(pI, ref GUID, out ppv12);
							if (ppv12 != IntPtr.Zero)
							{
								oConnPointContainer = this.olFolderObj as IConnectionPointContainer;
								if (oConnPointContainer != null)
								{
									GUID = new Guid("000630F7-0000-0000-C000-000000000046");
									oConnPointContainer.FindConnectionPoint(ref GUID, out m_oConnectionPoint12);
									if (m_oConnectionPoint12 != null)
										m_oConnectionPoint12.Advise(this.folder12Events, out m_Cookie12);
								}
							}
						}
						// The container field is only scratch during connecting and is cleared
						// before leaving.
						oConnPointContainer = null;
					}
				}
				catch
				{
				}
				finally
				{
					if (pI != IntPtr.Zero)
						Marshal.Release(pI);
					if (ppv != IntPtr.Zero)
						Marshal.Release(ppv);
					if (ppv12 != IntPtr.Zero)
						Marshal.Release(ppv12);
				}
			}
			return connected;
		}

		/// <summary>
		/// Same subscription steps as the other overload, but the folder comes from
		/// GetNamespace("MAPI"), its Session and GetDefaultFolder with folderType passed as an int.
		/// </summary>
		internal bool ConnectTo(ADXOlDefaultFolders folderType, bool own)
		{
			lock (this)
			{
				Object olMapi = null;
				Object olFolders = null;
				IntPtr pI = IntPtr.Zero;
				IntPtr ppv = IntPtr.Zero;

				if (module.HostType != ADXOfficeHostApp.ohaOutlook)
					return false;

				if (m_Cookie != 0)
					RemoveConnection();

				try
				{
					// olFolders here holds the namespace object and olMapi its Session; both
					// intermediates are released in finally.
					olFolders = module.HostApplication.GetType().InvokeMember("GetNamespace", BindingFlags.InvokeMethod, null, module.HostApplication, new Object[] { "MAPI" });
					olMapi = olFolders.GetType().InvokeMember("Session", BindingFlags.GetProperty, null, olFolders, null);
					this.olFolderObj = olMapi.GetType().InvokeMember("GetDefaultFolder", BindingFlags.InvokeMethod, null, olMapi, new Object[] { (int)folderType });
					if (this.olFolderObj != null)
					{
						this.owner4Folder = own;
						this.olItems = this.olFolderObj.GetType().InvokeMember("Items", BindingFlags.GetProperty, null, this.olFolderObj, null);
						Guid GUID = new Guid("00063077-0000-0000-C000-000000000046");
						oConnPointContainer = (IConnectionPointContainer)this.olItems;
						oConnPointContainer.FindConnectionPoint(ref GUID, out m_oConnectionPoint);
						if (m_oConnectionPoint != null)
						{
							m_oConnectionPoint.Advise(this, out m_Cookie);
							connected = m_Cookie > 0;
						}
						if (connected)
						{
							GUID = new Guid("00063006-0000-0000-C000-000000000046");
							// In this overload the IUnknown is taken only after the Items advise
							// succeeded.
							pI = Marshal.GetIUnknownForObject(this.olFolderObj);
							Marshal.QueryInterface(pI, ref GUID, out ppv);
							if (ppv != IntPtr.Zero)
							{
								oConnPointContainer = this.olFolderObj as IConnectionPointContainer;
								if (oConnPointContainer != null)
								{
									GUID = new Guid("000630F7-0000-0000-C000-000000000046");
									oConnPointContainer.FindConnectionPoint(ref GUID, out m_oConnectionPoint12);
									if (m_oConnectionPoint12 != null)
										m_oConnectionPoint12.Advise(this.folder12Events, out m_Cookie12);
								}
							}
						}
						this.oConnPointContainer = null;
					}
				}
				catch 
				{
				}
				finally
				{
					if (pI != IntPtr.Zero)
						Marshal.Release(pI);
					if (ppv != IntPtr.Zero)
						Marshal.Release(ppv);
					if (olMapi != null)
						Marshal.ReleaseComObject(olMapi);
					if (olFolders != null)
						Marshal.ReleaseComObject(olFolders);
				}
			}
			return connected;
		}

		/// <summary>
		/// Unadvises only when a cookie is held, and the folder-level point only when m_Cookie12 is
		/// nonzero; errors are swallowed, and finally resets every field so the instance can
		/// connect again.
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
							Marshal.ReleaseComObject(olItems);
							if (m_Cookie12 != 0)
							{
								m_oConnectionPoint12.Unadvise(m_Cookie12);
								Marshal.ReleaseComObject(m_oConnectionPoint12);
							}
							// The folder is released only when the caller passed own as true.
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
					m_Cookie12 = 0;
					olItems = null;
					connected = false;
					this.olFolderObj = null;
					this.owner4Folder = false;
					m_oConnectionPoint = null;
					m_oConnectionPoint12 = null;
				}
			}
		}

		
		#region Outlook.ItemsEvents Interface
		/// <summary>
		/// Handler exceptions are wrapped and passed to module.DoError rather than returned to the
		/// COM caller, and item goes to Globals.ReleaseComObject after the handler whether or not
		/// it threw.
		/// </summary>
		void IFolderItemsEvents.ItemAdd(Object item)
		{
			try
			{
				this.wrapper.ProcessItemAdd(item);
			}
			catch(Exception ex)
			{
				this.module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(item);
			}
		}

		void IFolderItemsEvents.ItemChange(Object item)
		{
			try
			{
				this.wrapper.ProcessItemChange(item);
			}
			catch(Exception ex)
			{
				this.module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(item);
			}
		}

		/// <summary>
		/// This event carries no argument, so there is nothing to release.
		/// </summary>
		void IFolderItemsEvents.ItemRemove()
		{
			try
			{
				this.wrapper.ProcessItemRemove();
			}
			catch(Exception ex)
			{
				this.module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}
		#endregion

	}
	#endregion

}
