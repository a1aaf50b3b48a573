// Stand-in for the Northwoods.Go diagram library: the document with its layers, change hints
// (902 when an object is added, 903 when one is removed), copies, and an undo list of the view's
// edits. Written from the project's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public class GoChangedEventArgs : EventArgs
    {
        public GoChangedEventArgs(int hint, object obj)
        {
            Hint = hint;
            Object = obj;
        }

        public int Hint { get; private set; }
        public object Object { get; private set; }
    }

    public class GoLayer : IEnumerable<GoObject>
    {
        internal readonly List<GoObject> _objects = new List<GoObject>();

        public IEnumerator<GoObject> GetEnumerator() { return _objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GoLayerCollection : IEnumerable<GoLayer>
    {
        internal readonly List<GoLayer> _layers = new List<GoLayer>();

        internal GoLayerCollection()
        {
            _layers.Add(new GoLayer());
        }

        public GoLayer Default { get { return _layers[0]; } }

        public GoLayer CreateNewLayerAfter(GoLayer layer)
        {
            GoLayer l = new GoLayer();
            _layers.Insert(_layers.IndexOf(layer) + 1, l);
            return l;
        }

        public IEnumerator<GoLayer> GetEnumerator() { return _layers.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The top-level objects of every layer, as they were when the enumeration began.</summary>
    public class GoLayerCollectionObjectEnumerator : IEnumerator<GoObject>
    {
        private readonly List<GoObject> _objects = new List<GoObject>();
        private int _index = -1;

        internal GoLayerCollectionObjectEnumerator(GoLayerCollection layers)
        {
            foreach (GoLayer l in layers) _objects.AddRange(l._objects);
        }

        public GoObject Current { get { return _objects[_index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++_index < _objects.Count; }
        public void Reset() { _index = -1; }
        public void Dispose() { }
        public GoLayerCollectionObjectEnumerator GetEnumerator() { return this; }
    }

    /// <summary>Keeps the document's edits as steps that Undo takes back, latest first.</summary>
    public class GoUndoManager
    {
        internal readonly List<List<Action>> _steps = new List<List<Action>>();
        internal List<Action> _open;
        internal int _depth;

        internal void Record(Action undo)
        {
            if (_open != null) _open.Add(undo);
            else _steps.Add(new List<Action> { undo });
        }

        internal void Start()
        {
            if (_depth++ == 0) _open = new List<Action>();
        }

        internal void Finish()
        {
            if (_depth == 0 || --_depth > 0) return;
            if (_open.Count > 0) _steps.Add(_open);
            _open = null;
        }

        /// <summary>
        /// Undo drops the step it runs and keeps nothing for a redo in this stub, unlike the
        /// library's undo manager, which can redo undone edits.
        /// </summary>
        internal void Undo()
        {
            if (_steps.Count == 0) return;
            List<Action> step = _steps[_steps.Count - 1];
            _steps.RemoveAt(_steps.Count - 1);
            for (int i = step.Count - 1; i >= 0; i--) step[i]();
        }
    }

    public class GoDocument : IEnumerable<GoObject>
    {
        private readonly GoLayerCollection _layers = new GoLayerCollection();
        internal readonly List<GoView> _views = new List<GoView>();
        private bool _undoing;

        public GoDocument()
        {
            Name = "";
        }

        public string Name { get; set; }
        public bool IsModified { get; set; }
        /// <summary>
        /// MaintainsPartID is only stored in this stub and no part gets an ID, unlike the library,
        /// which gives each part in the document a unique PartID while the flag is true.
        /// </summary>
        public bool MaintainsPartID { get; set; }
        public bool SkipsUndoManager { get; set; }
        public bool SuspendsUpdates { get; set; }
        public object UserObject { get; set; }
        public GoUndoManager UndoManager { get; set; }
        public GoLayerCollection Layers { get { return _layers; } }

        public GoLayerCollectionObjectEnumerator GetEnumerator()
        {
            return new GoLayerCollectionObjectEnumerator(_layers);
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal void RecordUndo(Action undo)
        {
            if (UndoManager != null && !SkipsUndoManager && !_undoing) UndoManager.Record(undo);
        }

        /// <summary>Adds a top-level object; links connect to their ports again.</summary>
        public virtual void Add(GoObject obj)
        {
            if (obj == null || obj._document == this) return;
            obj._document = this;
            _layers.Default._objects.Add(obj);
            if (obj is GoLink) ((GoLink)obj).Relink();
            IsModified = true;
            RecordUndo(delegate { Remove(obj); });
            RaiseChanged(902, obj);
        }

        /// <summary>Removes a top-level object and, for a node, the links of its ports.</summary>
        public void Remove(GoObject obj)
        {
            if (obj == null || obj._document != this) return;
            if (obj is GoGroup)
            {
                foreach (GoPort p in ((GoGroup)obj).Ports())
                    foreach (IGoLink l in p._links.ToArray()) Remove(l as GoObject);
            }
            foreach (GoLayer l in _layers) l._objects.Remove(obj);
            obj._document = null;
            if (obj is GoLink) ((GoLink)obj).Unlink();
            foreach (GoView v in _views) v.Selection.Remove(obj);
            IsModified = true;
            RecordUndo(delegate { Add(obj); });
            RaiseChanged(903, obj);
        }

        /// <summary>Adds a deep copy of obj at location.</summary>
        public GoObject AddCopy(GoObject obj, PointF location)
        {
            GoObject copy = obj.DeepCopy();
            copy.Position = location;
            Add(copy);
            return copy;
        }

        /// <summary>The top-level node whose label text is text.</summary>
        public GoObject FindNode(string text)
        {
            foreach (GoObject o in this)
                if (o is GoNode && ((GoNode)o).Text == text) return o;
            return null;
        }

        public void Clear()
        {
            foreach (GoObject o in this) Remove(o);
        }

        internal void MoveTo(GoObject obj, PointF position)
        {
            PointF old = obj.Position;
            if (old == position) return;
            obj.Position = position;
            IsModified = true;
        }

        public void Undo()
        {
            if (UndoManager == null) return;
            _undoing = true;
            try
            {
                UndoManager.Undo();
            }
            finally
            {
                _undoing = false;
            }
            InvalidateViews();
        }

        private void RaiseChanged(int hint, object obj)
        {
            if (!SuspendsUpdates) OnChanged(new GoChangedEventArgs(hint, obj));
            InvalidateViews();
        }

        /// <summary>
        /// OnChanged has an empty body in this stub, so only overriding classes see changes, unlike
        /// the library, whose document raises its Changed event from here for any handler.
        /// </summary>
        protected virtual void OnChanged(GoChangedEventArgs evt)
        {
        }

        public void InvalidateViews()
        {
            if (SuspendsUpdates) return;
            foreach (GoView v in _views) v.Invalidate();
        }
    }

    public class GoSelection : IGoCollection
    {
        private readonly List<GoObject> _objects = new List<GoObject>();
        private readonly GoView _view;

        internal GoSelection(GoView view)
        {
            _view = view;
        }

        public SizeF HotSpot { get; set; }
        public int Count { get { return _objects.Count; } }
        public GoObject Primary { get { return _objects.Count > 0 ? _objects[0] : null; } }

        public GoObject Add(GoObject obj)
        {
            if (obj != null && !_objects.Contains(obj))
            {
                _objects.Add(obj);
                if (_view != null) _view.OnObjectGotSelection(obj);
            }
            return obj;
        }

        public bool Contains(GoObject obj)
        {
            return _objects.Contains(obj);
        }

        /// <summary>
        /// This stub removes the object without telling the view, unlike the library's selection,
        /// which notifies the view that the object lost selection and removes its selection
        /// handles.
        /// </summary>
        public void Remove(GoObject obj)
        {
            _objects.Remove(obj);
        }

        public void Clear()
        {
            _objects.Clear();
            if (_view != null) _view.Invalidate();
        }

        public IEnumerator<GoObject> GetEnumerator() { return new List<GoObject>(_objects).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GoSelectionEventArgs : EventArgs
    {
        public GoSelectionEventArgs(GoObject obj)
        {
            GoObject = obj;
        }

        public GoObject GoObject { get; private set; }
    }

    public delegate void GoSelectionEventHandler(object sender, GoSelectionEventArgs e);

    public class GoInputEventArgs : EventArgs
    {
        public Point ViewPoint { get; set; }
        public PointF DocPoint { get; set; }
    }

    /// <summary>A context menu that remembers the view it was made for.</summary>
    public class GoContextMenu : ContextMenu
    {
        public GoContextMenu(GoView view)
        {
            View = view;
        }

        public GoView View { get; private set; }

        public static GoView FindView(MenuItem mi)
        {
            Menu m = mi == null ? null : mi.Parent;
            while (m is MenuItem) m = ((MenuItem)m).Parent;
            GoContextMenu menu = m as GoContextMenu;
            return menu == null ? null : menu.View;
        }

        public void Show(GoView view, Point point)
        {
            base.Show(view, point);
        }
    }
}
