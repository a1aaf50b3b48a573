/*
 * A TableLayoutPanel that paints double-buffered to reduce flicker.
 */
using System.Windows.Forms;

namespace RegisterWindowBuilder
{
    public class MyTableLayout : TableLayoutPanel
    {
        public MyTableLayout()
        {
            // DoubleBuffered is protected, so only a subclass can set it.
            this.DoubleBuffered = true;
        }
    }
}
