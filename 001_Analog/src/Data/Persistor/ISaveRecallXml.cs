/*
 * Contract for objects saved through a persistor and recalled from XML.
 */
using System.Xml;

namespace Analog.Data.Persistor
{
    public interface ISaveRecallXml
    {
        void Save(XmlTextWriter xmlTxt, PersistorBase persistor);
        void Recall(XmlTextReader xmlTxt);
    }
}
