/*
 * Turn a Ribbon menu and a menu separator into ribbon XML by overriding the base control's hooks:
 * GetXmlType names the element, GetAttributes builds its attributes keyed by name in a SortedList,
 * and the Get* collection methods tell which child lists exist. The menu owns one child
 * collection, created by both constructors and disposed with the menu; the separator has no
 * children. GetRoot on both reaches the root through the collection that holds the control, so
 * each must already sit in another control's collection.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace ObroVik.MSO
{
	/// <summary>
	/// A Ribbon menu: a drop-down that holds buttons, check boxes, galleries, split buttons,
	/// sub-menus and menu separators. Its label, tips, image and state come through the module's
	/// callbacks like those of a button.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false), ToolboxItem(false), DesignTimeVisible(false)]
	public class ADXRibbonMenu : ADXRibbonCustomControl
	{
		/// <summary>
		/// Set on the first Dispose(true), so a repeated call does not dispose the child collection
		/// again.
		/// </summary>
		private bool disposed;
		private ADXRibbonControlCollection controls;
		private ADXRibbonXItemSize itemSize = ADXRibbonXItemSize.Normal;
		/// <summary>
		/// Passed as-is to the child collection's constructor along with the owner and the name
		/// "Controls".
		/// </summary>
		private int collectionRestricted = 1000;

		public ADXRibbonMenu(IContainer container)
		{
			// Registers the menu with the container so it is disposed with it; a null container
			// throws here.
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonMenu()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Base disposal still runs on every call, including Dispose(false) and repeated calls.
			if (disposing && !this.disposed)
			{
				this.disposed = true;
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both constructors call this, so Controls is non-null from construction on.
		/// </summary>
		private void InitializeComponent()
		{
			this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
		}

		public ADXRibbons Ribbons { get { return this.AsRibbon.Ribbons; } set { this.AsRibbon.Ribbons = value; } }
		public string Id { get { return this.AsRibbon.Id; } set { this.AsRibbon.Id = value; } }
		public string Caption { get { return this.AsRibbon.Caption; } set { this.AsRibbon.Caption = value; } }
		public string ScreenTip { get { return this.AsRibbon.ScreenTip; } set { this.AsRibbon.ScreenTip = value; } }

		/// <summary>The size of the menu's items.</summary>
		[DefaultValue(ADXRibbonXItemSize.Normal)]
		public ADXRibbonXItemSize ItemSize { get { return this.itemSize; } set { this.itemSize = value; } }

		/// <summary>The controls of the menu, in display order.</summary>
		public ADXRibbonControlCollection Controls { get { return this.controls; } }

		protected override string GetXmlType()
		{
			return "menu";
		}

		protected override SortedList GetAttributes()
		{
			SortedList sl = new SortedList();
			IADXRibbonComponent c = this.AsRibbon;
			// IdMso wins over the custom id; otherwise a non-empty module Namespace gives a
			// qualified id, e.g. Id "menu1" gives idQ "default:menu1".
			if (c.IdMso != string.Empty)
				sl["idMso"] = c.IdMso;
			else if (c.ADXModule.Namespace != string.Empty)
				sl["idQ"] = "default:" + c.Id;
			else
				sl["id"] = c.Id;
			// Only the first non-empty setting in this order is written: if InsertAfterId and
			// InsertBeforeIdMso are both set, only insertAfterQ appears.
			if (c.InsertAfterIdMso != string.Empty)
				sl["insertAfterMso"] = c.InsertAfterIdMso;
			else if (c.InsertAfterId != string.Empty)
				sl["insertAfterQ"] = c.InsertAfterId;
			else if (c.InsertBeforeIdMso != string.Empty)
				sl["insertBeforeMso"] = c.InsertBeforeIdMso;
			else if (c.InsertBeforeId != string.Empty)
				sl["insertBeforeQ"] = c.InsertBeforeId;
			// These getters are written whatever the properties hold, so the host asks the module
			// for each value through the named callbacks at run time.
			sl["getLabel"] = "getLabel_Callback";
			sl["getScreentip"] = "getScreenTip_Callback";
			sl["getSupertip"] = "getSuperTip_Callback";
			sl["getVisible"] = "getVisible_Callback";
			sl["getEnabled"] = "getEnabled_Callback";
			sl["getShowLabel"] = "getShowLabel_Callback";
			sl["getKeytip"] = "getKeytip_Callback";
			// Only Large gives "large"; every other value gives "normal".
			sl["itemSize"] = this.itemSize == ADXRibbonXItemSize.Large ? "large" : "normal";
			return sl;
		}

		/// <summary>
		/// Collection must be set, or this throws before reaching the root.
		/// </summary>
		protected override ADXRibbonCustomControl GetRoot() { return this.AsRibbon.Collection.Owner.AsRibbon.Root; }
		protected override ADXRibbonControlCollection GetControls() { return this.controls; }
		/// <summary>
		/// Null for each list a menu cannot have; only Controls carries children.
		/// </summary>
		protected override ADXRibbonControlCollection GetFirstColumn() { return null; }
		protected override ADXRibbonControlCollection GetSecondColumn() { return null; }
		protected override ADXRibbonControlCollection GetPrimaryItem() { return null; }
		protected override ADXRibbonControlCollection GetTopItems() { return null; }
		protected override ADXRibbonControlCollection GetBottomItems() { return null; }
		protected override ADXRibbonControlCollection GetItems() { return null; }
	}

	/// <summary>A line, optionally with a title, between the items of a Ribbon menu.</summary>
	[System.Runtime.InteropServices.ComVisible(false), ToolboxItem(false), DesignTimeVisible(false)]
	public class ADXRibbonMenuSeparator : ADXRibbonCustomControl
	{
		public ADXRibbonMenuSeparator(IContainer container)
		{
			container.Add(this);
		}

		public ADXRibbonMenuSeparator()
		{
		}

		public string Id { get { return this.AsRibbon.Id; } set { this.AsRibbon.Id = value; } }
		public string Title { get { return this.AsRibbon.Title; } set { this.AsRibbon.Title = value; } }

		protected override string GetXmlType()
		{
			return "menuSeparator";
		}

		protected override SortedList GetAttributes()
		{
			SortedList sl = new SortedList();
			IADXRibbonComponent c = this.AsRibbon;
			// A separator has no idMso form; only the namespace decides between idQ and id.
			if (c.ADXModule.Namespace != string.Empty)
				sl["idQ"] = "default:" + c.Id;
			else
				sl["id"] = c.Id;
			// With an empty Title no getTitle attribute is written, so the separator shows as a
			// plain line.
			if (c.Title != string.Empty)
				sl["getTitle"] = "getTitle_Callback";
			return sl;
		}

		protected override ADXRibbonCustomControl GetRoot() { return this.AsRibbon.Collection.Owner.AsRibbon.Root; }
		protected override ADXRibbonControlCollection GetControls() { return null; }
		protected override ADXRibbonControlCollection GetFirstColumn() { return null; }
		protected override ADXRibbonControlCollection GetSecondColumn() { return null; }
		protected override ADXRibbonControlCollection GetPrimaryItem() { return null; }
		protected override ADXRibbonControlCollection GetTopItems() { return null; }
		protected override ADXRibbonControlCollection GetBottomItems() { return null; }
		protected override ADXRibbonControlCollection GetItems() { return null; }
	}
}
