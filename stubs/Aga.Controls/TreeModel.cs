// Stand-in for the Aga.Controls tree/list view library (TreeViewAdv): the model side.
// Written from the project's calls only; a node's child list tells its model when it changes.
using System;
using System.Collections.ObjectModel;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// This single Changed event stands in for the NodesChanged, NodesInserted, NodesRemoved and
    /// StructureChanged events of the Aga.Controls interface. Those events tell the view which path
    /// changed. The interface here also lacks GetChildren and IsLeaf.
    /// </summary>
    public interface ITreeModel
    {
        /// <summary>Raised when nodes are added, removed or changed.</summary>
        event EventHandler Changed;
    }

    public class Node
    {
        private readonly NodeCollection _nodes;
        private Node _parent;
        internal TreeModel _model;

        public Node(string text)
        {
            Text = text;
            _nodes = new NodeCollection(this);
        }

        /// <summary>
        /// Setting Text here does not notify the model. In Aga.Controls, a Node raises a model
        /// change when its Text changes.
        /// </summary>
        public string Text { get; set; }
        public object Tag { get; set; }
        public Collection<Node> Nodes { get { return _nodes; } }
        public Node Parent { get { return _parent; } }

        public int Index
        {
            get { return _parent == null ? -1 : _parent.Nodes.IndexOf(this); }
        }

        internal TreeModel Model
        {
            get { return _parent != null ? _parent.Model : _model; }
        }

        /// <summary>Tells the model, and so the views, that this node changed.</summary>
        protected void NotifyModel()
        {
            TreeModel model = Model;
            if (model != null) model.OnChanged();
        }

        private class NodeCollection : Collection<Node>
        {
            private readonly Node _owner;

            public NodeCollection(Node owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, Node item)
            {
                if (item._parent != null) item._parent.Nodes.Remove(item);
                item._parent = _owner;
                base.InsertItem(index, item);
                _owner.NotifyModel();
            }

            protected override void RemoveItem(int index)
            {
                this[index]._parent = null;
                base.RemoveItem(index);
                _owner.NotifyModel();
            }

            protected override void SetItem(int index, Node item)
            {
                this[index]._parent = null;
                item._parent = _owner;
                base.SetItem(index, item);
                _owner.NotifyModel();
            }

            protected override void ClearItems()
            {
                foreach (Node n in this) n._parent = null;
                base.ClearItems();
                _owner.NotifyModel();
            }
        }
    }

    public class TreeModel : ITreeModel
    {
        private readonly Node _root = new Node("");

        public TreeModel()
        {
            _root._model = this;
        }

        public event EventHandler Changed;

        public Node Root { get { return _root; } }
        public Collection<Node> Nodes { get { return _root.Nodes; } }

        internal void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>One visible row of a TreeViewAdv; Tag is the model node.</summary>
    public class TreeNodeAdv
    {
        internal TreeNodeAdv _parent;
        internal int _index;
        internal int _level;
        internal int _row;
        internal TreeViewAdv _tree;
        internal readonly System.Collections.Generic.List<TreeNodeAdv> _children = new System.Collections.Generic.List<TreeNodeAdv>();

        public TreeNodeAdv(object tag)
        {
            Tag = tag;
        }

        public object Tag { get; private set; }
        public int Level { get { return _level; } }
        public TreeNodeAdv Parent { get { return _parent; } }
        public int Index { get { return _index; } }

        public TreeNodeAdv NextNode
        {
            get
            {
                if (_parent == null || _index + 1 >= _parent._children.Count) return null;
                return _parent._children[_index + 1];
            }
        }

        public bool IsSelected
        {
            get { return _tree != null && _tree.IsSelected(this); }
            set { if (_tree != null) _tree.Select(this, value); }
        }
    }
}
