/*
 * Defines a data-sink module: a StdBoxSimple showing only its input port, with a text label above
 * it, plus the GoXml transformer that saves and restores it. Saving writes location, name,
 * category and ID as attributes and the box as a child element. Loading restores those attributes
 * and then, in ConsumeChild, moves the module's own box to the loaded box's location. It also
 * registers the second shared id gathered from the loaded box for the module's input port, so
 * saved links reattach to that port.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using Northwoods.Go.Xml;
using BridaRa;

namespace PPPGen1
{
    #region TransformerDataOutput
    public class TransformDataOutput : GoXmlTransformer
    {
        public TransformDataOutput()
            : base()
        {
            TransformerType = typeof(DataOutput);
            ElementName = "DataOutput";
            IdAttributeUsedForSharedObjects = true;
            BodyConsumesChildElements = true;
        }
        public override void GenerateDefinitions(Object obj)
        {
            base.GenerateDefinitions(obj);
            DataOutput module = (DataOutput)obj;

            Writer.DefineObject(module.DataOut);
        }
        public override void GenerateAttributes(Object obj)
        {
            base.GenerateAttributes(obj);
            DataOutput dataoutput = (DataOutput)obj;
            WriteAttrVal("Location", dataoutput.Location);
            WriteAttrVal("Name", dataoutput._name);
            WriteAttrVal("Category", dataoutput.Category);
            WriteAttrVal("ID", dataoutput.ID);
        }
        public override void GenerateBody(Object obj)
        {
            base.GenerateBody(obj);
            DataOutput dataoutput = (DataOutput)obj;
            Writer.GenerateObject(dataoutput.DataOut);
        }
        public override void ConsumeAttributes(Object obj)
        {
            base.ConsumeAttributes(obj);
            DataOutput dataoutput = (DataOutput)obj;
            dataoutput.Location = PointFAttr("Location", new PointF(110, 110));
            // A missing Name falls back to "Input", unlike the "OutputNode" label of a new module,
            // and is applied through SetName; a missing ID loads as an empty string.
            string name = StringAttr("Name", "Input");
            dataoutput.SetName(name);
            dataoutput.Category = StringAttr("Category", "Category");
            dataoutput.ID = StringAttr("ID", "");
        }

        public override void ConsumeChild(Object parent, Object child)
        {
            ((DataOutput)parent).DataOut.Location = ((StdBoxSimple)child).Location;
            // ids[1] is the input port's id because TransformStdBoxSimple writes the output port
            // first and the input port second. Only the loaded box's location and this id are
            // used; the box itself is not added here.
            DataOutput dataoutput = (DataOutput)parent;
            List<string> ids = ((StdBoxSimple)child).xmlIDs;
            Reader.MakeShared(ids[1], dataoutput.DataOut.InputPort);
        }
    }
    #endregion TransformerDataOutput

    [Name("DataOut")]
    public class DataOutput : BaseModule, IProcessor1
    {
        public DataOutput()
            : base()
        {
            Init();
        }

        public override void Init()
        {
            Initializing = true;
            // Lets clicks on empty areas inside the module's bounds pick the module.
            PickableBackground = true;
            AddDataOut();
            AddLabel();
            Resizable = false;
            Reshapable = false;

            LayoutChildren(Label);
            Initializing = false;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            // Skips layout while children are being built, since Label and DataOut are read by
            // position and may not exist yet.
            if (Initializing)
                return;
            Label.SetSpotLocation(GoObject.BottomCenter, DataOut, GoObject.TopCenter);

            RectangleF r = RectangleF.Empty;
            bool first = true;
            // Bounds become the union of all children's bounds; for example, a 40-high box under a
            // 14-high label gives a 54-high module.
            foreach (GoObject obj in this)
            {
                if (first)
                {
                    r = obj.Bounds; first = false;
                }
                else
                    r = RectangleF.Union(r, obj.Bounds);
            }
            Bounds = r;
        }

        private void AddDataOut()
        {
            GoObject dataOut = new StdBoxSimple(true, false);
            // The inner box cannot be deleted or selected on its own, so the user acts on the
            // module as a whole.
            dataOut.Deletable = false;
            dataOut.Selectable = false;
            Add(dataOut);
        }

        public StdBoxSimple DataOut
        {
            // Position 0 because Init calls AddDataOut before AddLabel, which leaves the label at
            // position 1.
            get { return (StdBoxSimple)base[0]; }
        }

        private GoText Label
        {
            get { return base[1] as GoText; }
        }

        private void AddLabel()
        {
            GoText label = new GoText();
            label.FontSize = StandardFontSize;
            label.Selectable = false;
            label.Editable = false;
            label.Text = "OutputNode";
            label.SetSpotLocation(GoObject.BottomCenter, DataOut, GoObject.TopCenter);
            Add(label);
        }

        public override void SetName(string name)
        {
            Label.Text = name;
            // GenerateAttributes writes _name as Name, so the saved name always equals the label
            // text set here.
            _name = name;
        }

        public override BridaRaInPort InputPort()
        {
            // The as cast yields null if the port at that position is not a BridaRaInPort;
            // StdBoxSimple creates one there even when the port is hidden.
            return DataOut.InputPort as BridaRaInPort;
        }
    }
}
