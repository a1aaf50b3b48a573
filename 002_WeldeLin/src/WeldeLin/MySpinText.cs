using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace WeldeLin
{
    /// <summary>
    /// A number box with two arrow buttons. CurrentValue is kept within SetMin..SetMax and shown
    /// with Decimals decimals; a click on an arrow steps it once by Increment, and a held arrow
    /// repeats after a pause, SetSpeed times every 100 ms; typed text is taken on Enter or when
    /// the box loses focus. ValueChanged is raised whenever the value changes, by the user or by
    /// code.
    /// </summary>
    public class MySpinText : UserControl
    {
        public enum ButtonPos
        {
            left,
            right
        }

        public enum Directions
        {
            updown,
            leftright
        }

        private readonly TextBox textBox = new TextBox();
        private readonly Button down = new Button();
        private readonly Button up = new Button();
        private readonly Timer repeat = new Timer();
        private double currentValue;
        private double setMin = double.MinValue;
        private double setMax = double.MaxValue;
        private int decimals;
        private int step;
        private ButtonPos buttonPosition = ButtonPos.right;
        private Directions arrowDirection = Directions.updown;
        private Color selectColor = Color.LightSteelBlue;
        private Color buttonColor = SystemColors.Control;

        public event EventHandler ValueChanged;

        public MySpinText()
        {
            Increment = 1;
            SetSpeed = 1;
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.TextAlign = HorizontalAlignment.Right;
            textBox.KeyDown += delegate (object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) TakeText(); };
            textBox.LostFocus += delegate { TakeText(); };
            foreach (Button b in new[] { down, up })
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.TabStop = false;
                b.Font = new Font(FontFamily.GenericSansSerif, 6);
                b.MouseDown += Arrow_MouseDown;
                b.MouseUp += delegate { repeat.Stop(); };
                Controls.Add(b);
            }
            Controls.Add(textBox);
            repeat.Tick += delegate
            {
                repeat.Interval = Math.Max(1, 100 / Math.Max(1, SetSpeed));
                Step(step);
            };
            Size = new Size(90, 20);
            Arrange();
            ShowValue();
        }

        #region Properties
        public double CurrentValue
        {
            get { return currentValue; }
            set
            {
                double v = Math.Round(Math.Max(setMin, Math.Min(setMax, value)), decimals);
                bool changed = v != currentValue;
                currentValue = v;
                ShowValue();
                if (changed && ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The starting value; it is shown without raising ValueChanged.</summary>
        public double SetInitialValue
        {
            get { return currentValue; }
            set { currentValue = Math.Max(setMin, Math.Min(setMax, value)); ShowValue(); }
        }

        public double SetMin
        {
            get { return setMin; }
            set { setMin = value; CurrentValue = currentValue; }
        }

        public double SetMax
        {
            get { return setMax; }
            set { setMax = value; CurrentValue = currentValue; }
        }

        public int Decimals
        {
            get { return decimals; }
            set { decimals = value; ShowValue(); }
        }

        public double Increment { get; set; }

        /// <summary>How fast a held arrow repeats: SetSpeed steps every 100 ms.</summary>
        public int SetSpeed { get; set; }

        public ButtonPos ButtonPosition
        {
            get { return buttonPosition; }
            set { buttonPosition = value; Arrange(); }
        }

        public Directions SetArrowDirection
        {
            get { return arrowDirection; }
            set { arrowDirection = value; Arrange(); }
        }

        public Color SetButtonColor
        {
            get { return buttonColor; }
            set { buttonColor = value; down.BackColor = up.BackColor = value; }
        }

        public Color SetSelectColor
        {
            get { return selectColor; }
            set { selectColor = value; down.FlatAppearance.MouseDownBackColor = up.FlatAppearance.MouseDownBackColor = value; }
        }

        public Color SetTextBoxColor
        {
            get { return textBox.BackColor; }
            set { textBox.BackColor = value; }
        }

        public Font TextBoxFont
        {
            get { return textBox.Font; }
            set { textBox.Font = value; }
        }
        #endregion

        private void ShowValue()
        {
            textBox.Text = currentValue.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }

        private void TakeText()
        {
            double v;
            if (double.TryParse(textBox.Text.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out v)) CurrentValue = v;
            else ShowValue();
        }

        /// <summary>Steps the value by count increments.</summary>
        private void Step(int count)
        {
            CurrentValue = currentValue + count * Increment;
        }

        private void Arrow_MouseDown(object sender, MouseEventArgs e)
        {
            step = sender == up ? 1 : -1;
            Step(step);
            // A click steps once; the repeat starts only if the arrow is still held after this pause.
            repeat.Interval = 400;
            repeat.Start();
        }

        /// <summary>Runs on a resize and after the form's scaling, which moves the children.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Arrange();
        }

        /// <summary>Places the arrows beside the box, side by side (left/right) or stacked (up/down).</summary>
        private void Arrange()
        {
            int w = 9, h = Height;
            bool leftright = arrowDirection == Directions.leftright;
            int arrows = leftright ? 2 * w : w;
            int x0 = buttonPosition == ButtonPos.left ? 0 : Width - arrows;
            if (leftright)
            {
                down.Bounds = new Rectangle(x0, 0, w, h);
                up.Bounds = new Rectangle(x0 + w, 0, w, h);
                down.Text = "<";
                up.Text = ">";
            }
            else
            {
                up.Bounds = new Rectangle(x0, 0, w, h / 2);
                down.Bounds = new Rectangle(x0, h / 2, w, h - h / 2);
                up.Text = "^";
                down.Text = "v";
            }
            int tx = buttonPosition == ButtonPos.left ? arrows : 0;
            textBox.Bounds = new Rectangle(tx, 0, Math.Max(10, Width - arrows), h);
        }
    }
}
