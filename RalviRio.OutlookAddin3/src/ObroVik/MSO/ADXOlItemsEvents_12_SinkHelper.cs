/*
 * Receives folder move notifications through IFolderEvents12 and forwards each one to the
 * ADXOutlookItemsEvents wrapper given at construction. The cancel flag is copied into an
 * ADXCancelEventArgs and back out again. Wrapper exceptions go to the module's DoError, and the
 * COM arguments are released in finally blocks whether or not forwarding succeeds.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class ADXOlItemsEvents_12_SinkHelper : IFolderEvents12,IDisposable
	{
		bool disposed;
		   
		private ADXAddinModule module;
		private ADXOutlookItemsEvents wrapper;

		//***************************************************************
		//  Constructor
		//***************************************************************
		internal ADXOlItemsEvents_12_SinkHelper(ADXAddinModule module, ADXOutlookItemsEvents wrapper)
		{
			this.wrapper = wrapper;
			this.module = module;
		}

		/// <summary>
		/// The finalizer and Dispose only set the disposed flag; SuppressFinalize runs on every
		/// Dispose call, including repeats.
		/// </summary>
		~ADXOlItemsEvents_12_SinkHelper()
		{
			Dispose();
		}

		public void Dispose()
		{
			if(!disposed)
			{
				disposed = true;
			}
			GC.SuppressFinalize(this);
		}

		#region IFolderEvents12 Members

		void IFolderEvents12.BeforeFolderMove(object moveTo, ref bool cancel)
		{
			try
			{
				// A fresh argument object is used, seeded with the incoming cancel value.
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				e.Cancel = cancel;
				wrapper.ProcessBeforeFolderMove(moveTo, e);				
				// If the wrapper throws, this line is skipped and cancel keeps the value the
				// caller passed in.
				cancel = e.Cancel;
			}
			catch(Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				// Because this is in finally, the release happens even when the wrapper throws and
				// DoError is called.
				Globals.ReleaseComObject(moveTo);
			}
		}

		void IFolderEvents12.BeforeItemMove(object item, object moveTo, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				e.Cancel = cancel;
				wrapper.ProcessBeforeItemMove(item, moveTo, e);				
				cancel = e.Cancel;
			}
			catch(Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				// Both item and moveTo are released here, after the cancel value has been copied
				// back.
				Globals.ReleaseComObject(item);
				Globals.ReleaseComObject(moveTo);
			}
		}

		#endregion
	}
}
