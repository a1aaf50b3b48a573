using System.Windows.Forms;
using System.IO.Ports;

namespace WeldeLin.CustomGrid
{
    /// <summary>
    /// Implemented by cell editors so the grid can start and end editing on them.
    /// </summary>
    public interface IEditField
    {
        bool AutoStartEdit
        {
            get;
            set;
        }
        /// <summary>
        /// AutoStartEdit lets the editor begin editing without an explicit call.
        /// </summary>
        void StartEdit();

        /// <summary>
        /// Aconteces when editor loose focous or cell is deselect.
        /// If editor provides some way to cancel edit then usually finish edit is called only after user push <c>ESCAPE</c>.
        /// </summary>
        void FinishEdit();
    }      
}
