/*
 * A TreeView that builds nodes lazily from an ITreeNodeInfo model, can reload that model while
 * keeping the expanded, selected and top nodes, and raises one activate event for left clicks,
 * Space and Return. Each node with children gets a placeholder child so its expand button shows,
 * and the placeholder is swapped for real children when the node expands or a path lookup passes
 * through it. Nodes are matched across reloads by the chain of their texts from the root. An
 * opt-in owner-drawn style paints backgrounds, plus/minus images, icons and labels at positions
 * worked out from level, Indent and DPI.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RalviRio.Controls {

    internal sealed class MSTreeView : TreeView {

        #region TreeNodeActivateEventArgs

        /// <summary>
        /// Carries the activated node and whether a mouse click (true) or a key press (false)
        /// caused it.
        /// </summary>
        public class TreeNodeActivateEventArgs : EventArgs {
            public TreeNodeActivateEventArgs(TreeNode node, bool viaMouse) {
                _node = node;
                _viaMouse = viaMouse;
            }

            public TreeNode Node {
                get { return _node; }
            }

            public bool ViaMouse {
                get { return _viaMouse; }
            }

            #region Member variables
            private TreeNode _node;
            private bool _viaMouse;
            #endregion
        }

        #endregion

        public event EventHandler<TreeNodeActivateEventArgs> NodeActivate;

        protected void OnNodeActivate(TreeNodeActivateEventArgs e) {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            EventHandler<TreeNodeActivateEventArgs> handler = NodeActivate;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// Replaces all root nodes with nodes built from the model. After the first load it records
        /// the paths of the top, selected and expanded nodes beforehand and looks each up again
        /// afterwards; paths with no match in the new tree are skipped.
        /// </summary>
        public void Load(IEnumerable<ITreeNodeInfo> model) {
            TreeNode topNodeToSet = null;
            BeginUpdate();
            try {
                string[] topNodePath = null;
                string[] activeNodePath = null;
                List<string[]> expandedNodePaths = new List<string[]>();
                // On the first load there is no earlier tree whose state could be kept.
                if (!_isFirstLoad) {
                    TreeNode node;
                    if ((node = TopNode) != null) {
                        topNodePath = GetNodePath(node);
                    }
                    if ((node = SelectedNode) != null) {
                        activeNodePath = GetNodePath(node);
                    }
                    foreach (TreeNode rootNode in Nodes) {
                        FillExpandedNodePaths(expandedNodePaths, rootNode);
                    }
                }
                Nodes.Clear();
                foreach (var node in model) {
                    Nodes.Add(CreateNode(node));
                }
                if (!_isFirstLoad) {
                    TreeNode node;
                    // Paths are listed parent first, and each lookup fills placeholder children
                    // along its way, so nodes under freshly rebuilt parents can still be found and
                    // expanded.
                    foreach (string[] path in expandedNodePaths) {
                        if ((node = FindNodeByPath(path)) != null) {
                            node.Expand();
                        }
                    }
                    if (activeNodePath != null) {
                        if ((node = FindNodeByPath(activeNodePath)) != null) {
                            SelectedNode = node;
                        }
                    }
                    if (topNodePath != null) {
                        if ((node = FindNodeByPath(topNodePath)) != null) {
                            TopNode = node;
                            // TopNode may not take effect while updates are suspended; when
                            // reading it back gives another node, it is assigned again after
                            // EndUpdate.
                            if (TopNode != node) {
                                topNodeToSet = node;
                            }
                        }
                    }
                }
            } finally {
                // Being in finally, the flag is cleared and BeginUpdate is balanced even if
                // enumerating the model throws.
                _isFirstLoad = false;
                EndUpdate();
            }
            if (topNodeToSet != null) {
                TopNode = topNodeToSet;
            }
        }

        /// <summary>
        /// Descends only into expanded nodes, so expanded descendants of a collapsed node are not
        /// recorded and come back collapsed.
        /// </summary>
        private static void FillExpandedNodePaths(List<string[]> expandedNodePaths, TreeNode node) {
            if (node.IsExpanded) {
                expandedNodePaths.Add(GetNodePath(node));
                foreach (TreeNode childNode in node.Nodes) {
                    FillExpandedNodePaths(expandedNodePaths, childNode);
                }
            }
        }

        /// <summary>
        /// Keeping the info object in Tag lets ChildNodesNeeded fetch its children later.
        /// </summary>
        private static TreeNode CreateNode(ITreeNodeInfo nodeInfo) {
            TreeNode node = new TreeNode(nodeInfo.Text);
            node.ImageKey = nodeInfo.ImageKey;
            node.Tag = nodeInfo;
            if (nodeInfo.HasChildren) {
                TreeNode dummyNode = new TreeNode(" ");
                dummyNode.Tag = DummyNodeTag;
                node.Nodes.Add(dummyNode);
            }
            return node;
        }

        /// <summary>
        /// Walks up Parent and fills the array from the end; a node at Level 2 yields {root text,
        /// parent text, own text}, with null texts stored as empty strings.
        /// </summary>
        public static string[] GetNodePath(TreeNode node) {
            string[] path = new string[node.Level + 1];
            for (var i = path.Length - 1; i >= 0; i--) {
                path[i] = node.Text ?? String.Empty;
                node = node.Parent;
            }
            return path;
        }

        private static void ChildNodesNeeded(TreeNode node) {
            ITreeNodeInfo nodeInfo = node.Tag as ITreeNodeInfo;
            // The children are built only while the sole child is the placeholder, recognised by
            // reference to DummyNodeTag, so repeated calls add no duplicates.
            if (nodeInfo != null && nodeInfo.HasChildren && node.Nodes.Count == 1 && node.Nodes[0].Tag == DummyNodeTag) {
                node.Nodes.Clear();
                foreach (var childNodeInfo in nodeInfo.Children) {
                    node.Nodes.Add(CreateNode(childNodeInfo));
                }
            }
        }

        public TreeNode FindNodeByPath(string[] path) {
            return FindNodeByPath(Nodes, path, 0);
        }

        /// <summary>
        /// Takes the first sibling whose text equals the segment and searches only under it, so
        /// later siblings with the same text are never reached. The path needs at least one
        /// element, and null is returned as soon as a segment has no match.
        /// </summary>
        private static TreeNode FindNodeByPath(TreeNodeCollection nodes, string[] path, int pathStartIndex) {
            foreach (TreeNode node in nodes) {
                if (node.Text == path[pathStartIndex]) {
                    if (pathStartIndex == path.Length - 1) {
                        return node;
                    }
                    ChildNodesNeeded(node);
                    return FindNodeByPath(node.Nodes, path, pathStartIndex + 1);
                }
            }
            return null;
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e) {
            TreeNode node = e.Node;
            if (node != null) {
                // Children are filled before the base class raises BeforeExpand, so handlers
                // already see the real nodes.
                ChildNodesNeeded(node);
            }
            base.OnBeforeExpand(e);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // Space and Return activate the current selection with viaMouse false; the base
            // handler still runs afterwards.
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return) {
                TreeNode selectedNode = SelectedNode;
                if (selectedNode != null) {
                    OnNodeActivate(new TreeNodeActivateEventArgs(selectedNode, false));
                }
            }
            base.OnKeyDown(e);
        }

        private void InitResources() {
            if (MasterTreeStyleMinus == null) {
                MasterTreeStyleMinus = Resources.Images.TreeNodeMinus;
            }
            if (MasterTreeStylePlus == null) {
                MasterTreeStylePlus = Resources.Images.TreeNodePlus;
            }
        }

        /// <summary>
        /// Uses the DPI-scaled image size if it fits in the 16-pixel hit rect, otherwise shrinks it
        /// to that width, keeping the aspect ratio. For a 12x12 image at factor 1.5, 18 exceeds 16,
        /// so the scale is 16/12 and the result is 16x16.
        /// </summary>
        private Tuple<int, int> TreeNodeButtonSize() {
            InitResources();
            int width, height;
            if (DpiScaling.Apply(MasterTreeStyleMinus.Width) <= hitRectWidth) {
                width = DpiScaling.Apply(MasterTreeStyleMinus.Width);
                height = DpiScaling.Apply(MasterTreeStyleMinus.Height);
            }
            else {
                float scale = (float)hitRectWidth / MasterTreeStyleMinus.Width;
                width = (int)Math.Round(MasterTreeStyleMinus.Width * scale);
                height = (int)Math.Round(MasterTreeStyleMinus.Height * scale);
            }
            return new Tuple<int, int>(width, height);
        }

        private int TreeNodeButtonX(TreeNode node, int horizontalOffset) {
            // With Indent 19, a Level 2 node at offset 0 puts its button area at 44.
            return horizontalOffset + 6 + node.Level * Indent;
        }

        private int TreeNodeIconX(TreeNode node, int horizontalOffset) {
            InitResources();
            // The icon follows the hit rect, shifted by half the DPI-scaled gap between the button
            // size and the raw image width; that gap is halved with integer division before
            // scaling.
            return TreeNodeButtonX(node, horizontalOffset) + hitRectWidth + DpiScaling.Apply((TreeNodeButtonSize().Item1 - MasterTreeStyleMinus.Width) / 2);
        }

        private int TreeNodeLabelX(TreeNode node, int horizontalOffset) {
            // Room for the icon plus a 4-pixel scaled gap is kept whenever a key is set, even if
            // the key is missing from the ImageList.
            if (ImageList != null && node.ImageKey != null) {
                return TreeNodeIconX(node, horizontalOffset) + DpiScaling.Apply(iconWidth) + DpiScaling.Apply(4);
            }
            InitResources();
            return TreeNodeButtonX(node, horizontalOffset) + hitRectWidth + DpiScaling.Apply((TreeNodeButtonSize().Item1 - MasterTreeStyleMinus.Width) / 2);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                TreeNode node = GetNodeAt(e.Location);
                if (node != null) {
                    TreeViewHitTestInfo hitTestInfo = HitTest(e.Location);
                    // A left click selects and activates the node unless it lands on the
                    // plus/minus of a node that has children, so clicking the expand button does
                    // not activate.
                    if (node.FirstNode == null || hitTestInfo.Location != TreeViewHitTestLocations.PlusMinus) {
                        this.SelectedNode = node;
                        OnNodeActivate(new TreeNodeActivateEventArgs(node, true));
                    }
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// A single shared object marks placeholder nodes, so a real model item can never be
        /// mistaken for one.
        /// </summary>
        private static readonly object DummyNodeTag = new object();

        /// <summary>
        /// Loaded on first use by InitResources and shared by every instance.
        /// </summary>
        private static Bitmap MasterTreeStyleMinus = null;
        private static Bitmap MasterTreeStylePlus = null;

        private static readonly Brush BrushBkControl = new SolidBrush(SystemColors.Control);
        /// <summary>
        /// Translucent black drawn over the Control colour, darker for the selection than for
        /// hover.
        /// </summary>
        private static readonly Brush BrushBkSelected = new SolidBrush(Color.FromArgb(32, Color.Black));
        private static readonly Brush BrushBkHot = new SolidBrush(Color.FromArgb(16, Color.Black));

        /// <summary>
        /// Used unscaled as the button hit width, while the icon sizes below pass through
        /// DpiScaling.Apply.
        /// </summary>
        private static readonly int hitRectWidth = 16;
        private static readonly int iconWidth = 16;
        private static readonly int iconHeight = 16;

        private bool _isFirstLoad = true; // Special handling needed for first load

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // The same flag as mask and value turns on only the double-buffer extended style.
            Win32.SendMessage(Handle, Win32.TVM_SETEXTENDEDSTYLE, (IntPtr)Win32.TVS_EX_DOUBLEBUFFER, (IntPtr)Win32.TVS_EX_DOUBLEBUFFER);
        }

        /// <summary>
        /// Call once, because each call attaches another DrawNode handler.
        /// </summary>
        public void SetMasterTreeStyle() {
            ItemHeight = DpiScaling.Apply(22);
            DrawMode = TreeViewDrawMode.OwnerDrawAll;
            DrawNode += new DrawTreeNodeEventHandler(MasterTreeStyle_DrawNode);
        }

        /// <summary>
        /// Paints in order: base fill, a selected or hot overlay, the plus/minus image for nodes
        /// with children, the icon, then the label.
        /// </summary>
        private void MasterTreeStyle_DrawNode(object sender, DrawTreeNodeEventArgs e) {
            Graphics g = e.Graphics;
            Rectangle rc = e.Bounds;
            g.FillRectangle(BrushBkControl, rc);
            if ((e.State & TreeNodeStates.Selected) != 0) {
                g.FillRectangle(BrushBkSelected, rc);
            }
            else if ((e.State & TreeNodeStates.Hot) != 0) {
                g.FillRectangle(BrushBkHot, rc);
            }

            InitResources();
            Tuple<int, int> dimTup = TreeNodeButtonSize();

            if (e.Node.FirstNode != null) {
                Rectangle hitrc = new Rectangle(TreeNodeButtonX(e.Node, rc.X), rc.Y, hitRectWidth, rc.Height);
                // Centres the button image within the hit rect, both horizontally and vertically.
                Rectangle btnrc = new Rectangle((hitrc.Left + hitrc.Right - dimTup.Item1) / 2, (hitrc.Top + hitrc.Bottom - dimTup.Item2) / 2, dimTup.Item1, dimTup.Item2);
                g.DrawImage(e.Node.IsExpanded ? MasterTreeStyleMinus : MasterTreeStylePlus, btnrc);
            }

            if (ImageList != null && e.Node.ImageKey != null) {
                int index = ImageList.Images.IndexOfKey(e.Node.ImageKey);
                if (index != -1) {
                    Image icon = ImageList.Images[index];
                    // Only keys found in the ImageList are drawn, centred vertically in the row at
                    // the DPI-scaled icon size.
                    g.DrawImage(icon, TreeNodeIconX(e.Node, rc.X), (rc.Y + rc.Bottom - DpiScaling.Apply(iconHeight)) / 2, DpiScaling.Apply(iconWidth), DpiScaling.Apply(iconHeight));
                }
            }

            int labelX = TreeNodeLabelX(e.Node, rc.X);
            // The label runs from labelX to the row's right edge in black, on one line, cut with
            // an ellipsis when it is too long.
            TextRenderer.DrawText(g, e.Node.Text, Font, new Rectangle(labelX, rc.Y, rc.Right - labelX, rc.Height), Color.Black, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }

        private static class Win32 {

            internal const int TV_FIRST = 0x1100;
            internal const int TVM_SETBKCOLOR = (TV_FIRST + 29);
            internal const int TVM_SETEXTENDEDSTYLE = (TV_FIRST + 44);
            internal const int TVS_EX_DOUBLEBUFFER = 0x0004;
            [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        };
    }
}
