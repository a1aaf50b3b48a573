// Stand-in for the Aga.Controls tree/list view library: the cell controls of a TreeViewAdv.
// Written from the project's calls only. A NodeTextBox shows the property DataPropertyName of
// each row's model node and can edit it in place.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace Aga.Controls.Tree.NodeControls
{
    public class DrawEventArgs : EventArgs
    {
        public DrawEventArgs(TreeNodeAdv node, Color textColor, Brush backgroundBrush)
        {
            Node = node;
            TextColor = textColor;
            BackgroundBrush = backgroundBrush;
        }

        public TreeNodeAdv Node { get; private set; }
        public Color TextColor { get; set; }
        public Brush BackgroundBrush { get; set; }
    }

    public abstract class NodeControl
    {
        public TreeViewAdv Parent { get; internal set; }
        public TreeColumn ParentColumn { get; set; }
    }

    public abstract class BaseTextControl : NodeControl
    {
        public BaseTextControl()
        {
            Trimming = StringTrimming.None;
            EditEnabled = true;
        }

        public string DataPropertyName { get; set; }
        public bool EditEnabled { get; set; }
        public bool EditOnDblClick { get; set; }
        public bool IncrementalSearchEnabled { get; set; }
        public int LeftMargin { get; set; }
        public StringTrimming Trimming { get; set; }

        public event EventHandler<DrawEventArgs> DrawText;
        /// <summary>
        /// Here LabelChanged is raised with EventArgs.Empty. The Aga.Controls text controls pass
        /// event arguments that carry the old and new label.
        /// </summary>
        public event EventHandler LabelChanged;
        public event CancelEventHandler EditorShowing;

        private PropertyInfo Property(TreeNodeAdv node)
        {
            return node.Tag == null || DataPropertyName == null ? null : node.Tag.GetType().GetProperty(DataPropertyName);
        }

        internal string GetLabel(TreeNodeAdv node)
        {
            PropertyInfo p = Property(node);
            object v = p == null ? null : p.GetValue(node.Tag, null);
            return v == null ? "" : v.ToString();
        }

        internal bool SetLabel(TreeNodeAdv node, string text)
        {
            PropertyInfo p = Property(node);
            if (p == null || !p.CanWrite) return false;
            p.SetValue(node.Tag, text, null);
            return true;
        }

        internal void OnDrawText(DrawEventArgs e)
        {
            if (DrawText != null) DrawText(this, e);
        }

        internal void OnEditorShowing(CancelEventArgs e)
        {
            if (EditorShowing != null) EditorShowing(this, e);
        }

        internal void OnLabelChanged()
        {
            if (LabelChanged != null) LabelChanged(this, EventArgs.Empty);
        }

        /// <summary>Opens the in-place editor on the parent's current node.</summary>
        public void BeginEdit()
        {
            if (Parent != null && EditEnabled) Parent.BeginEdit(this);
        }
    }

    public class NodeTextBox : BaseTextControl
    {
    }
}
