/*
 * Provides shared pieces for a GoDiagram-based editor: a plain record describing a module type and
 * its toolbox entry, a class attribute that ties a type to an interface type plus a helper that
 * reads it, and a reusable box node with one input and one output port together with its XML
 * transformer. The box adds its children in a fixed order (shape, input port, output port), and
 * the Shape, InputPort and OutputPort properties read them back by position, so that order must
 * not change. The transformer writes the output port before the input port and, on reading,
 * gathers SharedId values into xmlIDs. Owning modules use those ids to rebind their own ports.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using Northwoods.Go.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace BridaRa
{
    /// <summary>
    /// Holds descriptive data for one module type: its Type, identifiers, category, and the toolbox
    /// tab and item it appears under. It has only property pairs and no behaviour.
    /// </summary>
    public class ModuleDescription
    {
        private Type type;
        private string identifier;
        private int indexid;
        private string category;
        private IP.Components.Toolbox.Tab tab;
        private IP.Components.Toolbox.Item toolboxitem;
        private string _internalid;

        public string InternalID
        {
            get { return _internalid; }
            set { _internalid = value; }
        }

        public IP.Components.Toolbox.Item ToolBoxItem
        {
            get { return toolboxitem; }
            set { toolboxitem = value; }
        }
        public IP.Components.Toolbox.Tab ToolboxTab
        {
            get { return tab; }
            set { tab = value; }
        }
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        public int IndexIdentifier
        {
            get { return indexid; }
            set { indexid = value; }
        }
        public Type ModuleType
        {
            get { return type; }
            set { type = value; }
        }
        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }
    }

    /// <summary>
    /// Ties a class to an interface type. AllowMultiple is false and Inherited is true, so a class
    /// carries at most one of these and a subclass also sees its base class's attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ProcessorIDAttribute : Attribute
    {
        readonly private Type _tIntf;

        public ProcessorIDAttribute(Type tIntf)
            : base()
        {
            _tIntf = tIntf;
        }

        public Type InterfaceType
        {
            get { return _tIntf; }
        }

        /// <summary>
        /// Returns the attribute on t or on one of its base types. A type without it throws inside
        /// the try. Every failure, including a null t, leaves as a new Exception that wraps the
        /// original as InnerException, so callers only ever see that one exception type.
        /// </summary>
        public static ProcessorIDAttribute GetAttr(Type t)
        {
            ProcessorIDAttribute idattr;
            try
            {
                if (!t.IsDefined(typeof(ProcessorIDAttribute), true))
                {
                    throw new Exception("No ProcessorIDAttribute attached to type");
                }

                object[] tt = t.GetCustomAttributes(typeof(ProcessorIDAttribute), true);
                // The IsDefined check above guarantees the array is not empty, and AllowMultiple
                // is false, so it holds exactly one element.
                idattr = (ProcessorIDAttribute)tt[0];
            }
            catch (Exception e)
            {
                throw new Exception("Exception geting ProcessorIDAttribute", e);
            }

            return idattr;
        }
    }

    public class TransformStdBoxSimple : GoXmlTransformer
    {
        public TransformStdBoxSimple()
            : base()
        {
            // Binds this transformer to StdBoxSimple elements. Shared-object ids let other
            // elements in the XML refer to the ports by id.
            TransformerType = typeof(StdBoxSimple);
            ElementName = "StdBoxSimple";
            IdAttributeUsedForSharedObjects = true;
            BodyConsumesChildElements = true;
        }

        /// <summary>
        /// Registers both ports as shared objects so they are written with ids that link elements
        /// can reference.
        /// </summary>
        public override void GenerateDefinitions(Object obj)
        {
            base.GenerateDefinitions(obj);
            StdBoxSimple node = (StdBoxSimple)obj;

            Writer.DefineObject(node.OutputPort);
            Writer.DefineObject(node.InputPort);
        }

        public override void GenerateBody(Object obj)
        {
            StdBoxSimple node = (StdBoxSimple)obj;
            // Writes the output port before the input port. This order fixes the positions in
            // xmlIDs on reading: index 0 is the output port's id and index 1 the input port's.
            Writer.GenerateObject(node.OutputPort);
            Writer.GenerateObject(node.InputPort);
        }

        public override void GenerateAttributes(Object obj)
        {
            base.GenerateAttributes(obj);
            StdBoxSimple node = (StdBoxSimple)obj;

            WriteAttrVal("Location", node.Location);
        }
        public override void ConsumeAttributes(Object obj)
        {
            base.ConsumeAttributes(obj);
            StdBoxSimple node = (StdBoxSimple)obj;

            // A missing Location attribute places the node at (110, 110).
            node.Location = PointFAttr("Location", new PointF(110, 110));
        }

        public override void ConsumeChild(Object parent, Object child)
        {
            base.ConsumeChild(parent, child);
            // Appends the SharedId attribute read here once for each consumed child, so a box
            // written by GenerateBody gets one entry per port, in write order. A missing attribute
            // adds null.
            string id = StringAttr("SharedId", null);
            (parent as StdBoxSimple).xmlIDs.Add(id);
        }
    }

    public class StdBoxSimple : GoNode
    {
        /// <summary>
        /// Shared ids gathered during XML loading, in child order. The list is empty on a newly
        /// built node.
        /// </summary>
        public List<string> xmlIDs;
        /// <summary>
        /// Port width in diagram units. Each port is shifted half of this width (2 units) outside
        /// the shape's left or right edge.
        /// </summary>
        private int _portwidth = 4;
        /// <summary>
        /// Record the visibility chosen at construction. Both ports are created either way.
        /// </summary>
        public bool InputPortVisible;
        public bool OutputPortVisible;

        public StdBoxSimple()
            : base()
        {
            xmlIDs = new List<string>();
            // Builds both ports visible. The two-argument constructor runs the same steps but with
            // caller-chosen visibility.
            Init();
            InputPortVisible = true;
            OutputPortVisible = true;
        }

        public StdBoxSimple(bool bInput, bool bOutput)
            : base()
        {
            xmlIDs = new List<string>();
            // Initializing stays true while the children are added and the flags are set, and is
            // cleared afterwards.
            Initializing = true;
            AddShape();
            AddConfigurablePorts(bInput, bOutput);
            Resizable = false;
            Reshapable = false;
            Initializing = false;
            InputPortVisible = bInput;
            OutputPortVisible = bOutput;
        }

        public void Init()
        {
            Initializing = true;
            AddShape();
            AddConfigurablePorts(true, true);
            Resizable = false;
            Reshapable = false;
            Initializing = false;
        }

        public virtual Color ShapeColor
        {
            get { return Color.Black; }
        }

        public GoRoundedRectangle Shape
        {
            // Position 0 holds the shape because AddShape runs before any port is added.
            get { return (GoRoundedRectangle)base[0]; }
        }

        /// <summary>
        /// Creates a 30 by 40 rounded-rectangle outline whose pen colour comes from ShapeColor. It
        /// is neither selectable nor editable, and its top-left corner sits at the node's top-left.
        /// </summary>
        public void AddShape()
        {
            GoRoundedRectangle shape = new GoRoundedRectangle();
            Pen pen = new Pen(ShapeColor, 1.0f);
            shape.Pen = pen;
            shape.Corner = new SizeF(2, 2);
            shape.Selectable = false;
            shape.Editable = false;
            shape.Size = new SizeF(30, 40);
            shape.SetSpotLocation(GoObject.TopLeft, this, GoObject.TopLeft);
            Add(shape);
        }

        public GoPort OutputPort
        {
            // Position 2 holds the output port because AddConfigurablePorts adds the input port
            // first. Both ports are added even when hidden, so these indices hold for any
            // visibility.
            get { return (GoPort)base[2]; }
        }

        public GoPort InputPort
        {
            get { return (GoPort)base[1]; }
        }

        public void AddPorts()
        {
            BridaRaOutPort outport = new BridaRaOutPort(_portwidth);
            // Places the out port's middle-right 2 units to the right of the shape's middle-right,
            // so the port straddles the right edge.
            outport.SetSpotLocation(GoObject.MiddleRight, Shape, GoObject.MiddleRight, _portwidth / 2, 0);
            Add(outport);
        }

        public void AddConfigurablePorts(bool bInput, bool bOutput)
        {
            if (true)
            {
                BridaRaInPort inport = new BridaRaInPort(_portwidth);
                RectangleF r = Bounds;
                // Widens the node's bounds by half a port width on each side before the ports are
                // placed over the edges; a 30-wide box becomes 34 wide.
                r.Inflate(_portwidth / 2, 0.0f);
                Bounds = r;
                // The port's middle-left sits 2 units left of the shape's middle-left, vertically
                // centred; for a shape at x = 0 that is x = -2.
                inport.SetSpotLocation(GoObject.MiddleLeft, Shape, GoObject.MiddleLeft, -1 * _portwidth / 2, 0);
                if (bInput == true)
                    inport.Visible = true;
                else
                    inport.Visible = false;

                Add(inport);

                BridaRaOutPort outport = new BridaRaOutPort(_portwidth);
                outport.SetSpotLocation(GoObject.MiddleRight, Shape, GoObject.MiddleRight, _portwidth / 2, 0);
                if (bOutput == true)
                    outport.Visible = true;
                else
                {
                    // A hidden output port is also made unselectable, while a hidden input port
                    // only has its visibility changed.
                    outport.Visible = false;
                    outport.Selectable = false;
                }

                Add(outport);
            }
        }
    }
}
