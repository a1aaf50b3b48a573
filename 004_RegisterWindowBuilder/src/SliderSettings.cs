using System;
using System.Drawing;
using System.Windows.Forms;

namespace RegisterWindowBuilder
{
    /// <summary>
    /// The small window a right-click on a Slider opens at the mouse position.
    /// </summary>
    public class SliderSettings : Form
    {
        public SliderSettings()
        {
            this.Text = "Slider Settings";
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.Manual;
            this.ClientSize = new Size(180, 60);
            Button close = new Button();
            close.Text = "Close";
            close.Location = new Point(50, 18);
            close.Click += delegate { Close(); };
            this.Controls.Add(close);
            this.CancelButton = close;
        }
    }
}
