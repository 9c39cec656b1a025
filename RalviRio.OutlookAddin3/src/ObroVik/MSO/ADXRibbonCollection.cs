using System;
using System.Collections;
using System.Collections.Generic;

namespace ObroVik.MSO
{ 
    #region ADXRibbonControlCollection
    
    /// <summary>
    /// Represents a collection of ribbon controls
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
    public class ADXRibbonControlCollection : System.Collections.CollectionBase, IDisposable
	{
        internal delegate void ADXOnCollectionChanged_EventHandler(int index, object value, Action action);

        internal enum Action
        {
            Added = 0,
            Removed = 1,
        }

        private bool disposed = false;
        private ADXRibbonCustomControl owner = null;
        /// <summary>
        /// A value of 0 or less means no limit. Otherwise it is the most items Add(control) will
        /// accept outside design mode.
        /// </summary>
        private int restrict = 0;
        private bool lockUpdates = false;

        private bool protect = true;
        private string collectionName = string.Empty;

        internal bool IsProtected
        {
            get { return protect; }
            set { protect = value; }
        }
        
        /// <summary>
		/// Releases all resources used by this ADXRibbonControlCollection.
		/// </summary>
		public void Dispose()
		{			
			if (!this.disposed) 
			{
				this.disposed = true;

                this.Clear();
			}
            GC.SuppressFinalize(this);
		}

        internal event EventHandler OnBeginUpdate;
        
        internal event EventHandler OnEndUpdate;

        internal event ADXOnCollectionChanged_EventHandler OnCollectionChanged;

		/// <summary>
		/// ADXRibbonControlCollection destructor
		/// </summary>
		~ADXRibbonControlCollection()
		{
			this.Dispose();
		}

        /// <summary>
        /// ADXRibbonControlCollection constructor
        /// </summary>
        /// <param name="owner">Parent object</param>
        /// <param name="restrict">Restriction type</param>
        /// <param name="collectionName">Collection name</param>
		public ADXRibbonControlCollection(ADXRibbonCustomControl owner, int restrict, string collectionName)
		{
            this.owner = owner;
            this.restrict = restrict;
            this.collectionName = collectionName;
		}
        
        /// <summary>
        /// Gets the collection type restriction 
        /// </summary>
        public int Restricted
        {
            get { return restrict; }
        }
        
        /// <summary>
        /// Gets the owner of the ADXRibbonControlCollection
        /// </summary>
        public ADXRibbonCustomControl Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the ADXRibbonCustomControl at the specified index.
        /// </summary>
        public ADXRibbonCustomControl this[int index]
        {
            get { return (ADXRibbonCustomControl)List[index]; }
        }

        /// <summary>
        /// Adds a ADXRibbonCustomControl to the end of the ADXRibbonControlCollection.
        /// </summary>
        /// <param name="control">The ADXRibbonCustomControl to be added to the end of the ADXRibbonControlCollection.</param>
        /// <param name="ribbons">ADXRibbons component to be assigned to the control added</param>
        /// <returns>The ADXRibbonCustomControl that was added.</returns>
        public ADXRibbonCustomControl Add(ADXRibbonCustomControl control, ADXRibbons ribbons)
        {
            int newControlIndex = this.List.Add(control);
            if (newControlIndex >= 0)
            {
                control.AsRibbon.Ribbons = ribbons;
                this.CollectionChanged(newControlIndex, control, Action.Added);
                return control;
            }
            return null;
        }

        /// <summary>
        /// Adds a ADXRibbonCustomControl to the end of the ADXRibbonControlCollection.
        /// </summary>
        /// <param name="control">The ADXRibbonCustomControl to be added to the end of the ADXRibbonControlCollection.</param>
        /// <returns>The ADXRibbonCustomControl that was added.</returns>
		public ADXRibbonCustomControl Add(ADXRibbonCustomControl control) 
		{
            int controlIndex = -1;
            // The limit and the allowed-control check apply only at run time, so the designer can
            // hold any controls.
            if (!owner.IsDesignMode)
            {
                // For example, with restrict 3 and three items already present, Add returns null.
                if (this.restrict > 0 && this.Count >= this.restrict)
                {
                    return null;
                }

                if (!Owner.AsRibbon.IsControlAllowed(control, collectionName))
                {
                    return null;
                }
            }

			// Adding an item that is already present returns it without raising a change event.
			if(this.List.Contains(control))
			{
				return control;
			}
            else if (this.Owner is ADXRibbonGroup)
            {				
                // In a ribbon group, new controls are inserted before the first dialog box
                // launcher, which keeps the launcher last.
                for(int i = 0; i < Count; i++)
                {
                    if(List[i] is ADXRibbonDialogBoxLauncher)
                    {
                        controlIndex = i;
                        break;
                    }            
                }
            }

            if (controlIndex == -1)
            {
                int newControlIndex = this.List.Add(control);
                if (newControlIndex >= 0)
                {
                    this.CollectionChanged(newControlIndex, control, Action.Added);
                    return control;
                }
            }
            else
            {
                this.List.Insert(controlIndex, control);
                this.CollectionChanged(controlIndex, control, Action.Added);
                return control;                
            }
			return null;			
		}

