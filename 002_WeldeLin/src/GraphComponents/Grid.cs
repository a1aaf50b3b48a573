using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Colors = System.Drawing.Color;

namespace GraphComponents
{
    /// <summary>
    /// Determines style of labeling scale ticks.
    /// </summary>
    public enum Graduation
    {
        /// <summary>
        /// None has the value zero, so it is the default when nothing is set.
        /// </summary>
        None,	
		/// <summary>
        /// Labels along major ticks.
        /// </summary>
        Center,		
		/// <summary>
        /// Labels along the first minor tick between major.
        /// </summary>
        Edge1,		
		/// <summary>
        /// Labels along the second minor tick between major ticks.
        /// </summary>
        Edge2,		
    };

    /// <summary>
    /// Style of grid lines. Grid lines are parallel to major axis.
    /// </summary>
    [Flags]
    public enum GridStyles
    {
        None       = 0x00,
        Horizontal = 0x01,
        Vertical   = 0x02,
        /// <summary>
        /// Grid sets both bits, and HasFlag on it is true for Horizontal and for Vertical.
        /// </summary>
        Grid       = Horizontal | Vertical
    }
}
