/*
 * Defines a list of UIPreset items whose only constructor takes no arguments, so it behaves just
 * like List<UIPreset>.
 */
using System.Collections.Generic;
using System.Runtime.Serialization .Formatters .Soap;
using System.Xml.Serialization;
using System.Windows.Forms;
using Analog.Data.UI;
using Analog.Data.Basis;
using Analog.Services.UI;

namespace Analog.Data.Persistor
{
    public class UIPresetList : List<UIPreset>
    {
        public UIPresetList()
        {
        }

    } // UIPresetList

} // Analog.Data.Persistor
