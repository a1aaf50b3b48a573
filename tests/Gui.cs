using System;
using System.Collections.Generic;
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

        public ModalCloser()
        {
            _timer.Interval = 50;
            _timer.Tick += delegate
            {
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (f.Modal)
                    {
                        Captions.Add(f.Text);
                        f.Close();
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
        public static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms) yield return f;
        }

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
