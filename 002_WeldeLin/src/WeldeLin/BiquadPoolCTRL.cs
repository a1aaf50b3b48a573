/*
 * User control that pairs a bitmap box with a numeric text box holding a filter count: 1 to 300, 5
 * at start, no decimals. Edits in the text box are re-raised through the control's own event. Two
 * int properties read and write the box's maximum and value, truncating the box's double values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace WeldeLin
{
    public class BiquadPoolCTRL : System.Windows.Forms.UserControl
    {
        public BitmapBox bitmapBox1;       
        public NumericTextBox TxtboxNumFilter;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Raised with this control as sender whenever the filter-count box changes.
        /// </summary>
        public event System.EventHandler nNumfilterChanged;

        public BiquadPoolCTRL()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the text box's EventArgs unchanged, and only when there are subscribers.
        /// </summary>
        private void numericTextBox1_ValueChanged(object sender, System.EventArgs e)
        {
            if (nNumfilterChanged != null)
                nNumfilterChanged(this, e);
        }

        /// <summary>
        /// Maximum number of filters
        /// </summary>
        public int MaxNumFilter
        {
            // The box stores the maximum as a double; the cast drops any fraction.
            get { return (int)TxtboxNumFilter.Maximum; }
            set
            {
                TxtboxNumFilter.Maximum = value;
            }
        }

        /// <summary>
        /// Number of filters
        /// </summary>
        public int nNumFilter
        {
            // Reads the current count from the box, truncated to int.
            get { return (int)TxtboxNumFilter.Value; }
            set
            {
                TxtboxNumFilter.Value = value;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BiquadPoolCTRL));
            this.label1 = new System.Windows.Forms.Label();
            this.TxtboxNumFilter = new WeldeLin.NumericTextBox();
            this.bitmapBox1 = new WeldeLin.BitmapBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.ForeColor = System.Drawing.Color.DarkGray;
            this.label1.Location = new System.Drawing.Point(2, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 10);
            this.label1.TabIndex = 10;
            this.label1.Text = "Filters";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TxtboxNumFilter
            // 
            this.TxtboxNumFilter.BackColor = System.Drawing.SystemColors.Info;
            this.TxtboxNumFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtboxNumFilter.Decimals = 0;
            this.TxtboxNumFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.TxtboxNumFilter.ForeColor = System.Drawing.Color.DarkGray;
            this.TxtboxNumFilter.Location = new System.Drawing.Point(4, 38);
            this.TxtboxNumFilter.Maximum = 300D;
            this.TxtboxNumFilter.Minimum = 1D;
            this.TxtboxNumFilter.Name = "TxtboxNumFilter";
            this.TxtboxNumFilter.ShowAsRatio = false;
            this.TxtboxNumFilter.Size = new System.Drawing.Size(30, 18);
            this.TxtboxNumFilter.Suffix = "";
            this.TxtboxNumFilter.TabIndex = 11;
            this.TxtboxNumFilter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtboxNumFilter.Value = 5D;
            this.TxtboxNumFilter.ValueChanged += new System.EventHandler(this.numericTextBox1_ValueChanged);
            // 
            // bitmapBox1
            // 
            this.bitmapBox1.B1 = ((System.Drawing.Bitmap)(resources.GetObject("bitmapBox1.B1")));
            this.bitmapBox1.B2 = null;
            this.bitmapBox1.B3 = null;
            this.bitmapBox1.B4 = null;
            this.bitmapBox1.B5 = null;
            this.bitmapBox1.B6 = null;
            this.bitmapBox1.B7 = null;
            this.bitmapBox1.B8 = null;
            this.bitmapBox1.B9 = null;
            this.bitmapBox1.ClickChange = false;
            this.bitmapBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.bitmapBox1.Index = 0;
            this.bitmapBox1.IsPressed = false;
            this.bitmapBox1.Location = new System.Drawing.Point(10, 2);
            this.bitmapBox1.Name = "bitmapBox1";
            this.bitmapBox1.Size = new System.Drawing.Size(20, 20);
            this.bitmapBox1.TabIndex = 1;
            // 
            // BiquadPool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TxtboxNumFilter);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bitmapBox1);
            this.Name = "BiquadPool";
            this.Size = new System.Drawing.Size(38, 59);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
