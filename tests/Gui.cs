using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Northwoods.Go;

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

        /// <summary>Runs a control's protected event method, as the user's input would.</summary>
        public static void Raise(Control c, string method, EventArgs e)
        {
            MethodInfo m = null;
            for (Type t = c.GetType(); m == null; t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, new[] { e.GetType() }, null);
            m.Invoke(c, new object[] { e });
        }

        /// <summary>Drops the toolbox item named item on the view at x, y; returns the selection.</summary>
        public static GoObject Drop(GoView view, IP.Components.HostToolbox toolbox, string item, float x, float y)
        {
            IP.Components.Toolbox.Item it = toolbox.Categories.SelectMany(t => t.Items.Cast<IP.Components.Toolbox.Item>()).First(i => i.Text == item);
            Point screen = view.PointToScreen(new Point((int)x, (int)y));
            Raise(view, "OnDragDrop", new DragEventArgs(new DataObject(it), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            return view.Selection.Primary;
        }

        /// <summary>Presses the mouse on one port and releases it on the other.</summary>
        public static void Link(GoView view, GoPort from, GoPort to)
        {
            Point a = view.ConvertDocToView(from.Center), b = view.ConvertDocToView(to.Center);
            Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, a.X, a.Y, 0));
            Raise(view, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, b.X, b.Y, 0));
        }

        /// <summary>
        /// Runs show, which opens a context menu over owner, and clicks the menu's item named text.
        /// Mono shows a context menu modally and offers no public way to reach it, so its popup
        /// window is looked up among the toolkit's windows.
        /// </summary>
        public static void ChooseFromContextMenu(Control owner, string text, Action show)
        {
            owner.BeginInvoke((MethodInvoker)delegate
            {
                Hashtable windows = (Hashtable)typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd").GetField("windows", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                foreach (object hwnd in new ArrayList(windows.Values))
                {
                    Control popup = Control.FromHandle((IntPtr)hwnd.GetType().GetProperty("Handle").GetValue(hwnd, null));
                    if (popup == null || popup.GetType().Name != "PopUpWindow") continue;
                    Menu menu = (Menu)popup.GetType().GetField("menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
                    foreach (MenuItem item in menu.MenuItems)
                        if (item.Text == text) item.PerformClick();
                    popup.Hide();
                    return;
                }
            });
            show();
        }

        /// <summary>The control named name below root.</summary>
        public static T Find<T>(Control root, string name) where T : Control
        {
            Control[] found = root.Controls.Find(name, true);
            return found.Length > 0 ? (T)found[0] : null;
        }
    }
}
