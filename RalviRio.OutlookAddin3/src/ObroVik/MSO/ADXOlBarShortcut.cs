using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO  {
/// <summary>
/// Represents a shortcut item shown in the Outlook Shortcuts pane (Outlook Bar).
/// </summary>
[ToolboxItem(false)]
[DesignTimeVisible(false)]
[ComVisible(false)]
public sealed class ADXOlBarShortcut : Component
{
	private bool disposed = false;
    private string iconFileName = string.Empty;
    private string caption = string.Empty;
    private bool isConnectedShortcut = false;
    private object target;
    private ADXOlBarShortcutCollection collection;
    private object shortcut;


    /// <summary>
    /// For internal use only
    /// </summary>
    /// <param name="container"></param>
	public ADXOlBarShortcut(System.ComponentModel.IContainer container)
	{
		container.Add(this);
		InitializeComponent();
	}

    /// <summary>
    /// Creates a new instance of the class
    /// </summary>
	public ADXOlBarShortcut():base()
	{
		InitializeComponent();
	}

	protected override void Dispose(bool disposing)
	{
		// Dispose runs at most once. The shortcut leaves its collection before its COM object is
		// released.
		if(disposing && !this.disposed)
		{
			this.disposed = true;
            if (this.collection != null)
            {
                this.collection.Remove(this);
            }
            if (this.shortcut != null)
            {
                Marshal.ReleaseComObject(this.shortcut);
            }
		}
		base.Dispose(disposing);
	}

    private void InitializeComponent()
    {
    }

    #region Miscellaneous
	/// <summary>
	/// Returns a constant indicating the object's class. If isn't connected, returns zero.
	/// </summary>
    [Browsable(false)]
    [Description("Returns a constant indicating the object's class. If isn't connected, returns zero.")]
	public int Class
	{
		get
		{
			if(IsConnected)
			{
				return Convert.ToInt32( shortcut.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, shortcut, null));
			}
			return 0;
		}
	}

	/// <summary>
	/// Returns a NameSpace object (a COM object) for the current session. 
	/// If isn't connected, returns null (Nothing in VB).
	/// </summary>
    [Browsable(false)]
    [Description("Returns a NameSpace object (a COM object) for the current session. If isn't connected, returns null (Nothing in VB).")]
	public object Session
	{
		get
		{
			if(IsConnected)
			{
				return shortcut.GetType().InvokeMember("Session", BindingFlags.GetProperty, null, shortcut, null);
			}
			return null;
		}
	}

	/// <summary>
	/// Returns a corresponding ADXOlBarShortcutCollection collection object.
	/// </summary>
    [Browsable(false)]
    public ADXOlBarShortcutCollection Collection
	{
		get { return collection; }
	}

	/// <summary>
	/// Whether the Outlook shortcut object is associated with ShortcutObj property
	/// </summary>
	/// <value>
	/// A <b>Boolean (bool in Microsoft Visual C#)</b> that determines whether the Outlook shortcut object is associated with ShortcutObj property.
	/// </value>
    [Browsable(false)]
    public bool IsConnected
    {
        get
        {
            if (this.isConnectedShortcut)
            {
                try
                {
                    // A connected shortcut is probed by reading its Name. If the call throws, the
                    // shortcut is disconnected and its COM reference is released through
                    // ShortcutObj.
                    Convert.ToString(this.shortcut.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, shortcut, null));
                }
                catch
                {
                    this.ShortcutObj = null;
                }
            }
            return this.isConnectedShortcut;
        }
    }
	#endregion

	#region Properties

	/// <summary>
	/// Returns a path of the icon for the shortcut. 
	/// </summary>
    [Browsable(true)]
    [Description("The path of the icon for the shortcut.")]
	[DefaultValue("")]
    public string IconFileName
    {
        get { return iconFileName; }
        set
        {
            try
            {
                // Null or empty icon paths are ignored. When connected, the icon is applied at
                // once through SetIcon, and otherwise SetProperties applies it later. Any COM
                // error is swallowed.
                if (value != string.Empty && value != null)
                {
                    iconFileName = value;
                    if (IsConnected)
                    {
                        shortcut.GetType().InvokeMember("SetIcon", BindingFlags.InvokeMethod, null, shortcut, new object[] { value });
                    }
                }
            }
            catch { }
        }
    }


    /// <summary>
	/// Returns or sets the display name of the shortcut.
	/// </summary>
	[Localizable(true)]
	[Browsable(true)]
	[Description("Returns or sets the display name of the shortcut.")]
	[DefaultValue("")]
	public string Caption
	{
		get
		{
			if(IsConnected)
			{
				return Convert.ToString(shortcut.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, shortcut, null));
			}
			return this.caption;
		}
		set
		{
			try
			{
				// Null or empty captions are ignored, so the cached caption never goes back to
				// empty. A failed COM rename is swallowed, but the cached value is still updated.
				if(value != string.Empty && value !=null)
				{
					this.caption = value;
					if(IsConnected)
					{
						shortcut.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, shortcut, new object[]{value});
					}
				}
			}
			catch{}
		}
	}

	/// <summary>
	/// Returns an Object (probably a COM object) indicating the target of the shortcut. 
	/// </summary>
	[TypeConverter("ObroVik.Design.ADXObjectToStringConvertor, ObroVik.Design.2005")]
	[Browsable(true)]
	[Description("Returns an Object (probably a COM object) indicating the target of the shortcut.")]
	[DefaultValue(null)]
	public Object Target
	{
		get
		{
			// When connected, the getter returns Outlook's live target, which may be a different
			// object from the value that was last set. The setter only stores the value for the
			// next install.
			if(IsConnected)
			{
				return shortcut.GetType().InvokeMember("Target", BindingFlags.GetProperty, null, shortcut, null);
			}
			return target;
		}
		set
		{
			target = value;
		}
	}
	#endregion

	[Browsable(false)]
	[DefaultValue(null)]
	public object ShortcutObj
	{
		set
		{
			this.Connect(value);
		}
		get
		{
			return this.shortcut;
		}
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	/// <param name="shortcut"></param>
	private void Connect(Object shortcut)
	{
		// Connecting always releases the old COM shortcut first, even when the same object is
		// passed again.
		if(this.shortcut != null)
		{
			this.isConnectedShortcut = false;
			Marshal.ReleaseComObject(this.shortcut);
		}
		this.shortcut = shortcut;
		if(this.shortcut != null)
		{
			this.isConnectedShortcut = true;
		}
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	internal void SetProperties()
	{
		if(this.IsConnected)
		{
			// Empty cached values are skipped, so a shortcut that was reused keeps its existing
			// name and icon.
			if(caption != string.Empty)
			{
				try
				{
					shortcut.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, shortcut, new object[]{caption});
				}
				catch{}
			}
			if(iconFileName != string.Empty)
			{
				try
				{
					shortcut.GetType().InvokeMember("SetIcon", BindingFlags.InvokeMethod, null, shortcut, new object[]{iconFileName});
				}
				catch{}
			}
		}
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	internal void SetCollection(ADXOlBarShortcutCollection collection)
	{
		this.collection = collection;
	}
}


}
