using System;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;


namespace IP.Components
{
    /// <summary>
    /// A class that implements the <see cref="EventArgs"/> class indicating a tab change.
    /// </summary>
    public class TabEventArgs : System.EventArgs
    {
        private IP.Components.Toolbox.Tab _tab;

        /// <summary>
        /// Initializes a new instance of the <see cref="TabEventArgs"/> object.
        /// </summary>
        /// <param name="tab">
        /// The newly selected tab.
        /// </param>
        public TabEventArgs(IP.Components.Toolbox.Tab tab)
        {
            // Rejecting null here means handlers can read Tab without checking it, since the field
            // is set only once, in this constructor.
            if (tab == null)
            {
                throw new System.ArgumentNullException("tab");
            }
            this._tab = tab;
        }

        /// <summary>
        /// Retrieves the newly selected tab.
        /// </summary>
        /// <value>A <see cref="Toolbox.Tab"/> object.</value>
        public IP.Components.Toolbox.Tab Tab
        {
            get { return this._tab; }
        }
    }
}
