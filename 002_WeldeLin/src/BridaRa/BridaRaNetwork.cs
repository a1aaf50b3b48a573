/*
 * Defines the link and port types of a module network diagram, plus XML transformers that save and
 * load them. A link is routed with right angles and jump-overs. When certain port changes happen,
 * it recolours itself from the compatibility verdict of the processor of the module at its ToPort
 * end. Ports limit which connections can be drawn: an out port reaches only in or control ports on
 * another node, an in port holds at most one link, and the owning module's processor must judge
 * the pins compatible. The link transformer writes the link ends as shared-object references and
 * resolves them again when reading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Northwoods.Go;
using Northwoods.Go.Xml;





namespace BridaRa
{
    /**
    These custom transformers allow us to better control the serialization process
    */
    public class TransformLink : GoXmlTransformer
    {
        /// <summary>
        /// Registers this transformer for BridaRaLink under the element name "BLink". Ids are used
        /// for shared objects, so ports can be written as references and looked up again when
        /// reading.
        /// </summary>
        public TransformLink()
            : base()
        {
            TransformerType = typeof(BridaRaLink);
            ElementName = "BLink";
            IdAttributeUsedForSharedObjects = true;
        }
        /**
        Note that we don't actually generate the attributes and elements here.
        Instead we rely on the default behavior of GoXmlTransformer for that.
        Here we only write the link ends (GoPort objects) as attributes,
        because we don't want to serialize any GoXmlNodes for each link.
        */
        public override void GenerateAttributes(Object obj)
        {
            // call base class first so it generates the base class attributes,
            // because we are using the format where those attributes
            // can be interpreted in the constructor that doesn't take a GoXmlReader
            base.GenerateAttributes(obj);
            // here we only generate additional attributes and elements
            IGoLink go = (IGoLink)obj;
            GoPort p;
            String port_ref;

            // Each end is stored as the shared reference of its port. An end that is not a GoPort
            // gets no attribute, and on reading it comes back as null.
            p = go.FromPort as GoPort;
            if (p != null)
            {
                port_ref = Writer.FindShared(p);
                WriteAttrVal("FromPort", port_ref);
            }

            p = go.ToPort as GoPort;
            if (p != null)
            {
                port_ref = Writer.FindShared(p);
                WriteAttrVal("ToPort", port_ref);
            }

            // Points are written only when there are more than two. A plain two-point link is left
            // for its ports to route again after loading.
            GoStroke l = go as GoLink;
            // GoXmlWriter doesn't have a place to write attributes with PointF values,
            //so we have to have an intermediate string attribute
            if (l != null && l.PointsCount > 2)
            {
                // The inner call has no attribute name and only turns the PointF array into a
                // string; the outer call writes that string as "Points".
                WriteAttrVal("Points", WriteAttrVal(null, l.CopyPointsArray()));
            }
            // Only whether the style is End is saved. Any other adjusting style is stored as
            // false, and on load the link keeps whatever style its constructor set.
            bool adj = false;
            if ((obj as BridaRaLink).AdjustingStyle == GoLinkAdjustingStyle.End)
            {
                adj = true;
            }
            WriteAttrVal("AdjustingStyleTransform", adj); 
        }

        /**
        Find the ports and then connect them.
        Only reads attributes, not elements.
        */
        public override void ConsumeAttributes(Object obj)
        {
            // The base attributes are consumed first, mirroring GenerateAttributes, before the
            // port references are resolved.
            base.ConsumeAttributes(obj);
            IGoLink go = (IGoLink)obj;

            String fromref = StringAttr("FromPort", null);
            GoPort fromport = null;
            if (fromref != null)
            {
                fromport = Reader.FindShared(fromref) as GoPort;
            }

            String toref = StringAttr("ToPort", null);
            GoPort toport = null;
            if (toref != null)
            {
                toport = Reader.FindShared(toref) as GoPort;
            }

            // Both ends are always assigned, so a missing or unresolvable reference leaves that
            // end disconnected rather than keeping a previous port.
            go.ToPort = toport;
            go.FromPort = fromport;
            // Saved points are applied after the ports are set, so they replace whatever route the
            // link had when its ends were attached.
            GoStroke l = go as GoLink;
            PointF[] pts;
            if (l != null)
            {
                // Without a Points attribute the link keeps the route its ports give it.
                pts = this.PointFArrayAttr("Points", null);
                if (pts != null) l.SetPoints(pts);
            }
            // An absent attribute reads as false and leaves the style untouched.
            bool tr = this.BooleanAttr("AdjustingStyleTransform", false);
            if (tr)
            {
                (obj as BridaRaLink).AdjustingStyle = GoLinkAdjustingStyle.End;
            }
            
        }
    }

    /// <summary>
    /// Orthogonal link drawn with a dashed yellow pen and a red highlight by default. SetColor
    /// switches it to blue with a green highlight when the connected modules are reported
    /// compatible.
    /// </summary>
    public class BridaRaLink : GoLink
    {

        /// <summary>
        /// The four pens live for the whole life of the link, so SetColor only swaps references
        /// between the two pen pairs.
        /// </summary>
        Pen YellowPen;
        Pen HighlightPenRed;
        Pen BluePen;
        Pen HighlightPenGreen;
        public BridaRaLink()
            : base()
        {         
            YellowPen = new Pen(Color.Yellow,1);
            HighlightPenRed = new Pen(Color.Red, 2);
            BluePen = new Pen(Color.Blue, 1);
            HighlightPenGreen = new Pen(Color.Green, 2);

            Orthogonal = true;            
            Style = GoStrokeStyle.LineWithJumpOvers;
            // Only the two normal pens are dashed; the 2-pixel highlight pens stay solid.
            YellowPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            BluePen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            Pen = YellowPen;
            Highlight = true;
            HighlightPen = HighlightPenRed;
        }

        /// <summary>
        /// Right-click shows a menu with a single "Insert Waypoint" command; returning true reports
        /// the click as handled.
        /// </summary>
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            GoContextMenu menu = new GoContextMenu(view);
            menu.MenuItems.Add(new MenuItem("Insert Waypoint", new EventHandler(InsertPoint_Command)));
            menu.Show(view, evt.ViewPoint);
            return true;
        }

        public void InsertPoint_Command(Object sender, System.EventArgs e)
        {
            // The view is recovered from the menu item, and the click position comes from the
            // view's last input, not from the event arguments.
            GoView view = GoContextMenu.FindView(sender as MenuItem);
            if (view != null)
            {
                // in document coordinates
                PointF clickpoint = view.LastInput.DocPoint;
                GoStroke link = this as GoStroke;
                // The returned index i names the segment running from point i to point i+1.
                int index = link.GetSegmentNearPoint(clickpoint);
                // avoid re-adjusting link segments adjoining the ends
                if (link.PointsCount > 3)
                {
                    if (index < 1) index = 1;
                    else if (index >= link.PointsCount - 2) index = link.PointsCount - 3;
                }
                // make sure the point is on the link segment (the segment is straight)
                PointF pt;
                // The click is projected onto the chosen segment. A point is inserted only when
                // the projection falls on that segment.
                if (GoStroke.NearestPointOnLine(link.GetPoint(index), link.GetPoint(index + 1), clickpoint, out pt))
                {
                    // For an orthogonal link the same point is inserted twice, leaving two
                    // coincident waypoints at pt.
                    link.InsertPoint(index + 1, pt);
                    if (Orthogonal)
                        link.InsertPoint(index + 1, pt);
                    // Handles are added again so that the newly inserted points appear in the
                    // current selection.
                    AddSelectionHandles(view.Selection, this);
                }
            }
        }

        /// <summary>
        /// true selects the blue pen with the green highlight, false selects the yellow pen with
        /// the red highlight. The views are invalidated so the change is repainted.
        /// </summary>
        private void SetColor(Boolean a)
        {
            if (a)
            {
                HighlightPen = HighlightPenGreen;
                Pen = BluePen;
            }
            else
            {
                HighlightPen = HighlightPenRed;
                Pen = YellowPen;
            }
            InvalidateViews();
        }

        public override void OnPortChanged(IGoPort port, int subhint, int oldI, Object oldVal, RectangleF oldRect, int newI, Object newVal, RectangleF newRect)
        {
            switch (subhint)
            {
                // For these three subhints the adjusting style becomes End, which is the only
                // style the link transformer records.
                case 1201:
                case 1202:
                case 1203:
                    AdjustingStyle = GoLinkAdjustingStyle.End;
                    break;
            }
            // The colour is recomputed only for these two subhints, and only when both ends
            // implement IConnectivity.
            if (subhint == 1302 || subhint == 1303)
            {
                if (ToPort is IConnectivity && FromPort is IConnectivity)
                {
                    BaseModule ToMod = (ToPort as IConnectivity).FindParentBaseModule();
                    BaseModule FromMod =((FromPort as IConnectivity).FindParentBaseModule());
                    // In both branches the module on the in or control side is passed first and
                    // the module on the out side second, whatever direction the link was drawn in.
                    // The processor asked is always the ToPort module's. With other port pairings,
                    // or with no processor, the colour stays as it was.
                    if (((ToPort is BridaRaInPort) && (FromPort is BridaRaOutPort)) || ((ToPort is BridaRaCtrlPort) && (FromPort is BridaRaOutPort)))
                    {
                        if (ToMod.processor != null)
                        {
                            Boolean compat = ToMod.processor.AreModulesCompatible(ToMod.ID, FromMod.ID);
                            this.SetColor(compat);
                        }
                    }
                    else
                        if (((ToPort is BridaRaOutPort) && (FromPort is BridaRaInPort)) || ((ToPort is BridaRaOutPort) && (FromPort is BridaRaCtrlPort)))
                        {
                            if (ToMod.processor != null)
                            {
                                Boolean compat = ToMod.processor.AreModulesCompatible(FromMod.ID, ToMod.ID);
                                this.SetColor(compat);
                            }
                        }
                }
            }
            // now pass it down to the base class
            base.OnPortChanged(port, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
        }
    }



    /// <summary>
    /// Registers BridaRaInPort under "BInPort" and otherwise relies entirely on the base
    /// transformer.
    /// </summary>
    public class TransformInPort : GoXmlTransformer
    {
        public TransformInPort()
            : base()
        {
            TransformerType = typeof(BridaRaInPort);
            ElementName = "BInPort";
            IdAttributeUsedForSharedObjects = true;
        }
    }

    /// <summary>
    /// Green input port that cannot be selected or resized. Links meet it at 180 degrees, the
    /// opposite of the 0 used by out ports.
    /// </summary>
    public class BridaRaInPort : GoPort, IConnectivity
    {
        public BridaRaInPort()
            : base()
        {
            Resizable = false;
            Selectable = false;
            Brush = Brushes.Green;
            Pen = Pens.Green;
            EndSegmentLength = 1.0F;
        }
        /// <summary>
        /// Same setup as the default constructor, but the port is given a square size of _size by
        /// _size.
        /// </summary>
        public BridaRaInPort(int _size)
            : base()
        {
            Resizable = false;
            Selectable = false;
            Size = new Size(_size, _size);
            Brush = Brushes.Green;
            Pen = Pens.Green;
            EndSegmentLength = 1.0F;
        }

        /// <summary>
        /// Walks up the Parent chain to the nearest enclosing BaseModule. It returns null when the
        /// port has no parent at all.
        /// </summary>
        public BaseModule FindParentBaseModule()
        {
            BaseModule m = null;
            GoGroup p = this.Parent;
            if (p != null)
            {
                do
                {
                    if (p is BaseModule)
                    {
                        m = p as BaseModule;
                    }
                    else
                    {
                        p = p.Parent;
                    }
                } while (m == null);
            }
            return m;
        }

        /// <summary>
        /// Returns the module at the far end of the first link, or null when the port has no links
        /// or the far port is not IConnectivity.
        /// </summary>
        public BaseModule FindOppositeBaseModule()
        {
            BaseModule m = null;
            if (LinksCount > 0)
            {
                IGoPort p = Links.First.GetOtherPort(this);
                if (p != null && p is IConnectivity)
                {
                    m = (p as IConnectivity).FindParentBaseModule();
                }
            }
            return m;
        }

        /// <summary>
        /// A link is valid only toward an out port on another node. This module must have a
        /// processor, and that processor must find the pins compatible, with the in port passed
        /// first.
        /// </summary>
        public override Boolean IsValidLink(IGoPort toPort)
        {
            Boolean r = false;
            if (this.Node == toPort.Node)
            {
                return false;
            }
            
            if (toPort is BridaRaOutPort)
            {
                if (toPort.Node == this.Node)
                {
                    r = false;
                }
                else
                {
                    r = this.FindParentBaseModule().processor != null && this.FindParentBaseModule().processor.ArePinsCompatible(this, toPort as BridaRaOutPort);
                }
            }

            return r;
        }

        /// <summary>
        /// Once any link is attached, both directions are refused, which keeps an in port to at
        /// most one link.
        /// </summary>
        public override Boolean CanLinkTo()
        {
            if (LinksCount > 0)
            {
                return false;
            }
            
            else
                return base.CanLinkTo();
        }
        public override Boolean CanLinkFrom()
        {
            if (LinksCount > 0)
            {
                return false;
            }
            else
                return base.CanLinkFrom();
        }

        public override float GetFromLinkDir(IGoLink link)
        {
            return 180.0F;
        }

        public override float GetToLinkDir(IGoLink link)
        {
            return 180.0F;
        }

        /// <summary>
        /// The from-link point is taken from the to-link point, so the link endpoint is the same
        /// whichever way the link was drawn.
        /// </summary>
        public override PointF GetFromLinkPoint(IGoLink link)
        {
            return base.GetToLinkPoint(link);
        }
    }

    /// <summary>
    /// Registers BridaRaOutPort under "BOutPort" and otherwise uses the base transformer.
    /// </summary>
    public class TransformOutPort : GoXmlTransformer
    {
        public TransformOutPort()
            : base()
        {
            TransformerType = typeof(BridaRaOutPort);
            ElementName = "BOutPort";
            IdAttributeUsedForSharedObjects = true; 
        }
    }

    /// <summary>
    /// Blue output port whose links leave and arrive at its middle, at 0 degrees. It sets no link
    /// limit of its own; the one-link rule is enforced on the target side.
    /// </summary>
    public class BridaRaOutPort : GoPort, IConnectivity
    {
        /// <summary>
        /// Walks up the Parent chain until a BaseModule is found.
        /// </summary>
        public BaseModule FindParentBaseModule()
        {
            BaseModule m = null;
            GoGroup p = this.Parent;
            do
            {
                if (p is BaseModule)
                {
                    m = p as BaseModule;
                }
                else
                {
                    p = p.Parent;
                }
            } while (m == null);
            return m;
        }

        /// <summary>
        /// Module at the far end of the first link, or null when the port has no links.
        /// </summary>
        public BaseModule FindOppositeBaseModule()
        {
            BaseModule m = null;
            if (LinksCount > 0)
            {
                IGoPort p = Links.First.GetOtherPort(this);
                if (p != null)
                {
                    m = (p as IConnectivity).FindParentBaseModule();
                }
            }
            return m;
        }

        public BridaRaOutPort()
            : base()
        {
            Resizable = false;
            Selectable = false;
            Brush = Brushes.Blue;
            Pen = Pens.Blue;
            FromSpot = GoObject.Middle;
            ToSpot = GoObject.Middle;
            EndSegmentLength = 1.0F;
        }
        public BridaRaOutPort(int _size)
            : base()
        {
            Resizable = false;
            Selectable = false;
            Size = new Size(_size, _size);
            Brush = Brushes.Blue;
            Pen = Pens.Blue;            
            FromSpot = GoObject.Middle;
            ToSpot = GoObject.Middle;
            EndSegmentLength = 1.0F;
        }

        /// <summary>
        /// The target must be an in port or a control port on another node that has no links yet,
        /// and an in port must also be visible. This module's processor must then find the pins
        /// compatible, with the target passed first, matching the order used in
        /// BridaRaInPort.IsValidLink.
        /// </summary>
        public override Boolean IsValidLink(IGoPort toPort)
        {
            Boolean r = false;

            if (this.Node == toPort.Node)
            {
                return false;
            }
            
            if (toPort is BridaRaInPort)
            {
                if (!((toPort as BridaRaInPort).Visible))
                {
                    return false;
                }
                
                if (toPort.LinksCount == 0 && this.FindParentBaseModule().processor != null)
                {
                    r = this.FindParentBaseModule().processor.ArePinsCompatible(toPort as BridaRaInPort, this);
                }
            }
            else
                
                if (toPort is BridaRaCtrlPort)
                {
                    if (toPort.LinksCount == 0 && this.FindParentBaseModule().processor != null)
                    {
                        r = this.FindParentBaseModule().processor.ArePinsCompatible(toPort as BridaRaCtrlPort, this);
                    }
                }
            return r;
        }

        /// <summary>
        /// Both overrides defer to the base, so an out port may take any number of links.
        /// </summary>
        public override Boolean CanLinkTo()
        {          
            return base.CanLinkTo();            
        }
        public override Boolean CanLinkFrom()
        {         
            return base.CanLinkFrom();
        }
        public override float GetFromLinkDir(IGoLink link)
        {
            return 0.0F;
        }

        public override float GetToLinkDir(IGoLink link)
        {
            return 0.0F;
        }
        /// <summary>
        /// Mirrors the in port: the to-link point equals the from-link point.
        /// </summary>
        public override PointF GetToLinkPoint(IGoLink link)
        {
            return base.GetFromLinkPoint(link);
        }



    }
    /// <summary>
    /// Registers the control port type under "BCtrlPort" using the base transformer.
    /// </summary>
    public class TransformCtrlPort : GoXmlTransformer
    {
        public TransformCtrlPort()
            : base()
        {
            TransformerType = typeof(BridaRaCtrlPort);
            ElementName = "BCtrlPort";
            IdAttributeUsedForSharedObjects = true;
        }
    }
}