        /// <summary>
        /// Removes all elements from the ADXRibbonControlCollection.
        /// </summary>
        public void Clear()
        {
            while( this.Count > 0) 
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the ADXRibbonCustomControl at the specified index of the ADXRibbonControlCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            // Out-of-range indexes are ignored here, unlike RemoveAt in the other collections.
            if (index >= 0 && index < this.Count)
            {
                this[index].Dispose();
            }			
        }

        /// <summary>
        /// Gets the index of specified ADXRibbonCustomControl.
        /// </summary>
        /// <param name="control">The ADXRibbonCustomControl whose index will be returned.</param>
        public int IndexOf(ADXRibbonCustomControl control)
		{			
			return this.List.IndexOf(control);
		}

        /// <summary>
        /// Indicates whether the collection contains the specified ADXRibbonCustomControl. 
        /// </summary>
        /// <param name="control">The ADXRibbonCustomControl to search for.</param>
        public bool Contains(object control) 
		{
			return this.List.Contains(control);
		}

        /// <summary>
        /// Removes the specified ADXRibbonCustomControl from the collection.
        /// </summary>
        /// <param name="control">The instance of the ADXRibbonCustomControl to remove.</param>
		public void Remove(ADXRibbonCustomControl control)
		{
            int index = this.List.IndexOf(control);
			if(index != -1)
			{
				// The index is read before removal so that the change event reports where the
				// control was.
				control.AsRibbon.SetCollection(null);
				this.List.Remove(control);
                this.CollectionChanged(index, control, Action.Removed);
			}					
		}
        
        /// <summary>
        /// Make a copy of the collection
        /// </summary>
        public ADXRibbonControlCollection Copy()
        {
            ADXRibbonControlCollection res = new ADXRibbonControlCollection(this.owner, this.restrict, this.collectionName);
            GC.SuppressFinalize(res);
            foreach (ADXRibbonCustomControl item in this.List)
            {
                res.InnerList.Add(item);
            }
            return res; 
        }

        /// <summary>
        /// Inserts a control into the ADXRibbonControlCollection instance at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the control should be inserted</param>
        /// <param name="value">The ADXRibbonCustomControl to insert. The value can be null.</param>
        protected override void OnInsert(int index, object value)
        {			            
            base.OnInsert(index, value);            
        }

        /// <summary>
        /// Performs additional custom processes after inserting a new ADXRibbonCustomControl into the CollectionBase instance.       
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The ADXRibbonCustomControl to insert. The value can be null.</param>
		protected override void OnInsertComplete(int index, object value)
        {			
			base.OnInsertComplete(index, value);
			IADXRibbonComponent newItem = value as IADXRibbonComponent;
			if(newItem != null)
			{
				newItem.SetCollection(this);
                // The new item takes the owner's module, so the owner must already have one when
                // items are inserted.
                newItem.ADXModule = this.Owner.AsRibbon.ADXModule;
			}
        }

        #region BeginUpdate/EndUpdate
        /// <summary>
        /// Suspends the layout logic for the ADXRibbonControlCollection
        /// </summary>
        public void BeginUpdate()
        {
            this.lockUpdates = true;
            if (this.OnBeginUpdate != null)
            {
                try
                {
                    this.OnBeginUpdate(this, EventArgs.Empty);
                }
                catch { /* ignored */ }
            }
        }

        /// <summary>
        /// Resumes usual layout logic
        /// </summary>
        public void EndUpdate()
        {
            this.lockUpdates = false;
            if (this.OnEndUpdate != null)
            {
                try
                {
                    this.OnEndUpdate(this, EventArgs.Empty);
                }
                catch { /* ignored */ }
            }
        }
        #endregion

