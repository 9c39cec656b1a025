/*
 * Shows a scrollable vertical list that stores only a count of items, so the owner draws every row
 * through the DrawItem event and keeps its own item data. The control tracks a top visible index,
 * one focused index, an anchor index and a set of selected indices. Keyboard, mouse and property
 * setters all send changes through FocusItem, SetSelected or SetSelectedIndices. UpdateUI then
 * clamps the indices, raises change events, resyncs the embedded scroll bar and repaints. Owners
 * learn about changes through the FocusedIndexChanged, SelectedIndicesChanged,
 * VisibleItemsChanged, ShowContextMenu and StartDragDrop events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RalviRio.Controls
{
    internal sealed class VirtualListBox : Control
    {
        /// <summary>
        /// Scroll bar that ignores thumb-track scroll notifications. The list therefore does not
        /// move on every step while the thumb is dragged, and Scroll fires only for the other
        /// scroll codes.
        /// </summary>
        private class InnerVScrollBar : VScrollBar
        {
            private const int OCM_VSCROLL = 0x2115;
            private const long SB_THUMBTRACK = 5;

            protected override void WndProc(ref Message m)
            {
                // OCM_VSCROLL is the vertical-scroll message reflected back to the scroll bar
                // control. Its low word of WParam carries the scroll code, so masking with 0xFFFF
                // isolates that code.
                if ((m.Msg == OCM_VSCROLL) && ((((long)m.WParam) & 0xFFFF) == SB_THUMBTRACK))
                {
                    m.Result = IntPtr.Zero;
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }

        /// <summary>
        /// Options combine as bits. BringIntoView can be added to any of the selection modes, as
        /// OnKeyDown does.
        /// </summary>
        [FlagsAttribute]
        public enum FocusItemOptions
        {
            None = 0x00,
            BringIntoView = 0x01,
            SingleSelection = 0x02,
            ToggleSelection = 0x04,
            AnchorSelection = 0x08,
        }

        private int _count;
        /// <summary>
        /// Index of the first row drawn at the top of the client area. UpdateUI keeps it between 0
        /// and Count minus the number of fully visible rows.
        /// </summary>
        private int _topIndex;
        /// <summary>
        /// -1 means no item has focus.
        /// </summary>
        private int _focusedIndex;
        private int _itemHeight;

        /// <summary>
        /// Set of selected row indices, kept separately from the focus, so the focused row need not
        /// be selected.
        /// </summary>
        private HashSet<int> _selectedIndices;
        private bool _multiSelect;
        /// <summary>
        /// Start of a Shift range selection. It is reset to the focused index on every focus change
        /// that is not a range extension.
        /// </summary>
        private int _anchorIndex;

        private InnerVScrollBar _scrollBar;

        /// <summary>
        /// Set only when a plain left click lands on an already selected row. OnMouseUp then
        /// collapses the selection to that row, unless a drag started first.
        /// </summary>
        private Point? _leftMouseDownLocation;

        public VirtualListBox()
        {
            SetStyle(
                ControlStyles.UserPaint | ControlStyles.Opaque |
                ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse |
                ControlStyles.AllPaintingInWmPaint,
                true);

            // Keeps accessibility from using the Text property as the control's name.
            SetStyle(ControlStyles.UseTextForAccessibility, false);

            _count = 0;
            _itemHeight = 22;
            _topIndex = 0;
            _focusedIndex = -1;
            _selectedIndices = new HashSet<int>();
            _multiSelect = false;
            _anchorIndex = -1;

            _scrollBar = new InnerVScrollBar {
                Minimum = 0,
                SmallChange = 1,
                Dock = DockStyle.Right,
            };
            _scrollBar.Scroll += scrollBar_Scroll;
            Controls.Add(_scrollBar);

            // Applies the initial empty state, which leaves the scroll bar disabled with Maximum
            // 0.
            UpdateUI();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _scrollBar != null) {
                _scrollBar.Dispose();
                _scrollBar = null;
            }

            base.Dispose(disposing);
        }

        [Browsable(false)]
        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                // Shrinking the count drops selected indices that no longer exist before the new
                // count is stored. It then moves focus onto the new last item, or to -1 when the
                // count becomes 0.
                if (_count != value)
                {
                    if (_count > value)
                    {
                        // Iterates over a copy because removing entries from a HashSet while
                        // enumerating it throws.
                        List<int> selectedIndices = new List<int>(_selectedIndices);
                        bool changed = false;
                        foreach (int index in selectedIndices)
                        {
                            if (index >= value)
                            {
                                _selectedIndices.Remove(index);
                                changed = true;
                            }
                        }

                        if (changed) {
                            OnSelectedIndicesChanged(EventArgs.Empty);
                        }
                    }

                    _count = value;
                    if (_focusedIndex >= _count)
                    {
                        FocusItem(_count - 1, FocusItemOptions.None);
                    }
                    UpdateUI();
                }
            }
        }

        [Browsable(false)]
        public int ItemHeight
        {
            get
            {
                return _itemHeight;
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (_itemHeight != value)
                {
                    _itemHeight = value;
                    UpdateUI();
                }
            }
        }

        [Browsable(false)]
        public int TopIndex
        {
            get
            {
                return _topIndex;
            }
            set
            {
                // 0 is accepted even when Count is 0, so an empty list can still be scrolled to
                // the top.
                if ((value < 0) || ((value > 0) && (value >= _count)))
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (_topIndex != value)
                {
                    _topIndex = value;
                    UpdateUI();
                }
            }
        }

        [Browsable(false)]
        public int FocusedIndex
        {
            get
            {
                return _focusedIndex;
            }
            set
            {
                if ((value < -1) || (value >= _count))
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                FocusItem(value, FocusItemOptions.None);
            }
        }

        [Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                // With one selected item this returns that item. With none it returns -1. With
                // several it throws, so multi-select callers should use GetSelectedIndices.
                if (_selectedIndices.Count == 0)
                {
                    return -1;
                }
                else if (_selectedIndices.Count == 1)
                {
                    foreach (int index in _selectedIndices)
                    {
                        return index;
                    }
                    return -1;
                }
                throw new InvalidOperationException("There is more than one selected item.");
            }
            set
            {
                if ((value < -1) || (value >= _count))
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                // Skips the work when the value is already both focused and the only selection. In
                // that case no events fire.
                if ((_focusedIndex == value) && (_selectedIndices.Count == 1) && (_selectedIndices.First() == value)) {
                    return;
                }

                FocusItem(value, FocusItemOptions.SingleSelection);
            }
        }

        [DefaultValue(false)]
        public bool MultiSelect
        {
            get
            {
                return _multiSelect;
            }
            set
            {
                if (_multiSelect != value)
                {
                    // Switching mode while several rows are selected first clears focus with
                    // SelectedIndex = -1, then empties the set. A single selection survives the
                    // switch.
                    if (_selectedIndices.Count > 1)
                    {
                        SelectedIndex = -1;
                        SetSelectedIndices(new int[0]);
                    }
                    _multiSelect = value;
                }
            }
        }

        /// <summary>
        /// Clamps index in place to the given bounds. If maximumValue is below minimumValue, the
        /// maximum wins for values above it.
        /// </summary>
        private static void EnsureInRange(ref int index, int minimumValue, int maximumValue)
        {
            if (index < minimumValue)
            {
                index = minimumValue;
            }
            else if (index > maximumValue)
            {
                index = maximumValue;
            }
        }

        /// <summary>
        /// Moves focus to value, clamped to -1..Count-1, and applies the selection mode given in
        /// options. It scrolls only when BringIntoView is set. FocusedIndexChanged is raised last,
        /// after any selection change and scroll, so handlers see the final state.
        /// </summary>
        public void FocusItem(int value, FocusItemOptions options)
        {
            EnsureInRange(ref value, -1, _count - 1);

            bool updateUI = false;
            bool focusedIndexChanged = false;

            if (_focusedIndex != value)
            {
                InvalidateItem(_focusedIndex);

                _focusedIndex = value;

                InvalidateItem(_focusedIndex);

                focusedIndexChanged = true;
            }

            // Scrolls the smallest distance that shows the focused row in full. For example, with
            // top 10 and 5 full rows the last full row is 14, so focusing 17 sets top to 10 + (17
            // - 14) = 13.
            if (((options & FocusItemOptions.BringIntoView) == FocusItemOptions.BringIntoView) && (_focusedIndex != -1))
            {
                if (_focusedIndex < _topIndex)
                {
                    _topIndex = _focusedIndex;
                    updateUI = true;
                }
                else if (_focusedIndex > GetLastFullVisibleIndex())
                {
                    _topIndex += _focusedIndex - GetLastFullVisibleIndex();
                    updateUI = true;
                }
            }

            // Range selection replaces the whole selection with every index between the anchor and
            // the new focus, inclusive. For example, anchor 7 and focus 3 select 3, 4, 5, 6, 7.
            // The anchor itself is not moved, so repeated Shift moves keep extending from the same
            // start.
            if (((options & FocusItemOptions.AnchorSelection) == FocusItemOptions.AnchorSelection) &&
                (_focusedIndex != -1) && (_anchorIndex >= 0) && (_anchorIndex < _count))
            {
                int anchorIndex = _anchorIndex;
                int focusedIndex = _focusedIndex;

                if (anchorIndex > focusedIndex)
                {
                    int tempIndex = anchorIndex;
                    anchorIndex = focusedIndex;
                    focusedIndex = tempIndex;
                }

                int[] indices = new int[focusedIndex - anchorIndex + 1];

                for (int i = 0; i < indices.Length; i++)
                {
                    indices[i] = anchorIndex + i;
                }

                SetSelectedIndices(indices);
            }
            else
            {
                // Any focus change that is not a range extension makes the new focus the anchor
                // for a later Shift action.
                _anchorIndex = _focusedIndex;

                if (_focusedIndex != -1)
                {
                    if ((options & FocusItemOptions.SingleSelection) == FocusItemOptions.SingleSelection)
                    {
                        // With zero or one selected item, only the old and new rows are repainted.
                        // With more, SetSelectedIndices repaints the whole control.
                        if (_selectedIndices.Count < 2)
                        {
                            int selectedIndex = SelectedIndex;
                            if (selectedIndex != _focusedIndex)
                            {
                                if (selectedIndex != -1)
                                {
                                    InvalidateItem(selectedIndex);
                                }

                                _selectedIndices = new HashSet<int>();
                                _selectedIndices.Add(_focusedIndex);
                                InvalidateItem(_focusedIndex);
                                OnSelectedIndicesChanged(EventArgs.Empty);
                            }
                        }
                        else
                        {
                            SetSelectedIndices(new int[] { _focusedIndex });
                        }
                    }
                    else if ((options & FocusItemOptions.ToggleSelection) == FocusItemOptions.ToggleSelection)
                    {
                        // Flips the clicked row, as in a Ctrl+click.
                        SetSelected(value, !GetSelected(value));
                    }
                }
            }

            if (updateUI)
            {
                UpdateUI();
            }

            if (focusedIndexChanged)
            {
                OnFocusedIndexChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Repaints a single row only when it overlaps the client area. Rows scrolled out of view
        /// and index -1 typically fall outside, so nothing is invalidated for them.
        /// </summary>
        private void InvalidateItem(int index)
        {
            Rectangle rect = GetItemRect(index);
            if (rect.IntersectsWith(ClientRectangle))
            {
                Invalidate(rect);
            }
        }

        /// <summary>
        /// Counts rows that are at least partly visible. For example, a height of 100 with 22-pixel
        /// rows gives 4 full rows plus a 12-pixel remainder, so the result is 5. It is at least 1
        /// even at zero height.
        /// </summary>
        private int GetVisibleItemCount()
        {
            int height = ClientRectangle.Height;
            int visibleItemCount = height / _itemHeight;
            if ((height % _itemHeight) != 0)
            {
                visibleItemCount++;
            }
            return Math.Max(1, visibleItemCount);
        }

        /// <summary>
        /// Counts only rows that fit completely: the same 100 / 22 gives 4, again with a minimum of
        /// 1.
        /// </summary>
        private int GetFullVisibleItemCount()
        {
            int height = ClientRectangle.Height;
            return Math.Max(1, height / _itemHeight);
        }

        /// <summary>
        /// Index of the last fully visible row, capped at Count - 1. It is -1 for an empty list.
        /// </summary>
        private int GetLastFullVisibleIndex()
        {
            int lastFullVisibleIndex = _topIndex + GetFullVisibleItemCount() - 1;
            if (lastFullVisibleIndex >= _count)
            {
                lastFullVisibleIndex = _count - 1;
            }
            return lastFullVisibleIndex;
        }

        /// <summary>
        /// Like GetLastFullVisibleIndex, but it includes a partly cut-off bottom row. OnPaint draws
        /// up to this row.
        /// </summary>
        public int GetLastVisibleIndex()
        {
            int lastVisibleIndex = _topIndex + GetVisibleItemCount() - 1;
            if (lastVisibleIndex >= _count)
            {
                lastVisibleIndex = _count - 1;
            }
            return lastVisibleIndex;
        }

        /// <summary>
        /// Central resync, called after any change to count, size, top index or item height. It
        /// clamps focus and top index, raises events, and realigns the scroll bar with _topIndex.
        /// </summary>
        private void UpdateUI()
        {
            int fullVisibleItemCount = GetFullVisibleItemCount();

            int prevFocusedIndex = _focusedIndex;

            if (_count == 0)
            {
                _focusedIndex = -1;
                _topIndex = 0;
            }
            else
            {
                EnsureInRange(ref _focusedIndex, -1, _count - 1);
                // The top index cannot go past Count minus the number of full rows, so the last
                // page is always filled. For example, 20 items with 4 full rows allow top indices
                // 0 to 16.
                EnsureInRange(ref _topIndex, 0, Math.Max(0, _count - GetFullVisibleItemCount()));
            }

            // Clamping can move the focus without going through FocusItem, so the change event is
            // raised here for that case.
            if (_focusedIndex != prevFocusedIndex)
            {
                OnFocusedIndexChanged(EventArgs.Empty);
            }

            OnVisibleItemsChanged(EventArgs.Empty);

            // When all items fit, the scroll bar is disabled and zeroed.
            if ((_count == 0) || (fullVisibleItemCount >= _count))
            {
                _scrollBar.Maximum = 0;
                _scrollBar.LargeChange = 1;
                _scrollBar.Value = 0;
                _scrollBar.Enabled = false;
            }
            else
            {
                // A WinForms scroll bar can reach at most Maximum - LargeChange + 1. Here that is
                // Count - fullVisibleItemCount, the same upper bound used for _topIndex above.
                _scrollBar.Maximum = _count - 1;
                _scrollBar.LargeChange = fullVisibleItemCount;
                _scrollBar.Value = _topIndex;
                _scrollBar.Enabled = true;
            }

            Invalidate();
        }

        /// <summary>
        /// Takes the new scroll position as the top index, then lets UpdateUI clamp it and redraw.
        /// </summary>
        private void scrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (_topIndex != e.NewValue)
            {
                _topIndex = e.NewValue;

                UpdateUI();
            }
        }

        /// <summary>
        /// Scrolls by the system wheel-lines setting: up for a positive Delta, down otherwise. The
        /// sum can fall outside the valid range, and UpdateUI clamps it. A setting of 0 or below
        /// disables wheel scrolling here.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            int change = SystemInformation.MouseWheelScrollLines;

            if (change > 0)
            {
                if (e.Delta > 0)
                {
                    change = -1 * change;
                }

                _topIndex += change;

                UpdateUI();
            }
        }

        /// <summary>
        /// Marks plain and Shift-modified Up and Down as input keys, so they reach OnKeyDown.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Shift | Keys.Up:
                case Keys.Shift | Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_count != 0)
            {
                // The selection mode is chosen once for every navigation key. Shift with
                // MultiSelect extends a range from the anchor; any other case selects only the new
                // focus.
                FocusItemOptions baseOptions = FocusItemOptions.BringIntoView;
                if (_multiSelect && (ModifierKeys == Keys.Shift))
                {
                    baseOptions |= FocusItemOptions.AnchorSelection;
                }
                else
                {
                    baseOptions |= FocusItemOptions.SingleSelection;
                }

                switch (e.KeyCode)
                {
                    case Keys.Home:
                        FocusItem(0, baseOptions);
                        e.Handled = true;
                        break;
                    case Keys.End:
                        FocusItem(_count - 1, baseOptions);
                        e.Handled = true;
                        break;
                    case Keys.Up:
                        // With no focus (-1), Up goes to 0. Down from -1 likewise goes to 0. A
                        // Down past the end is clamped by FocusItem.
                        FocusItem(Math.Max(0, _focusedIndex - 1), baseOptions);
                        e.Handled = true;
                        break;
                    case Keys.Down:
                        FocusItem(_focusedIndex + 1, baseOptions);
                        e.Handled = true;
                        break;
                    case Keys.PageUp:
                    case Keys.PageDown:
                        int jumpIndex;
                        if (e.KeyCode == Keys.PageUp)
                        {
                            jumpIndex = _topIndex;
                        }
                        else
                        {
                            // PageUp first jumps to the top visible row and PageDown to the last
                            // fully visible row. Only when focus is already there does it move a
                            // full page. For example, with top 0, 4 full rows and focus on 3,
                            // PageDown goes to 7, and BringIntoView then scrolls the top to 4.
                            jumpIndex = GetLastFullVisibleIndex();
                        }
                        if (jumpIndex == _focusedIndex)
                        {
                            if (e.KeyCode == Keys.PageUp)
                            {
                                jumpIndex = Math.Max(0, _focusedIndex - GetFullVisibleItemCount());
                            }
                            else
                            {
                                jumpIndex = _focusedIndex + GetFullVisibleItemCount();
                            }
                        }
                        FocusItem(jumpIndex, baseOptions);
                        e.Handled = true;
                        break;
                    case Keys.A:
                        if (_multiSelect && (ModifierKeys == Keys.Control))
                        {
                            SelectAll();
                            e.Handled = true;
                        }
                        break;
                    // The context-menu key opens the menu only when the focused row is selected.
                    case Keys.Apps:
                        if ((_focusedIndex != -1) && GetSelected(_focusedIndex))
                        {
                            OnShowContextMenu(EventArgs.Empty);
                            e.Handled = true;
                        }
                        break;
                }
            }

            // Runs after the list has handled the key, so KeyDown subscribers see Handled already
            // set for keys the list consumed.
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int itemIndex = GetItemAt(e.Y);
            if (itemIndex != -1)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Clears any pending click from an earlier press before this one is judged.
                    _leftMouseDownLocation = null;

                    if (ModifierKeys == Keys.None)
                    {
                        // A plain click on a row that is already selected keeps the current
                        // selection, so a drag of several selected rows can start. The selection
                        // collapses only on mouse up.
                        if (GetSelected(itemIndex))
                        {
                            _leftMouseDownLocation = e.Location;
                        }
                        else
                        {
                            FocusItem(itemIndex, FocusItemOptions.SingleSelection);
                            return;
                        }
                    }
                    else if (_multiSelect && (ModifierKeys == Keys.Shift))
                    {
                        // Shift and Ctrl clicks act only with MultiSelect. Otherwise, or with
                        // other modifier mixes, a left click changes nothing.
                        FocusItem(itemIndex, FocusItemOptions.AnchorSelection);
                        return;
                    }
                    else if (_multiSelect && (ModifierKeys == Keys.Control))
                    {
                        FocusItem(itemIndex, FocusItemOptions.ToggleSelection);
                        return;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // Right-clicking outside the selection selects just that row first.
                    // Right-clicking a selected row keeps the whole selection for the context
                    // menu.
                    if (!GetSelected(itemIndex))
                    {
                        FocusItem(itemIndex, FocusItemOptions.SingleSelection);
                    }
                    OnShowContextMenu(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// After the pointer moves at least 2 pixels on either axis with the left button held, it
        /// asks the owner to start a drag. If no handler sets Handled, the request repeats on each
        /// later move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (((e.Button & MouseButtons.Left) == MouseButtons.Left) && _leftMouseDownLocation.HasValue)
            {
                int deltaX = Math.Abs(e.X - _leftMouseDownLocation.Value.X);
                int deltaY = Math.Abs(e.Y - _leftMouseDownLocation.Value.Y);

                if ((deltaX >= 2) || (deltaY >= 2))
                {
                    if (GetItemAt(_leftMouseDownLocation.Value.Y) != -1)
                    {
                        var onStartDragDropArgs = new HandledEventArgs(false);
                        OnStartDragDrop(onStartDragDropArgs);
                        if (onStartDragDropArgs.Handled)
                        {
                            // A handled drag cancels the pending click, so OnMouseUp won't
                            // collapse the selection.
                            _leftMouseDownLocation = null;
                        }
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                if (_leftMouseDownLocation.HasValue)
                {
                    // Uses the row under the original press, not under the release point.
                    int itemIndex = GetItemAt(_leftMouseDownLocation.Value.Y);
                    if (itemIndex != -1)
                    {
                        FocusItem(itemIndex, FocusItemOptions.SingleSelection);
                    }
                }

                _leftMouseDownLocation = null;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateUI();
        }

        /// <summary>
        /// Row rectangle relative to the top index: rows above the top get negative Y. The width
        /// excludes the scroll bar docked on the right. For example, index 12 with top 10 and
        /// 22-pixel rows starts at Y 44.
        /// </summary>
        private Rectangle GetItemRect(int index)
        {
            Rectangle rect = ClientRectangle;
            rect.Y = rect.Top + (index - _topIndex) * _itemHeight;
            rect.Height = _itemHeight;
            rect.Width = rect.Width - _scrollBar.Width;
            return rect;
        }

        /// <summary>
        /// Maps a client Y to a row index. For example, Y 50 with 22-pixel rows and top 10 gives 10
        /// + 2 = 12. Positions past the last item return -1.
        /// </summary>
        private int GetItemAt(int y)
        {
            y -= ClientRectangle.Y;

            int index = _topIndex + (y / _itemHeight);

            if ((index < 0) || (index >= _count))
            {
                return -1;
            }

            return index;
        }

        /// <summary>
        /// With the Opaque style, the control draws its whole surface. Rows come from DrawItem
        /// handlers, and only the band below the last drawn row is filled with BackColor here.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush backColorBrush = new SolidBrush(BackColor))
            {
                if (_topIndex != -1)
                {
                    int lastVisibleIndex = GetLastVisibleIndex();

                    for (int index = _topIndex; index <= lastVisibleIndex; ++index)
                    {
                        Rectangle rect = GetItemRect(index);
                        if (e.ClipRectangle.IntersectsWith(rect))
                        {
                            DrawItemState state = DrawItemState.None;
                            // A row gets the Focus state only while the control itself has
                            // keyboard focus. NoFocusRect is added when the system says focus cues
                            // should be hidden.
                            if ((index == _focusedIndex) && Focused)
                            {
                                state |= DrawItemState.Focus;
                                if (!ShowFocusCues)
                                {
                                    state |= DrawItemState.NoFocusRect;
                                }
                            }

                            if (GetSelected(index))
                            {
                                state |= DrawItemState.Selected;
                            }

                            DrawItemEventArgs drawItemEventArgs = new DrawItemEventArgs(e.Graphics, Font, rect, index, state, ForeColor, BackColor);
                            OnDrawItem(drawItemEventArgs);
                        }
                    }

                    // For an empty list, lastVisibleIndex is -1, whose rectangle ends at the top
                    // of the client area. The whole area is then filled with BackColor.
                    int itemsHeight = GetItemRect(lastVisibleIndex).Bottom;
                    if (itemsHeight < ClientRectangle.Bottom)
                    {
                        e.Graphics.FillRectangle(backColorBrush, ClientRectangle.X, itemsHeight, ClientRectangle.Width, ClientRectangle.Bottom - itemsHeight);
                    }
                }
                else
                {
                    e.Graphics.FillRectangle(backColorBrush, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Raised from every UpdateUI call, after scrolling, resizing and count or height changes.
        /// Owners can use it to refresh data for the rows now in view.
        /// </summary>
        public event EventHandler VisibleItemsChanged;

        protected void OnVisibleItemsChanged(EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            VisibleItemsChanged?.Invoke(this, e);
        }

        public event DrawItemEventHandler DrawItem;

        protected void OnDrawItem(DrawItemEventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            DrawItem?.Invoke(this, e);
        }

        public event EventHandler ShowContextMenu;

        protected void OnShowContextMenu(EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            ShowContextMenu?.Invoke(this, e);
        }

        /// <summary>
        /// Handlers set Handled to true once they have begun a drag. This stops further requests
        /// and the selection collapse on mouse up.
        /// </summary>
        public event EventHandler<HandledEventArgs> StartDragDrop;

        protected void OnStartDragDrop(HandledEventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            StartDragDrop?.Invoke(this, e);
        }

        public event EventHandler FocusedIndexChanged;

        protected void OnFocusedIndexChanged(EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            FocusedIndexChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raised only on actual change by SetSelected and the single-selection path of FocusItem.
        /// SetSelectedIndices and SelectAll raise it on every call.
        /// </summary>
        public event EventHandler SelectedIndicesChanged;

        protected void OnSelectedIndicesChanged(EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            SelectedIndicesChanged?.Invoke(this, e);
        }

        private bool GetSelected(int index)
        {
            return _selectedIndices.Contains(index);
        }

        /// <summary>
        /// Adds or removes one index without touching the focus or the anchor. HashSet Add and
        /// Remove report whether anything changed, so repeated calls raise no event.
        /// </summary>
        public void SetSelected(int index, bool value)
        {
            bool changed = false;

            if (value)
            {
                if (_selectedIndices.Add(index))
                {
                    InvalidateItem(index);
                    changed = true;
                }
            }
            else
            {
                if (_selectedIndices.Remove(index))
                {
                    InvalidateItem(index);
                    changed = true;
                }
            }

            if (changed)
            {
                OnSelectedIndicesChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns a copy in set enumeration order, which is not guaranteed to be sorted.
        /// </summary>
        public int[] GetSelectedIndices()
        {
            int[] selectedIndices = new int[_selectedIndices.Count];
            int i = 0;
            foreach (var index in _selectedIndices)
            {
                selectedIndices[i] = index;
                i++;
            }
            return selectedIndices;
        }

        public int SelectedIndicesCount
        {
            get
            {
                return _selectedIndices.Count;
            }
        }

        /// <summary>
        /// Replaces the whole selection. Duplicates collapse into one entry, the control is fully
        /// repainted, and the event is raised even if the set is unchanged.
        /// </summary>
        public void SetSelectedIndices(IEnumerable<int> selectedIndices)
        {
            if (selectedIndices == null)
            {
                throw new ArgumentNullException(nameof(selectedIndices));
            }

            _selectedIndices = new HashSet<int>(selectedIndices);
            Invalidate();
            OnSelectedIndicesChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Selects every index from 0 to Count - 1. It does not move focus or the anchor, and it
        /// does not check MultiSelect itself.
        /// </summary>
        public void SelectAll()
        {
            _selectedIndices = new HashSet<int>();
            for(var i = 0; i < _count; ++i)
            {
                _selectedIndices.Add(i);
            }
            Invalidate();
            OnSelectedIndicesChanged(EventArgs.Empty);
        }
    }
}
