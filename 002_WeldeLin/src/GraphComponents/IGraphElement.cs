/*
 * Drawing contract: each element renders itself onto a caller-supplied Graphics surface.
 */
using System.Drawing;

namespace GraphComponents
{
    internal interface IGraphElement
    {
        void Draw(Graphics graphics);
    }
}
