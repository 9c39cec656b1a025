using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
	#region SendMessage

    /// <summary>
    /// Provides data for the ADXSendMessageEventHandlerX.ADXSendMessage event.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class ADXSendMessageEventArgs : System.EventArgs
    {
		private int message;
		private IntPtr wParam;
		private IntPtr lParam;
		
		/// <summary>
		/// Holds the raw message values without changing them. How WParam and LParam are read
		/// depends on Message.
		/// </summary>
		internal ADXSendMessageEventArgs(int message, IntPtr wParam, IntPtr lParam)
		{
			this.message = message;
			this.wParam = wParam;
			this.lParam = lParam ;
		}
		/// <summary>
		/// Gets the system message number.
		/// </summary>
		public int Message
		{
			get
			{
				return this.message;
			}
		}
		/// <summary>
		/// Gets an additional message-specific information to use when processing the message.
		/// </summary>
		public IntPtr WParam
		{
			get
			{
				return this.wParam;
			}
		}
		/// <summary>
		/// Gets an additional message-specific information to use when processing the message.
		/// </summary>
		public IntPtr LParam
		{
			get
			{
				return this.lParam;
			}
		}
    }
    /// <summary>
    /// Represents the method that handles the ADXSendMessageEventHandlerX.ADXSendMessage event.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The SendMessage procedure event data.</param>
    public delegate void ADXSendMessageEventHandlerX(object sender, ADXSendMessageEventArgs e);
	#endregion SendMessage

	#region ADXErrorEventArgs

    /// <summary>
    /// Provides data for the ADXErrorEventHandler.AddinError event.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class ADXErrorEventArgs : System.EventArgs
    {
        /// <summary>
        /// False by default. Setting it to true tells Add-in Express that user code has dealt with
        /// the error and it does not need to display it.
        /// </summary>
        private bool handled;
        private Exception error;

        public ADXErrorEventArgs(Exception e)
        {
            handled = false;
            error = e;
        }
		/// <summary>
		/// Indicates whether an exception was handled in user code or if Add-in Express needs to display it.
		/// </summary>
		public bool Handled
		{
			get
			{
				return this.handled;
			}
			set
			{
				this.handled = value;
			}
		}
		
		/// <summary>
		/// Indicates the error
		/// </summary>
		public System.Exception ADXError
        {
            get
            {
                return error;
            }
        }
    }
	#endregion ADXErrorEventArgs

    #region ADXDirtyEventArgs
    [ComVisibleAttribute(false)]
    public class ADXDirtyEventArgs : System.EventArgs
    {
        private bool dirty;

        internal ADXDirtyEventArgs()
        {
            // Starts as true, so the content counts as changed unless a handler sets it to false.
            dirty = true;
        }
		/// <summary>
		/// Determines whether the content of a form has been changed by the user.
		/// </summary>
		public bool Dirty
        {
            get
            {
                return dirty;
            }
            set
            {
                dirty = value;
            }
        }
    }
    #endregion ADXDirtyEventArgs

    #region ADXCancelEventArgs

    /// <summary>
    /// Provides data for the ADXCancelEventHandler.Cancel event.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class ADXCancelEventArgs : System.EventArgs
    {
        private bool cancel;
		object control;

		/// <summary>
		/// Used when no control is involved, in which case Control stays null.
		/// </summary>
		internal ADXCancelEventArgs()
        {
            cancel = false;
        }

		internal ADXCancelEventArgs(Object control)
		{
			cancel = false;
			this.control = control;
		}

		/// <summary>
		/// Determines whether an action has been canceled or not.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}

		/// <summary>
		/// Returns a reference to the currently active control.
		/// </summary>
		public object Control
		{
			get
			{
				return control;
			}
		}
	}
	#endregion ADXCancelEventArgs

	#region ADXOlExplorerBeforeFolderSwitchEventArgs

    /// <summary>
    /// Provides data for the ADXOlExplorerBeforeFolderSwitchEventHandler.BeforeFolderSwitch event.
    /// </summary>
    [ComVisible(false)]
    public class ADXOlExplorerBeforeFolderSwitchEventArgs : System.EventArgs
    {
        private object explorer;
        private object newFolder;
        private bool cancel;

        /// <summary>
        /// The initial Cancel value comes from the caller, and a handler sets it to true to stop
        /// the switch.
        /// </summary>
        internal ADXOlExplorerBeforeFolderSwitchEventArgs(object explorer,
                object newFolder,
                bool cancel)
        {
            this.explorer = explorer;
            this.newFolder = newFolder;
            this.cancel = cancel;
        }
		/// <summary>
		/// Returns a reference to an Explorer object(an Explorer instance).
		/// </summary>
		public object Explorer
		{
			get
			{
				return explorer;
			}
		}
		
		/// <summary>
		/// Returns a reference to a new folder.
		/// </summary>
		public object NewFolder
		{
			get
			{
				return newFolder;
			}
		}
		
		/// <summary>
		/// Determines whether an action has been canceled or not.
		/// </summary>
		public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
	#endregion ADXOlExplorerBeforeFolderSwitchEventArgs

	#region ADXOlExplorerBeforeViewSwitchEventArgs

    /// <summary>
    /// Provides data for the ADXOlExplorerBeforeViewSwitchEventHandler.BeforeViewSwitch event.
    /// </summary>
    [ComVisible(false)]
    public class ADXOlExplorerBeforeViewSwitchEventArgs : System.EventArgs
    {
        private object explorer;
        private object newView;
        private bool cancel;

        /// <summary>
        /// NewView is kept as an object just as received, and Cancel starts from the value passed
        /// in.
        /// </summary>
        internal ADXOlExplorerBeforeViewSwitchEventArgs(object explorer,
                object newView,
                bool cancel)
        {
            this.explorer = explorer;
            this.newView = newView;
            this.cancel = cancel;
        }
		/// <summary>
		/// Returns a reference to an Explorer object(an Explorer instance).
		/// </summary>
		public object Explorer
		{
			get
			{
				return explorer;
			}
		}
		
		/// <summary>
		/// Returns the name of a new view.
		/// </summary>
		public object NewView
        {
            get
            {
                return newView;
            }
        }
		
		/// <summary>
		/// Determines whether an action has been canceled or not.
		/// </summary>
		public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
	#endregion ADXOlExplorerBeforeViewSwitchEventArgs

	#region ADXOlExplorerBeforeItemPasteEventArgs

    /// <summary>
    /// Provides data for the ADXOlExplorerBeforeItemPasteEventHandler.BeforeItemPaste event.
    /// </summary>
    [ComVisible(false)]
    public class ADXOlExplorerBeforeItemPasteEventArgs : System.EventArgs
    {
        private object clipboardContent;
        private object folder;
        private bool cancel;

        /// <summary>
        /// The initial Cancel comes from the caller, and setting it to true stops the paste into
        /// Folder.
        /// </summary>
        internal ADXOlExplorerBeforeItemPasteEventArgs(object clipboardContent,
                object folder,
                bool cancel)
        {
            this.clipboardContent = clipboardContent;
            this.folder = folder;
            this.cancel = cancel;
        }
		/// <summary>
		/// Returns a reference to a new clipboard content object.
		/// </summary>
		public object ClipboardContent
        {
            get
            {
                return clipboardContent;
            }
        }
		
		/// <summary>
		/// Returns a new target folder.
		/// </summary>
		public object Folder
		{
			get
			{
				return folder;
			}
		}
		
		/// <summary>
		/// Determines whether an action has been canceled or not.
		/// </summary>
		public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
	#endregion ADXOlExplorerBeforeItemPasteEventArgs

	#region ADXOlItemSendEventArgs

    /// <summary>
    /// Provides data for the ADXOlItemSendEventHandler.ItemSend event.
    /// </summary>
    [ComVisible(false)]
    public class ADXOlItemSendEventArgs : System.EventArgs
    {
        private object item;
        private bool cancel;

        /// <summary>
        /// The initial Cancel comes from the caller, and setting it to true stops the item from
        /// being sent.
        /// </summary>
        internal ADXOlItemSendEventArgs(object item,
                bool cancel)
        {
            this.item = item;
            this.cancel = cancel;
        }
		/// <summary>
		/// Returns a reference to the item being sent.
		/// </summary>
		public object Item
		{
			get
			{
				return item;
			}
		}
		
		/// <summary>
		/// Determines whether an action has been canceled or not.
		/// </summary>
		public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
	#endregion ADXOlItemSendEventArgs

	#region ADXHostBeforeActionEventArgs

    /// <summary>
    /// Provides data for the ADXHostBeforeActionEventHandler.BeforePrint event.
    /// </summary>
    public class ADXHostBeforeActionEventArgs : System.EventArgs
    {
		private object hostObject;
		private bool cancel;

		/// <summary>
		/// The initial Cancel comes from the caller, and setting it to true cancels the action on
		/// HostObject.
		/// </summary>
		internal ADXHostBeforeActionEventArgs(object hostObject,
				bool cancel)
        {
            this.hostObject = hostObject;
            this.cancel = cancel;
        }
		
		/// <summary>
		/// Returns a reference to a document or a workbook that is to be printed.
		/// </summary>
		public object HostObject
        {
            get
            {
                return hostObject;
            }
        }

		/// <summary>
		/// Determines whether an action should be canceled or not.
		/// </summary>
		public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
	#endregion ADXHostBeforeActionEventArgs

	#region ADXHostBeforeSaveEventArgs

    /// <summary>
    /// Provides data for the ADXHostBeforeSaveEventHandler.BeforeSave event.
    /// </summary>
    [ComVisible(false)]
    public class ADXHostBeforeSaveEventArgs : System.EventArgs
    {
		private object hostObject;
		private bool saveAsUI;
		private bool cancel;

		/// <summary>
		/// Both flags start from the values passed in, and handlers may change either one.
		/// </summary>
		internal ADXHostBeforeSaveEventArgs(object hostObject,
				bool saveAsUI,
				bool cancel)
        {
            this.hostObject = hostObject;
            this.saveAsUI = saveAsUI;
            this.cancel = cancel;
        }
		
		/// <summary>
		/// Returns a reference to a Host object that fired the event.
		/// </summary>
		public object HostObject
        {
            get
            {
                return hostObject;
            }
        }
		
		/// <summary>
		/// Determines whether the Save As dialog box should be displayed while saving a document or a workbook.
		/// </summary>
		public bool SaveAsUI
        {
            get
            {
                return saveAsUI;
            }
            set
            {
                saveAsUI = value;
            }
        }
		
		/// <summary>
		/// Determines whether an action should be canceled or not.
		/// </summary>
		public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
	#endregion ADXHostBeforeSaveEventArgs

	#region ADXHostActionEventArgs

    /// <summary>
    /// Provides data for the ADXHostBeforeCloseEventHandler.BeforeClose event.
    /// </summary>
    [ComVisible(false)]
    public class ADXHostActionEventArgs : System.EventArgs
    {
        private bool cancel;

        /// <summary>
        /// Only carries the cancel flag, which starts from the value passed in.
        /// </summary>
        internal ADXHostActionEventArgs(bool cancel)
        {
            this.cancel = cancel;
        }
		
		/// <summary>
		/// Determines whether an action should be canceled or not.
		/// </summary>
		public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
	#endregion ADXHostActionEventArgs

	#region ADXVisioKeyUpDownEventArgs

    /// <summary>
    /// Provides data for the ADXVisioKeyUpDownEventHandler event.
    /// </summary>
    [ComVisible(false)]
    public class ADXVisioKeyUpDownEventArgs : System.EventArgs
    {
        private int keyCode;
        private int keyButtonState;
        private bool cancelDefault;

        /// <summary>
        /// The values are stored unchanged. KeyButtonState is a bitmask of the modifier keys that
        /// were held.
        /// </summary>
        internal ADXVisioKeyUpDownEventArgs(int keyCode, int keyButtonState, bool cancelDefault)
        {
            this.keyCode = keyCode;
            this.keyButtonState = keyButtonState;
            this.cancelDefault = cancelDefault;
        }
        /// <summary>
        /// Indicates which key the user was pressing when the event occured. (Read-only).
		/// </summary>
		public int KeyCode
		{
			get
			{
				return keyCode;
			}
		}
		
		/// <summary>
		/// Returns a bitmask that indicates which key the user was holding when the event occurred. 
		/// </summary>
		public int KeyButtonState
        {
            get
            {
                return keyButtonState;
            }
        }
		
        /// <summary>
        /// Indicates whether Visio code should receive the key event.
        /// </summary>
        public bool CancelDefault
        {
            get
            {
                return cancelDefault;
            }
            set
            {
                cancelDefault = value;
            }
        }
	}
	#endregion ADXVisioKeyUpDownEventArgs

	#region ADXVisioKeyPressEventArgs
    /// <summary>
    /// Provides data for the ADXVisioKeyPressEventHandler event.
    /// </summary>
    [ComVisible(false)]
    public class ADXVisioKeyPressEventArgs : System.EventArgs
    {
        private int keyAscii;
        private bool cancelDefault;

        /// <summary>
        /// CancelDefault starts from the value passed in, and setting it to true keeps the key
        /// press away from Visio.
        /// </summary>
        internal ADXVisioKeyPressEventArgs(int keyAscii, bool cancelDefault)
        {
            this.keyAscii = keyAscii;
            this.cancelDefault = cancelDefault;
        }

		/// <summary>
		/// Returns the ANSI character code for a key that the user pressed.
		/// </summary>
		public int KeyAscii
		{
			get
			{
				return keyAscii;
			}
		}

		/// <summary>
		/// Indicates whether Visio code should receive the KeyPress event.
		/// </summary>
		public bool CancelDefault
		{
			get
			{
			    return cancelDefault;
			}
			set
			{
			    cancelDefault = value;
			}
		}
	}
	#endregion ADXVisioKeyPressEventArgs

	#region ADXVisioMouseEventArgs
    /// <summary>
    /// Provides data for the ADXVisioMouseEventHandler event.
    /// </summary>
    [ComVisible(false)]
    public class ADXVisioMouseEventArgs : System.EventArgs
    {
        private int button;
        private int keyButtonState;
		private double x;
		private double y;
        private bool cancelDefault;

        /// <summary>
        /// Button and KeyButtonState are bitmasks. X and Y are in drawing-page or parent-group
        /// coordinates, as they were passed in.
        /// </summary>
        internal ADXVisioMouseEventArgs(int button, int keyButtonState, double x, double y, bool cancelDefault)
        {
            this.button = button;
            this.keyButtonState = keyButtonState;
			this.x = x;
			this.y = y;
            this.cancelDefault = cancelDefault;
        }
        /// <summary>
        /// Returns a bitmask that indicates which mouse buttons are pressed when the event occurs.
        /// </summary>
        public int Button
        {
            get
            {
                return button;
            }
        }

        /// <summary>
        /// Returns a bitmask that indicates which key the user was holding when the event occurs.
        /// </summary>
        public int KeyButtonState
        {
            get
            {
                return keyButtonState;
            }
        }
		/// <summary>
		/// Returns the horizontal offset of the mouse location from the coordinate origin, 
		/// in the coordinate system of the drawing page or, if the shape is in a group, of the parent group.
		/// </summary>
		public double X
		{
			get
			{
				return x;
			}
		}
		/// <summary>
		/// Returns the vertical offset of the mouse location from the coordinate origin, 
		/// in the coordinate system of the drawing page or, if the shape is in a group, of the parent group.
		/// </summary>
		public double Y
		{
			get
			{
				return y;
			}
		}
        /// <summary>
        /// Indicates whether Visio code should receive the mouse event.
        /// </summary>
        public bool CancelDefault
        {
            get
            {
                return cancelDefault;
            }
            set
            {
                cancelDefault = value;
            }
        }
	}
	#endregion ADXVisioMouseEventArgs

	#region ADXVisioQueryCancelGroupEventArgs
    /// <summary>
    /// Provides data for the ADXVisioQueryCancelGroupEventHandler.QueryCancelGroup event.
    /// </summary>
    [ComVisible(false)]
    public class ADXVisioQueryCancelGroupEventArgs : System.EventArgs
    {
        private object selection;
        private bool cancel;

        /// <summary>
        /// Cancel always starts as false here, and a handler sets it to true to stop the grouping.
        /// </summary>
        internal ADXVisioQueryCancelGroupEventArgs(object selection)
        {
            this.selection = selection;
            this.cancel = false;
        }
		/// <summary>
		/// Returns a Visio selection.
		/// </summary>
		public object Selection
		{
			get
			{
				return selection;
			}
		}
		/// <summary>
		/// Determines whether to cancel a group to happen.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
	}
	#endregion ADXVisioQueryCancelGroupEventArgs

	#region ADXVisioQueryCancelSuspendEventsEventArgs

    /// <summary>
    /// Provides data for the ADXVisioQueryCancelSuspendEventsEventHandler.QueryCancelSuspendEvents event.
    /// </summary>
    [ComVisible(false)]
    public class ADXVisioQueryCancelSuspendEventsEventArgs : System.EventArgs
    {
        private object application;
        private bool cancel;

        /// <summary>
        /// Cancel always starts as false here, and a handler sets it to true to stop event
        /// suspension.
        /// </summary>
        internal ADXVisioQueryCancelSuspendEventsEventArgs(object application)
        {
            this.application = application;
            this.cancel = false;
        }
		
		/// <summary>
		/// Returns a reference to a Visio application.
		/// </summary>
		public object Application
		{
			get
			{
				return application;
			}
		}
		
		/// <summary>
		/// Determines whether to cancel suspending of events to happen
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
    }
	#endregion ADXVisioQueryCancelSuspendEventsEventArgs

	#region ADXExcelSheetBeforeEventArgs

    /// <summary>
    /// Provides data for the ADXExcelSheetBeforeEventHandler.BeforeDoubleClick event.
    /// </summary>
    [ComVisible(false)]
    public class ADXExcelSheetBeforeEventArgs : System.EventArgs
    {
		private object sheet;
        private object range;
        private bool cancel;

		/// <summary>
		/// The initial Cancel comes from the caller, and setting it to true stops the default
		/// action on Range.
		/// </summary>
		internal ADXExcelSheetBeforeEventArgs(object sheet,
				object range,
				bool cancel)
		{
			this.sheet = sheet;
            this.range = range;
            this.cancel = cancel;
		}
		/// <summary>
		/// Returns a reference to a Sheet object.
		/// </summary>
		public object Sheet
		{
			get
			{
				return sheet;
			}
		}

		/// <summary>
		/// Returns a reference to the target range.
		/// </summary>
		public object Range
        {
            get
            {
                return range;
            }
        }
		
		/// <summary>
		/// Determines whether an action should be canceled or not.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
    }
	#endregion ADXExcelSheetBeforeEventArgs

	#region ADXProjectBeforeChangeEventArgs
    /// <summary>
    /// Provides data for the ADXProjectBeforeChangeEventHandler.BeforeChange event.
    /// </summary>
    [ComVisible(false)]
    public class ADXProjectBeforeChangeEventArgs : System.EventArgs
    {
        private object item;
        private ADXField field;
        private object newValue;
        private bool cancel;

        /// <summary>
        /// The initial Cancel comes from the caller, and setting it to true rejects NewValue for
        /// Field.
        /// </summary>
        internal ADXProjectBeforeChangeEventArgs(object item, ADXField field, object newValue, bool cancel)
        {
            this.item = item;
            this.field = field;
            this.newValue = newValue;
            this.cancel = cancel;
        }
		/// <summary>
		/// Identifies the affected task, resource, or assignment.
		/// </summary>
		public object Item
		{
			get
			{
				return item;
			}
		}
		
		/// <summary>
		/// Identifies the affected field.
		/// </summary>
		public ADXField Field
		{
			get
			{
				return field;
			}
		}
		
		/// <summary>
		/// Specifies the new value that the user is attempting to apply.
		/// </summary>
		public object NewValue
		{
			get
			{
				return newValue;
			}
		}
		
		/// <summary>
		/// Specifies whether the edit operation occurring in the view should be canceled.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
    }
	#endregion ADXProjectBeforeChangeEventArgs

	#region ADXProjectBeforeAssignmentChangeEventArgs

    /// <summary>
    /// Provides data for the ADXProjectBeforeAssignmentChangeEventHandler.BeforeChange event.
    /// </summary>
    [ComVisible(false)]
    public class ADXProjectBeforeAssignmentChangeEventArgs : System.EventArgs
    {
        private object item;
        private ADXAssignmentField field;
        private object newValue;
        private bool cancel;

        /// <summary>
        /// The initial Cancel comes from the caller, and setting it to true rejects NewValue for
        /// the assignment field.
        /// </summary>
        internal ADXProjectBeforeAssignmentChangeEventArgs(object item, ADXAssignmentField field, object newValue, bool cancel)
        {
            this.item = item;
            this.field = field;
            this.newValue = newValue;
            this.cancel = cancel;
        }
		/// <summary>
		/// Identifies the affected assignment.
		/// </summary>
		public object Item
		{
			get
			{
				return item;
			}
		}
		
		/// <summary>
		/// Identifies the affected assignment field.
		/// </summary>
		public ADXAssignmentField Field
		{
			get
			{
				return field;
			}
		}
		
		/// <summary>
		/// Specifies the new value that the user is attempting to apply.
		/// </summary>
		public object NewValue
		{
			get
			{
				return newValue;
			}
		}
		
		/// <summary>
		/// Specifies whether the edit operation occurring in the view should be canceled.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
    }
	#endregion ADXProjectBeforeAssignmentChangeEventArgs
}
