using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;

namespace GraphComponents
{
    /// <summary>
    /// Determines control's orientation.
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// GraphControl's bar is oriented vertical.
        /// </summary>
        Vertical,
        /// <summary>
        /// GraphControl's bar is oriented horizontal.
        /// </summary>
        Horizontal
    }
}
