using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Closes the modal message boxes a step opens, keeping their captions, so no test hangs on one.
    /// </summary>
    public sealed class ModalCloser : IDisposable
    {
        public readonly List<string> Captions = new List<string>();
        private readonly Timer _timer = new Timer();

        public ModalCloser() : this(null)
        {
        }

        /// <summary>Answers with the button whose text is answer, or closes the box when null.</summary>
        public ModalCloser(string answer)
        {
            _timer.Interval = 50;
            _timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.Modal)
                    {
                        Captions.Add(f.Text);
                        Button button = Gui.All(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == answer);
                        if (button != null) button.PerformClick();
                        else f.Close();
                    }
                }
            };
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }

    public static class Gui
    {
        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        /// <summary>The control named name below root.</summary>
        public static T Find<T>(Control root, string name) where T : Control
        {
            Control[] found = root.Controls.Find(name, true);
            return found.Length > 0 ? (T)found[0] : null;
        }
    }
}