        /// <summary>
        /// Handler exceptions are swallowed so that a failing listener cannot undo or abort a list
        /// change that has already been made.
        /// </summary>
        private void CollectionChanged(int index, object value, Action action)
        {
            if (!this.lockUpdates && this.OnCollectionChanged != null)
            {
                try
                {
                    this.OnCollectionChanged(index, value, action);
                }
                catch { /* ignored */ }
            }
        }
    }
    #endregion

#if OTHER_HOSTS // the spreadsheet host's function descriptors: not built (see README)
    #region ADXExcelFunctionDescriptors
    /// <summary>
    /// Represents a collection of the ADXExcelFunctionDescriptor.
    /// </summary>            
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ADXExcelFunctionDescriptors : System.Collections.CollectionBase, IDisposable
    {
        private bool disposed = false;
        private ADXExcelFunctionCategory owner = null;

        /// <summary>
        /// Releases all resources used by this ADXExcelFunctionDescriptors.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;
                this.Clear();
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ADXExcelFunctionDescriptors destructor
        /// </summary>
        ~ADXExcelFunctionDescriptors()
        {
            this.Dispose();
        }

        /// <summary>
        /// ADXExcelFunctionDescriptors constructor
        /// </summary>
        /// <param name="owner"></param>
        public ADXExcelFunctionDescriptors(ADXExcelFunctionCategory owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Parent object
        /// </summary>
        public ADXExcelFunctionCategory Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the ADXExcelFunctionDescriptor at the specified index.
        /// </summary>
        public ADXExcelFunctionDescriptor this[int index]
        {
            get { return (ADXExcelFunctionDescriptor)this.List[index]; }
        }

        /// <summary>
        /// Adds a ADXExcelFunctionDescriptor to the end of the ADXExcelFunctionDescriptors.
        /// </summary>
        /// <param name="function">The ADXExcelFunctionDescriptor to be added to the end of the ADXExcelFunctionDescriptors.</param>
        /// <returns>Returns the function that was added.</returns>
        public ADXExcelFunctionDescriptor Add(ADXExcelFunctionDescriptor function)
        {
            if (this.List.Contains(function))
            {
                return function;
            }
            if (this.List.Add(function) >= 0)
            {
                return function;
            }
            return null;
        }

        /// <summary>
        /// Removes all elements from the ADXExcelFunctionDescriptors.
        /// </summary>
        public void Clear()
        {
            while (this.Count > 0)
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the ADXExcelFunctionDescriptor at the specified index of the ADXExcelFunctionDescriptors.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            this[index].Dispose();
        }

        /// <summary>
        /// Gets the index of specified ADXExcelFunctionDescriptor.
        /// </summary>
        /// <param name="function">The ADXExcelFunctionDescriptor whose index will be returned.</param>
        /// <returns></returns>
        public int IndexOf(ADXExcelFunctionDescriptor function)
        {
            return this.List.IndexOf(function);
        }

        /// <summary>
        /// Gets the index of the ADXExcelFunctionDescriptor with the specified function name.
        /// </summary>
        /// <param name="functionName">The function name.</param>
        /// <returns></returns>
        public int IndexOf(string functionName)
        {
            int Result = -1;
            for (int i = 0; i < Count; i++)
            {
                if (ObroVik.Projects.Common.Utilities.CompareADXStrings(this[i].FunctionName, functionName))
                {
                    Result = i;
                    break;
                }
            }
            return Result;
        }

        /// <summary>
        /// Indicates whether the collection contains the specified ADXExcelFunctionDescriptor. 
        /// </summary>
        /// <param name="function">The ADXExcelFunctionDescriptor to search for.</param>
        /// <returns>true if the collection contains the specified ADXExcelFunctionDescriptor otherwise false.</returns>
        public bool Contains(object function)
        {
            return this.List.Contains(function);
        }

        /// <summary>
        /// Removes the specified ADXExcelFunctionDescriptor from the collection.
        /// </summary>
        /// <param name="function">The instance of the ADXExcelFunctionDescriptor to remove.</param>
        public void Remove(ADXExcelFunctionDescriptor function)
        {
            if (this.List.IndexOf(function) != -1)
            {
                function.SetCollection(null);
                this.List.Remove(function);
            }
        }

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the ADXExcelFunctionDescriptors instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            ADXExcelFunctionDescriptor newFunction = value as ADXExcelFunctionDescriptor;
            if (newFunction != null)
            {
                newFunction.SetCollection(this);
            }
        }
        
        /// <summary>
        /// Make a copy of the collection
        /// </summary>
        public ADXExcelFunctionDescriptors Copy()
        {
            ADXExcelFunctionDescriptors res = new ADXExcelFunctionDescriptors(this.owner);
            GC.SuppressFinalize(res);
            foreach (ADXExcelFunctionDescriptor item in this.List)
            {
                res.InnerList.Add(item);
            }
            return res;
        }
    }
    #endregion
#endif


}
