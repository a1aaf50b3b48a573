// Stand-in for the Aga.Controls tree/list view library (TreeViewAdv): the view.
// Written from the project's calls only. It draws a header and one row per node (children
// always expanded) in columns, selects rows (Ctrl and Shift for several), starts ItemDrag with
// the selected rows, and edits a cell in place on double click.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    [Flags]
    public enum GridLineStyle
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        HorizontalAndVertical = 3
    }

    public enum TreeSelectionMode
    {
        Single,
        Multi,
        /// <summary>
        /// Here MultiSameParent acts exactly like Multi. In Aga.Controls it limits a multiple
        /// selection to nodes that share one parent.
        /// </summary>
        MultiSameParent
    }

    public class TreeColumn
    {
        private int _width = 50;
        internal TreeViewAdv _tree;

        /// <summary>
        /// AllowReorder, SortOrder and TooltipText are only stored in this stub. Aga.Controls uses
        /// them for column dragging, sort marks in the header and header tooltips.
        /// </summary>
        public bool AllowReorder { get; set; }
        public string Header { get; set; }
        public int MaxColumnWidth { get; set; }
        public int MinColumnWidth { get; set; }
        public SortOrder SortOrder { get; set; }
        public string TooltipText { get; set; }

        /// <summary>0 hides the column.</summary>
        public int Width
        {
            get { return _width; }
            // The value is stored as given, whereas Aga.Controls clamps the width to
            // MinColumnWidth and, when set, MaxColumnWidth. The two limits have no effect here.
            set
            {
                _width = value;
                if (_tree != null) _tree.UpdateLayout();
            }
        }
    }

    public class TreeColumnCollection : Collection<TreeColumn>
    {
        private readonly TreeViewAdv _tree;

        internal TreeColumnCollection(TreeViewAdv tree)
        {
            _tree = tree;
        }

        protected override void InsertItem(int index, TreeColumn item)
        {
            item._tree = _tree;
            base.InsertItem(index, item);
            _tree.UpdateLayout();
        }
    }

    public class NodeControlsCollection : Collection<NodeControl>
    {
        private readonly TreeViewAdv _tree;

        internal NodeControlsCollection(TreeViewAdv tree)
        {
            _tree = tree;
        }

        protected override void InsertItem(int index, NodeControl item)
        {
            item.Parent = _tree;
            base.InsertItem(index, item);
        }
    }

    public class TreeViewAdv : Control
    {
        internal const int HeaderHeight = 18;
        internal const int RowHeight = 17;

        private ITreeModel _model;
        private readonly TreeColumnCollection _columns;
        private readonly NodeControlsCollection _nodeControls;
        private readonly TreeNodeAdv _root = new TreeNodeAdv(null);
        private readonly List<TreeNodeAdv> _rows = new List<TreeNodeAdv>();
        private readonly List<object> _selected = new List<object>();
        private object _current;
        private object _anchor;
        private bool _updating;
        private int _scroll;
        /// <summary>
        /// Only a vertical bar exists in this stub, so columns wider than the control are cut off.
        /// Aga.Controls also scrolls horizontally.
        /// </summary>
        private readonly VScrollBar _vbar = new VScrollBar();
        private Point _dragStart;
        private bool _mayDrag;
        private TextBox _editor;
        private BaseTextControl _editControl;
        private TreeNodeAdv _editNode;

        public event ItemDragEventHandler ItemDrag;
        public event EventHandler SelectionChanged;

        public TreeViewAdv()
        {
            _columns = new TreeColumnCollection(this);
            _nodeControls = new NodeControlsCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            _vbar.Dock = DockStyle.Right;
            _vbar.Visible = false;
            _vbar.ValueChanged += delegate { _scroll = _vbar.Value; Invalidate(); };
            Controls.Add(_vbar);
            Indent = 19;
            UseColumns = false;
            SelectionMode = TreeSelectionMode.Single;
        }

        #region Settings
        /// <summary>
        /// These settings only hold their value here, and nothing below reads them. In Aga.Controls
        /// they drive column dragging, drop-position marks, tree lines and node tooltips.
        /// </summary>
        public bool AllowColumnReorder { get; set; }
        public bool HighlightDropPosition { get; set; }
        public bool ShowLines { get; set; }
        public bool ShowNodeToolTips { get; set; }
        public bool UseColumns { get; set; }
        public object DefaultToolTipProvider { get; set; }
        public Color DragDropMarkColor { get; set; }
        public Color LineColor { get; set; }
        public float DragDropMarkWidth { get; set; }
        public GridLineStyle GridLineStyle { get; set; }
        public int Indent { get; set; }
        public TreeSelectionMode SelectionMode { get; set; }
        public TreeColumnCollection Columns { get { return _columns; } }
        public NodeControlsCollection NodeControls { get { return _nodeControls; } }
        #endregion

        public ITreeModel Model
        {
            get { return _model; }
            set
            {
                if (_model != null) _model.Changed -= ModelChanged;
                _model = value;
                if (_model != null) _model.Changed += ModelChanged;
                _selected.Clear();
                Rebuild();
            }
        }

        private void ModelChanged(object sender, EventArgs e)
        {
            if (!_updating) Rebuild();
        }

        public void BeginUpdate()
        {
            _updating = true;
        }

        public void EndUpdate()
        {
            _updating = false;
            Rebuild();
        }

        #region Rows
        /// <summary>Rows from the model's nodes, depth first.</summary>
        private void Rebuild()
        {
            _root._children.Clear();
            _rows.Clear();
            // Only a TreeModel yields rows here; any other ITreeModel leaves the view empty.
            // Aga.Controls asks any model for its children through the interface.
            TreeModel model = _model as TreeModel;
            if (model != null) AddChildren(_root, model.Root, 1);
            int before = _selected.Count;
            _selected.RemoveAll(t => FindNodeByTag(t) == null);
            if (_current != null && FindNodeByTag(_current) == null) _current = null;
            UpdateLayout();
            if (before != _selected.Count) OnSelectionChanged();
        }

        private void AddChildren(TreeNodeAdv parent, Node node, int level)
        {
            foreach (Node child in node.Nodes)
            {
                TreeNodeAdv row = new TreeNodeAdv(child);
                row._tree = this;
                row._parent = parent;
                row._level = level;
                row._index = parent._children.Count;
                row._row = _rows.Count;
                parent._children.Add(row);
                _rows.Add(row);
                AddChildren(row, child, level + 1);
            }
        }

        internal void UpdateLayout()
        {
            int visible = Math.Max(1, (ClientSize.Height - Top0) / RowHeight);
            _vbar.Visible = _rows.Count > visible;
            _vbar.Maximum = Math.Max(0, _rows.Count - 1);
            _vbar.LargeChange = visible;
            if (!_vbar.Visible) _scroll = 0;
            Invalidate();
        }

        private int Top0
        {
            get { return UseColumns ? HeaderHeight : 0; }
        }

        public IEnumerable<TreeNodeAdv> AllNodes
        {
            get { return _rows.AsReadOnly(); }
        }

        public TreeNodeAdv FindNodeByTag(object tag)
        {
            foreach (TreeNodeAdv row in _rows)
                if (row.Tag == tag) return row;
            return null;
        }

        public TreeNodeAdv GetNodeAt(Point point)
        {
            if (point.Y < Top0) return null;
            int i = (point.Y - Top0) / RowHeight + _scroll;
            return i >= 0 && i < _rows.Count ? _rows[i] : null;
        }

        public void EnsureVisible(TreeNodeAdv node)
        {
            if (node == null) return;
            int visible = Math.Max(1, (ClientSize.Height - Top0) / RowHeight);
            if (node._row < _scroll) _vbar.Value = node._row;
            else if (node._row >= _scroll + visible) _vbar.Value = Math.Min(_vbar.Maximum, node._row - visible + 1);
        }
        #endregion

        #region Selection
        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
        {
            get
            {
                List<TreeNodeAdv> list = new List<TreeNodeAdv>();
                foreach (TreeNodeAdv row in _rows)
                    if (_selected.Contains(row.Tag)) list.Add(row);
                return list.AsReadOnly();
            }
        }

        public TreeNodeAdv SelectedNode
        {
            get
            {
                ReadOnlyCollection<TreeNodeAdv> sel = SelectedNodes;
                return sel.Count > 0 ? sel[0] : null;
            }
            set
            {
                _selected.Clear();
                if (value != null) _selected.Add(value.Tag);
                _current = value == null ? null : value.Tag;
                OnSelectionChanged();
            }
        }

        public TreeNodeAdv CurrentNode
        {
            get { return _current == null ? null : FindNodeByTag(_current); }
        }

        internal bool IsSelected(TreeNodeAdv node)
        {
            return _selected.Contains(node.Tag);
        }

        internal void Select(TreeNodeAdv node, bool select)
        {
            if (select == _selected.Contains(node.Tag)) return;
            if (select)
            {
                if (SelectionMode == TreeSelectionMode.Single) _selected.Clear();
                _selected.Add(node.Tag);
                _current = node.Tag;
            }
            else _selected.Remove(node.Tag);
            OnSelectionChanged();
        }

        private void OnSelectionChanged()
        {
            Invalidate();
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>The arrow keys reach KeyDown, as the sequencer's Ctrl+Up and Ctrl+Down need.</summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are only passed on to KeyDown here and do not move the current or
            // selected row, as they do in Aga.Controls.
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
        }

        #region Mouse
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            EndEdit(true);
            TreeNodeAdv node = GetNodeAt(e.Location);
            if (node != null)
            {
                bool multi = SelectionMode != TreeSelectionMode.Single;
                if (e.Button == MouseButtons.Left && multi && (ModifierKeys & Keys.Control) != 0)
                {
                    Select(node, !node.IsSelected);
                }
                else if (e.Button == MouseButtons.Left && multi && (ModifierKeys & Keys.Shift) != 0 && _anchor != null && FindNodeByTag(_anchor) != null)
                {
                    int a = FindNodeByTag(_anchor)._row, b = node._row;
                    _selected.Clear();
                    for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++) _selected.Add(_rows[i].Tag);
                    _current = node.Tag;
                    OnSelectionChanged();
                }
                else if (!node.IsSelected)
                {
                    SelectedNode = node;
                }
                else _current = node.Tag;
                if ((ModifierKeys & Keys.Shift) == 0) _anchor = node.Tag;
                _mayDrag = e.Button == MouseButtons.Left;
                _dragStart = e.Location;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_mayDrag && e.Button == MouseButtons.Left)
            {
                Size d = SystemInformation.DragSize;
                if (Math.Abs(e.X - _dragStart.X) > d.Width || Math.Abs(e.Y - _dragStart.Y) > d.Height)
                {
                    _mayDrag = false;
                    TreeNodeAdv[] items = new TreeNodeAdv[SelectedNodes.Count];
                    SelectedNodes.CopyTo(items, 0);
                    if (items.Length > 0 && ItemDrag != null)
                        ItemDrag(this, new ItemDragEventArgs(MouseButtons.Left, items));
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_mayDrag && e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
            {
                TreeNodeAdv node = GetNodeAt(e.Location);
                if (node != null && SelectedNodes.Count > 1) SelectedNode = node;
            }
            _mayDrag = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (_vbar.Visible)
                _vbar.Value = Math.Max(0, Math.Min(_vbar.Maximum - _vbar.LargeChange + 1, _scroll - Math.Sign(e.Delta) * 3));
            base.OnMouseWheel(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            TreeNodeAdv node = GetNodeAt(e.Location);
            BaseTextControl ctrl = ControlAt(e.X);
            if (node != null && ctrl != null && ctrl.EditEnabled && ctrl.EditOnDblClick)
            {
                _current = node.Tag;
                ctrl.BeginEdit();
            }
            base.OnMouseDoubleClick(e);
        }

        private BaseTextControl ControlAt(int x)
        {
            foreach (NodeControl nc in _nodeControls)
            {
                Rectangle r = ColumnBounds(nc.ParentColumn);
                if (r.Width > 0 && x >= r.Left && x < r.Right) return nc as BaseTextControl;
            }
            return null;
        }

        private Rectangle ColumnBounds(TreeColumn column)
        {
            int x = 0;
            foreach (TreeColumn c in _columns)
            {
                if (c == column) return new Rectangle(x, 0, c.Width, RowHeight);
                x += c.Width;
            }
            return Rectangle.Empty;
        }
        #endregion

        #region Editing
        internal void BeginEdit(BaseTextControl ctrl)
        {
            TreeNodeAdv node = CurrentNode;
            if (node == null) return;
            CancelEventArgs ce = new CancelEventArgs();
            ctrl.OnEditorShowing(ce);
            if (ce.Cancel) return;
            EndEdit(true);
            Rectangle r = ColumnBounds(ctrl.ParentColumn);
            _editControl = ctrl;
            _editNode = node;
            _editor = new TextBox();
            _editor.BorderStyle = BorderStyle.FixedSingle;
            _editor.Bounds = new Rectangle(r.Left, Top0 + (node._row - _scroll) * RowHeight, Math.Max(r.Width, 40), RowHeight);
            _editor.Text = ctrl.GetLabel(node);
            _editor.KeyDown += delegate (object s, KeyEventArgs k)
            {
                if (k.KeyCode == Keys.Enter) EndEdit(true);
                else if (k.KeyCode == Keys.Escape) EndEdit(false);
            };
            _editor.LostFocus += delegate { EndEdit(true); };
            Controls.Add(_editor);
            _editor.Focus();
            _editor.SelectAll();
        }

        /// <summary>Closes the editor, writing its text to the node when applyChanges.</summary>
        public void EndEdit(bool applyChanges)
        {
            if (_editor == null) return;
            TextBox editor = _editor;
            BaseTextControl ctrl = _editControl;
            TreeNodeAdv node = _editNode;
            _editor = null;
            Controls.Remove(editor);
            editor.Dispose();
            if (applyChanges && ctrl.SetLabel(node, editor.Text)) ctrl.OnLabelChanged();
            Invalidate();
        }

        internal TextBox Editor { get { return _editor; } }
        #endregion

        #region Painting
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int width = ClientSize.Width - (_vbar.Visible ? _vbar.Width : 0);
            using (Pen grid = new Pen(LineColor.IsEmpty ? SystemColors.ControlLight : LineColor))
            {
                int y = Top0;
                for (int i = _scroll; i < _rows.Count && y < ClientSize.Height; i++, y += RowHeight)
                {
                    TreeNodeAdv node = _rows[i];
                    bool first = true;
                    foreach (NodeControl nc in _nodeControls)
                    {
                        BaseTextControl tc = nc as BaseTextControl;
                        Rectangle r = ColumnBounds(nc.ParentColumn);
                        // A control whose ParentColumn is null or not in Columns gets an empty
                        // rectangle and draws nothing, even when UseColumns is false. Aga.Controls
                        // then lays the node controls out side by side across the row instead of
                        // by column.
                        if (tc == null || r.Width == 0) continue;
                        r.Y = y;
                        DrawEventArgs de = new DrawEventArgs(node, ForeColor, node.IsSelected ? SystemBrushes.ControlLight : null);
                        tc.OnDrawText(de);
                        if (de.BackgroundBrush != null) g.FillRectangle(de.BackgroundBrush, r);
                        int indent = first && node.Level > 1 ? Indent * (node.Level - 1) : 0;
                        first = false;
                        Rectangle tr = new Rectangle(r.X + tc.LeftMargin + indent, r.Y + 1, Math.Max(0, r.Width - tc.LeftMargin - indent), r.Height - 1);
                        using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
                        using (Brush b = new SolidBrush(de.TextColor))
                        {
                            sf.Trimming = tc.Trimming;
                            g.DrawString(tc.GetLabel(node), Font, b, tr, sf);
                        }
                        if ((GridLineStyle & GridLineStyle.Vertical) != 0) g.DrawLine(grid, r.Right - 1, r.Top, r.Right - 1, r.Bottom);
                    }
                    if ((GridLineStyle & GridLineStyle.Horizontal) != 0) g.DrawLine(grid, 0, y + RowHeight - 1, width, y + RowHeight - 1);
                }
            }
            if (UseColumns)
            {
                int x = 0;
                foreach (TreeColumn c in _columns)
                {
                    if (c.Width > 0)
                    {
                        Rectangle r = new Rectangle(x, 0, c.Width, HeaderHeight);
                        ControlPaint.DrawButton(g, r, ButtonState.Flat);
                        TextRenderer.DrawText(g, c.Header, Font, r, SystemColors.ControlText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    }
                    x += c.Width;
                }
            }
            base.OnPaint(e);
        }
        #endregion
    }
}
