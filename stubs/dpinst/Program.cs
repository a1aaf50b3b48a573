// Stand-in for the USB driver installer (dpinst.exe) that the device installer starts: it installs
// no driver, it only records that it was started, in dpinst.log beside itself.
using System;
using System.IO;

namespace DpInst
{
    static class Program
    {
        static void Main(string[] args)
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dpinst.log");
            File.AppendAllText(log, DateTime.Now.ToString("o") + " started " + string.Join(" ", args) + Environment.NewLine);
        }
    }
}
