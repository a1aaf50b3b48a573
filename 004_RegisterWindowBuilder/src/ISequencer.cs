/*
 * Declares one read-write string property, _Communication, for sequencer implementers.
 */
using System.Windows.Forms;

namespace RegisterWindowBuilder
{
    public interface ISequencer
    {
        string _Communication
        {
            get;
            set;
        }


    }
}
