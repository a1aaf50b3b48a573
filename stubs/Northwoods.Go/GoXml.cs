// Stand-in for the Northwoods.Go.Xml diagram reader and writer. Written from the project's calls
// only: the project's transformers say how each object type becomes an element; the writer and
// reader pick the transformer by the object's type (or the element's name) and keep the ids of
// shared objects, written as the attribute "SharedId".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Northwoods.Go.Xml
{
    public abstract class GoXmlTransformer
    {
        public Type TransformerType { get; set; }
        public string ElementName { get; set; }
        public bool IdAttributeUsedForSharedObjects { get; set; }
        public bool BodyConsumesChildElements { get; set; }
        public GoXmlWriter Writer { get; internal set; }
        public GoXmlReader Reader { get; internal set; }

        #region Writing
        /// <summary>Gives a shared object its id before anything is written.</summary>
        public virtual void GenerateDefinitions(object obj)
        {
            if (IdAttributeUsedForSharedObjects) Writer.MakeShared(obj);
        }

        public virtual void GenerateAttributes(object obj)
        {
            if (IdAttributeUsedForSharedObjects)
            {
                string id = Writer.FindShared(obj);
                if (id != null) WriteAttrVal("SharedId", id);
            }
        }

        public virtual void GenerateBody(object obj)
        {
        }

        public void WriteAttrVal(string name, string val)
        {
            if (val != null) Writer.Xml.WriteAttributeString(name, val);
        }

        public void WriteAttrVal(string name, bool val)
        {
            WriteAttrVal(name, val ? "true" : "false");
        }

        public void WriteAttrVal(string name, PointF val)
        {
            WriteAttrVal(name, Format(val));
        }

        /// <summary>Writes the points, or with a null name only returns their text.</summary>
        public string WriteAttrVal(string name, PointF[] val)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PointF p in val)
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(Format(p));
            }
            if (name != null) WriteAttrVal(name, sb.ToString());
            return sb.ToString();
        }

        private static string Format(PointF p)
        {
            return p.X.ToString("R", CultureInfo.InvariantCulture) + "," + p.Y.ToString("R", CultureInfo.InvariantCulture);
        }
        #endregion

        #region Reading
        /// <summary>Makes the object an element of this transformer's type is read into.</summary>
        public virtual object Allocate()
        {
            return Activator.CreateInstance(TransformerType);
        }

        public virtual void ConsumeAttributes(object obj)
        {
            if (IdAttributeUsedForSharedObjects)
            {
                string id = StringAttr("SharedId", null);
                if (id != null) Reader.MakeShared(id, obj);
            }
        }

        public virtual void ConsumeChild(object parent, object child)
        {
        }

        public string StringAttr(string name, string def)
        {
            XmlElement e = Reader.Element;
            return e != null && e.HasAttribute(name) ? e.GetAttribute(name) : def;
        }

        public bool BooleanAttr(string name, bool def)
        {
            string s = StringAttr(name, null);
            return s == null ? def : bool.Parse(s);
        }

        public PointF PointFAttr(string name, PointF def)
        {
            string s = StringAttr(name, null);
            return s == null ? def : Parse(s);
        }

        public PointF[] PointFArrayAttr(string name, PointF[] def)
        {
            string s = StringAttr(name, null);
            if (s == null) return def;
            List<PointF> points = new List<PointF>();
            foreach (string p in s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) points.Add(Parse(p));
            return points.ToArray();
        }

        private static PointF Parse(string s)
        {
            string[] xy = s.Split(',');
            return new PointF(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }
        #endregion
    }

    /// <summary>Finds the transformer of an object by its type, walking up the base types.</summary>
    internal static class Transformers
    {
        internal static GoXmlTransformer ForType(List<GoXmlTransformer> list, Type t)
        {
            for (; t != null; t = t.BaseType)
                foreach (GoXmlTransformer tr in list)
                    if (tr.TransformerType == t) return tr;
            return null;
        }
    }

    public class GoXmlWriter
    {
        private readonly List<GoXmlTransformer> _transformers = new List<GoXmlTransformer>();
        private readonly Dictionary<object, string> _shared = new Dictionary<object, string>();

        public GoXmlWriter()
        {
            RootElementName = "root";
        }

        public bool NodesGeneratedFirst { get; set; }
        public string RootElementName { get; set; }
        public IEnumerable Objects { get; set; }
        internal XmlWriter Xml { get; private set; }

        public void AddTransformer(GoXmlTransformer t)
        {
            t.Writer = this;
            _transformers.Add(t);
        }

        internal void MakeShared(object obj)
        {
            if (!_shared.ContainsKey(obj)) _shared[obj] = (_shared.Count + 1).ToString(CultureInfo.InvariantCulture);
        }

        public string FindShared(object obj)
        {
            string id;
            return obj != null && _shared.TryGetValue(obj, out id) ? id : null;
        }

        public void DefineObject(object obj)
        {
            GoXmlTransformer t = obj == null ? null : Transformers.ForType(_transformers, obj.GetType());
            if (t != null) t.GenerateDefinitions(obj);
        }

        public void GenerateObject(object obj)
        {
            GoXmlTransformer t = obj == null ? null : Transformers.ForType(_transformers, obj.GetType());
            if (t == null) return;
            Xml.WriteStartElement(t.ElementName);
            t.GenerateAttributes(obj);
            t.GenerateBody(obj);
            Xml.WriteEndElement();
        }

        /// <summary>Writes the root element holding every object, nodes before links when asked.</summary>
        public void Generate(Stream stream)
        {
            List<object> objects = new List<object>();
            foreach (object o in Objects) objects.Add(o);
            if (NodesGeneratedFirst)
                objects.Sort((a, b) => (a is IGoLink ? 1 : 0) - (b is IGoLink ? 1 : 0));
            _shared.Clear();
            foreach (object o in objects) DefineObject(o);
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, CloseOutput = false };
            using (XmlWriter xml = XmlWriter.Create(stream, settings))
            {
                Xml = xml;
                xml.WriteStartElement(RootElementName);
                foreach (object o in objects) GenerateObject(o);
                xml.WriteEndElement();
            }
            Xml = null;
        }
    }

    public class GoXmlReader
    {
        private readonly List<GoXmlTransformer> _transformers = new List<GoXmlTransformer>();
        private readonly Dictionary<string, object> _shared = new Dictionary<string, object>();

        public object RootObject { get; set; }

        /// <summary>The element whose attributes the transformers read now.</summary>
        internal XmlElement Element { get; private set; }

        public void AddTransformer(GoXmlTransformer t)
        {
            t.Reader = this;
            _transformers.Add(t);
        }

        /// <summary>Binds id to obj, replacing any object it named before.</summary>
        public void MakeShared(string id, object obj)
        {
            if (id != null) _shared[id] = obj;
        }

        public object FindShared(string id)
        {
            object o;
            return id != null && _shared.TryGetValue(id, out o) ? o : null;
        }

        /// <summary>Reads every element under the root and adds the objects to RootObject.</summary>
        public object Consume(Stream stream)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(stream);
            _shared.Clear();
            foreach (XmlNode n in xml.DocumentElement.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null) continue;
                object obj = ConsumeElement(e);
                GoDocument doc = RootObject as GoDocument;
                if (doc != null && obj is GoObject) doc.Add((GoObject)obj);
            }
            return RootObject;
        }

        private object ConsumeElement(XmlElement e)
        {
            GoXmlTransformer t = null;
            foreach (GoXmlTransformer tr in _transformers)
                if (tr.ElementName == e.Name) { t = tr; break; }
            if (t == null) return null;
            object obj = t.Allocate();
            Element = e;
            t.ConsumeAttributes(obj);
            if (t.BodyConsumesChildElements)
            {
                foreach (XmlNode n in e.ChildNodes)
                {
                    XmlElement c = n as XmlElement;
                    if (c == null) continue;
                    object child = ConsumeElement(c);
                    Element = c;
                    if (child != null) t.ConsumeChild(obj, child);
                }
            }
            Element = e;
            return obj;
        }
    }
}
