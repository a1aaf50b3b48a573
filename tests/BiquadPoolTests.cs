/*
 * Drives the BiquadPoolConfig form as a user would, reading its private state through reflection
 * and feeding it clicks, drags and drops through the Gui helpers. The constructor gives the form
 * two outputs, counts its FilterConfigChanged and ConnectionChanged events and shows it, and
 * Dispose closes it. xUnit builds a new instance for each test, so every test starts from a fresh
 * form with zero counters. Wire builds the signal chain that the transfer-function and download
 * tests read back. The other tests cover the tab limits, filter editing, the filter-count widget
 * and the response curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BridaRa;
using Northwoods.Go;
using PPPGen1;
using Stud;
using WeldeLin;
using WeldeLin.Graphing;
using Xunit;

namespace Tests
{
    public class BiquadPoolTests : IDisposable
    {
        readonly BiquadPoolConfig pool = new BiquadPoolConfig();
        /// <summary>
        /// Counts of each event raised since construction; filterChanges is checked both as an
        /// absolute count and as a difference.
        /// </summary>
        int filterChanges, downloads;

        public BiquadPoolTests()
        {
            // Set before Show. Wire connects only Out0, so the second output stays unwired in the
            // transfer-function and download checks.
            pool.nNumOutput = 2;
            pool.FilterConfigChanged += delegate { filterChanges++; };
            pool.ConnectionChanged += delegate { downloads++; };
            pool.Show();
        }

        public void Dispose()
        {
            pool.Close();
        }

        /// <summary>
        /// Reads a private instance field of the form by name. A wrong name makes GetField return
        /// null, and the call then throws NullReferenceException.
        /// </summary>
        T Field<T>(string name)
        {
            return (T)typeof(BiquadPoolConfig).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool);
        }

        /// <summary>
        /// The per-filter parameter lists: the first index is the schematic page and the second is
        /// the filter, so [0][2] is filter 2 on page 0.
        /// </summary>
        List<double>[] Pool(string list) { return Field<List<double>[]>(list); }
        TabControl Tabs { get { return Field<TabControl>("tabControl1"); } }
        /// <summary>
        /// Invokes the protected OnClick directly instead of simulating a mouse press on screen.
        /// </summary>
        void Click(string button) { Gui.Raise(Field<NewButton>(button), "OnClick", EventArgs.Empty); }
        /// <summary>
        /// Each tab page holds a multipletabs control named by its index as text, so page 3 is
        /// found under the key "3".
        /// </summary>
        multipletabs Page(int i) { return (multipletabs)Tabs.TabPages[i].Controls["" + i]; }

        /// <summary>In0 -> F2 -> F0 -> Out0 on the first schematic; Out1 stays unwired.</summary>
        void Wire()
        {
            multipletabs page = Page(0);
            FxView view = page.fxStudCtrl2.fxView1;
            DataInput input = (DataInput)Gui.Drop(view, page.hostToolbox1, "Input0", 50, 100);
            Filter f2 = (Filter)Gui.Drop(view, page.hostToolbox1, "Filter2", 150, 100);
            // Filter 2 is placed ahead of Filter 0 in the chain, so the transfer-function and
            // download checks can tell signal order apart from filter numbering.
            Filter f0 = (Filter)Gui.Drop(view, page.hostToolbox1, "Filter0", 250, 100);
            DataOutput o0 = (DataOutput)Gui.Drop(view, page.hostToolbox1, "Output0", 350, 100);
            Gui.Link(view, input.OutputPort(), f2.InputPort());
            Gui.Link(view, f2.OutputPort(), f0.InputPort());
            Gui.Link(view, f0.OutputPort(), o0.InputPort());
        }

        [Fact]
        public void SchematicTabsAreAddedAndRemovedBetweenOneAndEight()
        {
            Assert.Equal(1, pool.nTotalTab);
            // Nine clicks, one more than the eight-tab limit, show that the count stops at eight
            // and that the button then disables.
            for (int i = 0; i < 9; i++) Click("bt_AddTab");
            Assert.Equal(8, pool.nTotalTab);
            Assert.False(Field<NewButton>("bt_AddTab").Enabled);
            Tabs.SelectedIndex = 3;
            // Removing a middle tab renumbers the rest: the texts stay 0 to 6 with no gap, and the
            // control inside the last page is renamed to 6 as well.
            Click("bt_RemoveTab");
            Assert.Equal(new[] { "0", "1", "2", "3", "4", "5", "6" }, Tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            Assert.NotNull(Page(6));
            // Again one click more than needed, to show that at least one tab always remains.
            for (int i = 0; i < 9; i++) Click("bt_RemoveTab");
            Assert.Equal(1, pool.nTotalTab);
            Assert.False(Field<NewButton>("bt_RemoveTab").Enabled);
        }

        [Fact]
        public void PoolFilterIsSetWithTheSpinnersAndTheGraph()
        {
            pool.cb_FilterSelection.SelectedIndex = 2;
            // Config index 1 is stored as type 1 for filter 2 of page 0.
            Field<ComboBox>("cb_FilterConfig").SelectedIndex = 1;
            Assert.Equal(1, Field<List<int>[]>("types")[0][2]);
            Field<MySpinText>("mySpinTextFreq").CurrentValue = 2000;
            Field<MySpinText>("mySpinTextQ").CurrentValue = 2.5;
            Field<MySpinText>("mySpinTextBoost").CurrentValue = -6;
            Assert.Equal(new[] { 2000, 2.5, -6 }, new[] { Pool("frequencies")[0][2], Pool("Qs")[0][2], Pool("boosts")[0][2] });
            // Four events: one for the type and one for each spinner. Choosing which filter to
            // edit raised none.
            Assert.Equal(4, filterChanges);
            // The filter last edited on page 0.
            Assert.Equal(2, pool.GetCurrentFiltForParamUpdate(0));

            ParamEQControl graph = pool.paramEQControl1;
            // Only the selected filter is plotted here, and its point sits at the frequency just
            // set.
            DataPoint point = (DataPoint)graph.datapoints[0];
            Assert.Equal(2000, point.X);
            // XOf and YOf map a value to pixels; Convert.ToInt32 accepts whatever numeric type
            // they return.
            int x = Convert.ToInt32(typeof(ParamEQControl).GetMethod("XOf", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { point.X }));
            int y = Convert.ToInt32(typeof(ParamEQControl).GetMethod("YOf", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { point.Y }));
            Gui.Raise(graph, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            // Dragging 40 pixels right and 40 pixels up moves the point to a higher frequency and
            // boost. Only the direction of the change is asserted.
            Gui.Raise(graph, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x + 40, y - 40, 0));
            Assert.True(Pool("frequencies")[0][2] > 2000);
            Assert.True(Pool("boosts")[0][2] > -6);
            // The spinner follows the drag and shows the new frequency rounded to whole hertz.
            Assert.Equal(Math.Round(Pool("frequencies")[0][2]), Field<MySpinText>("mySpinTextFreq").CurrentValue);

            pool.cb_FilterSelection.SelectedIndex = 0;
            // Selecting filter 0, which was never edited, loads its own 1000 Hz into the spinner
            // and makes it the current filter.
            Assert.Equal(1000, Field<MySpinText>("mySpinTextFreq").CurrentValue);
            Assert.Equal(0, pool.GetCurrentFiltForParamUpdate(0));

            MySpinText q = Field<MySpinText>("mySpinTextQ");
            Button up = q.Controls.OfType<Button>().Single(b => b.Text == ">");
            Gui.Raise(up, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            // The button is held for 150 ms while the message loop runs, so the spinner's repeat
            // can act. The value afterwards must be exactly 0.72.
            for (DateTime t = DateTime.Now; DateTime.Now - t < TimeSpan.FromMilliseconds(150); ) Application.DoEvents();
            Gui.Raise(up, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Assert.Equal(0.72, q.CurrentValue);
        }

        [Fact]
        public void TransferFunctionPageTunesTheFiltersOfAChannel()
        {
            Wire();
            Field<TabControl>("TabControl_FilterDesign").SelectedIndex = 1;
            // Only Out0 is wired, so only one channel is offered.
            Assert.Equal(new object[] { "Channel 0" }, pool.cb_TFChannelSel.Items.Cast<object>());
            // The filters of the channel are listed in signal order, not by number.
            Assert.Equal(new object[] { "Filter 2", "Filter 0" }, pool.cb_TFFilterSlection.Items.Cast<object>());
            Assert.Equal(2, pool.paramEQControlTF.Frequencyarray.Length);

            // Index 1 is Filter 0.
            pool.cb_TFFilterSlection.SelectedIndex = 1;
            int before = filterChanges;
            Field<MySpinText>("mySpinTextFreqTF").CurrentValue = 500;
            // Setting the frequency on this page writes filter 0's pool entry and the curve's
            // second point. It also raises one change event and makes filter 0 current.
            Assert.Equal(500, Pool("frequencies")[0][0]);
            Assert.Equal(500, pool.paramEQControlTF.Frequencyarray[1]);
            Assert.Equal(before + 1, filterChanges);
            Assert.Equal(0, pool.GetCurrentFiltForParamUpdate(0));
        }

        [Fact]
        public void DownloadGivesTheConnectionTables()
        {
            Wire();
            int[] valid = new int[2], order = new int[300], connection = new int[300], input = new int[300], output = new int[16];
            // Added after the counter, so it fills the arrays during the same ConnectionChanged
            // event that the download raises.
            pool.ConnectionChanged += delegate { pool.GetConnectionInfo(valid, order, connection, input, output); };
            Click("bt_DownLoad");
            Assert.Equal(1, downloads);
            Assert.Equal(new[] { 2, 1 }, valid);
            Assert.Equal(new[] { 1, 0xFF, 0, 0xFF, 0xFF }, order.Take(5));
            Assert.Equal(new[] { 2, 0 }, connection.Take(2));
            Assert.Equal(new[] { 0, 1 }, input.Take(2));
            Assert.Equal(new[] { 2, 1 + 5 }, output.Take(2));
        }

        [Fact]
        public void FilterCountWidgetKeepsOneToThreeHundred()
        {
            // The count widget is created on its own, outside the form.
            BiquadPoolCTRL count = new BiquadPoolCTRL();
            int changes = 0;
            count.nNumfilterChanged += delegate { changes++; };
            Assert.Equal(5, count.nNumFilter);
            // Values outside 1 to 300 are clamped: 500 becomes 300 and 0 becomes 1.
            count.nNumFilter = 500;
            Assert.Equal(300, count.nNumFilter);
            count.nNumFilter = 0;
            Assert.Equal(1, count.nNumFilter);
            // Each clamped set still counts as a change, which gives two events.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ResponseCurveAndSpinnerLimits()
        {
            // As called here, the arguments are a type number, a frequency, Q, a gain in dB and
            // the frequency to evaluate. Type 0 gives about -3 dB at the frequency and near 0 dB
            // at 30 Hz. Type 2 reaches its +6 dB gain there, type 1 shows its -6 dB at 20 kHz, and
            // type 3 falls below -60 dB at the frequency.
            Assert.InRange(ParamEQControl.MagnitudeDb(0, 1000, 0.707, 0, 1000), -3.2, -2.8);
            Assert.InRange(ParamEQControl.MagnitudeDb(0, 1000, 0.707, 0, 30), -0.1, 0.1);
            Assert.InRange(ParamEQControl.MagnitudeDb(2, 1000, 2, 6, 1000), 5.9, 6.1);
            Assert.InRange(ParamEQControl.MagnitudeDb(1, 1000, 0.707, -6, 20000), -6.2, -5.8);
            Assert.True(ParamEQControl.MagnitudeDb(3, 1000, 2, 0, 1000) < -60);

            MySpinText q = Field<MySpinText>("mySpinTextQ");
            // Q is held within 0.01 to 20 and kept to two decimals: 50 gives 20, 0 gives 0.01 and
            // 1.234 gives 1.23.
            q.CurrentValue = 50;
            Assert.Equal(20, q.CurrentValue);
            q.CurrentValue = 0;
            Assert.Equal(0.01, q.CurrentValue);
            q.CurrentValue = 1.234;
            Assert.Equal(1.23, q.CurrentValue);
        }
    }
}
