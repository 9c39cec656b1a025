/*
 * A WinForms control that shows a list of rows in a details-mode ListView, with filtering,
 * selection and check tracking, and in-place editing. Callers add SimpleDataGridRow objects to
 * Rows and call Populate, which rebuilds the displayed items; each item keeps its row in Tag, and
 * selection, checking and editing map back to the row's Key through it. Columns are rebuilt from
 * Text, ColumnWidths, ColumnTextAligns and ColumnMaxVisible, and those rebuilds wait while
 * BeginInit/EndInit is in progress. The batchUpdating flag is shared by the bulk operations so
 * that they raise one CheckedKeysChanged each rather than one per item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace RalviRio.Controls
{
	/// <summary>
	/// Draws its own two-pixel border around an inner ListView that fills the DisplayRectangle;
	/// changing Rows alone does not touch the displayed items until Populate runs.
	/// </summary>
	internal sealed class SimpleDataGrid : Control, ISupportInitialize
	{
		#region SimpleDataGridRow

		/// <summary>
		/// One logical row; Populate builds a list item from it and stores the row itself in the
		/// item's Tag.
		/// </summary>
		public class SimpleDataGridRow
		{
			/// <summary>
			/// Compared with Equals to restore the selection and the top item and to find rows by
			/// SelectedKey, so it should be non-null: Populate and the SelectedKey setter call
			/// Key.Equals on it.
			/// </summary>
			public object Key { get; set; }

			/// <summary>
			/// One string per column, in header order; quick search scans all of them, including
			/// values in columns hidden by ColumnMaxVisible.
			/// </summary>
			public string[] Values { get; set; }

			public int ImageIndex { get; set; }

			public int StateImageIndex { get; set; }

			/// <summary>
			/// When set, Populate renders the item in a struck-out font and dim gray.
			/// </summary>
			public bool Strikeout { get; set; }
		}

		#endregion

		#region SimpleDataGridRowCollection

		public class SimpleDataGridRowCollection : List<SimpleDataGridRow>
		{
			/// <summary>
			/// Builds a row and appends it; values is stored as the given array, and Strikeout
			/// stays false.
			/// </summary>
			public SimpleDataGridRow Add(object key, int imageIndex, int stateImageIndex, params string[] values)
			{
				SimpleDataGridRow row = new SimpleDataGridRow();
				row.Key = key;
				row.ImageIndex = imageIndex;
				row.StateImageIndex = stateImageIndex;
				row.Values = values;
				Add(row);
				return row;
			}
		}

		#endregion

		#region EditingEventArgs

		/// <summary>
		/// Passed with FinishEditing; Control is the editor, whose Text still holds the entered
		/// value when the event is raised, and Row is the selected item's row, whose Values the
		/// grid does not update.
		/// </summary>
		public class EditingEventArgs
		{
			private SimpleDataGridRow row;
			private Control control;

			public SimpleDataGridRow Row
			{
				get { return this.row; }
				set { this.row = value; }
			}

			public Control Control
			{
				get { return this.control; }
				set { this.control = value; }
			}

		}

		#endregion

		/// <summary>
		/// Controls both the painted border and the two-pixel inset in DisplayRectangle.
		/// </summary>
		private bool showBorder = true;

		/// <summary>
		/// Exposes the inner list so that focus can be given to it rather than to this container.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control ControlToFocus
		{
			get { return listView; }
		}

		private static readonly Pen penBorder = new Pen(Color.FromArgb(150, 150, 150)); // medium gray

		/// <summary>
		/// True between BeginInit and EndInit; while it is set, Text, font and column property
		/// changes skip rebuilding.
		/// </summary>
		private bool initializing;
		private InternalListView listView;
		private string columnTextAligns;
		private string columnWidths;
		private int columnMaxVisible = -1;	// -1: no limit
		private SimpleDataGridRowCollection rows;
		/// <summary>
		/// Set while Populate, SetCheckedKeys, CheckAll and UncheckAll change items, so
		/// ListView_ItemChecked raises nothing; each of them raises CheckedKeysChanged once
		/// afterwards.
		/// </summary>
		private bool batchUpdating;
		/// <summary>
		/// Normalized filter text; when it is null, Populate shows every row.
		/// </summary>
		private string quickSearch;
		/// <summary>
		/// Limits the one-time column auto-fit in Populate to the first call that produces at least
		/// one item.
		/// </summary>
		private bool isFirstPopulationWithOneOrMoreItems = true;

		public SimpleDataGrid()
		{
			this.rows = new SimpleDataGridRowCollection();

			this.SetStyle(ControlStyles.ResizeRedraw, true);	// otherwise we don't get Paint events when resizing

			this.listView = new InternalListView();
			this.listView.Dock = DockStyle.Fill;
			this.listView.BorderStyle = BorderStyle.None;		// suppress drawing our border twice
			this.listView.CheckBoxes = false;
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.MultiSelect = false;
			this.listView.ShowItemToolTips = true;
			this.listView.View = View.Details;
			// On the inner list this toggles the native auto-size-columns extended style once a
			// handle exists.
			this.listView.ColumnAutoSize = true;
			// Inner list events are re-raised from this control, so handlers attach to the grid
			// rather than to InnerControl.
			this.listView.ColumnClick += this.ListView_ColumnClick;
			this.listView.KeyDown += this.ListView_KeyDown;
			this.listView.ItemActivate += this.ListView_ItemActivate;
			this.listView.ItemChecked += this.ListView_ItemChecked;
			this.listView.SelectedIndexChanged += this.ListView_SelectedIndexChanged;
			this.listView.MouseClick += this.ListView_MouseClick;
			this.listView.MouseUp += this.ListView_MouseUp;
			this.listView.FinishEditing += this.ListView_FinishEditing;

			this.Controls.Add(this.listView);
		}

		#region ISupportInitialize implementation

		public void BeginInit()
		{
			this.initializing = true;
		}

		/// <summary>
		/// Applies the font and builds the columns once, after the designer has set the properties
		/// that were held back while initializing.
		/// </summary>
		public void EndInit()
		{
			this.initializing = false;
			SynchronizeListViewStyle();
			SynchronizeListViewStructure();
		}

		#endregion

		#region SimpleDataGrid synchronization

		void SynchronizeListViewStyle()
		{
			this.listView.Font = this.Font;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (!this.initializing)
			{
				this.SynchronizeListViewStyle();
			}
		}

		#endregion

		/// <summary>
		/// With a border, the docked list is inset so the gray and white lines stay visible; for
		/// example, a 200x100 control gives the list the rectangle (2, 2, 197, 97).
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Rectangle DisplayRectangle => this.showBorder
				? new Rectangle(2, 2, Size.Width - 3, Size.Height - 3)
				: base.DisplayRectangle;

		/// <summary>
		/// Draws a gray rectangle at the outer edge and a white one just inside it; ResizeRedraw
		/// keeps both correct after a resize.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.showBorder)
			{
				e.Graphics.DrawRectangle(penBorder, 0, 0, this.Size.Width - 1, this.Size.Height - 1);
				e.Graphics.DrawRectangle(Pens.White, 1, 1, this.Size.Width - 3, this.Size.Height - 3);
			}
		}

		/// <summary>
		/// Rebuilds all columns from scratch: headers come from Text split on '|', and widths and
		/// alignments come from ';'-separated lists matched by position. Empty entries are dropped,
		/// so "|A||B" yields two headers, and an empty width entry such as "80;;60" shifts 60 onto
		/// the second column.
		/// </summary>
		void SynchronizeListViewStructure()
		{
			this.listView.BeginUpdate();
			try
			{
				this.listView.Columns.Clear();
				// With empty Text the grid ends up with no columns at all.
				if (!string.IsNullOrEmpty(this.Text))
				{
					string[] headers = this.Text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					string[] widths = (this.columnWidths ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					string[] aligns = (this.columnTextAligns ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

					int maxColCount;
					if (this.columnMaxVisible != -1)
					{
						// For example, headers "Name|Size|Date" with ColumnMaxVisible 2 give two
						// columns, and a limit larger than the header count has no effect.
						maxColCount = Math.Min(this.columnMaxVisible, headers.Length);
					}
					else
					{
						maxColCount = headers.Length;
					}

					ColumnHeader[] columns = new ColumnHeader[maxColCount];
					for (int i = 0; i < maxColCount; i++)
					{
						ColumnHeader col = new ColumnHeader();
						col.Text = headers[i];
						// The default width of 125 is scaled the same way as given widths, and it
						// is used when there is no width entry or the entry does not parse as an
						// integer.
						col.Width = DpiScaling.Apply(125);
						if (i < widths.Length)
						{
							int width;
							if (int.TryParse(widths[i], out width))
							{
								col.Width = DpiScaling.Apply(width);
							}
						}
						if (i < aligns.Length)
						{
							// Alignment codes are trimmed and case-insensitive: "C" centers and
							// "R" right-aligns; anything else, such as "L", keeps the default left
							// alignment.
							switch (aligns[i].Trim().ToUpperInvariant())
							{
								case "C":
									col.TextAlign = HorizontalAlignment.Center;
									break;

								case "R":
									col.TextAlign = HorizontalAlignment.Right;
									break;
							}
						}
						columns[i] = col;
					}
					this.listView.Columns.AddRange(columns);
				}
			}
			finally
			{
				this.listView.EndUpdate();
			}
		}

		/// <summary>
		/// Text serves as the header definition, so any change rebuilds the columns.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (!this.initializing)
			{
				this.SynchronizeListViewStructure();
			}
		}

		public string ColumnTextAligns
		{
			get { return this.columnTextAligns; }
			set
			{
				this.columnTextAligns = value;
				if (!this.initializing)
				{
					this.SynchronizeListViewStructure();
				}
			}
		}

		public string ColumnWidths
		{
			get { return this.columnWidths; }
			set
			{
				this.columnWidths = value;
				if (!this.initializing)
				{
					this.SynchronizeListViewStructure();
				}
			}
		}

		[DefaultValue(-1)]
		public int ColumnMaxVisible
		{
			get { return this.columnMaxVisible; }
			set
			{
				this.columnMaxVisible = value;
				if (!this.initializing)
				{
					this.SynchronizeListViewStructure();
				}
			}
		}

		[DefaultValue(true)]
		public bool ColumnAutoSize
		{
			get { return this.listView.ColumnAutoSize; }
			set { this.listView.ColumnAutoSize = value; }
		}

		public ImageList SmallImageList
		{
			get { return this.listView.SmallImageList; }
			set { this.listView.SmallImageList = value; }
		}

		public ImageList StateImageList
		{
			get { return this.listView.StateImageList; }
			set { this.listView.StateImageList = value; }
		}

		/// <summary>
		/// PerformLayout makes the docked list take the new DisplayRectangle.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowBorder
		{
			get { return this.showBorder; }
			set
			{
				if (this.showBorder != value)
				{
					this.showBorder = value;
					this.PerformLayout();
				}
			}
		}

		[DefaultValue(false)]
		public bool ShowCheckBoxes
		{
			get { return this.listView.CheckBoxes; }
			set { this.listView.CheckBoxes = value; }
		}

		[DefaultValue(false)]
		public bool ColumnsClickable
		{
			get { return this.listView.HeaderStyle == ColumnHeaderStyle.Clickable; }
			set
			{
				this.listView.HeaderStyle = (value) ? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.Nonclickable;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SimpleDataGridRowCollection Rows
		{
			get { return this.rows; }
		}

		/// <summary>
		/// Setting a value that normalizes to something different repopulates immediately; an equal
		/// value does nothing and avoids a rebuild.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string QuickSearch
		{
			get { return this.quickSearch; }
			set
			{
				string normalized = StringUtil.Normalize(value);
				if (this.quickSearch != normalized)
				{
					this.quickSearch = normalized;
					this.Populate();
				}
			}
		}

		[DefaultValue(false)]
		public bool MultiSelect
		{
			get { return this.listView.MultiSelect; }
			set { this.listView.MultiSelect = value; }
		}

		public void Populate()
		{
			this.Populate(null);
		}

		/// <summary>
		/// Rebuilds every list item from Rows, keeping only rows that match the quick search. The
		/// selection and the top visible row are captured by key before clearing and restored
		/// afterwards, and SelectedKeyChanged and CheckedKeysChanged are each raised once at the
		/// end. Checked state is not carried over, because new items start unchecked.
		/// </summary>
		public void Populate(Action itemsCreatedCallback)
		{
			object topKey = null;
			// Captured before Items.Clear, which drops the selection.
			object[] selectedKeys = this.SelectedKeys;
			if (this.listView.TopItem != null)
			{
				topKey = ((SimpleDataGridRow)this.listView.TopItem.Tag).Key;
			}
			ListViewItem topItem = null;
			// Covers the whole rebuild, so clearing and adding items raise no per-item check
			// notifications.
			this.batchUpdating = true;
			try
			{
				this.listView.BeginUpdate();
				try
				{
					this.listView.Items.Clear();

					foreach (SimpleDataGridRow row in this.rows)
					{
						if (this.quickSearch != null)
						{
							bool match = false;
							foreach (string value in row.Values)
							{
								// A row matches when any non-null value contains the search text,
								// ignoring case under the current culture; for example, "ann"
								// matches "Joanna".
								if ((value != null) && (value.IndexOf(this.quickSearch, StringComparison.CurrentCultureIgnoreCase) != -1))
								{
									match = true;
									break;
								}
							}
							if (!match)
							{
								continue;
							}
						}

						ListViewItem item = new ListViewItem(row.Values, row.ImageIndex);
						item.StateImageIndex = row.StateImageIndex;
						item.Tag = row;
						if (row.Strikeout)
						{
							// Each struck-out item gets its own font, derived from the grid's
							// current font.
							item.Font = new Font(this.Font, FontStyle.Strikeout);
							item.ForeColor = Color.DimGray;
						}
						this.listView.Items.Add(item);
						if (topKey != null && row.Key.Equals(topKey))
						{
							topItem = item;
						}

						// Array.IndexOf compares with Equals, so keys that are equal but are
						// different instances are still reselected.
						item.Selected = Array.IndexOf(selectedKeys, row.Key) != -1;
					}

					// Runs inside BeginUpdate after all items exist, so the callback can adjust
					// items before the list redraws.
					if (itemsCreatedCallback != null)
					{
						itemsCreatedCallback();
					}

					// Columns are auto-fitted only when no explicit ColumnWidths are set.
					if (StringUtil.Normalize(this.columnWidths) == null)
					{
						if ((this.listView.Items.Count > 0) && this.isFirstPopulationWithOneOrMoreItems)
						{
							this.isFirstPopulationWithOneOrMoreItems = false;
							IntPtr handle = this.Handle;	// forces us to actually have a handle; then applies auto-sizing

							foreach (ColumnHeader col in this.listView.Columns)
							{
								// The ListView treats -1 as fit-to-contents and -2 as
								// fit-to-header, and both are applied in turn.
								col.Width = -1;
								col.Width = -2;
							}
						}
					}
				}
				finally
				{
					this.listView.EndUpdate();
				}

				// The scroll position is restored only if the previous top row is still shown
				// after filtering.
				if (topItem != null)
				{
					this.listView.TopItem = topItem;
				}
			}
			finally
			{
				this.batchUpdating = false;
			}
			// Raised after batchUpdating is cleared, even when the selection did not actually
			// change.
			this.OnSelectedKeyChanged();
			this.OnCheckedKeysChanged();
		}

		/// <summary>
		/// Lets a caller restyle the displayed items in place without a rebuild; only items that
		/// pass the current filter are visited, and item changes not mirrored in the row are lost
		/// on the next Populate.
		/// </summary>
		public void UpdateListViewItems(Action<SimpleDataGridRow, ListViewItem> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.listView.BeginUpdate();
			try
			{
				foreach (ListViewItem item in this.listView.Items)
				{
					action((SimpleDataGridRow)item.Tag, item);
				}
			}
			finally
			{
				this.listView.EndUpdate();
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedKey
		{
			get
			{
				// With several items selected, this returns the key of the first selected item in
				// list order.
				if (this.listView.SelectedItems.Count > 0)
				{
					return ((SimpleDataGridRow)this.listView.SelectedItems[0].Tag).Key;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Does nothing when value is already the first selected key; otherwise it clears
				// the selection and selects every displayed item whose key equals value, which
				// selects none when value is null or not shown.
				object selectedKey = this.SelectedKey;
				if (selectedKey == null && value == null)
				{
					return;
				}
				if (selectedKey != null && selectedKey.Equals(value))
				{
					return;
				}

				this.listView.SelectedItems.Clear();
				foreach (ListViewItem item in this.listView.Items)
				{
					if (((SimpleDataGridRow)item.Tag).Key.Equals(value))
					{
						item.Selected = true;
					}
				}
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object[] SelectedKeys
		{
			get
			{
				object[] result = new object[this.listView.SelectedItems.Count];
				int index = 0;
				foreach (ListViewItem item in this.listView.SelectedItems)
				{
					result[index] = ((SimpleDataGridRow)item.Tag).Key;
					index++;
				}
				return result;
			}
			set
			{
				foreach (ListViewItem item in this.listView.Items)
				{
					object itemKey = ((SimpleDataGridRow)item.Tag).Key;
					// value must be non-null for Array.IndexOf; pass an empty array to clear the
					// selection.
					item.Selected = Array.IndexOf(value, itemKey) != -1;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CheckedCount
		{
			get { return this.listView.CheckedItems.Count; }
		}

		public ArrayList GetCheckedKeys()
		{
			ArrayList keys = new ArrayList();
			foreach (ListViewItem item in this.listView.CheckedItems)
			{
				keys.Add(((SimpleDataGridRow)item.Tag).Key);
			}
			return keys;
		}

		/// <summary>
		/// Each key is cast to T, so a key of another type makes the cast fail.
		/// </summary>
		public List<T> GetCheckedKeys<T>()
		{
			List<T> keys = new List<T>();
			foreach (ListViewItem item in this.listView.CheckedItems)
			{
				keys.Add((T)((SimpleDataGridRow)item.Tag).Key);
			}
			return keys;
		}

		/// <summary>
		/// Only displayed items are affected, and any item whose key keys.Contains does not find
		/// becomes unchecked.
		/// </summary>
		public void SetCheckedKeys(IList keys)
		{
			this.batchUpdating = true;
			try
			{
				this.listView.BeginUpdate();
				try
				{
					foreach (ListViewItem item in this.listView.Items)
					{
						item.Checked = keys.Contains(((SimpleDataGridRow)item.Tag).Key);
					}
				}
				finally
				{
					this.listView.EndUpdate();
				}
			}
			finally
			{
				this.batchUpdating = false;
			}
			this.OnCheckedKeysChanged();
		}

		public event EventHandler CheckedKeysChanged;
		public event ColumnClickEventHandler ColumnClick;
		public event EventHandler ItemActivate;
		public event EventHandler SelectedKeyChanged;
		public event EventHandler<EditingEventArgs> FinishEditing;

		protected void OnCheckedKeysChanged()
		{
			EventHandler handler = this.CheckedKeysChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected void OnColumnClick(ColumnClickEventArgs e)
		{
			ColumnClickEventHandler handler = this.ColumnClick;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected void OnItemActivate()
		{
			EventHandler handler = this.ItemActivate;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Any open editor is cancelled first, so an edit never stays open over a row that is no
		/// longer selected.
		/// </summary>
		protected void OnSelectedKeyChanged()
		{
			this.EndEditing(false);
			EventHandler handler = this.SelectedKeyChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			this.OnColumnClick(e);
		}

		void ListView_MouseClick(object sender, MouseEventArgs e)
		{
			this.OnMouseClick(e);
		}

		void ListView_MouseUp(object sender, MouseEventArgs e)
		{
			this.OnMouseUp(e);
		}

		/// <summary>
		/// Forwards the key to the grid's KeyDown first so handlers can claim it; Ctrl+A then
		/// selects all items only when MultiSelect is on.
		/// </summary>
		void ListView_KeyDown(object sender, KeyEventArgs e)
		{
			this.OnKeyDown(e);
			if (!e.Handled)
			{
				if (e.KeyCode == Keys.A && e.Control && this.listView.MultiSelect)
				{
					this.listView.SelectAll_NeedsHandle();
					e.Handled = true;
				}
			}
		}

		void ListView_ItemActivate(object sender, EventArgs e)
		{
			this.OnItemActivate();
		}

		void ListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Skipped during batch updates, which raise a single notification themselves.
			if (this.batchUpdating)
			{
				return;
			}
			this.OnCheckedKeysChanged();
		}

		void ListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.OnSelectedKeyChanged();
		}

		public void CheckAll()
		{
			this.batchUpdating = true;
			try
			{
				this.listView.BeginUpdate();
				try
				{
					foreach (ListViewItem item in this.listView.Items)
					{
						item.Checked = true;
					}
				}
				finally
				{
					this.listView.EndUpdate();
				}
			}
			finally
			{
				this.batchUpdating = false;
			}
			this.OnCheckedKeysChanged();
		}

		public void UncheckAll()
		{
			this.batchUpdating = true;
			try
			{
				this.listView.BeginUpdate();
				try
				{
					foreach (ListViewItem item in this.listView.Items)
					{
						item.Checked = false;
					}
				}
				finally
				{
					this.listView.EndUpdate();
				}
			}
			finally
			{
				this.batchUpdating = false;
			}
			this.OnCheckedKeysChanged();
		}

		/// <summary>
		/// Copies the header line and each displayed item as tab-separated lines, so filtered-out
		/// rows are left out, then shows a confirmation to the user.
		/// </summary>
		public void InteractiveCopyToClipboard(IWin32Window owner)
		{
			StringWriter result = new StringWriter();
			List<string> components = new List<string>();
			foreach (ColumnHeader col in this.listView.Columns)
			{
				components.Add(StringUtil.FormatForClipboard(col.Text));
			}
			result.WriteLine(string.Join("\t", components));
			foreach (ListViewItem item in this.listView.Items)
			{
				components = new List<string>();
				int i = 1;
				foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
				{
					// i counts cells from 1; for example, with ColumnMaxVisible 2 only the first
					// two sub-items are copied, and 0 or -1 means no cap.
					if (this.ColumnMaxVisible > 0 && i > this.ColumnMaxVisible)
					{
						break;
					}
					components.Add(StringUtil.FormatForClipboard(subItem.Text));
					i++;
				}
				result.WriteLine(string.Join("\t", components));
			}
			Clipboard.SetText(result.ToString());
			ErrorDialog.Information(owner, SR.GridCopiedToClipboard);
		}

		/// <summary>
		/// Places the given editor over one cell of the first selected item and wires its Leave and
		/// KeyPress events to the inner list, which owns the editing state. The bounds are
		/// converted to the grid's parent coordinates, so the editor is expected to share that
		/// parent; any previous edit is cancelled first.
		/// </summary>
		public void StartEditing(Control editor, int column, bool focusEditor)
		{
			this.EndEditing(false);
			if (this.listView.SelectedItems.Count == 0)
			{
				return;
			}

			var item = this.listView.SelectedItems[0];
			item.Focused = true;
			var row = (SimpleDataGridRow)item.Tag;

			Rectangle subItemBounds = this.listView.GetBounds(item, column);
			subItemBounds.Offset(this.Left + this.listView.Left, this.Top + this.listView.Top);

			this.listView.currentEditor = editor;
			this.listView.currentEditorColumn = column;
			editor.Leave += this.listView.Editor_Leave;
			editor.KeyPress += this.listView.Editor_KeyPress;
			editor.Bounds = subItemBounds;
			// column also indexes row.Values, so it must be below Values.Length as well as below
			// the column count.
			editor.Text = row.Values[column];
			editor.Visible = true;
			// For a combo box, focusing also opens its drop-down.
			if (focusEditor && editor is ComboBox)
			{
				(editor as ComboBox).DroppedDown = true;
			}
			editor.BringToFront();
			if (focusEditor)
			{
				editor.Focus();
			}
		}

		public void EndEditing(bool acceptChanges)
		{
			this.listView.EndEditing(acceptChanges);
		}

		/// <summary>
		/// point is in the inner list's client coordinates; the result is -1 when the point is not
		/// over a cell of an item.
		/// </summary>
		public int GetIndexOfColumnAt(Point point)
		{
			ListViewHitTestInfo hittest = this.listView.HitTest(point);
			if (hittest.Item != null && hittest.SubItem != null)
			{
				return hittest.Item.SubItems.IndexOf(hittest.SubItem);
			}
			else
			{
				return -1;
			}
		}

		void ListView_FinishEditing(object sender, EditingEventArgs e)
		{
			EventHandler<EditingEventArgs> handler = this.FinishEditing;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView InnerControl
		{
			get { return this.listView; }
		}

		#region class InternalListView

		/// <summary>
		/// Adds the native auto-size style, select-all and in-place editing state to ListView, and
		/// cancels an edit on scrolling, resizing, header resizing or header dragging.
		/// </summary>
		private class InternalListView : ListView
		{
			#region Win32

			private static class Win32
			{
				#region Win32 API constants

				internal const int LVM_FIRST = 0x1000;                  // ListView messages
				internal const int LVM_SETEXTENDEDLISTVIEWSTYLE = LVM_FIRST + 54;
				internal const int LVS_EX_AUTOSIZECOLUMNS = 0x10000000;
				internal const int LVIF_STATE = 0x00000008;
				internal const int LVIS_SELECTED = 0x0002;
				internal const int LVM_SETITEMSTATE = LVM_FIRST + 43;

				internal const int WM_HSCROLL = 0x0114;
				internal const int WM_VSCROLL = 0x0115;
				internal const int WM_SIZE = 0x0005;
				internal const int WM_NOTIFY = 0x004E;

				internal const int HDN_FIRST = (0 - 300);
				internal const int HDN_BEGINDRAG = (HDN_FIRST - 10);
				internal const int HDN_ITEMCHANGINGA = (HDN_FIRST - 0);
				internal const int HDN_ITEMCHANGINGW = (HDN_FIRST - 20);
				internal const int HDN_BEGINTRACKA = (HDN_FIRST - 6);
				internal const int HDN_BEGINTRACKW = (HDN_FIRST - 26);

				#endregion

				#region Win32 API functions

				[DllImport("user32.dll")]
				internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

				[DllImport("user32.dll")]
				internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, ref LVITEM lParam);

				#endregion

				#region Win32 API structures

				/// <summary>
				/// Laid out like the native notification header read from the WM_NOTIFY lParam;
				/// only code is used.
				/// </summary>
				internal struct NMHDR
				{
					public IntPtr hwndFrom;
					public IntPtr idFrom;
					public int code;
				}

				[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
				public struct LVITEM
				{
					public int mask;
					public int iItem;
					public int iSubItem;
					public int state;
					public int stateMask;
					public String pszText;
					public int cchTextMax;
					public int iImage;
					public IntPtr lParam;
					public int iIndent;
					public int iGroupId;
					public int cColumns;
					public IntPtr puColumns;
				};

				#endregion
			}

			#endregion

			/// <summary>
			/// Remembered so the style can be applied when the handle is created later.
			/// </summary>
			private bool columnAutoSize = true;

			public InternalListView()
			{
				// Double buffering reduces flicker when the list repaints.
				this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			}

			public bool ColumnAutoSize
			{
				get { return this.columnAutoSize; }
				set
				{
					if (this.columnAutoSize != value)
					{
						this.columnAutoSize = value;
						this.ApplyExtendedListViewStyle();
					}
				}
			}

			protected override void OnHandleCreated(EventArgs e)
			{
				base.OnHandleCreated(e);
				this.ApplyExtendedListViewStyle();
			}

			/// <summary>
			/// wParam is the mask, so only the auto-size bit changes and other extended styles keep
			/// their values.
			/// </summary>
			void ApplyExtendedListViewStyle()
			{
				if (this.IsHandleCreated)
				{
					Win32.SendMessage(
						this.Handle,
						Win32.LVM_SETEXTENDEDLISTVIEWSTYLE,
						(IntPtr)Win32.LVS_EX_AUTOSIZECOLUMNS,
						this.columnAutoSize ? (IntPtr)Win32.LVS_EX_AUTOSIZECOLUMNS : IntPtr.Zero
					);
				}
			}

			/// <summary>
			/// Item index -1 applies the selected state to every item with a single message;
			/// without a handle nothing happens.
			/// </summary>
			public void SelectAll_NeedsHandle()
			{
				if (this.IsHandleCreated)
				{
					var lvi = new Win32.LVITEM();
					lvi.mask = Win32.LVIF_STATE;
					lvi.state = Win32.LVIS_SELECTED;
					lvi.stateMask = Win32.LVIS_SELECTED;
					Win32.SendMessage(new HandleRef(this, this.Handle), Win32.LVM_SETITEMSTATE, -1, ref lvi);
				}
			}

			public Rectangle GetBounds(ListViewItem item, int column)
			{
				if (item == null)
				{
					throw new ArgumentNullException("item");
				}
				if (column >= this.Columns.Count)
				{
					throw new IndexOutOfRangeException(string.Format("column index {0} out of range", column));
				}
				return item.SubItems[column].Bounds;
			}

			#region Editing

			/// <summary>
			/// Non-null only while an edit is open; when it is null, EndEditing does nothing.
			/// </summary>
			internal Control currentEditor;
			internal int currentEditorColumn;

			public new event EventHandler<EditingEventArgs> FinishEditing;

			/// <summary>
			/// When accepting, FinishEditing is raised while the editor still holds its text; then
			/// the handlers are detached and the editor is hidden and cleared. Cancelling returns
			/// focus to the list, while accepting leaves focus wherever the user moved it.
			/// </summary>
			internal void EndEditing(bool acceptChanges)
			{
				if (this.currentEditor == null)
				{
					return;
				}

				if (acceptChanges)
				{
					// Accepting relies on a selected item still existing.
					var row = (SimpleDataGridRow)this.SelectedItems[0].Tag;
					this.OnFinishEditing(row);
				}

				// A FinishEditing handler may already have ended editing itself, which leaves
				// currentEditor null.
				if (this.currentEditor != null)
				{
					this.currentEditor.Leave -= this.Editor_Leave;
					this.currentEditor.KeyPress -= this.Editor_KeyPress;
					this.currentEditor.Visible = false;
					this.currentEditor.Text = string.Empty;
					this.currentEditor = null;
					this.currentEditorColumn = -1;
				}

				if (!acceptChanges)
				{
					this.Focus();
				}
			}

			internal void Editor_KeyPress(object sender, KeyPressEventArgs e)
			{
				// Enter accepts and Escape cancels; the character codes of these keys equal their
				// Keys values, so the cast compares correctly.
				Keys key = (Keys)char.ToUpper(e.KeyChar);
				if (key == Keys.Return)
				{
					this.EndEditing(true);
				}
				else if (key == Keys.Escape)
				{
					this.EndEditing(false);
				}
			}

			internal void Editor_Leave(object sender, EventArgs e)
			{
				// Losing focus counts as accepting the edit.
				this.EndEditing(true);
			}

			void OnFinishEditing(SimpleDataGridRow row)
			{
				EventHandler<EditingEventArgs> handler = this.FinishEditing;
				if (handler != null)
				{
					EditingEventArgs args = new EditingEventArgs() { Control = this.currentEditor, Row = row };
					handler(this, args);
				}
			}

			#endregion

			/// <summary>
			/// Scrolling, resizing, or a header resize, change or drag would leave the editor
			/// misplaced, so the edit is cancelled before the list handles the message.
			/// </summary>
			protected override void WndProc(ref Message m)
			{
				switch (m.Msg)
				{
					case Win32.WM_HSCROLL:
					case Win32.WM_VSCROLL:
					case Win32.WM_SIZE:
						this.EndEditing(false);
						break;

					case Win32.WM_NOTIFY:
						var msg = (Win32.NMHDR)Marshal.PtrToStructure(m.LParam, typeof(Win32.NMHDR));
						// Both the ANSI and the Unicode variants of the header notifications are
						// checked.
						if (msg.code == Win32.HDN_BEGINTRACKA || msg.code == Win32.HDN_BEGINTRACKW ||
							msg.code == Win32.HDN_ITEMCHANGINGA || msg.code == Win32.HDN_ITEMCHANGINGW ||
							msg.code == Win32.HDN_BEGINDRAG)
						{
							this.EndEditing(false);
						}
						break;
				}
				base.WndProc(ref m);
			}
		}

		#endregion
	}
}
