using System;
using System.Globalization;
using System.Windows.Forms;

namespace WeldeLin
{
    /// <summary>
    /// A text box holding a number kept within Minimum..Maximum and shown with Decimals decimals
    /// and Suffix (as "1:value" when ShowAsRatio). Typed text is taken on Enter or when the box
    /// loses focus; ValueChanged is raised when the value changes.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        private double value;
        private double minimum = double.MinValue;
        private double maximum = double.MaxValue;
        private int decimals;
        private string suffix = "";
        private bool showAsRatio;

        public event EventHandler ValueChanged;

        public NumericTextBox()
        {
            ShowValue();
        }

        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; Value = this.value; }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; Value = this.value; }
        }

        public int Decimals
        {
            get { return decimals; }
            set { decimals = value; ShowValue(); }
        }

        public string Suffix
        {
            get { return suffix; }
            set { suffix = value ?? ""; ShowValue(); }
        }

        public bool ShowAsRatio
        {
            get { return showAsRatio; }
            set { showAsRatio = value; ShowValue(); }
        }

        public double Value
        {
            get { return value; }
            set
            {
                double v = Math.Round(Math.Max(minimum, Math.Min(maximum, value)), decimals);
                bool changed = v != this.value;
                this.value = v;
                ShowValue();
                if (changed && ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        private void ShowValue()
        {
            string number = value.ToString("F" + decimals, CultureInfo.CurrentCulture);
            Text = (showAsRatio ? "1:" : "") + number + suffix;
        }

        /// <summary>Takes the typed number; text that is no number puts the value back.</summary>
        private void TakeText()
        {
            string s = Text;
            if (showAsRatio && s.StartsWith("1:")) s = s.Substring(2);
            if (suffix.Length > 0 && s.EndsWith(suffix)) s = s.Substring(0, s.Length - suffix.Length);
            double v;
            if (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out v)) Value = v;
            else ShowValue();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) TakeText();
            base.OnKeyDown(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            TakeText();
            base.OnLostFocus(e);
        }
    }
}
