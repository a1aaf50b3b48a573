/*
 * Plain holder for pool configuration counts: total and current numbers of inputs, outputs and
 * filters, a tab count and current tab, and a compiled flag. It contains no logic.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Northwoods.Go;
using Northwoods.Go.Xml;
using System.Drawing.Printing;

namespace WeldeLin
{
    public class PoolConfigParam
    {
        public int nNumInput;
        public int nNumOutput;
        public int nNumFilters;
        public int nNumInputCurrent;
        public int nNumOutputCurrent;
        public int nNumFilterCurrent;
        public int nNumTab;
        public int CurrentTab;
        public bool compiled;  
    }
}
