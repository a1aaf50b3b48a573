using System;
using System.Linq;
using System.Windows.Forms;
using WeldeLin;

namespace BiquadPoolExample
{
    /// <summary>
    /// Does the host's part for the biquad pool window: the filter-count widget sets the pool
    /// size, the pool window reports filter edits, and on Download the connection tables are
    /// printed.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            BiquadPoolCTRL count = new BiquadPoolCTRL();
            Form host = new Form();
            host.Text = "Biquad pool host";
            host.ClientSize = new System.Drawing.Size(160, 70);
            host.Controls.Add(count);
            BiquadPoolConfig pool = null;
            Action open = delegate
            {
                if (pool != null) pool.Close();
                pool = OpenPool(host, count.nNumFilter);
            };
            count.nNumfilterChanged += delegate { Console.WriteLine("Pool size: " + count.nNumFilter); open(); };
            host.Shown += delegate { open(); };
            Application.Run(host);
        }

        /// <summary>Shows a pool window of nNumFilters filters; it reads the count when it loads.</summary>
        static BiquadPoolConfig OpenPool(Form host, int nNumFilters)
        {
            BiquadPoolConfig pool = new BiquadPoolConfig();
            pool.nNumFilters = nNumFilters;
            pool.FilterConfigChanged += delegate { Console.WriteLine("Filter " + pool.GetCurrentFiltForParamUpdate(pool.CurrentTabIndex) + " changed"); };
            pool.ConnectionChanged += delegate
            {
                int[] valid = new int[2], order = new int[300], connection = new int[300], input = new int[300], output = new int[16];
                pool.GetConnectionInfo(valid, order, connection, input, output);
                Console.WriteLine("ValidCount: " + string.Join(" ", valid));
                Console.WriteLine("FilterOrder: " + string.Join(" ", order.Take(pool.GetNumFilter())));
                Console.WriteLine("ConnectionOrderFilter: " + string.Join(" ", connection.Take(valid[0])));
                Console.WriteLine("FinalInputConnection: " + string.Join(" ", input.Take(valid[0])));
                Console.WriteLine("FinalOutputConnection: " + string.Join(" ", output.Take(pool.nNumOutput)));
            };
            pool.Show(host);
            return pool;
        }
    }
}
