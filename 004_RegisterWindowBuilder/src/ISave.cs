/*
 * Lets an implementing type write itself through an XmlTextWriter.
 */
using System.Xml;

namespace RegisterWindowBuilder
{
    internal interface ISave
    {
        void Save(XmlTextWriter i);
    }
}
