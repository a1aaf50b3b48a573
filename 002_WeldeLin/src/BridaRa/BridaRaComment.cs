/*
 * Defines a sticky-note shape, Comment, and a transformer that saves and restores it as a
 * "Comment" XML element carrying its location and text. The transformer writes Loc and Text when
 * saving and reads them back when loading. If an attribute is missing on load, a fallback value is
 * used instead. Comment implements ICustomTypeDescriptor so that a filtered property request shows
 * only Text and BrushColor.
 */
using System;
using Northwoods.Go;
using Northwoods.Go.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

namespace BridaRa
{
	/// <summary>
    /// This class just generates the xml element for the virtual 
    /// Comment class within GoComponents
    /// </summary>
    public class TransformComment : GoXmlTransformer 
	{
        public TransformComment() : base()
		{
            // This binds the transformer to Comment objects, so the XML reader and writer use it
            // for every note.
            TransformerType = typeof(Comment);
            ElementName = "Comment";

            // If we want to load all known objects
            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(Object obj)
        {
            base.GenerateAttributes(obj);
            // The cast throws if obj is not a Comment, which is why the transformer is registered
            // only for that type.
            Comment comment = (Comment)obj;

            WriteAttrVal("Loc", comment.Location);
            WriteAttrVal("Text", comment.Text);
        }

        public override void ConsumeAttributes(Object obj)
        {
            base.ConsumeAttributes(obj);
            Comment comment = (Comment)obj;

            // The second argument is the fallback when the attribute is absent. A note saved
            // without Loc would load at (110, 110).
            comment.Location = PointFAttr("Loc", new PointF(110, 110));
            comment.Text = StringAttr("Text", "New place for Notes");
        }
    }

    /// <summary>
    /// This class implements the virtual display box/note
    /// where fellow users can leave notes for each other 
    /// about the file
    /// </summary>
    public class Comment : Northwoods.Go.GoComment, ICustomTypeDescriptor
    {
        public Comment()
        {
            Text = "New place for Notes";
            // Default fill, so new notes stand out from modules.
            Shape.BrushColor = System.Drawing.Color.LightBlue;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Filtered view for property grids: from the descriptors TypeDescriptor returns, only
        /// those named Text or BrushColor are kept. If, say, Location, Text and Size come back,
        /// only Text survives.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection orig = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

            List<string> exposedproperties = new List<string>();
            exposedproperties.Add("Text");
            exposedproperties.Add("BrushColor");

            foreach (PropertyDescriptor pd in orig)
            {
                if (exposedproperties.Contains(pd.Name))
                {
                    pdc.Add(pd);
                }
            }
            return (pdc);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Unfiltered, unlike the overload above, so callers without attributes see every
            // property.
            return TypeDescriptor.GetProperties(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
