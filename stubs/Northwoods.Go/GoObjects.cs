// Stand-in for the Northwoods.Go diagram library: the object model (objects, shapes, text,
// groups, nodes, ports, strokes, links, comments). Written from the project's calls only; it keeps
// positions in document coordinates and draws itself plainly with GDI+.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    public interface IGoNode
    {
    }

    public interface IGoPort
    {
        IGoNode Node { get; }
        int LinksCount { get; }
    }

    public interface IGoLink
    {
        IGoPort FromPort { get; set; }
        IGoPort ToPort { get; set; }
        IGoPort GetOtherPort(IGoPort port);
    }

    public interface IGoCollection : IEnumerable<GoObject>
    {
    }

    public class GoObject
    {
        public const int NoSpot = 0;
        public const int Middle = 1;
        public const int TopLeft = 2;
        public const int TopRight = 4;
        public const int BottomRight = 8;
        public const int BottomLeft = 16;
        public const int TopCenter = 32;
        public const int MiddleRight = 64;
        public const int BottomCenter = 128;
        public const int MiddleLeft = 256;

        private RectangleF _bounds = new RectangleF(0, 0, 10, 10);
        internal GoGroup _parent;
        internal GoDocument _document;

        public GoObject()
        {
            Visible = true;
            Selectable = true;
            Deletable = true;
            Editable = true;
            Copyable = true;
            Resizable = true;
            Reshapable = true;
        }

        public bool Visible { get; set; }
        public bool Selectable { get; set; }
        public bool Deletable { get; set; }
        public bool Editable { get; set; }
        public bool Copyable { get; set; }
        public bool Resizable { get; set; }
        public bool Reshapable { get; set; }
        public bool Initializing { get; set; }
        public object UserObject { get; set; }
        public GoGroup Parent { get { return _parent; } }

        /// <summary>The document of the top-level object this one belongs to.</summary>
        public GoDocument Document
        {
            get { return _parent != null ? _parent.Document : _document; }
        }

        public virtual RectangleF Bounds
        {
            get { return _bounds; }
            set
            {
                RectangleF old = _bounds;
                if (old == value) return;
                _bounds = value;
                OnBoundsChanged(old);
            }
        }

        /// <summary>Moving a top-level object is an undoable edit of its document.</summary>
        public PointF Position
        {
            get { return Bounds.Location; }
            set
            {
                PointF old = Position;
                Bounds = new RectangleF(value, Bounds.Size);
                // This stub records only moves of top-level objects for undo, so resizing, text or
                // brush changes, and moves of group children leave no undo step, unlike the
                // library, which records each property change of an object in a document.
                if (_parent == null && _document != null && old != value) _document.RecordUndo(delegate { Position = old; });
            }
        }

        public PointF Location
        {
            get { return Position; }
            set { Position = value; }
        }

        public SizeF Size
        {
            get { return Bounds.Size; }
            set { Bounds = new RectangleF(Bounds.Location, value); }
        }

        public float Width { get { return Bounds.Width; } }
        public float Height { get { return Bounds.Height; } }

        public PointF Center
        {
            get { RectangleF r = Bounds; return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2); }
        }

        /// <summary>Moving an object lays out its group again and re-routes links of moved ports.</summary>
        protected virtual void OnBoundsChanged(RectangleF old)
        {
            if (_parent != null && !_parent.Initializing && !_parent._moving)
                _parent.LayoutChildren(this);
            InvalidateViews();
        }

        internal PointF GetSpotLocation(int spot)
        {
            RectangleF r = Bounds;
            switch (spot)
            {
                case TopLeft: return new PointF(r.Left, r.Top);
                case TopRight: return new PointF(r.Right, r.Top);
                case BottomRight: return new PointF(r.Right, r.Bottom);
                case BottomLeft: return new PointF(r.Left, r.Bottom);
                case TopCenter: return new PointF(r.X + r.Width / 2, r.Top);
                case MiddleRight: return new PointF(r.Right, r.Y + r.Height / 2);
                case BottomCenter: return new PointF(r.X + r.Width / 2, r.Bottom);
                case MiddleLeft: return new PointF(r.Left, r.Y + r.Height / 2);
                default: return Center;
            }
        }

        /// <summary>Moves this object so that its spot lies on the other object's spot.</summary>
        public void SetSpotLocation(int spot, GoObject obj, int otherSpot)
        {
            SetSpotLocation(spot, obj, otherSpot, 0, 0);
        }

        public void SetSpotLocation(int spot, GoObject obj, int otherSpot, float dx, float dy)
        {
            PointF target = obj.GetSpotLocation(otherSpot);
            PointF mine = GetSpotLocation(spot);
            PointF p = Position;
            Position = new PointF(p.X + target.X - mine.X + dx, p.Y + target.Y - mine.Y + dy);
        }

        public void InvalidateViews()
        {
            GoDocument doc = Document;
            if (doc != null) doc.InvalidateViews();
        }

        public virtual GoContextMenu GetContextMenu(GoView view)
        {
            return null;
        }

        public virtual bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        /// <summary>
        /// In this stub, adding selection handles only invalidates the views and puts no handles in
        /// the selection, unlike the library, which creates resize or bounding handles for the
        /// selected object.
        /// </summary>
        public virtual void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            InvalidateViews();
        }

        internal virtual bool ContainsPoint(PointF p)
        {
            return Visible && Bounds.Contains(p);
        }

        public virtual void Paint(Graphics g, GoView view)
        {
        }

        /// <summary>A deep copy that belongs to no group and no document.</summary>
        internal virtual GoObject DeepCopy()
        {
            GoObject copy = (GoObject)MemberwiseClone();
            copy._parent = null;
            copy._document = null;
            return copy;
        }
    }

    public class GoShape : GoObject
    {
        public GoShape()
        {
            Pen = Pens.Black;
        }

        public Pen Pen { get; set; }
        public Brush Brush { get; set; }

        public Color BrushColor
        {
            get { SolidBrush b = Brush as SolidBrush; return b == null ? Color.Empty : b.Color; }
            set { Brush = new SolidBrush(value); InvalidateViews(); }
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            if (Brush != null) g.FillRectangle(Brush, r);
            if (Pen != null) g.DrawRectangle(Pen, r.X, r.Y, r.Width, r.Height);
        }
    }

    public class GoRectangle : GoShape
    {
    }

    public class GoRoundedRectangle : GoShape
    {
        public SizeF Corner { get; set; }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            float cw = Math.Max(1, Corner.Width * 2), ch = Math.Max(1, Corner.Height * 2);
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(r.X, r.Y, cw, ch, 180, 90);
                path.AddArc(r.Right - cw, r.Y, cw, ch, 270, 90);
                path.AddArc(r.Right - cw, r.Bottom - ch, cw, ch, 0, 90);
                path.AddArc(r.X, r.Bottom - ch, cw, ch, 90, 90);
                path.CloseFigure();
                g.FillPath(Brush ?? Brushes.White, path);
                if (Pen != null) g.DrawPath(Pen, path);
            }
        }
    }

    public class GoText : GoObject
    {
        private string _text = "";
        private float _fontSize = 8;

        public GoText()
        {
            Measure();
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; Measure(); InvalidateViews(); }
        }

        public float FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; Measure(); }
        }

        /// <summary>Keeps the centre of the top edge where it was when the text changes size.</summary>
        private void Measure()
        {
            SizeF size;
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b))
            using (Font f = new Font(FontFamily.GenericSansSerif, _fontSize))
                size = g.MeasureString(_text.Length == 0 ? " " : _text, f);
            PointF top = GetSpotLocation(TopCenter);
            Bounds = new RectangleF(top.X - size.Width / 2, top.Y, size.Width, size.Height);
        }

        public override void Paint(Graphics g, GoView view)
        {
            using (Font f = new Font(FontFamily.GenericSansSerif, _fontSize))
                g.DrawString(_text, f, Brushes.Black, Bounds.Location);
        }
    }

    public struct GoGroupEnumerator : IEnumerator<GoObject>
    {
        private readonly List<GoObject> _list;
        private int _index;

        internal GoGroupEnumerator(List<GoObject> list)
        {
            _list = list;
            _index = -1;
        }

        public GoObject Current { get { return _list[_index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++_index < _list.Count; }
        public void Reset() { _index = -1; }
        public void Dispose() { }
        public GoGroupEnumerator GetEnumerator() { return this; }
    }

    public class GoGroup : GoObject, IEnumerable<GoObject>
    {
        internal List<GoObject> _children = new List<GoObject>();
        internal bool _moving;

        public bool PickableBackground { get; set; }
        public int Count { get { return _children.Count; } }
        public GoObject this[int index] { get { return _children[index]; } }

        public virtual void Add(GoObject obj)
        {
            obj._parent = this;
            _children.Add(obj);
            if (!Initializing) LayoutChildren(obj);
            InvalidateViews();
        }

        public virtual void LayoutChildren(GoObject childchanged)
        {
        }

        /// <summary>The union of the children; setting it moves the children with it.</summary>
        public override RectangleF Bounds
        {
            get
            {
                if (_children.Count == 0) return base.Bounds;
                RectangleF r = _children[0].Bounds;
                foreach (GoObject o in _children) r = RectangleF.Union(r, o.Bounds);
                return r;
            }
            set
            {
                if (_children.Count == 0) { base.Bounds = value; return; }
                RectangleF old = Bounds;
                float dx = value.X - old.X, dy = value.Y - old.Y;
                if (dx == 0 && dy == 0) return;
                _moving = true;
                try
                {
                    foreach (GoObject o in _children) o.Position = new PointF(o.Position.X + dx, o.Position.Y + dy);
                }
                finally
                {
                    _moving = false;
                }
                OnBoundsChanged(old);
            }
        }

        public GoGroupEnumerator GetEnumerator()
        {
            return new GoGroupEnumerator(_children);
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override void Paint(Graphics g, GoView view)
        {
            foreach (GoObject o in _children)
                if (o.Visible) o.Paint(g, view);
        }

        internal override GoObject DeepCopy()
        {
            GoGroup copy = (GoGroup)base.DeepCopy();
            copy._children = new List<GoObject>();
            foreach (GoObject o in _children)
            {
                GoObject c = o.DeepCopy();
                c._parent = copy;
                copy._children.Add(c);
            }
            return copy;
        }

        /// <summary>The ports anywhere below this group.</summary>
        internal IEnumerable<GoPort> Ports()
        {
            foreach (GoObject o in _children)
            {
                if (o is GoPort) yield return (GoPort)o;
                else if (o is GoGroup)
                    foreach (GoPort p in ((GoGroup)o).Ports()) yield return p;
            }
        }
    }

    public class GoNodeLinkEnumerator : IEnumerator<IGoLink>
    {
        private readonly List<IGoLink> _links;
        private int _index = -1;

        internal GoNodeLinkEnumerator(List<IGoLink> links)
        {
            _links = links;
        }

        public IGoLink Current { get { return _links[_index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++_index < _links.Count; }
        public void Reset() { _index = -1; }
        public void Dispose() { }
    }

    public class GoNode : GoGroup, IGoNode
    {
        public GoNode()
        {
        }

        /// <summary>The links of all the node's ports.</summary>
        public GoNodeLinkEnumerator Links
        {
            get
            {
                List<IGoLink> links = new List<IGoLink>();
                foreach (GoPort p in Ports()) links.AddRange(p._links);
                return new GoNodeLinkEnumerator(links);
            }
        }

        /// <summary>The text of the node's label, its first text child.</summary>
        public virtual string Text
        {
            get
            {
                foreach (GoObject o in _children)
                    if (o is GoText) return ((GoText)o).Text;
                return null;
            }
            set
            {
                foreach (GoObject o in _children)
                    if (o is GoText) { ((GoText)o).Text = value; return; }
            }
        }
    }

    public class GoPortLinkEnumerator : IEnumerator<IGoLink>
    {
        private readonly List<IGoLink> _links;
        private int _index = -1;

        internal GoPortLinkEnumerator(List<IGoLink> links)
        {
            _links = links;
        }

        public IGoLink First { get { return _links.Count > 0 ? _links[0] : null; } }
        public IGoLink Current { get { return _links[_index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++_index < _links.Count; }
        public void Reset() { _index = -1; }
        public void Dispose() { }
    }

    public class GoPort : GoShape, IGoPort
    {
        internal List<IGoLink> _links = new List<IGoLink>();

        public GoPort()
        {
            Size = new SizeF(6, 6);
            Brush = Brushes.Gray;
        }

        public int FromSpot { get; set; }
        public int ToSpot { get; set; }
        public float EndSegmentLength { get; set; }
        public int LinksCount { get { return _links.Count; } }
        public GoPortLinkEnumerator Links { get { return new GoPortLinkEnumerator(new List<IGoLink>(_links)); } }

        public IGoLink[] CopyLinksArray()
        {
            return _links.ToArray();
        }

        /// <summary>The nearest node this port sits in.</summary>
        public IGoNode Node
        {
            get
            {
                for (GoGroup p = Parent; p != null; p = p.Parent)
                    if (p is IGoNode) return (IGoNode)p;
                return null;
            }
        }

        public virtual bool CanLinkFrom()
        {
            return Visible;
        }

        public virtual bool CanLinkTo()
        {
            return Visible;
        }

        /// <summary>
        /// This stub rejects only a link from a port to itself, unlike the library, which also
        /// checks CanLinkFrom and CanLinkTo, self-links to the same node, duplicate links and
        /// cycles.
        /// </summary>
        public virtual bool IsValidLink(IGoPort toPort)
        {
            return toPort != this;
        }

        /// <summary>
        /// In this stub the directions are fixed at 0 and 180 degrees whatever FromSpot and ToSpot
        /// are, unlike the library, which derives them from the port's spots.
        /// </summary>
        public virtual float GetFromLinkDir(IGoLink link)
        {
            return 0;
        }

        public virtual float GetToLinkDir(IGoLink link)
        {
            return 180;
        }

        /// <summary>
        /// In this stub both link points are always the port's centre, ignoring FromSpot, ToSpot
        /// and EndSegmentLength, unlike the library, which places the end on the spot or edge of
        /// the port.
        /// </summary>
        public virtual PointF GetFromLinkPoint(IGoLink link)
        {
            return Center;
        }

        public virtual PointF GetToLinkPoint(IGoLink link)
        {
            return Center;
        }

        protected override void OnBoundsChanged(RectangleF old)
        {
            base.OnBoundsChanged(old);
            foreach (IGoLink l in _links.ToArray())
            {
                GoLink link = l as GoLink;
                if (link != null) link.OnPortChanged(this, 1001, 0, null, old, 0, null, Bounds);
            }
        }

        internal override GoObject DeepCopy()
        {
            GoPort copy = (GoPort)base.DeepCopy();
            copy._links = new List<IGoLink>();
            return copy;
        }
    }

    public enum GoStrokeStyle
    {
        Line,
        LineWithJumpOvers
    }

    public class GoStroke : GoShape
    {
        protected List<PointF> _points = new List<PointF>();

        public GoStrokeStyle Style { get; set; }
        public bool Highlight { get; set; }
        public Pen HighlightPen { get; set; }
        public int PointsCount { get { return _points.Count; } }

        public PointF GetPoint(int i)
        {
            return _points[i];
        }

        public PointF[] CopyPointsArray()
        {
            return _points.ToArray();
        }

        public virtual void SetPoints(PointF[] points)
        {
            _points = new List<PointF>(points);
            InvalidateViews();
        }

        public virtual void InsertPoint(int i, PointF p)
        {
            _points.Insert(i, p);
            InvalidateViews();
        }

        public override RectangleF Bounds
        {
            get
            {
                if (_points.Count == 0) return RectangleF.Empty;
                float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
                foreach (PointF p in _points)
                {
                    x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y); x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y);
                }
                return new RectangleF(x0, y0, x1 - x0, y1 - y0);
            }
            set
            {
                RectangleF old = Bounds;
                float dx = value.X - old.X, dy = value.Y - old.Y;
                for (int i = 0; i < _points.Count; i++) _points[i] = new PointF(_points[i].X + dx, _points[i].Y + dy);
                InvalidateViews();
            }
        }

        /// <summary>The index of the segment (i, i+1) nearest to p.</summary>
        public int GetSegmentNearPoint(PointF p)
        {
            int best = 0;
            float bestDist = float.MaxValue;
            for (int i = 0; i + 1 < _points.Count; i++)
            {
                PointF q;
                NearestPointOnLine(_points[i], _points[i + 1], p, out q);
                float d = (q.X - p.X) * (q.X - p.X) + (q.Y - p.Y) * (q.Y - p.Y);
                if (d < bestDist) { bestDist = d; best = i; }
            }
            return best;
        }

        /// <summary>The point of segment a-b nearest to p; false when p lies beyond either end.</summary>
        public static bool NearestPointOnLine(PointF a, PointF b, PointF p, out PointF result)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float len = dx * dx + dy * dy;
            float t = len == 0 ? 0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len;
            bool inside = t >= 0 && t <= 1;
            t = Math.Max(0, Math.Min(1, t));
            result = new PointF(a.X + t * dx, a.Y + t * dy);
            return inside;
        }

        internal override bool ContainsPoint(PointF p)
        {
            if (_points.Count < 2) return false;
            PointF q;
            NearestPointOnLine(_points[GetSegmentNearPoint(p)], _points[GetSegmentNearPoint(p) + 1], p, out q);
            return (q.X - p.X) * (q.X - p.X) + (q.Y - p.Y) * (q.Y - p.Y) <= 9;
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (_points.Count < 2) return;
            PointF[] pts = _points.ToArray();
            // In this stub the highlight is drawn only while the stroke is selected in the
            // painting view, unlike the library, which draws it whenever Highlight is true.
            if (Highlight && HighlightPen != null && view != null && view.Selection.Contains(this))
                g.DrawLines(HighlightPen, pts);
            // Style is ignored in this stub and every stroke is drawn as straight segments, so
            // LineWithJumpOvers makes no hops over crossing strokes as it does in the library.
            g.DrawLines(Pen ?? Pens.Black, pts);
        }
    }

    public enum GoLinkAdjustingStyle
    {
        Calculate,
        Scale,
        Stretch,
        End
    }

    public class GoLink : GoStroke, IGoLink
    {
        private IGoPort _fromPort;
        private IGoPort _toPort;
        private bool _userRoute;

        public GoLink()
        {
            Pen = Pens.Black;
        }

        public bool Orthogonal { get; set; }
        public GoLinkAdjustingStyle AdjustingStyle { get; set; }

        public IGoPort FromPort
        {
            get { return _fromPort; }
            set { SetPort(ref _fromPort, value, 1302); }
        }

        public IGoPort ToPort
        {
            get { return _toPort; }
            set { SetPort(ref _toPort, value, 1303); }
        }

        private void SetPort(ref IGoPort field, IGoPort value, int hint)
        {
            GoPort old = field as GoPort;
            if (old != null) old._links.Remove(this);
            field = value;
            GoPort port = value as GoPort;
            if (port != null && !port._links.Contains(this)) port._links.Add(this);
            OnPortChanged(value, hint, 0, old, RectangleF.Empty, 0, value, RectangleF.Empty);
        }

        public IGoPort GetOtherPort(IGoPort port)
        {
            return port == _fromPort ? _toPort : port == _toPort ? _fromPort : null;
        }

        /// <summary>Called when a port of this link changes or moves: the route follows the ports.</summary>
        public virtual void OnPortChanged(IGoPort port, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            CalculateRoute();
        }

        public override void SetPoints(PointF[] points)
        {
            _userRoute = points.Length > (Orthogonal ? 4 : 2);
            base.SetPoints(points);
        }

        public override void InsertPoint(int i, PointF p)
        {
            _userRoute = true;
            base.InsertPoint(i, p);
        }

        /// <summary>An orthogonal path between the ports; a route the user shaped keeps its inner points.</summary>
        public void CalculateRoute()
        {
            GoPort from = _fromPort as GoPort, to = _toPort as GoPort;
            if (from == null || to == null) return;
            PointF a = from.GetFromLinkPoint(this), b = to.GetToLinkPoint(this);
            // Once the user has shaped the route, this stub moves only its two end points,
            // whatever AdjustingStyle says. The library differs: its default Calculate recomputes
            // the whole route, and Scale and Stretch also move the inner points.
            if (_userRoute && _points.Count >= 2)
            {
                _points[0] = a;
                _points[_points.Count - 1] = b;
            }
            else if (Orthogonal)
            {
                float mid = (a.X + b.X) / 2;
                _points = new List<PointF> { a, new PointF(mid, a.Y), new PointF(mid, b.Y), b };
            }
            else
            {
                _points = new List<PointF> { a, b };
            }
            InvalidateViews();
        }

        internal void Unlink()
        {
            GoPort f = _fromPort as GoPort, t = _toPort as GoPort;
            if (f != null) f._links.Remove(this);
            if (t != null) t._links.Remove(this);
        }

        internal void Relink()
        {
            GoPort f = _fromPort as GoPort, t = _toPort as GoPort;
            if (f != null && !f._links.Contains(this)) f._links.Add(this);
            if (t != null && !t._links.Contains(this)) t._links.Add(this);
        }
    }

    /// <summary>A note: a shape behind a text.</summary>
    public class GoComment : GoGroup
    {
        public GoComment()
        {
            Initializing = true;
            GoRectangle shape = new GoRectangle();
            shape.Brush = Brushes.LightYellow;
            shape.Pen = Pens.Gray;
            shape.Selectable = false;
            Add(shape);
            GoText label = new GoText();
            label.Selectable = false;
            Add(label);
            Initializing = false;
            LayoutChildren(null);
        }

        public GoShape Shape { get { return (GoShape)this[0]; } }

        public string Text
        {
            get { return ((GoText)this[1]).Text; }
            set { ((GoText)this[1]).Text = value; LayoutChildren(null); }
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing || _children.Count < 2) return;
            GoObject label = this[1];
            PointF p = Shape.Position;
            Shape.Bounds = new RectangleF(p, new SizeF(label.Width + 8, label.Height + 8));
            label.Position = new PointF(p.X + 4, p.Y + 4);
        }
    }
}
