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
            count.nNumfilterChanged += delegate { Console.WriteLine("Pool size: " + count.nNumFilter); };

            BiquadPoolConfig pool = new BiquadPoolConfig();
            pool.nNumFilters = count.nNumFilter;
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
            host.Shown += delegate { pool.Show(host); };
            Application.Run(host);
        }
    }
}
