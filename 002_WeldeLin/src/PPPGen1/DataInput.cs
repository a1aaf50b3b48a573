/*
 * Defines a data-source module: a StdBoxSimple showing only its output port, with a text label
 * above it, plus the GoXml transformer that saves and restores it. Saving writes location, name,
 * category and ID as attributes and the box as a child element. Loading restores those attributes
 * and then, in ConsumeChild, moves the module's own box to the loaded box's location. It also
 * registers the first shared id gathered from the loaded box for the module's output port, so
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
    #region TransformerDataInput
    public class TransformDataInput : GoXmlTransformer
    {
        public TransformDataInput()
            : base()
        {
            TransformerType = typeof(DataInput);
            ElementName = "DataInput";
            IdAttributeUsedForSharedObjects = true;
            BodyConsumesChildElements = true;
        }
        public override void GenerateDefinitions(Object obj)
        {
            base.GenerateDefinitions(obj);
            DataInput dataInput = (DataInput)obj;

            Writer.DefineObject(dataInput.DataIn);
        }
        public override void GenerateAttributes(Object obj)
        {
            base.GenerateAttributes(obj);
            DataInput dataInput = (DataInput)obj;
            WriteAttrVal("Location", dataInput.Location);
            WriteAttrVal("Name", dataInput._name);
            WriteAttrVal("Category", dataInput.Category);
            WriteAttrVal("ID", dataInput.ID);
        }
        public override void GenerateBody(Object obj)
        {
            base.GenerateBody(obj);
            DataInput dataInput = (DataInput)obj;
            Writer.GenerateObject(dataInput.DataIn);
        }
        public override void ConsumeAttributes(Object obj)
        {
            base.ConsumeAttributes(obj);
            DataInput dataInput = (DataInput)obj;
            dataInput.Location = PointFAttr("Location", new PointF(110, 110));
            // A missing Name falls back to "Input" and is applied through SetName so the label
            // text matches; a missing ID loads as an empty string.
            string name = StringAttr("Name", "Input");
            dataInput.SetName(name);
            dataInput.Category = StringAttr("Category", "Category");
            dataInput.ID = StringAttr("ID", "");
        }

        public override void ConsumeChild(Object parent, Object child)
        {
            ((DataInput)parent).DataIn.Location = ((StdBoxSimple)child).Location;
            // ids[0] is the output port's id because TransformStdBoxSimple writes the output port
            // first. Only the loaded box's location and this id are used; the box itself is not
            // added to the module here.
            DataInput dataInput = (DataInput)parent;
            List<string> ids = ((StdBoxSimple)child).xmlIDs;
            Reader.MakeShared(ids[0], dataInput.DataIn.OutputPort);
        }
    }
    #endregion TransformerDataInput

    [Name("DataIn")]
    public class DataInput : BaseModule, IProcessor1
    {
        public DataInput()
            : base()
        {
            Init();
        }

        public override void Init()
        {
            Initializing = true;
            // Lets clicks on empty areas inside the module's bounds pick the module.
            PickableBackground = true;
            AddDataIn();
            AddLabel();
            Resizable = false;
            Reshapable = false;

            LayoutChildren(Label);
            Initializing = false;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            // Skips layout while children are being built, since Label and DataIn are read by
            // position and may not exist yet.
            if (Initializing)
                return;
            Label.SetSpotLocation(GoObject.BottomCenter, DataIn, GoObject.TopCenter);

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

        private void AddDataIn()
        {
            GoObject dataIn = new StdBoxSimple(false, true);
            // The inner box cannot be deleted or selected on its own, so the user acts on the
            // module as a whole.
            dataIn.Deletable = false;
            dataIn.Selectable = false;
            Add(dataIn);
        }

        public StdBoxSimple DataIn
        {
            // Position 0 because Init calls AddDataIn before AddLabel, which leaves the label at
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
            label.Text = "Input";
            label.SetSpotLocation(GoObject.BottomCenter, DataIn, GoObject.TopCenter);
            Add(label);
        }

        public override void SetName(string name)
        {
            Label.Text = name;
            // GenerateAttributes writes _name as Name, so the saved name always equals the label
            // text set here.
            _name = name;
        }

        public override BridaRaOutPort OutputPort()
        {
            // The as cast yields null if the port at that position is not a BridaRaOutPort;
            // StdBoxSimple creates one there.
            return DataIn.OutputPort as BridaRaOutPort;
        }
    }
}
