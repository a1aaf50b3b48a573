/*
 * Saves, reloads and lays out a diagram node made of a box and a text label above it. On write,
 * the transformer first defines the box as a shared object, then writes the node's location, name,
 * category and ID, and emits the box as a child element. On read, it restores those attributes,
 * copies the child box's location, and registers the node's own box ports under the child's
 * recorded IDs. The node adds the box first and the label second, and its accessors rely on that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BridaRa;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace PPPGen1
{
  public class TransformFilter : GoXmlTransformer
  {
    public TransformFilter()
      : base()
    {
      TransformerType = typeof(Filter);
      ElementName = "Filter";
      IdAttributeUsedForSharedObjects = true;
      BodyConsumesChildElements = true;
    }

    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);
      Filter g = (Filter)obj;
      // The box is defined as a shared object here so that the body can later emit it by
      // reference.
      Writer.DefineObject(g.Filters);
    }

    // can generate attributes: Location, Text, Category and ID
    public override void GenerateAttributes(object obj)
    {
      base.GenerateAttributes(obj);
      Filter g = (Filter)obj;
      WriteAttrVal("Loc", g.Location);
      // The text attribute comes from the stored name, which SetName keeps equal to the label
      // text.
      WriteAttrVal("Text", g._name);
      WriteAttrVal("Category", g.Category);
      WriteAttrVal("ID", g.ID);
    }

    // generate the box child that is a shared object
    public override void GenerateBody(object obj)
    {
      base.GenerateBody(obj);
      Filter g = (Filter)obj;
      Writer.GenerateObject(g.Filters);

    }

    // read the Location, Text, Category and ID attribute values
    public override void ConsumeAttributes(object obj)
    {
      base.ConsumeAttributes(obj);
      Filter g = (Filter)obj;
      g.Location = PointFAttr("Loc", new PointF(110, 110));
      // The fallback name uses whatever ID the node holds before the ID attribute is read below.
      string name = StringAttr("Text", "Filter" + g.ID);
      g.SetName(name);
      g.Category = StringAttr("Category", "Category");
      g.ID = StringAttr("ID", "");

    }

    // consume the box child element: take its location and share its ports
    public override void ConsumeChild(Object parent, Object child)
    {
      (((Filter)parent).Filters).Location = ((StdBoxSimple)child).Location;
      Filter g = (Filter)parent;
      List<string> ids = ((StdBoxSimple)child).xmlIDs;
      // The child must supply at least two IDs: the second is bound to the input port and the
      // first to the output port.
      Reader.MakeShared(ids[1], g.Filters.InputPort);
      Reader.MakeShared(ids[0], g.Filters.OutputPort);
    }
  }

  [Name("FilterOut")]
  public class Filter : BaseModule, IProcessor1
  {
    public Filter()
      : base()
    {
      Init();
    }
    public override void Init()
    {
      Initializing = true;
      PickableBackground = true;
      AddDataOut();
      AddLabel();
      Resizable = false;
      Reshapable = false;
      LayoutChildren(Label);
      Initializing = false;
    }
    // when the box or the label changes, re-layout the node.
    // The spot locations define where the box and label are with respect to this whole node object.
    public override void LayoutChildren(GoObject childchanged)
    {
      // Init sets this flag while adding children, so the layout call at the end of Init also
      // returns here.
      if (Initializing) return;

      Label.SetSpotLocation(StdBoxSimple.BottomCenter, Filters, StdBoxSimple.TopCenter);

      // set outer bounds
      RectangleF r = RectangleF.Empty;
      // Bounds become the union of all children, e.g. box (0,0,40,20) and label (5,-12,30,12) give
      // (0,-12,40,32).
      bool first = true;
      GoObject o;
      GoGroupEnumerator en = GetEnumerator();
      while (en.MoveNext())
      {
        o = en.Current;
        if (first)
        {
          r = o.Bounds;
          first = false;
        }
        else
        {
          r = RectangleF.Union(r, o.Bounds);
        }
      }
      Bounds = r;
    }

    private void AddDataOut()
    {
      GoObject filters = new StdBoxSimple(true, true);
      filters.Deletable = false;
      filters.Selectable = false;
      Add(filters);
    }

    public StdBoxSimple Filters
    {
      // Index 0 is the box because AddDataOut runs before AddLabel.
      get { return (StdBoxSimple)this[0]; }
    }

    GoText Label
    {
      get { return this[1] as GoText; }
    }


    private void AddLabel()
    {
      GoText label = new GoText();
      label.FontSize = StandardFontSize;
      label.Selectable = false;
      label.Editable = false;
      label.Text = "Filter Out";
      label.SetSpotLocation(StdBoxSimple.BottomCenter, Filters, StdBoxSimple.TopCenter);
      Add(label);
    }

    public override void SetName(string name)
    {
      Label.Text = name;
      _name = name;
    }

    public override BridaRaOutPort OutputPort()
    {
      // The as cast yields null if the box port is not that type.
      return Filters.OutputPort as BridaRaOutPort;
    }

    public override BridaRaInPort InputPort()
    {
      return Filters.InputPort as BridaRaInPort;
    }
  }
}
