using System;
using Extensibility;
using System.Drawing;
using System.ServiceProcess;
using System.Windows.Forms;
using System.ComponentModel;
using ObroVik.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;
using System.Runtime.InteropServices.ComTypes;

namespace ObroVik.MSO
{
	/// <summary>
	/// Add-in Express add-in module
	/// </summary>
	public partial class ADXAddinModule : System.ComponentModel.Component, IDTExtensibility2, 
		ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, IConnectionPointContainer, IEnumConnectionPoints
	{
		#region MSO Ribbon
		/// <summary>
		/// Represents a Ribbon callback method for populating a toggle button's pressed state
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the toggle button calling this method</param>
		/// <returns>true to specify that the button should appear pressed; false to specify that the button should appear unpressed</returns>
		public bool getPressed_Callback(IRibbonControl control)
		{
			// Every callback below follows the same pattern. It reads the context, resolves the
			// control, lets DoChangeProperty override the stored value, then releases both COM
			// objects in finally. The context is read before the try, so a null control throws
			// here, before any cleanup runs.
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				// Ribbon ids are mapped back to the key used in allRibbonControls; when the key is
				// absent, FindMsoControl does a fallback search over built-in (idMso) controls.
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);

				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Pressed;
					// DoChangeProperty receives the stored value by ref and may replace it. The
					// returned value is whatever it leaves in place, not necessarily Pressed.
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Pressed, ref undefined, ctxObject);
					// The cast throws if a handler leaves a value that is not a bool.
					return (bool)undefined;
				}
			}
			finally
			{
				// Both the context and the control are released here on every exit path, including
				// early returns and exceptions. Neither one may be used after the callback
				// returns.
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			// An unresolved control is reported as unpressed.
			return false;
		}

		/// <summary>
		/// Represents a Ribbon callback method for populating a control's icon 
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>An <see cref="T:stdole.IPictureDisp"/> object representing the icon to be displayed for the control</returns>
		public IPictureDisp getImage_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);

				// An Image index of -1 or less means "no image", and the method then returns null.
				if(xRibbonControl != null && xRibbonControl.Image > -1)
				{
					ImageList imgList = null;
					// A control without its own ImageList falls back to the module-wide imageList.
					if(xRibbonControl.ImageList == null)
						imgList = imageList;
					else
						imgList = xRibbonControl.ImageList;

					if(imgList == null)
						return null;
				
					// An index at or beyond Count yields null rather than an exception.
					if(imgList.Images.Count > 0 && xRibbonControl.Image <imgList.Images.Count)
					{
						undefined = imgList.Images[xRibbonControl.Image];
						// A handler may substitute a different glyph. If the result is not an
						// Image, null is returned.
						xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Glyph, ref undefined, ctxObject);
						Image img = undefined as Image;
						Bitmap clone = null;
						if(img != null)
						{
							// The work is done on a clone so that MakeTransparent never alters the
							// bitmap stored in the ImageList. The clone is disposed when the using
							// block ends, after the conversion.
							using(clone = img.Clone() as Bitmap)
							{
								if (clone != null)
								{
									// Color.Transparent means no transparency key has been set, so
									// the clone is left as it is.
									if(!xRibbonControl.ImageTransparentColor.Equals(Color.Transparent))
										clone.MakeTransparent(xRibbonControl.ImageTransparentColor);
									return PictureConverter.ImageToPictureDisp(clone);
								}
							}
						}
					}
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return null;
		}

		/// <summary>
		/// Represents a Ribbon callback method for populating the icon of a menu or dynamic menu item
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <param name="index">A zero-based integer representing the index of the menu or dynamic menu item for which the icon is desired</param>
		/// <returns>An <see cref="T:stdole.IPictureDisp"/> object representing the icon to be displayed for the control</returns>
		public IPictureDisp getItemImage_Callback(IRibbonControl control, int index)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				
				// The index comes from the host and is used on Items without any range check, so
				// an out-of-range index surfaces from the Items indexer.
				if(xRibbonControl != null && xRibbonControl.Items[index].AsRibbon.Image > -1)
				{
					ImageList imgList = null;
					if(xRibbonControl.Items[index].AsRibbon.ImageList == null)
						imgList = imageList;
					else
						imgList = xRibbonControl.Items[index].AsRibbon.ImageList;
                
					if(imgList == null)
						return null;

					if(imgList.Images.Count > 0 && xRibbonControl.Items[index].AsRibbon.Image < imgList.Images.Count)
					{
						undefined = imgList.Images[xRibbonControl.Items[index].AsRibbon.Image];
						// The item index is passed so that a handler can tell which item's glyph
						// is being asked for.
						xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemGlyph, ref undefined, ctxObject, index);
						Image img = undefined as Image;
						Bitmap clone = null;
						if(img != null)
						{
							using(clone = img.Clone() as Bitmap)
							{
								if (clone != null)
								{
									if(!xRibbonControl.Items[index].AsRibbon.ImageTransparentColor.Equals(Color.Transparent))
										clone.MakeTransparent(xRibbonControl.Items[index].AsRibbon.ImageTransparentColor);
									return PictureConverter.ImageToPictureDisp(clone);
								}
							}
						}
					}
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return null;
		}

		/// <summary>
		/// Represents a Ribbon callback method for populating the built-in icon identifier of a menu or dynamic menu item
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <param name="index">A zero-based integer representing the index of the item for which the icon identifier is desired</param>
		/// <returns>The identifier of the built-in icon to be displayed for the item</returns>
		public string getItemImageMso_Callback(IRibbonControl control, int index)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Items[index].AsRibbon.ImageMso;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemImageMso, ref undefined, ctxObject, index);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for indicating whether to show an icon
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>true to specify that the control should show an icon; otherwise, false</returns>
		public bool getShowImage_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					// An image is shown when either a built-in ImageMso name or an image-list
					// index is set. Handlers may then override this choice.
					undefined = (!Utilities.IsNullOrEmpty(xRibbonControl.ImageMso) || xRibbonControl.Image > -1);
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ShowImage, ref undefined, ctxObject);
					return (bool)undefined;
				}
			}
            finally
            {
                if (ctxObject != null)
                    Globals.ReleaseComObject(ctxObject);
                if (control != null)
                    Globals.ReleaseComObject(control);
            }
            return false;
		}

		/// <summary>
		/// Represents a Ribbon callback method for populating a screen tip for a control, if the control requires one
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The screen tip to be displayed for the control</returns>
		public string getScreenTip_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);

				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.ScreenTip;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ScreenTip, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating a description for a control, if the control requires one
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The description to be displayed for the control</returns>
		public string getSuperTip_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.SuperTip;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.SuperTip, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}

		/// <summary>
		/// Represents a Ribbon callback method for handling a control's action
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		public void onActionCommon_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
					xRibbonControl.DoAction(new ADXRibbonOnActionEventArgs(control));
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
		}
		/// <summary>
		/// Represents a Ribbon callback method for handling the action of controls that replace default controls
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <param name="cancelDefault">A Boolean value that is true to ignore the command (do not run the default action) or false to execute the command</param>
		public void onActionCommonRepurposed_Callback(IRibbonControl control, ref bool cancelDefault)
		{
			object ctxObject = control.Context;
			try
			{
				// A repurposed built-in command runs its default action unless a handler sets
				// CancelDefault.
				cancelDefault = false; 
				IADXRibbonComponent xRibbonControl = null;
				string idMso = ExtractRibbonId(control.Id);
				// Repurposed commands are looked up through FindMsoControl only, with true as the
				// third argument; allRibbonControls is not consulted.
				xRibbonControl = FindMsoControl(idMso, ctxObject, true);
				if(xRibbonControl != null)
				{
					ADXRibbonOnActionEventArgs onActionCommonArgs  = new ADXRibbonOnActionEventArgs(control, cancelDefault);
					xRibbonControl.DoAction(onActionCommonArgs);
					// The handler's decision is copied back into the ref parameter, which tells
					// the host whether to skip the built-in behaviour.
					cancelDefault = onActionCommonArgs.CancelDefault;
				}
				else 
					cancelDefault = false;
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
		}

		/// <summary>
		/// Represents a Ribbon callback method for setting a toggle button's state when the button is clicked
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the toggle button calling this method</param>
		/// <param name="pressed">true if the button is clicked in its pressed state; otherwise, false</param>
		public void onActionState_Callback(IRibbonControl control, bool pressed)
		{
			object ctxObject = control.Context;
			try
			{
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
					xRibbonControl.DoAction(new ADXRibbonOnActionEventArgs(control, pressed, false));
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
		}
		/// <summary>
		/// Represents a Ribbon callback method for setting a toggle button's state when the button is clicked
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the toggle button calling this method</param>
		/// <param name="pressed">true if the button is clicked in its pressed state; otherwise, false</param>
        /// <param name="cancelDefault">A Boolean value that is true to ignore the command (do not run the default action) or false to execute the command</param>
		public void onActionStateRepurposed_Callback(IRibbonControl control, bool pressed, ref bool cancelDefault)
		{
			object ctxObject = control.Context;
			try
			{
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, true);
				if(xRibbonControl != null)
				{
					// The incoming cancelDefault is passed through, and whatever a handler leaves
					// in the event args is returned to the host.
					ADXRibbonOnActionEventArgs onActionStateArgs = new ADXRibbonOnActionEventArgs(control, pressed, cancelDefault);
					xRibbonControl.DoAction(onActionStateArgs);
					cancelDefault = onActionStateArgs.CancelDefault;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
		}

		/// <summary>
		/// Represents a Ribbon callback method for setting an item's selected state when the item is clicked
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the item selection control calling this method</param>
		/// <param name="selectedId">A string value representing to the identifier (ID) of the selected item</param>
		/// <param name="selectedIndex">An integer value representing the index of the selected item</param>
		public void onActionSelected_Callback(IRibbonControl control, string selectedId, int selectedIndex)
		{
			object ctxObject = control.Context;
			try
			{
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
					xRibbonControl.DoAction(new ADXRibbonOnActionEventArgs(control, selectedId, selectedIndex));
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
		}

		/// <summary>
		/// Represents a Ribbon callback method for setting an edit box's state when it changes
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the edit box calling this method</param>
		/// <param name="text">A string value representing the data inserted into the edit box</param>
		public void OnChange_Callback(IRibbonControl control, string text)
		{
			object ctxObject = control.Context;
			try
			{
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
					xRibbonControl.DoAction(new ADXRibbonOnActionEventArgs(control, text));
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
		}


		/// <summary>
		/// Represents a Ribbon callback method for indicating whether to show a control's label
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>true to specify that the control should show its label; otherwise, false</returns>
		public bool getShowLabel_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.ShowCaption;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ShowCaption, ref undefined, ctxObject);
					return (bool)undefined;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			// An unresolved control shows its label by default.
			return true;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the size of a Ribbon control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>Specifies whether the control is a large control or a normal control (one <see cref="ADXRibbonXControlSize"/> constant)</returns>
		public ADXRibbonXControlSize getSize_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Size;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Size, ref undefined, ctxObject);
					// The cast throws if a handler leaves a value that is not an
					// ADXRibbonXControlSize.
					return (ADXRibbonXControlSize)undefined;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			// An unresolved control gets the regular size.
			return ADXRibbonXControlSize.Regular;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the description helper text of a Ribbon button control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The description helper text to be displayed for the control</returns>
		public string getDescription_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Description;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Description, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the text or default box text of a box-style combo box or edit box
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The text or default box text of a Ribbon control</returns>
		public string getText_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Text;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Text, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}

		/// <summary>
		/// Represents a Ribbon callback method that specifies the number of items in an item collection for a dynamic combobox or gallery
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The number of items in an item collection</returns>
		public int getItemCount_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					// The count starts as the size of the stored Items collection and may be
					// overridden by a handler.
					undefined = xRibbonControl.Items.Count;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemCount, ref undefined, ctxObject);
					return (int)undefined;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return 0;
		}
		/// <summary>
		/// Represents a Ribbon callback that specifies the identifier (ID) for a menu or dynamic menu item
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <param name="index">A zero-based integer representing the index of the menu or dynamic menu item for which the identifier (ID) is desired</param>
		/// <returns>An ID for a menu or dynamic menu item</returns>
		public string getItemID_Callback(IRibbonControl control, int index)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Items[index].AsRibbon.Id;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemID, ref undefined, ctxObject, index);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the text for an individual item in an item collection
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <param name="index">A zero-based integer representing the index of the item in the menu or dynamic menu for which the text is desired</param>
		/// <returns>The label to be displayed for the indexed menu item</returns>
		public string getItemLabel_Callback(IRibbonControl control, int index)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Items[index].AsRibbon.Caption;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemCaption, ref undefined, ctxObject, index);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating an item's screen tip in an item collection
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <param name="index">A zero-based integer representing the index of the item in the dynamic menu or combobox for which the screen tip is desired</param>
		/// <returns>The screen tip to be displayed for the item</returns>
		public string getItemScreenTip_Callback(IRibbonControl control, int index)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Items[index].AsRibbon.ScreenTip;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemScreenTip, ref undefined, ctxObject, index);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating an item's description in an item collection
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <param name="index">A zero-based integer representing the index of the item in the dynamic menu or combobox for which the description is desired</param>
		/// <returns>The description to be displayed for the item</returns>
		public string getItemSuperTip_Callback(IRibbonControl control, int index)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Items[index].AsRibbon.SuperTip;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemSuperTip, ref undefined, ctxObject, index);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}

		/// <summary>
		/// Represents a Ribbon callback method for populating the selected item in an item collection
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>An integer representing the index of the selected item</returns>
		public int getSelectedItemIndex_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.SelectedItemIndex;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.SelectedItemIndex, ref undefined, ctxObject);
					return (int)undefined;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			// -1 is returned when the control cannot be resolved, meaning no item is selected.
			return -1;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the identifier of the selected item for a dynamic control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The identifier of the selected item</returns>
		public string getSelectedItemId_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.SelectedItemId;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.SelectedItemID, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for specifying the height of a gallery control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The height, in pixels, of the gallery containing the items</returns>
		public int getItemHeight_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.ItemHeight;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemHeight, ref undefined, ctxObject);
					int height = (int)undefined;
					// -1 in ItemHeight means "not set" and is reported to the host as 0.
					if(height == -1)
						return 0;
					return height;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return 0;
		}
		/// <summary>
		/// Represents a Ribbon callback method for specifying the width of a gallery control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The width, in pixels, of the gallery containing the item</returns>
		public int getItemWidth_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.ItemWidth;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.ItemWidth, ref undefined, ctxObject);
					int width = (int)undefined;
					// A width of -1 is likewise reported as 0.
					if(width == -1)
						return 0;
					return width;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return 0;
		}
		/// <summary>
		/// Represents a Ribbon callback that specifies the contents of a menu
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>A customUI element containing the menu structure</returns>
		public string getContent_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					// The menu XML is built on demand by DoCreateMenu on every request. Handlers
					// can then replace it through DoChangeProperty.
					ADXRibbonOnCreateMenuEventArgs onCreateMenuArgs = new ADXRibbonOnCreateMenuEventArgs(control, true);
					xRibbonControl.DoCreateMenu(onCreateMenuArgs);
					undefined = onCreateMenuArgs.XmlContent;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Content, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the title of a control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The title of the control</returns>
		public string getTitle_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Title;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Title, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the identifier of a Ribbon control over which a menu is anchored
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The identifier (id or idMso) of the Ribbon control over which the menu is anchored</returns>
		public string getTarget_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.Target;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.Target, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the alternative text of a control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The alternative text of the control</returns>
		public string getAltText_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.AltText;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.AltText, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the helper text of a control
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the control calling this method</param>
		/// <returns>The helper text of the control</returns>
		public string getHelperText_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.HelperText;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.HelperText, ref undefined, ctxObject);
					return undefined as string;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return String.Empty;
		}
		/// <summary>
		/// Represents a Ribbon callback method for populating the style of the group
		/// </summary>
		/// <param name="control">An <see cref="IRibbonControl"/> object that represents the group calling this method</param>
		/// <returns>The style of the group</returns>
		public int getStyle_Callback(IRibbonControl control)
		{
			object ctxObject = control.Context;
			try
			{
				object undefined = null;
				string idMso = ExtractRibbonId(control.Id);
				IADXRibbonComponent xRibbonControl = allRibbonControls[idMso] as IADXRibbonComponent;
				if(xRibbonControl == null)
					xRibbonControl = FindMsoControl(idMso, ctxObject, false);
				if(xRibbonControl != null)
				{
					undefined = xRibbonControl.GroupStyle;
					xRibbonControl.DoChangeProperty(ADXRibbonControlPropertyType.GroupStyle, ref undefined, ctxObject);
					// GroupStyle goes through an int cast, so a handler must leave a boxed int or
					// an enum whose underlying type is int; any other type throws.
					return (int)undefined;
				}
			}
			finally
			{
				if(ctxObject != null)
					Globals.ReleaseComObject(ctxObject);
				if(control != null)
					Globals.ReleaseComObject(control);
			}
			return 0;
		}
		#endregion

		#region IConnectionPointContainer Members

		/// <summary>
		/// Looks up a registered point by its interface id and yields null when none matches or the
		/// stored item is not a ConnectionPoint.
		/// </summary>
		internal ConnectionPoint FindSink(Guid id)
		{
			return connPoints.FindItem(id) as ConnectionPoint;
		}
		/// <summary>
		/// Adds at most one connection point per id; a second call with the same id keeps the first
		/// point and ignores the new factory.
		/// </summary>
		internal void CreateConnectionPoint(Guid id, ConnectionFactory fct)
		{
			if(FindSink(id) == null)
				connPoints.Add(new ConnectionPoint(this, id, fct), id);
		}

		/// <summary>
		/// Returns null in cp for an unknown sink id; no error HRESULT is raised for a missing id.
		/// </summary>
		void IConnectionPointContainer.FindConnectionPoint(ref Guid sinkID, out IConnectionPoint cp)
		{
			cp = FindSink(sinkID);
		}

		void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints cps)
		{
			// The module is its own enumerator. Every enumeration shares the currentConnection
			// cursor, so two enumerations running at once interfere with each other.
			cps = this;
		}
		#endregion

		#region IEnumConnectionPoints Members

		/// <summary>
		/// Hands back this same object, not an independent copy, so the clone and the original
		/// share one cursor. Advancing either one moves both.
		/// </summary>
		void IEnumConnectionPoints.Clone(out IEnumConnectionPoints cps)
		{
			cps = this;
		}

		/// <summary>
		/// Fills up to celt slots from the current cursor and reports the count through
		/// pceltFetched, which is reset to 0 first and incremented before each store, so slot n
		/// receives the entry at cursor+n+1. The loop stops when no entries remain and the method
		/// then returns 1 (S_FALSE); it returns 0 (S_OK) only when all celt slots were filled.
		/// </summary>
		int IEnumConnectionPoints.Next(int celt, IConnectionPoint[] rgelt, IntPtr pceltFetched)
		{
			Marshal.WriteInt32(pceltFetched, 0);
			for(int x = 0; x < celt; x++)
			{
				if(currentConnection + 1 >= connPoints.Count)
					return 1;
				// The running count lives in unmanaged memory, so it is read back and written
				// again on every pass instead of being kept in a local; its value minus one is the
				// rgelt slot for this pass.
				Marshal.WriteInt32(pceltFetched, Marshal.ReadInt32(pceltFetched) + 1);
				// The cursor moves before the read, so after Reset sets it to -1 the first Next
				// call starts at entry 0.
				currentConnection++;
				rgelt.SetValue(connPoints[currentConnection], Marshal.ReadInt32(pceltFetched) - 1);
			}
			return 0;
		}

		void IEnumConnectionPoints.Reset()
		{
			// -1 means "before the first entry", because Next increments the cursor before
			// reading.
			currentConnection = -1;
		}

		/// <summary>
		/// Returns 0 (S_OK) and advances the cursor when the target position is not past Count;
		/// otherwise returns 1 (S_FALSE) and leaves the cursor where it was. Example: with 3
		/// connection points and the cursor at -1, Skip(4) succeeds and moves the cursor to 3,
		/// while Skip(5) fails.
		/// </summary>
		int IEnumConnectionPoints.Skip(int i)
		{
			if(currentConnection + i <= connPoints.Count)
			{
				currentConnection += i;
				return 0;
			}
			return 1;
		}
		#endregion

        #region IDTExtensibility2 Members
        [Browsable(false), Description("Returns the major version number of the host application.")]
		public int HostMajorVersion
		{
			get
			{
				// With no recorded host version the property reports 0, so version comparisons
				// such as the profile-name check below treat the host as older than any real
				// version.
				if (!String.IsNullOrEmpty(hostVersion))
					return Utilities.GetMajorHostVersion(hostVersion);
				return 0;
			}
		}

        [Browsable(false), Description("Returns the bitness the host application.")]
        public ADXHostBitness HostBitness
        {
            get
            {
                // The bitness comes from the pointer size of the running process, which for an
                // in-process add-in is the host's own bitness: 8 bytes gives x64, anything else
                // gives x86.
                if (IntPtr.Size == 8)
                    return ADXHostBitness.x64;
                else
                    return ADXHostBitness.x86;
            }
        }
        #endregion

        #region Outlook InspectorWrapper

        [Browsable(false), Description("Returns the current Outlook profile name.")]
        public string OutlookProfileName
        {
            get
            {
                if (HostType == ADXOfficeHostApp.ohaOutlook)
                {
                    // From major version 14 on, the profile name is read late-bound through the
                    // host's MAPI namespace. Older versions go through ADXMapi instead.
                    if (HostMajorVersion >= 14)
                    {
                        if (HostApplication != null)
                        {
                            // Reflection InvokeMember calls through IDispatch, so no Outlook
                            // interop assembly is needed. The namespace object obtained here is
                            // not released in this getter.
                            object mapi = HostApplication.GetType().InvokeMember("GetNamespace",
                                BindingFlags.InvokeMethod, null, HostApplication, new object[] { "MAPI" });
                            if (mapi != null)
                            {
                                // Convert.ToString turns a null property value into an empty
                                // string, so this branch returns "" rather than null.
                                return Convert.ToString(mapi.GetType().InvokeMember(
                                    "CurrentProfileName", BindingFlags.GetProperty,
                                        null, mapi, null));
                            }
                        }
                    }
                    else
                        return ObroVik.MSO.ADXMapi.GetProfileName();
                }
                // Null is returned for a non-Outlook host, for a missing HostApplication, or for a
                // null MAPI namespace on version 14 and later.
                return null;
            }
        }

        #endregion
    }
}
