using System;
using System.IO;
using System.Windows.Forms;

namespace RegisterWindowBuilder
{
    static class Program
    {
        /// <summary>
        /// Runs the main window. The current directory is the program's folder, where the run-time
        /// compile of the register model finds DataLib.dll, FixIntLib.dll and BaseLib.dll.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string map = args.Length > 0 ? Path.GetFullPath(args[0]) : null;
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Application.EnableVisualStyles();
            RegWin win = new RegWin();
            if (map != null)
                win.Shown += delegate { win.OpenMap(map); };
            Application.Run(win);
        }
    }
}
