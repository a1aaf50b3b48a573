/*
 * Provides a dialog for editing a pool of biquad filters and the wiring between them across up to
 * eight schematic tabs. Each tab page holds a Stud.multipletabs canvas, and per-tab lists keep
 * each pool filter's frequency, type, boost and Q. The pool-design page edits one filter at a time
 * through slot 0 of paramEQControl1. The transfer-function page parses the current tab's wiring,
 * traces the chain of filters behind one output, and shows that chain in paramEQControlTF. Edits
 * made through the combos, spinners and graphs write to the shared lists and raise
 * FilterConfigChanged, while guard flags stop the controls from echoing each other's writes. A
 * host sets nNumInput, nNumOutput and nNumFilters before the form loads, and it reads the wiring
 * back through GetConnectionInfo.
 */
namespace WeldeLin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Code finds tabs by key, not by position. Each schematic page and its canvas child are named
    /// with the page's index as a string, and every lookup uses "" + index. Adding or removing a
    /// tab must therefore keep those names equal to the positions.
    /// </summary>
    public class BiquadPoolConfig : Form
    {
        // Fields
        protected readonly int MaxFilters;
        /// <summary>
        /// Indexed first by schematic tab (0 to 7), then by pool filter number. OnLoad fills each
        /// list with nNumFilters entries, so both the pool-page combo index and the number parsed
        /// from a transfer-function "Filter N" item index it directly.
        /// </summary>
        private List<double>[] frequencies;
        /// <summary>
        /// Each entry is a selected index of the type combo, from 0 for LPF up to 4 for SHELF.
        /// Wherever a filter is shown, 3 (NOTCH) and 4 (SHELF) disable the boost spinner.
        /// </summary>
        private List<int>[] types;
        private List<double>[] boosts;
        private List<double>[] Qs;
        /// <summary>
        /// GenerateCode fills this in Parse_Connection. Element 0 is the number of filters placed
        /// in ConnectionOrderFilter, and element 1 is the number of outputs placed in
        /// ConnectionOrderOutput.
        /// </summary>
        public int[] ValidCount;
        /// <summary>
        /// Maps a pool filter number to its position in the processing order. Filters that
        /// GenerateCode did not place keep 0xff.
        /// </summary>
        public int[] FilterOrder;
        public int[] ConnectionOrderFilter;
        public int[] ConnectionOrderOutput;
        /// <summary>
        /// For each position in the processing order, holds the port feeding that filter. Filter
        /// ports are renumbered to order position plus nNumInput.
        /// </summary>
        public int[] FinalInputConnection;
        /// <summary>
        /// For each output, holds its source port in the same numbering as FinalInputConnection, or
        /// nNumInput + nNumFilters when nothing is wired to it.
        /// </summary>
        public int[] FinalOutputConnection;
        /// <summary>
        /// For each tab, holds the pool filter last chosen in cb_FilterSelection, which is restored
        /// when the pool page is shown again for that tab.
        /// </summary>
        public int[] CurrFilterForAllMix;
        /// <summary>
        /// Code raises the four pool-page flags while it writes to the combos and spinners itself.
        /// The change handlers then return early instead of storing the value again and raising
        /// FilterConfigChanged a second time.
        /// </summary>
        private bool filterchangedfromgraph;
        private bool frequencychanged;
        private bool qchanged;
        private bool boostchanged;
        /// <summary>
        /// Rebuilt by Parse_Connection_For_TF. For each of 16 outputs, it lists the pool filters on
        /// the path from that output back to an input, nearest the output first.
        /// </summary>
        private List<int>[] FiltersInEachOutput;
        /// <summary>
        /// These are the channel and filter combo positions saved when the user leaves the
        /// transfer-function page. They are reused when the page is rebuilt and fall back to 0 if
        /// the new list is shorter.
        /// </summary>
        private int TFCurrentChSelectedIndex;
        private int TFCurrentFilterSelectedIndex;
        /// <summary>
        /// These flags play the same guard role as the pool-page flags, but for the
        /// transfer-function combos, spinners and graph.
        /// </summary>
        private bool TF_filterchangedfromgraph;
        private bool TF_frequencychanged;
        private bool TF_qchanged;
        private bool TF_boostchanged;
        private bool TF_parameterchanged;
        private IContainer components;
        private System.Windows.Forms.TabControl tabControl1;
        private NewButton bt_RemoveTab;
        private NewButton bt_DownLoad;
        private NewButton bt_AddTab;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ToolTip BPToolTip;
        private System.Windows.Forms.TabControl TabControl_FilterDesign;
        private System.Windows.Forms.TabPage tbPage_PoolDesign;
        private System.Windows.Forms.Panel FilterConfig_panel;
        private System.Windows.Forms.ComboBox cb_FilterConfig;
        public System.Windows.Forms.ComboBox cb_FilterSelection;
        private MySpinText mySpinTextFreq;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private MySpinText mySpinTextQ;
        private MySpinText mySpinTextBoost;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tbPage_TFTune;
        private System.Windows.Forms.Panel TF_panel;
        private System.Windows.Forms.ComboBox cb_TFFilterConfig;
        public System.Windows.Forms.ComboBox cb_TFChannelSel;
        public System.Windows.Forms.ComboBox cb_TFFilterSlection;
        private MySpinText mySpinTextFreqTF;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private MySpinText mySpinTextQTF;
        private MySpinText mySpinTextBoostTF;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private NewButton bt_TFRefresh;

        // Properties
        public int CurrentTabIndex
        {
            get
            {
                return this.tabControl1.SelectedIndex;
            }
            // The setter clamps the value into the existing range: with three tabs, 5 selects tab
            // 2 and -1 selects tab 0.
            set
            {
                int index = value;
                if (index < 0)
                {
                    index = 0;
                }
                if (index >= this.tabControl1.TabCount)
                {
                    index = this.tabControl1.TabCount - 1;
                }
                this.tabControl1.SelectedIndex = index;
            }
        }

        public int nTotalTab
        {
            get
            {
                return this.tabControl1.TabCount;
            }
            // The setter ignores its value. The count changes only through the add and remove
            // buttons or PopulateTab.
            set
            {
            }
        }
        public BiquadPoolConfig()
        {
            // MaxFilters sizes FilterOrder, ConnectionOrderFilter and FinalInputConnection, so
            // nNumFilters must stay at or below 300.
            this.MaxFilters = 300;
            this.InitializeComponent();
            // These defaults hold until the host overwrites the public counts, which must happen
            // before OnLoad sizes the lists and builds the first canvas.
            this.nNumInput = 1;
            this.nNumOutput = 1;
            this.nNumFilters = 5;
        }

        /// <summary>
        /// Sizes the per-tab filter lists and the connection tables from nNumInput, nNumOutput and
        /// nNumFilters, lists the pool filters and opens the first schematic tab, so a host sets
        /// those counts before it shows the form. New filters are an LPF at 1000 Hz, Q 0.71, 0 dB,
        /// the spinners' starting values.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // The eight slots match the limit of eight schematic tabs enforced by bt_AddTabClick
            // and PopulateTab.
            this.frequencies = new List<double>[8];
            this.types = new List<int>[8];
            this.boosts = new List<double>[8];
            this.Qs = new List<double>[8];
            for (int t = 0; t < 8; t++)
            {
                this.frequencies[t] = new List<double>();
                this.types[t] = new List<int>();
                this.boosts[t] = new List<double>();
                this.Qs[t] = new List<double>();
                for (int i = 0; i < this.nNumFilters; i++)
                {
                    this.frequencies[t].Add(1000.0);
                    this.types[t].Add(0);
                    this.boosts[t].Add(0.0);
                    this.Qs[t].Add(0.71);
                }
            }
            this.ValidCount = new int[2];
            this.FilterOrder = new int[this.MaxFilters];
            this.ConnectionOrderFilter = new int[this.MaxFilters];
            this.FinalInputConnection = new int[this.MaxFilters];
            // The output tables hold 16 entries, as does FiltersInEachOutput, so nNumOutput must
            // stay at or below 16.
            this.ConnectionOrderOutput = new int[16];
            this.FinalOutputConnection = new int[16];
            this.CurrFilterForAllMix = new int[8];
            // Items read "Filter 0" to "Filter N-1", so a combo index equals the pool filter
            // number used to index the per-tab lists.
            for (int i = 0; i < this.nNumFilters; i++)
            {
                this.cb_FilterSelection.Items.Add("Filter " + i);
            }
            // This creates tab 0. With only one tab there is nothing to remove, so the remove
            // button starts disabled.
            this.bt_AddTabClick(this, e);
            this.bt_RemoveTab.Enabled = false;
            // The pool page is selected at this point, so this call loads tab 0's current filter
            // into the controls and attaches the pool-page handlers.
            this.TabControl_FilterDesign_SelectedIndexChanged(null, null);
            base.OnLoad(e);
        }

        /// <summary>
        /// Builds a page and a canvas sized from the current counts and names both by the new
        /// index, so the third tab gets "2". Once eight tabs exist, the add button is disabled and
        /// further clicks do nothing.
        /// </summary>
        private void bt_AddTabClick(object sender, EventArgs e)
        {
            if (this.tabControl1.TabCount < 8)
            {
                TabPage page = new TabPage();
                page.Location = new Point(4, 22);
                // TabCount before the page is added equals the index the page will have, which
                // keeps the name-equals-index rule.
                page.Name = "" + this.tabControl1.TabCount;
                page.Padding = new Padding(3);
                page.Size = new Size(1107, 675);
                page.TabIndex = 0;
                page.Text = "" + this.tabControl1.TabCount;
                page.UseVisualStyleBackColor = true;
                Stud.multipletabs tabletabs = new Stud.multipletabs(this.nNumInput, this.nNumOutput, this.nNumFilters);
                tabletabs.Dock = DockStyle.Right;
                tabletabs.Location = new Point(820, 0);
                tabletabs.Name = "" + this.tabControl1.TabCount;
                tabletabs.Size = new Size(540, 500);
                tabletabs.TabIndex = 0;
                // Every toolbox category of the new canvas starts opened.
                foreach (IP.Components.Toolbox.Tab tab in tabletabs.hostToolbox1.Categories)
                {
                    tab.Opened = true;
                }
                page.Controls.Add(tabletabs);
                this.tabControl1.Controls.Add(page);
                this.bt_RemoveTab.Enabled = true;
                if (this.tabControl1.TabCount >= 8)
                {
                    this.bt_AddTab.Enabled = false;
                }
            }
        }

        /// <summary>
        /// ConnectionChanged is invoked with no null check, so a click with no handler attached
        /// throws NullReferenceException.
        /// </summary>
        private void bt_DownloadClick(object sender, EventArgs e)
        {
            this.ConnectionChanged(sender, e);
        }

        /// <summary>
        /// Re-opens every toolbox category on the selected tab. A page whose child is not keyed by
        /// the page's index is left as it is.
        /// </summary>
        private void bt_ExpandToolBoxClick(object sender, EventArgs e)
        {
            TabPage page = this.tabControl1.TabPages[this.tabControl1.SelectedIndex];
            Stud.multipletabs tabletabs = null;
            if (page.Controls.ContainsKey("" + this.tabControl1.SelectedIndex))
            {
                tabletabs = (Stud.multipletabs)page.Controls["" + this.tabControl1.SelectedIndex];
                foreach (IP.Components.Toolbox.Tab tab in tabletabs.hostToolbox1.Categories)
                {
                    tab.Opened = true;
                }
            }
        }

        /// <summary>
        /// Copies all bytes of BPStorage.bin from the working directory into a memory stream, then
        /// passes that stream to the selected canvas's Load along with the file name chosen in the
        /// dialog. BPStorage.bin is opened before the try block, so a failure to open it propagates
        /// to the caller instead of reaching the message box. A second Close on the same FileStream
        /// has no further effect.
        /// </summary>
        private void bt_LoadClick(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                System.IO.Stream loadedSchematics = new MemoryStream();
                FileStream stream = new FileStream("BPStorage.bin", FileMode.Open);
                try
                {
                    MemoryStream buffer = new MemoryStream();
                    stream.CopyTo(buffer);
                    byte[] loadByte = buffer.ToArray();
                    // Both seeks matter: the first writes the copy from the start, and the second
                    // leaves the stream at the beginning of the copied bytes when Load receives
                    // it.
                    loadedSchematics.Seek(0L, SeekOrigin.Begin);
                    loadedSchematics.Write(loadByte, 0, loadByte.Length);
                    loadedSchematics.Flush();
                    loadedSchematics.Seek(0L, SeekOrigin.Begin);
                    if (loadedSchematics != null)
                    {
                        TabPage page = this.tabControl1.TabPages[this.tabControl1.SelectedIndex];
                        if (page.Controls.ContainsKey("" + this.tabControl1.SelectedIndex))
                        {
                            Stud.multipletabs tabletabs = (Stud.multipletabs)page.Controls["" + this.tabControl1.SelectedIndex];
                            Stud.FxStudCtrl selectedControl = tabletabs.SelectedControl;
                            selectedControl.Load(loadedSchematics, fileName);
                            stream.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "Restore");
                }
                finally
                {
                    stream.Close();
                    if (loadedSchematics != null)
                    {
                        loadedSchematics.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks the canvas on every tab by calling RemoveFilter, RemoveInput and RemoveOutput
        /// the given number of times each. PopulateTab uses this to drop the parts it built only so
        /// that a loaded schematic would fit.
        /// </summary>
        private void bt_RemoveComponents(int nFilt, int nInput, int nOutput)
        {
            for (int i = 0; i < this.tabControl1.TabCount; i++)
            {
                TabPage page = this.tabControl1.TabPages["" + i];
                Stud.multipletabs tabletabs = (Stud.multipletabs)page.Controls["" + i];
                if (tabletabs != null)
                {
                    for (int j = 0; j < nFilt; j++)
                    {
                        tabletabs.RemoveFilter();
                    }
                    for (int k = 0; k < nInput; k++)
                    {
                        tabletabs.RemoveInput();
                    }
                    for (int m = 0; m < nOutput; m++)
                    {
                        tabletabs.RemoveOutput();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected tab and keeps the selection at the same position, or on the new
        /// last tab. It then renames every page from that position onward so the names again equal
        /// the indexes. For example, with tabs "0", "1" and "2", removing 1 leaves the old "2" at
        /// index 1; it is found by its old key and renamed "1" together with its canvas.
        /// </summary>
        private void bt_RemoveTabClick(object sender, EventArgs e)
        {
            int selectedIndex = this.tabControl1.SelectedIndex;
            // The last remaining tab cannot be removed.
            if (this.tabControl1.TabCount > 1)
            {
                this.tabControl1.Controls.Remove(this.tabControl1.TabPages[selectedIndex]);
                if (selectedIndex < this.tabControl1.TabCount)
                {
                    this.tabControl1.SelectedIndex = selectedIndex;
                }
                else
                {
                    this.tabControl1.SelectedIndex = this.tabControl1.TabCount - 1;
                }
            }
            this.bt_AddTab.Enabled = true;
            for (int i = this.tabControl1.SelectedIndex; i < this.tabControl1.TabCount; i++)
            {
                // The old text is read before renaming because it is still the key of the canvas
                // on that page.
                string key = this.tabControl1.TabPages[i].Text;
                this.tabControl1.TabPages[i].Text = "" + i;
                this.tabControl1.TabPages[i].Name = "" + i;
                Stud.multipletabs tabletabs = (Stud.multipletabs)this.tabControl1.TabPages[i].Controls[key];
                tabletabs.Name = "" + i;
            }
            // When one tab is left, the remove button is disabled.
            if (this.tabControl1.TabCount == 1)
            {
                this.tabControl1.SelectedIndex = 0;
                this.bt_RemoveTab.Enabled = false;
            }
        }

        /// <summary>
        /// Stores the selected canvas into a memory stream and into the chosen file. It then reads
        /// the file back and replaces the contents of BPStorage.bin with those bytes, which is the
        /// file bt_LoadClick reads. The dialog offers the document's name when it has one.
        /// BPStorage.bin is opened before the dialog and is closed at the end even when the user
        /// cancels.
        /// </summary>
        private void bt_SaveClick(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            TabPage page = this.tabControl1.TabPages[this.tabControl1.SelectedIndex];
            if (page.Controls.ContainsKey("" + this.tabControl1.SelectedIndex))
            {
                Stud.multipletabs tabletabs = (Stud.multipletabs)page.Controls["" + this.tabControl1.SelectedIndex];
                Stud.FxStudCtrl selectedControl = tabletabs.SelectedControl;
                Stud.FxStudDoc document = selectedControl.fxView1.Document as Stud.FxStudDoc;
                FileStream stream = new FileStream("BPStorage.bin", FileMode.OpenOrCreate);
                if (document.Name != "")
                {
                    dialog.FileName = document.Name;
                }
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string fileName = dialog.FileName;
                    FileStream fio = null;
                    Stream saveStream = new System.IO.MemoryStream();
                    try
                    {
                        // File.Open with only a mode opens the file for both reading and writing,
                        // which the read-back below needs.
                        fio = File.Open(fileName, FileMode.Create);
                        Stud.FxStudCtrl currentControl = tabletabs.SelectedControl;
                        currentControl.Store(saveStream, fileName);
                        currentControl.Store(fio, fileName);
                        byte[] savedBytes = new byte[fio.Length];
                        fio.Seek(0L, SeekOrigin.Begin);
                        fio.Read(savedBytes, 0, (int)fio.Length);
                        // SetLength(0) drops any older, longer contents before the new bytes are
                        // written.
                        stream.SetLength(0L);
                        stream.Write(savedBytes, 0, savedBytes.Length);
                        stream.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, "Save As");
                    }
                    finally
                    {
                        if (fio != null)
                        {
                            fio.Close();
                        }
                    }
                }
                stream.Close();
            }
        }

        /// <summary>
        /// Reruns the page refresh for whichever design page is selected, with the page-change
        /// handler detached for the duration. This lets the transfer-function page pick up wiring
        /// that changed since it was opened.
        /// </summary>
        private void bt_TFRefreshClick(object sender, EventArgs e)
        {
            this.TabControl_FilterDesign.SelectedIndexChanged -= new EventHandler(this.TabControl_FilterDesign_SelectedIndexChanged);
            this.TabControl_FilterDesign_SelectedIndexChanged(null, null);
            this.TabControl_FilterDesign.SelectedIndexChanged += new EventHandler(this.TabControl_FilterDesign_SelectedIndexChanged);
        }
        /// <summary>
        /// A new channel rebuilds the graph from scratch. The old graph is replaced, "Channel n" is
        /// parsed to output n, and the graph's FilterSelected handler stays detached while
        /// TF_TuningInit adds the chain's filters and selects one.
        /// </summary>
        private void cb_TFChannelSel_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.reset_TFWindow();
            this.paramEQControlTF.FilterSelected -= new EventHandler(this.paramEQControlTF_FilterSelected);
            int filterIndexTF = this.GetFilterIndexTF(this.cb_TFChannelSel.SelectedItem.ToString());
            this.TF_TuningInit(filterIndexTF);
            this.paramEQControlTF.FilterSelected += new EventHandler(this.paramEQControlTF_FilterSelected);
        }

        /// <summary>
        /// Two different indexes are used here: the graph arrays take the combo position, while the
        /// stored type takes the pool number parsed from the item text. For example, with items
        /// "Filter 1" and "Filter 3", picking the second gives position 1 but pool filter 3.
        /// Choosing NOTCH or SHELF sets the graph's boost to 0 and moves the point to 0 dB, but
        /// leaves the stored boost unchanged.
        /// </summary>
        private void cb_TFFilterConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.TF_frequencychanged && !this.TF_filterchangedfromgraph)
            {
                this.TF_filterchangedfromgraph = true;
                this.TF_frequencychanged = true;
                this.TF_qchanged = true;
                this.TF_boostchanged = true;
                int filterIndexTF = this.GetFilterIndexTF(this.cb_TFFilterSlection.SelectedItem.ToString());
                this.types[this.CurrentTabIndex][filterIndexTF] = this.cb_TFFilterConfig.SelectedIndex;
                int selectedIndex = this.cb_TFFilterSlection.SelectedIndex;
                this.paramEQControlTF.Typearray[selectedIndex] = this.cb_TFFilterConfig.SelectedIndex;
                if ((this.paramEQControlTF.Typearray[selectedIndex] == 3) || (this.paramEQControlTF.Typearray[selectedIndex] == 4))
                {
                    this.mySpinTextBoostTF.Enabled = false;
                }
                else
                {
                    this.mySpinTextBoostTF.Enabled = true;
                }
                this.mySpinTextFreqTF.CurrentValue = this.paramEQControlTF.Frequencyarray[selectedIndex];
                this.mySpinTextQTF.CurrentValue = this.paramEQControlTF.Qarray[selectedIndex];
                if ((this.paramEQControlTF.Typearray[selectedIndex] == 4) || (this.paramEQControlTF.Typearray[selectedIndex] == 3))
                {
                    this.mySpinTextBoostTF.CurrentValue = 0.0;
                    this.paramEQControlTF.Boostarray[selectedIndex] = 0.0;
                    this.paramEQControlTF.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex], this.mySpinTextFreqTF.CurrentValue, 0.0);
                }
                // The selected curve is redrawn before composite is called and the graph is
                // invalidated.
                this.paramEQControlTF.Redraw(selectedIndex);
                this.paramEQControlTF.composite();
                this.paramEQControlTF.Invalidate();
                base.Invalidate();
                this.TF_filterchangedfromgraph = false;
                this.TF_frequencychanged = false;
                this.TF_qchanged = false;
                this.TF_boostchanged = false;
                // The flags are lowered before the event is raised, so a handler that changes
                // these controls is acted on.
                this.UpdateFilterConfigChange(sender, e);
            }
        }

        /// <summary>
        /// Makes the chosen filter the graph's moving and selected point, then loads its graph
        /// values into the type combo and spinners with the flags raised so none of those handlers
        /// writes back. Only positions 0 to 5 have a colour; later positions keep the previous
        /// colour. This handler stores nothing and raises no event.
        /// </summary>
        private void cb_TFFilterSlection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.TF_frequencychanged && !this.TF_filterchangedfromgraph)
            {
                int selectedIndex = this.cb_TFFilterSlection.SelectedIndex;
                this.paramEQControlTF.movingindex = selectedIndex;
                this.paramEQControlTF.Removeindex = selectedIndex;
                this.TF_filterchangedfromgraph = true;
                this.cb_TFFilterConfig.SelectedIndex = this.paramEQControlTF.Typearray[selectedIndex];
                if ((this.paramEQControlTF.Typearray[selectedIndex] == 3) || (this.paramEQControlTF.Typearray[selectedIndex] == 4))
                {
                    this.mySpinTextBoostTF.Enabled = false;
                }
                else
                {
                    this.mySpinTextBoostTF.Enabled = true;
                }
                this.TF_frequencychanged = true;
                this.mySpinTextFreqTF.CurrentValue = this.paramEQControlTF.Frequencyarray[selectedIndex];
                this.TF_qchanged = true;
                this.mySpinTextQTF.CurrentValue = this.paramEQControlTF.Qarray[selectedIndex];
                this.TF_boostchanged = true;
                this.mySpinTextBoostTF.CurrentValue = this.paramEQControlTF.Boostarray[selectedIndex];
                switch (selectedIndex)
                {
                    case 0:
                        this.cb_TFFilterSlection.BackColor = Color.Fuchsia;
                        break;

                    case 1:
                        this.cb_TFFilterSlection.BackColor = Color.DarkKhaki;
                        break;

                    case 2:
                        this.cb_TFFilterSlection.BackColor = Color.Gold;
                        break;

                    case 3:
                        this.cb_TFFilterSlection.BackColor = Color.Blue;
                        break;

                    case 4:
                        this.cb_TFFilterSlection.BackColor = Color.DarkSalmon;
                        break;

                    case 5:
                        this.cb_TFFilterSlection.BackColor = Color.PaleGreen;
                        break;
                }
                base.Invalidate();
                this.TF_frequencychanged = false;
                this.TF_filterchangedfromgraph = false;
                this.TF_qchanged = false;
                this.TF_boostchanged = false;
            }
        }

        /// <summary>
        /// The pool page shows one filter at a time in slot 0 of paramEQControl1, so the graph
        /// arrays are written at slot 0 while storage uses the filter combo's index. Choosing NOTCH
        /// (3) or SHELF (4) disables boost and moves the point to 0 dB at its current frequency.
        /// </summary>
        private void cbFilterConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.frequencychanged && !this.filterchangedfromgraph)
            {
                this.filterchangedfromgraph = true;
                this.frequencychanged = true;
                this.qchanged = true;
                this.boostchanged = true;
                int slot = 0;
                int selectedIndex = this.cb_FilterSelection.SelectedIndex;
                this.types[this.CurrentTabIndex][selectedIndex] = this.cb_FilterConfig.SelectedIndex;
                this.paramEQControl1.Typearray[slot] = this.cb_FilterConfig.SelectedIndex;
                if ((this.paramEQControl1.Typearray[slot] == 3) || (this.paramEQControl1.Typearray[slot] == 4))
                {
                    this.mySpinTextBoost.Enabled = false;
                }
                else
                {
                    this.mySpinTextBoost.Enabled = true;
                }
                this.mySpinTextFreq.CurrentValue = this.paramEQControl1.Frequencyarray[slot];
                this.mySpinTextQ.CurrentValue = this.paramEQControl1.Qarray[slot];
                if ((this.paramEQControl1.Typearray[slot] == 4) || (this.paramEQControl1.Typearray[slot] == 3))
                {
                    this.mySpinTextBoost.CurrentValue = 0.0;
                    this.paramEQControl1.Boostarray[slot] = 0.0;
                    this.paramEQControl1.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot], this.mySpinTextFreq.CurrentValue, 0.0);
                }
                this.paramEQControl1.Redraw(slot);
                this.paramEQControl1.composite();
                this.paramEQControl1.Invalidate();
                base.Invalidate();
                this.filterchangedfromgraph = false;
                this.frequencychanged = false;
                this.qchanged = false;
                this.boostchanged = false;
                this.UpdateFilterConfigChange(sender, e);
            }
        }

        /// <summary>
        /// Records the choice for the current tab even when the guards are raised. Otherwise it
        /// copies the stored frequency, Q, boost and type into slot 0 and pushes them to the combo
        /// and spinners with all flags raised. For NOTCH and SHELF the shown and graphed boost is
        /// 0, while the stored boost keeps its value. The final MoveDataPoint places the point at
        /// the spinners' frequency and boost before the redraw.
        /// </summary>
        private void cbFilterSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CurrFilterForAllMix[this.CurrentTabIndex] = this.cb_FilterSelection.SelectedIndex;
            if (!this.frequencychanged && !this.filterchangedfromgraph)
            {
                int slot = 0;
                int selectedIndex = this.cb_FilterSelection.SelectedIndex;
                this.paramEQControl1.Frequencyarray[slot] = this.frequencies[this.CurrentTabIndex][selectedIndex];
                this.paramEQControl1.Qarray[slot] = this.Qs[this.CurrentTabIndex][selectedIndex];
                this.paramEQControl1.Boostarray[slot] = this.boosts[this.CurrentTabIndex][selectedIndex];
                this.paramEQControl1.Typearray[slot] = this.types[this.CurrentTabIndex][selectedIndex];
                this.filterchangedfromgraph = true;
                // filterchangedfromgraph is already raised, so the type combo's handler returns
                // without writing the type back.
                this.cb_FilterConfig.SelectedIndex = this.paramEQControl1.Typearray[slot];
                if ((this.paramEQControl1.Typearray[slot] == 3) || (this.paramEQControl1.Typearray[slot] == 4))
                {
                    this.mySpinTextBoost.Enabled = false;
                }
                else
                {
                    this.mySpinTextBoost.Enabled = true;
                }
                this.frequencychanged = true;
                this.mySpinTextFreq.CurrentValue = this.paramEQControl1.Frequencyarray[slot];
                this.qchanged = true;
                this.mySpinTextQ.CurrentValue = this.paramEQControl1.Qarray[slot];
                this.boostchanged = true;
                this.mySpinTextBoost.CurrentValue = this.paramEQControl1.Boostarray[slot];
                if ((this.paramEQControl1.Typearray[slot] == 4) || (this.paramEQControl1.Typearray[slot] == 3))
                {
                    this.mySpinTextBoost.CurrentValue = 0.0;
                    this.paramEQControl1.Boostarray[slot] = 0.0;
                    this.paramEQControl1.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot], this.mySpinTextFreq.CurrentValue, 0.0);
                }
                this.paramEQControl1.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot], this.mySpinTextFreq.CurrentValue, this.mySpinTextBoost.CurrentValue);
                this.paramEQControl1.Redraw(slot);
                this.paramEQControl1.composite();
                this.paramEQControl1.Invalidate();
                base.Invalidate();
                this.frequencychanged = false;
                this.filterchangedfromgraph = false;
                this.qchanged = false;
                this.boostchanged = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Parses the selected tab's wiring and copies the results into the caller's arrays, with
        /// ConnectionOrderFilter going to ConnectionOrder1. Each destination must be at least as
        /// long as its source, or Array.CopyTo throws ArgumentException. That means 2 entries for
        /// ValidCount1, 300 for the three filter arrays and 16 for FinalOutputConnection1.
        /// </summary>
        public void GetConnectionInfo(int[] ValidCount1, int[] FilterOrder1, int[] ConnectionOrder1, int[] FinalInputConnection1, int[] FinalOutputConnection1)
        {
            this.Parse_Connection();
            this.ValidCount.CopyTo(ValidCount1, 0);
            this.FilterOrder.CopyTo(FilterOrder1, 0);
            this.FinalInputConnection.CopyTo(FinalInputConnection1, 0);
            this.ConnectionOrderFilter.CopyTo(ConnectionOrder1, 0);
            this.FinalOutputConnection.CopyTo(FinalOutputConnection1, 0);
        }

        /// <summary>
        /// On the transfer-function page (index 1), returns the pool number of the selected chain
        /// filter, and the filter combo must have a selection. On the pool page, returns the
        /// remembered filter for the given tab; only this case uses the argument.
        /// </summary>
        public int GetCurrentFiltForParamUpdate(int nCurrenttab)
        {
            if (this.TabControl_FilterDesign.SelectedIndex == 1)
            {
                return this.GetFilterIndexTF(this.cb_TFFilterSlection.SelectedItem.ToString());
            }
            return this.CurrFilterForAllMix[nCurrenttab];
        }

        /// <summary>
        /// Splitting on an empty separator array splits on whitespace, so "Filter 3" gives 3 and
        /// "Channel 2" gives 2. Text with no space throws IndexOutOfRangeException at element 1,
        /// and a non-numeric second word throws FormatException.
        /// </summary>
        private int GetFilterIndexTF(string FilterName)
        {
            string[] strArray = FilterName.Split(new char[0]);
            return Convert.ToInt32(strArray[1]);
        }

        /// <summary>
        /// The destination needs at least 8 entries, one per possible tab.
        /// </summary>
        public void GetFilterIndex(int[] currFilter)
        {
            this.CurrFilterForAllMix.CopyTo(currFilter, 0);
        }

        public int GetNumFilter()
        {
            return this.nNumFilters;
        }

        /// <summary>
        /// Builds the fixed controls: the schematic tab strip and the two design pages. Each design
        /// page has a one-filter graph spanning 20 Hz to 25 kHz and ±20 dB, a type combo, and
        /// frequency (10 to 24000), Q (0.01 to 20) and boost (−20 to 20) spinners. The pool graph's
        /// FilterSelected handler is not attached here; PoolDesign_EnableEvent attaches it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.label5 = new System.Windows.Forms.Label();
            this.BPToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.bt_DownLoad = new NewButton();
            this.TabControl_FilterDesign = new System.Windows.Forms.TabControl();
            this.tbPage_PoolDesign = new System.Windows.Forms.TabPage();
            this.FilterConfig_panel = new System.Windows.Forms.Panel();
            this.paramEQControl1 = new ParamEQControl();
            this.cb_FilterConfig = new System.Windows.Forms.ComboBox();
            this.cb_FilterSelection = new System.Windows.Forms.ComboBox();
            this.mySpinTextFreq = new MySpinText();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.mySpinTextQ = new MySpinText();
            this.mySpinTextBoost = new MySpinText();
            this.label2 = new System.Windows.Forms.Label();
            this.tbPage_TFTune = new System.Windows.Forms.TabPage();
            this.TF_panel = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.paramEQControlTF = new ParamEQControl();
            this.cb_TFFilterConfig = new System.Windows.Forms.ComboBox();
            this.cb_TFChannelSel = new System.Windows.Forms.ComboBox();
            this.cb_TFFilterSlection = new System.Windows.Forms.ComboBox();
            this.bt_TFRefresh = new NewButton();
            this.mySpinTextFreqTF = new MySpinText();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.mySpinTextQTF = new MySpinText();
            this.mySpinTextBoostTF = new MySpinText();
            this.label9 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.bt_RemoveTab = new NewButton();
            this.bt_AddTab = new NewButton();
            this.TabControl_FilterDesign.SuspendLayout();
            this.tbPage_PoolDesign.SuspendLayout();
            this.FilterConfig_panel.SuspendLayout();
            this.tbPage_TFTune.SuspendLayout();
            this.TF_panel.SuspendLayout();
            base.SuspendLayout();
            this.tabControl1.ItemSize = new Size(0, 22);
            this.tabControl1.Location = new Point(1, 6);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(968, 599);
            this.tabControl1.TabIndex = 18;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            this.label5.AutoSize = true;
            this.label5.ForeColor = SystemColors.ControlDarkDark;
            this.label5.Location = new Point(649, 8);
            this.label5.Name = "label5";
            this.label5.Size = new Size(86, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "BIQUAD POOL ";
            this.bt_DownLoad.ArrowUpOrDown = ArrowDirection.Down;
            this.bt_DownLoad.BText = "Download";
            this.bt_DownLoad.ButtonColor = Color.AliceBlue;
            this.bt_DownLoad.ButtonDark = Color.LightSteelBlue;
            this.bt_DownLoad.ButtonLight = Color.White;
            this.bt_DownLoad.Font = new Font("Microsoft Sans Serif", 6.75f);
            this.bt_DownLoad.Location = new Point(838, 2);
            this.bt_DownLoad.Name = "bt_DownLoad";
            this.bt_DownLoad.Pressed = false;
            this.bt_DownLoad.ShowArrow = false;
            this.bt_DownLoad.ShowText = true;
            this.bt_DownLoad.Size = new Size(76, 27);
            this.bt_DownLoad.TabIndex = 12;
            this.BPToolTip.SetToolTip(this.bt_DownLoad, "Click here to download!");
            this.bt_DownLoad.Click += new EventHandler(this.bt_DownloadClick);
            this.TabControl_FilterDesign.Controls.Add(this.tbPage_PoolDesign);
            this.TabControl_FilterDesign.Controls.Add(this.tbPage_TFTune);
            this.TabControl_FilterDesign.ItemSize = new Size(42, 20);
            this.TabControl_FilterDesign.Location = new Point(4, 36);
            this.TabControl_FilterDesign.Name = "TabControl_FilterDesign";
            this.TabControl_FilterDesign.SelectedIndex = 0;
            this.TabControl_FilterDesign.Size = new Size(419, 569);
            this.TabControl_FilterDesign.TabIndex = 21;
            this.TabControl_FilterDesign.SelectedIndexChanged += new EventHandler(this.TabControl_FilterDesign_SelectedIndexChanged);
            this.tbPage_PoolDesign.BackColor = Color.SeaShell;
            this.tbPage_PoolDesign.Controls.Add(this.FilterConfig_panel);
            this.tbPage_PoolDesign.Location = new Point(4, 24);
            this.tbPage_PoolDesign.Name = "tbPage_PoolDesign";
            this.tbPage_PoolDesign.Padding = new Padding(3);
            this.tbPage_PoolDesign.Size = new Size(411, 541);
            this.tbPage_PoolDesign.TabIndex = 0;
            this.tbPage_PoolDesign.Text = "Biquad Pool Design";
            this.FilterConfig_panel.Controls.Add(this.paramEQControl1);
            this.FilterConfig_panel.Controls.Add(this.cb_FilterConfig);
            this.FilterConfig_panel.Controls.Add(this.cb_FilterSelection);
            this.FilterConfig_panel.Controls.Add(this.mySpinTextFreq);
            this.FilterConfig_panel.Controls.Add(this.label1);
            this.FilterConfig_panel.Controls.Add(this.label3);
            this.FilterConfig_panel.Controls.Add(this.mySpinTextQ);
            this.FilterConfig_panel.Controls.Add(this.mySpinTextBoost);
            this.FilterConfig_panel.Controls.Add(this.label2);
            this.FilterConfig_panel.ForeColor = Color.Black;
            this.FilterConfig_panel.Location = new Point(2, 3);
            this.FilterConfig_panel.Name = "FilterConfig_panel";
            this.FilterConfig_panel.Size = new Size(406, 535);
            this.FilterConfig_panel.TabIndex = 20;
            this.paramEQControl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.paramEQControl1.BackColor = Color.SeaShell;
            this.paramEQControl1.Cursor = Cursors.Default;
            this.paramEQControl1.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.paramEQControl1.ForeColor = Color.SlateGray;
            this.paramEQControl1.GraphBackColor = Color.SeaShell;
            this.paramEQControl1.GraphKey = null;
            this.paramEQControl1.InitialLimits = new Rectangle(0, 0, 0, 0);
            this.paramEQControl1.Location = new Point(1, 75);
            this.paramEQControl1.Name = "paramEQControl1";
            this.paramEQControl1.NumFilters = 1;
            this.paramEQControl1.SelectRect = new Rectangle(0, 0, 0, 0);
            this.paramEQControl1.SetScaleX = WeldeLin.Graphing.scale.Log;
            this.paramEQControl1.SetScaleY = WeldeLin.Graphing.scale.Linear;
            this.paramEQControl1.SetYScale_RHS = WeldeLin.Graphing.scale.Linear;
            this.paramEQControl1.ShowAxisLabels = false;
            this.paramEQControl1.ShowLabels = true;
            this.paramEQControl1.ShowRightYScale = false;
            this.paramEQControl1.ShowXGrid = true;
            this.paramEQControl1.ShowYGrid = true;
            this.paramEQControl1.Size = new Size(403, 457);
            this.paramEQControl1.TabIndex = 0;
            this.paramEQControl1.XAxisLabel = "";
            this.paramEQControl1.XGridColor = Color.SandyBrown;
            this.paramEQControl1.XMaximumValue = 25000.0;
            this.paramEQControl1.XMinimumValue = 20.0;
            this.paramEQControl1.YAxisLabel = "";
            this.paramEQControl1.YAxisLabel_RHS = "";
            this.paramEQControl1.YGridColor = Color.SandyBrown;
            this.paramEQControl1.YMaximumValue = 20.0;
            this.paramEQControl1.YMaximumValue_RHS = 2.0;
            this.paramEQControl1.YMinimumValue = -20.0;
            this.paramEQControl1.YMinimumValue_RHS = -20.0;
            this.paramEQControl1.Zoomable = false;
            this.paramEQControl1.ZoomTool = null;
            this.paramEQControl1.ParameterChanged += new EventHandler(this.paramEQControl1_ParameterChanged);
            this.cb_FilterConfig.FormattingEnabled = true;
            this.cb_FilterConfig.Items.AddRange(new object[] { "LPF", "HPF", "BPF", "NOTCH", "SHELF" });
            this.cb_FilterConfig.Location = new Point(28, 45);
            this.cb_FilterConfig.Name = "cb_FilterConfig";
            this.cb_FilterConfig.Size = new Size(92, 21);
            this.cb_FilterConfig.TabIndex = 1;
            this.cb_FilterConfig.SelectedIndexChanged += new EventHandler(this.cbFilterConfig_SelectedIndexChanged);
            this.cb_FilterSelection.FormattingEnabled = true;
            this.cb_FilterSelection.SelectedIndexChanged += new EventHandler(this.cbFilterSelection_SelectedIndexChanged);
            this.cb_FilterSelection.Location = new Point(28, 8);
            this.cb_FilterSelection.Name = "cb_FilterSelection";
            this.cb_FilterSelection.Size = new Size(92, 21);
            this.cb_FilterSelection.TabIndex = 3;
            this.mySpinTextFreq.ButtonPosition = MySpinText.ButtonPos.left;
            this.mySpinTextFreq.CurrentValue = 1000.0;
            this.mySpinTextFreq.Decimals = 0;
            this.mySpinTextFreq.ForeColor = Color.Gray;
            this.mySpinTextFreq.Increment = 1.0;
            this.mySpinTextFreq.Location = new Point(149, 50);
            this.mySpinTextFreq.Name = "mySpinTextFreq";
            this.mySpinTextFreq.SetArrowDirection = MySpinText.Directions.leftright;
            this.mySpinTextFreq.SetButtonColor = Color.LightSeaGreen;
            this.mySpinTextFreq.SetInitialValue = 1000.0;
            this.mySpinTextFreq.SetMax = 24000.0;
            this.mySpinTextFreq.SetMin = 10.0;
            this.mySpinTextFreq.SetSelectColor = Color.Yellow;
            this.mySpinTextFreq.SetSpeed = 1;
            this.mySpinTextFreq.SetTextBoxColor = SystemColors.Info;
            this.mySpinTextFreq.Size = new Size(60, 20);
            this.mySpinTextFreq.TabIndex = 4;
            this.mySpinTextFreq.TextBoxFont = new Font("Microsoft Sans Serif", 6.75f);
            this.mySpinTextFreq.ValueChanged += new EventHandler(this.mySpinTextFreq_ValueChanged);
            this.label1.AutoSize = true;
            this.label1.ForeColor = SystemColors.ControlDarkDark;
            this.label1.Location = new Point(172, 34);
            this.label1.Name = "label1";
            this.label1.Size = new Size(37, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Freq.";
            this.label3.AutoSize = true;
            this.label3.ForeColor = SystemColors.ControlDarkDark;
            this.label3.Location = new Point(331, 36);
            this.label3.Name = "label3";
            this.label3.Size = new Size(34, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Boost";
            this.mySpinTextQ.ButtonPosition = MySpinText.ButtonPos.left;
            this.mySpinTextQ.CurrentValue = 0.71;
            this.mySpinTextQ.Decimals = 2;
            this.mySpinTextQ.ForeColor = Color.Gray;
            this.mySpinTextQ.Increment = 0.01;
            this.mySpinTextQ.Location = new Point(229, 51);
            this.mySpinTextQ.Name = "mySpinTextQ";
            this.mySpinTextQ.SetArrowDirection = MySpinText.Directions.leftright;
            this.mySpinTextQ.SetButtonColor = Color.Coral;
            this.mySpinTextQ.SetInitialValue = 0.71;
            this.mySpinTextQ.SetMax = 20.0;
            this.mySpinTextQ.SetMin = 0.01;
            this.mySpinTextQ.SetSelectColor = Color.Yellow;
            this.mySpinTextQ.SetSpeed = 1;
            this.mySpinTextQ.SetTextBoxColor = SystemColors.Info;
            this.mySpinTextQ.Size = new Size(60, 20);
            this.mySpinTextQ.TabIndex = 6;
            this.mySpinTextQ.TextBoxFont = new Font("Microsoft Sans Serif", 6.75f);
            this.mySpinTextQ.ValueChanged += new EventHandler(this.mySpinTextQ_ValueChanged);
            this.mySpinTextBoost.ButtonPosition = MySpinText.ButtonPos.left;
            this.mySpinTextBoost.CurrentValue = 0.0;
            this.mySpinTextBoost.Decimals = 1;
            this.mySpinTextBoost.ForeColor = Color.Gray;
            this.mySpinTextBoost.Increment = 0.1;
            this.mySpinTextBoost.Location = new Point(308, 51);
            this.mySpinTextBoost.Name = "mySpinTextBoost";
            this.mySpinTextBoost.SetArrowDirection = MySpinText.Directions.updown;
            this.mySpinTextBoost.SetButtonColor = Color.CornflowerBlue;
            this.mySpinTextBoost.SetInitialValue = 0.0;
            this.mySpinTextBoost.SetMax = 20.0;
            this.mySpinTextBoost.SetMin = -20.0;
            this.mySpinTextBoost.SetSelectColor = Color.Yellow;
            this.mySpinTextBoost.SetSpeed = 1;
            this.mySpinTextBoost.SetTextBoxColor = SystemColors.Info;
            this.mySpinTextBoost.Size = new Size(60, 20);
            this.mySpinTextBoost.TabIndex = 8;
            this.mySpinTextBoost.TextBoxFont = new Font("Microsoft Sans Serif", 6.75f);
            this.mySpinTextBoost.ValueChanged += new EventHandler(this.mySpinTextBoost_ValueChanged);
            this.label2.AutoSize = true;
            this.label2.ForeColor = SystemColors.ControlDarkDark;
            this.label2.Location = new Point(260, 36);
            this.label2.Name = "label2";
            this.label2.Size = new Size(15, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Q";
            this.tbPage_TFTune.BackColor = Color.SeaShell;
            this.tbPage_TFTune.Controls.Add(this.TF_panel);
            this.tbPage_TFTune.Location = new Point(4, 24);
            this.tbPage_TFTune.Name = "tbPage_TFTune";
            this.tbPage_TFTune.Padding = new Padding(3);
            this.tbPage_TFTune.Size = new Size(411, 541);
            this.tbPage_TFTune.TabIndex = 1;
            this.tbPage_TFTune.Text = "Transfer Function Design";
            this.TF_panel.Controls.Add(this.label7);
            this.TF_panel.Controls.Add(this.paramEQControlTF);
            this.TF_panel.Controls.Add(this.cb_TFFilterConfig);
            this.TF_panel.Controls.Add(this.cb_TFChannelSel);
            this.TF_panel.Controls.Add(this.cb_TFFilterSlection);
            this.TF_panel.Controls.Add(this.bt_TFRefresh);
            this.TF_panel.Controls.Add(this.mySpinTextFreqTF);
            this.TF_panel.Controls.Add(this.label6);
            this.TF_panel.Controls.Add(this.label8);
            this.TF_panel.Controls.Add(this.mySpinTextQTF);
            this.TF_panel.Controls.Add(this.mySpinTextBoostTF);
            this.TF_panel.Controls.Add(this.label9);
            this.TF_panel.ForeColor = Color.Black;
            this.TF_panel.Location = new Point(2, 3);
            this.TF_panel.Name = "TF_panel";
            this.TF_panel.Size = new Size(406, 535);
            this.TF_panel.TabIndex = 21;
            this.label7.AutoSize = true;
            this.label7.ForeColor = SystemColors.ControlDarkDark;
            this.label7.Location = new Point(157, 9);
            this.label7.Name = "label7";
            this.label7.Size = new Size(39, 13);
            this.label7.TabIndex = 22;
            this.label7.Text = "Filter";
            this.paramEQControlTF.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.paramEQControlTF.BackColor = Color.SeaShell;
            this.paramEQControlTF.Cursor = Cursors.Default;
            this.paramEQControlTF.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.paramEQControlTF.ForeColor = Color.SlateGray;
            this.paramEQControlTF.GraphBackColor = Color.SeaShell;
            this.paramEQControlTF.GraphKey = null;
            this.paramEQControlTF.InitialLimits = new Rectangle(0, 0, 0, 0);
            this.paramEQControlTF.Location = new Point(1, 75);
            this.paramEQControlTF.Name = "paramEQControlTF";
            this.paramEQControlTF.NumFilters = 1;
            this.paramEQControlTF.SelectRect = new Rectangle(0, 0, 0, 0);
            this.paramEQControlTF.SetScaleX = WeldeLin.Graphing.scale.Log;
            this.paramEQControlTF.SetScaleY = WeldeLin.Graphing.scale.Linear;
            this.paramEQControlTF.SetYScale_RHS = WeldeLin.Graphing.scale.Linear;
            this.paramEQControlTF.ShowAxisLabels = false;
            this.paramEQControlTF.ShowLabels = true;
            this.paramEQControlTF.ShowRightYScale = false;
            this.paramEQControlTF.ShowXGrid = true;
            this.paramEQControlTF.ShowYGrid = true;
            this.paramEQControlTF.Size = new Size(403, 457);
            this.paramEQControlTF.TabIndex = 0;
            this.paramEQControlTF.XAxisLabel = "";
            this.paramEQControlTF.XGridColor = Color.SandyBrown;
            this.paramEQControlTF.XMaximumValue = 25000.0;
            this.paramEQControlTF.XMinimumValue = 20.0;
            this.paramEQControlTF.YAxisLabel = "";
            this.paramEQControlTF.YAxisLabel_RHS = "";
            this.paramEQControlTF.YGridColor = Color.SandyBrown;
            this.paramEQControlTF.YMaximumValue = 20.0;
            this.paramEQControlTF.YMaximumValue_RHS = 2.0;
            this.paramEQControlTF.YMinimumValue = -20.0;
            this.paramEQControlTF.YMinimumValue_RHS = -20.0;
            this.paramEQControlTF.Zoomable = false;
            this.paramEQControlTF.ZoomTool = null;
            this.paramEQControlTF.ParameterChanged += new EventHandler(this.paramEQControlTF_ParameterChanged);
            this.cb_TFFilterConfig.FormattingEnabled = true;
            this.cb_TFFilterConfig.Items.AddRange(new object[] { "LPF", "HPF", "BPF", "NOTCH", "SHELF" });
            this.cb_TFFilterConfig.Location = new Point(28, 48);
            this.cb_TFFilterConfig.Name = "cb_TFFilterConfig";
            this.cb_TFFilterConfig.Size = new Size(92, 21);
            this.cb_TFFilterConfig.TabIndex = 1;
            this.cb_TFFilterConfig.SelectedIndexChanged += new EventHandler(this.cb_TFFilterConfig_SelectedIndexChanged);
            this.cb_TFChannelSel.FormattingEnabled = true;
            this.cb_TFChannelSel.Items.AddRange(new object[] { "CH1", "CH2", "CH3", "CH4", "CH5", "CH6" });
            this.cb_TFChannelSel.Location = new Point(197, 5);
            this.cb_TFChannelSel.Name = "cb_TFChannelSel";
            this.cb_TFChannelSel.Size = new Size(92, 21);
            this.cb_TFChannelSel.TabIndex = 3;
            this.cb_TFChannelSel.SelectedIndexChanged += new EventHandler(this.cb_TFChannelSel_SelectedIndexChanged);
            this.cb_TFFilterSlection.FormattingEnabled = true;
            this.cb_TFFilterSlection.Location = new Point(28, 6);
            this.cb_TFFilterSlection.Name = "cb_TFFilterSlection";
            this.cb_TFFilterSlection.Size = new Size(92, 21);
            this.cb_TFFilterSlection.TabIndex = 3;
            this.cb_TFFilterSlection.SelectedIndexChanged += new EventHandler(this.cb_TFFilterSlection_SelectedIndexChanged);
            this.bt_TFRefresh.ArrowUpOrDown = ArrowDirection.Down;
            this.bt_TFRefresh.BText = "Update";
            this.bt_TFRefresh.ButtonColor = Color.AliceBlue;
            this.bt_TFRefresh.ButtonDark = Color.LightSteelBlue;
            this.bt_TFRefresh.ButtonLight = Color.White;
            this.bt_TFRefresh.Font = new Font("Microsoft Sans Serif", 6.75f);
            this.bt_TFRefresh.Location = new Point(320, 4);
            this.bt_TFRefresh.Name = "bt_TFRefresh";
            this.bt_TFRefresh.Pressed = false;
            this.bt_TFRefresh.ShowArrow = false;
            this.bt_TFRefresh.ShowText = true;
            this.bt_TFRefresh.Size = new Size(48, 24);
            this.bt_TFRefresh.TabIndex = 12;
            this.bt_TFRefresh.Click += new EventHandler(this.bt_TFRefreshClick);
            this.mySpinTextFreqTF.ButtonPosition = MySpinText.ButtonPos.left;
            this.mySpinTextFreqTF.CurrentValue = 1000.0;
            this.mySpinTextFreqTF.Decimals = 0;
            this.mySpinTextFreqTF.ForeColor = Color.Gray;
            this.mySpinTextFreqTF.Increment = 1.0;
            this.mySpinTextFreqTF.Location = new Point(149, 50);
            this.mySpinTextFreqTF.Name = "mySpinTextFreqTF";
            this.mySpinTextFreqTF.SetArrowDirection = MySpinText.Directions.leftright;
            this.mySpinTextFreqTF.SetButtonColor = Color.LightSeaGreen;
            this.mySpinTextFreqTF.SetInitialValue = 1000.0;
            this.mySpinTextFreqTF.SetMax = 24000.0;
            this.mySpinTextFreqTF.SetMin = 10.0;
            this.mySpinTextFreqTF.SetSelectColor = Color.Yellow;
            this.mySpinTextFreqTF.SetSpeed = 1;
            this.mySpinTextFreqTF.SetTextBoxColor = SystemColors.Info;
            this.mySpinTextFreqTF.Size = new Size(60, 20);
            this.mySpinTextFreqTF.TabIndex = 4;
            this.mySpinTextFreqTF.TextBoxFont = new Font("Microsoft Sans Serif", 6.75f);
            this.mySpinTextFreqTF.ValueChanged += new EventHandler(this.mySpinTextFreqTF_ValueChanged);
            this.label6.AutoSize = true;
            this.label6.ForeColor = SystemColors.ControlDarkDark;
            this.label6.Location = new Point(172, 34);
            this.label6.Name = "label6";
            this.label6.Size = new Size(37, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Freq.";
            this.label8.AutoSize = true;
            this.label8.ForeColor = SystemColors.ControlDarkDark;
            this.label8.Location = new Point(331, 36);
            this.label8.Name = "label8";
            this.label8.Size = new Size(34, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "Boost";
            this.mySpinTextQTF.ButtonPosition = MySpinText.ButtonPos.left;
            this.mySpinTextQTF.CurrentValue = 0.71;
            this.mySpinTextQTF.Decimals = 2;
            this.mySpinTextQTF.ForeColor = Color.Gray;
            this.mySpinTextQTF.Increment = 0.01;
            this.mySpinTextQTF.Location = new Point(229, 51);
            this.mySpinTextQTF.Name = "mySpinTextQTF";
            this.mySpinTextQTF.SetArrowDirection = MySpinText.Directions.leftright;
            this.mySpinTextQTF.SetButtonColor = Color.Coral;
            this.mySpinTextQTF.SetInitialValue = 0.71;
            this.mySpinTextQTF.SetMax = 20.0;
            this.mySpinTextQTF.SetMin = 0.01;
            this.mySpinTextQTF.SetSelectColor = Color.Yellow;
            this.mySpinTextQTF.SetSpeed = 1;
            this.mySpinTextQTF.SetTextBoxColor = SystemColors.Info;
            this.mySpinTextQTF.Size = new Size(60, 20);
            this.mySpinTextQTF.TabIndex = 6;
            this.mySpinTextQTF.TextBoxFont = new Font("Microsoft Sans Serif", 6.75f);
            this.mySpinTextQTF.ValueChanged += new EventHandler(this.mySpinTextQTF_ValueChanged);
            this.mySpinTextBoostTF.ButtonPosition = MySpinText.ButtonPos.left;
            this.mySpinTextBoostTF.CurrentValue = 0.0;
            this.mySpinTextBoostTF.Decimals = 1;
            this.mySpinTextBoostTF.ForeColor = Color.Gray;
            this.mySpinTextBoostTF.Increment = 0.1;
            this.mySpinTextBoostTF.Location = new Point(308, 51);
            this.mySpinTextBoostTF.Name = "mySpinTextBoostTF";
            this.mySpinTextBoostTF.SetArrowDirection = MySpinText.Directions.updown;
            this.mySpinTextBoostTF.SetButtonColor = Color.CornflowerBlue;
            this.mySpinTextBoostTF.SetInitialValue = 0.0;
            this.mySpinTextBoostTF.SetMax = 20.0;
            this.mySpinTextBoostTF.SetMin = -20.0;
            this.mySpinTextBoostTF.SetSelectColor = Color.Yellow;
            this.mySpinTextBoostTF.SetSpeed = 1;
            this.mySpinTextBoostTF.SetTextBoxColor = SystemColors.Info;
            this.mySpinTextBoostTF.Size = new Size(60, 20);
            this.mySpinTextBoostTF.TabIndex = 8;
            this.mySpinTextBoostTF.TextBoxFont = new Font("Microsoft Sans Serif", 6.75f);
            this.mySpinTextBoostTF.ValueChanged += new EventHandler(this.mySpinTextBoostTF_ValueChanged);
            this.label9.AutoSize = true;
            this.label9.ForeColor = SystemColors.ControlDarkDark;
            this.label9.Location = new Point(260, 36);
            this.label9.Name = "label9";
            this.label9.Size = new Size(15, 13);
            this.label9.TabIndex = 7;
            this.label9.Text = "Q";
            this.label4.AutoSize = true;
            this.label4.ForeColor = SystemColors.ControlDarkDark;
            this.label4.Location = new Point(201, 39);
            this.label4.Name = "label4";
            this.label4.Size = new Size(68, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "Chanel Sel.";
            this.bt_RemoveTab.ArrowUpOrDown = ArrowDirection.Down;
            this.bt_RemoveTab.BText = "-";
            this.bt_RemoveTab.ButtonColor = Color.White;
            this.bt_RemoveTab.ButtonDark = Color.DarkRed;
            this.bt_RemoveTab.ButtonLight = Color.White;
            this.bt_RemoveTab.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.bt_RemoveTab.Location = new Point(938, 2);
            this.bt_RemoveTab.Name = "bt_RemoveTab";
            this.bt_RemoveTab.Pressed = false;
            this.bt_RemoveTab.ShowArrow = false;
            this.bt_RemoveTab.ShowText = true;
            this.bt_RemoveTab.Size = new Size(26, 26);
            this.bt_RemoveTab.TabIndex = 14;
            this.bt_RemoveTab.Click += new EventHandler(this.bt_RemoveTabClick);
            this.bt_AddTab.ArrowUpOrDown = ArrowDirection.Down;
            this.bt_AddTab.BText = "+";
            this.bt_AddTab.ButtonColor = Color.White;
            this.bt_AddTab.ButtonDark = Color.DarkGreen;
            this.bt_AddTab.ButtonLight = Color.White;
            this.bt_AddTab.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.bt_AddTab.Location = new Point(913, 2);
            this.bt_AddTab.Name = "bt_AddTab";
            this.bt_AddTab.Pressed = false;
            this.bt_AddTab.ShowArrow = false;
            this.bt_AddTab.ShowText = true;
            this.bt_AddTab.Size = new Size(26, 26);
            this.bt_AddTab.TabIndex = 11;
            this.bt_AddTab.Click += new EventHandler(this.bt_AddTabClick);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.SeaShell;
            base.ClientSize = new Size(968, 604);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.TabControl_FilterDesign);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.bt_RemoveTab);
            base.Controls.Add(this.bt_AddTab);
            base.Controls.Add(this.bt_DownLoad);
            base.Controls.Add(this.tabControl1);
            this.DoubleBuffered = true;
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.MaximizeBox = false;
            base.Name = "BiquadPoolConfig";
            this.Text = "BIQUAD POOL CONFIG";
            this.TabControl_FilterDesign.ResumeLayout(false);
            this.tbPage_PoolDesign.ResumeLayout(false);
            this.FilterConfig_panel.ResumeLayout(false);
            this.FilterConfig_panel.PerformLayout();
            this.tbPage_TFTune.ResumeLayout(false);
            this.TF_panel.ResumeLayout(false);
            this.TF_panel.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
        /// <summary>
        /// Stores the spinner's boost for the selected pool filter, moves slot 0 vertically while
        /// keeping its frequency, recomposes the curve and raises FilterConfigChanged. The flag is
        /// raised first, so any handler triggered inside returns early.
        /// </summary>
        private void mySpinTextBoost_ValueChanged(object sender, EventArgs e)
        {
            if (!this.boostchanged && !this.filterchangedfromgraph)
            {
                this.boostchanged = true;
                int selectedIndex = this.cb_FilterSelection.SelectedIndex;
                int slot = 0;
                this.boosts[this.CurrentTabIndex][selectedIndex] = this.mySpinTextBoost.CurrentValue;
                this.paramEQControl1.Removeindex = slot;
                this.paramEQControl1.movingindex = slot;
                this.paramEQControl1.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot], ((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot]).X, this.mySpinTextBoost.CurrentValue);
                this.paramEQControl1.composite();
                this.UpdateFilterConfigChange(sender, e);
                this.boostchanged = false;
            }
        }

        /// <summary>
        /// Works like the pool boost handler, except that the graph index is the combo position and
        /// the storage index is the pool number parsed from the item text. The flag is lowered
        /// before the event is raised.
        /// </summary>
        private void mySpinTextBoostTF_ValueChanged(object sender, EventArgs e)
        {
            if (!this.TF_boostchanged && !this.TF_filterchangedfromgraph)
            {
                this.TF_boostchanged = true;
                int selectedIndex = this.cb_TFFilterSlection.SelectedIndex;
                int filterIndexTF = this.GetFilterIndexTF(this.cb_TFFilterSlection.SelectedItem.ToString());
                this.boosts[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextBoostTF.CurrentValue;
                this.paramEQControlTF.Removeindex = selectedIndex;
                this.paramEQControlTF.movingindex = selectedIndex;
                this.paramEQControlTF.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex], ((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex]).X, this.mySpinTextBoostTF.CurrentValue);
                this.paramEQControlTF.composite();
                this.TF_boostchanged = false;
                this.UpdateFilterConfigChange(sender, e);
            }
        }
        /// <summary>
        /// Stores the new frequency and moves slot 0 horizontally to it, keeping the point's boost
        /// as its Y value.
        /// </summary>
        private void mySpinTextFreq_ValueChanged(object sender, EventArgs e)
        {
            if (!this.frequencychanged && !this.filterchangedfromgraph)
            {
                this.frequencychanged = true;
                int slot = 0;
                int selectedIndex = this.cb_FilterSelection.SelectedIndex;
                this.frequencies[this.CurrentTabIndex][selectedIndex] = this.mySpinTextFreq.CurrentValue;
                this.paramEQControl1.Removeindex = slot;
                this.paramEQControl1.movingindex = slot;
                this.paramEQControl1.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot], this.mySpinTextFreq.CurrentValue, ((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot]).Y);
                this.paramEQControl1.composite();
                this.UpdateFilterConfigChange(sender, e);
                this.frequencychanged = false;
            }
        }

        /// <summary>
        /// The stored frequency goes to the parsed pool number, and the graph point at the combo
        /// position moves to the new X while keeping its Y.
        /// </summary>
        private void mySpinTextFreqTF_ValueChanged(object sender, EventArgs e)
        {
            if (!this.TF_frequencychanged && !this.TF_filterchangedfromgraph)
            {
                this.TF_frequencychanged = true;
                int selectedIndex = this.cb_TFFilterSlection.SelectedIndex;
                int filterIndexTF = this.GetFilterIndexTF(this.cb_TFFilterSlection.SelectedItem.ToString());
                this.frequencies[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextFreqTF.CurrentValue;
                this.paramEQControlTF.Removeindex = selectedIndex;
                this.paramEQControlTF.movingindex = selectedIndex;
                this.paramEQControlTF.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex], this.mySpinTextFreqTF.CurrentValue, ((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex]).Y);
                this.paramEQControlTF.composite();
                this.TF_frequencychanged = false;
                this.UpdateFilterConfigChange(sender, e);
            }
        }

        /// <summary>
        /// Q is not a coordinate of the point, so Qarray is written and MoveDataPoint is called
        /// with the point's own X and Y before composite. Both the graph and the form are then
        /// invalidated to repaint.
        /// </summary>
        private void mySpinTextQ_ValueChanged(object sender, EventArgs e)
        {
            if (!this.qchanged && !this.filterchangedfromgraph)
            {
                this.qchanged = true;
                int slot = 0;
                int selectedIndex = this.cb_FilterSelection.SelectedIndex;
                this.Qs[this.CurrentTabIndex][selectedIndex] = this.mySpinTextQ.CurrentValue;
                this.paramEQControl1.movingindex = slot;
                this.paramEQControl1.Qarray[slot] = this.mySpinTextQ.CurrentValue;
                this.paramEQControl1.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot], ((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot]).X, ((WeldeLin.Graphing.DataPoint)this.paramEQControl1.datapoints[slot]).Y);
                this.paramEQControl1.composite();
                this.paramEQControl1.Invalidate();
                base.Invalidate();
                this.UpdateFilterConfigChange(sender, e);
                this.qchanged = false;
            }
        }

        /// <summary>
        /// The stored Q goes to the parsed pool number, and Qarray is written at the combo position
        /// before the point is moved in place and the curve recomposed.
        /// </summary>
        private void mySpinTextQTF_ValueChanged(object sender, EventArgs e)
        {
            if (!this.TF_qchanged && !this.TF_filterchangedfromgraph)
            {
                this.TF_qchanged = true;
                int selectedIndex = this.cb_TFFilterSlection.SelectedIndex;
                int filterIndexTF = this.GetFilterIndexTF(this.cb_TFFilterSlection.SelectedItem.ToString());
                this.Qs[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextQTF.CurrentValue;
                this.paramEQControlTF.movingindex = selectedIndex;
                this.paramEQControlTF.Qarray[selectedIndex] = this.mySpinTextQTF.CurrentValue;
                this.paramEQControlTF.MoveDataPoint((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex], ((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex]).X, ((WeldeLin.Graphing.DataPoint)this.paramEQControlTF.datapoints[selectedIndex]).Y);
                this.paramEQControlTF.composite();
                this.paramEQControlTF.Invalidate();
                base.Invalidate();
                this.TF_qchanged = false;
                this.UpdateFilterConfigChange(sender, e);
            }
        }

        // Fields
        public int nNumInput;
        /// <summary>
        /// These input, output and filter counts are shared by the canvases, the parsers and the
        /// per-tab lists. The host must set them before the form loads, because OnLoad and every
        /// new tab read them.
        /// </summary>
        public int nNumOutput;
        public int nNumFilters;

        /// <summary>
        /// Runs when a point on the pool graph is picked. The type combo, boost state and spinners
        /// follow the graph's Removeindex entry, and the same values are stored for the filter in
        /// cb_FilterSelection. Each chained assignment sets the spinner and then the store to one
        /// value, and the flags keep the spinner handlers out.
        /// </summary>
        private void paramEQControl1_FilterSelected(object sender, EventArgs e)
        {
            this.filterchangedfromgraph = true;
            this.frequencychanged = true;
            this.qchanged = true;
            this.boostchanged = true;
            int index = this.paramEQControl1.Removeindex;
            this.cb_FilterConfig.SelectedIndex = this.paramEQControl1.Typearray[index];
            if ((this.paramEQControl1.Typearray[index] == 3) || (this.paramEQControl1.Typearray[index] == 4))
            {
                this.mySpinTextBoost.Enabled = false;
            }
            else
            {
                this.mySpinTextBoost.Enabled = true;
            }
            int selectedIndex = this.cb_FilterSelection.SelectedIndex;
            this.frequencies[this.CurrentTabIndex][selectedIndex] = this.mySpinTextFreq.CurrentValue = this.paramEQControl1.Frequencyarray[index];
            this.Qs[this.CurrentTabIndex][selectedIndex] = this.mySpinTextQ.CurrentValue = this.paramEQControl1.Qarray[index];
            this.boosts[this.CurrentTabIndex][selectedIndex] = this.mySpinTextBoost.CurrentValue = this.paramEQControl1.Boostarray[index];
            this.filterchangedfromgraph = false;
            this.frequencychanged = false;
            this.qchanged = false;
            this.boostchanged = false;
            this.UpdateFilterConfigChange(sender, e);
        }
        /// <summary>
        /// Runs after the graph changes a point. The values at movingindex are copied to the
        /// spinners and to the selected pool filter's store. FilterConfigChanged is raised while
        /// the flags are still up, so writes to pool spinners made by its handlers are ignored.
        /// </summary>
        private void paramEQControl1_ParameterChanged(object sender, EventArgs e)
        {
            this.filterchangedfromgraph = true;
            this.frequencychanged = true;
            this.qchanged = true;
            this.boostchanged = true;
            int selectedIndex = this.cb_FilterSelection.SelectedIndex;
            this.frequencies[this.CurrentTabIndex][selectedIndex] = this.mySpinTextFreq.CurrentValue = this.paramEQControl1.Frequencyarray[this.paramEQControl1.movingindex];
            this.boosts[this.CurrentTabIndex][selectedIndex] = this.mySpinTextBoost.CurrentValue = this.paramEQControl1.Boostarray[this.paramEQControl1.movingindex];
            this.Qs[this.CurrentTabIndex][selectedIndex] = this.mySpinTextQ.CurrentValue = this.paramEQControl1.Qarray[this.paramEQControl1.movingindex];
            this.UpdateFilterConfigChange(sender, e);
            this.filterchangedfromgraph = false;
            this.frequencychanged = false;
            this.qchanged = false;
            this.boostchanged = false;
        }

        /// <summary>
        /// Selects the clicked chain filter in the combo and colours it by position, matching the
        /// colours in cb_TFFilterSlection's handler. It then sets the type and boost state and
        /// stores the graph values under the pool number parsed from the new selection. The flags
        /// keep the combo and spinner handlers out, and no FilterConfigChanged is raised here.
        /// </summary>
        private void paramEQControlTF_FilterSelected(object sender, EventArgs e)
        {
            this.TF_filterchangedfromgraph = true;
            this.TF_frequencychanged = true;
            this.TF_qchanged = true;
            this.TF_boostchanged = true;
            int index = this.paramEQControlTF.Removeindex;
            this.cb_TFFilterSlection.SelectedIndex = index;
            switch (index)
            {
                case 0:
                    this.cb_TFFilterSlection.BackColor = Color.Fuchsia;
                    break;

                case 1:
                    this.cb_TFFilterSlection.BackColor = Color.DarkKhaki;
                    break;

                case 2:
                    this.cb_TFFilterSlection.BackColor = Color.Gold;
                    break;

                case 3:
                    this.cb_TFFilterSlection.BackColor = Color.Blue;
                    break;

                case 4:
                    this.cb_TFFilterSlection.BackColor = Color.DarkSalmon;
                    break;

                case 5:
                    this.cb_TFFilterSlection.BackColor = Color.PaleGreen;
                    break;
            }
            this.cb_TFFilterConfig.SelectedIndex = this.paramEQControlTF.Typearray[index];
            if ((this.paramEQControlTF.Typearray[index] == 3) || (this.paramEQControlTF.Typearray[index] == 4))
            {
                this.mySpinTextBoostTF.Enabled = false;
            }
            else
            {
                this.mySpinTextBoostTF.Enabled = true;
            }
            int filterIndexTF = this.GetFilterIndexTF(this.cb_TFFilterSlection.SelectedItem.ToString());
            this.frequencies[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextFreqTF.CurrentValue = this.paramEQControlTF.Frequencyarray[index];
            this.Qs[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextQTF.CurrentValue = this.paramEQControlTF.Qarray[index];
            this.boosts[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextBoostTF.CurrentValue = this.paramEQControlTF.Boostarray[index];
            this.TF_filterchangedfromgraph = false;
            this.TF_frequencychanged = false;
            this.TF_qchanged = false;
            this.TF_boostchanged = false;
        }

        /// <summary>
        /// After a change on the transfer-function graph, the values at movingindex go to the
        /// spinners and to the pool filter named by the combo's selection. The event is raised
        /// while the flags are still up.
        /// </summary>
        private void paramEQControlTF_ParameterChanged(object sender, EventArgs e)
        {
            this.TF_filterchangedfromgraph = true;
            this.TF_frequencychanged = true;
            this.TF_qchanged = true;
            this.TF_boostchanged = true;
            this.TF_parameterchanged = true;
            int filterIndexTF = this.GetFilterIndexTF(this.cb_TFFilterSlection.SelectedItem.ToString());
            this.frequencies[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextFreqTF.CurrentValue = this.paramEQControlTF.Frequencyarray[this.paramEQControlTF.movingindex];
            this.boosts[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextBoostTF.CurrentValue = this.paramEQControlTF.Boostarray[this.paramEQControlTF.movingindex];
            this.Qs[this.CurrentTabIndex][filterIndexTF] = this.mySpinTextQTF.CurrentValue = this.paramEQControlTF.Qarray[this.paramEQControlTF.movingindex];
            this.UpdateFilterConfigChange(sender, e);
            this.TF_filterchangedfromgraph = false;
            this.TF_frequencychanged = false;
            this.TF_qchanged = false;
            this.TF_boostchanged = false;
            this.TF_parameterchanged = false;
        }

        /// <summary>
        /// Used in pairs with PoolDesign_EnableEvent around code that sets pool controls. Detaching
        /// a handler that is not attached has no effect, but an Enable without a matching Disable
        /// would attach each handler a second time. cb_FilterSelection's handler stays attached
        /// throughout.
        /// </summary>
        private void PoolDesign_DisableEvent()
        {
            this.paramEQControl1.ParameterChanged -= new EventHandler(this.paramEQControl1_ParameterChanged);
            this.cb_FilterConfig.SelectedIndexChanged -= new EventHandler(this.cbFilterConfig_SelectedIndexChanged);
            this.mySpinTextQ.ValueChanged -= new EventHandler(this.mySpinTextQ_ValueChanged);
            this.mySpinTextBoost.ValueChanged -= new EventHandler(this.mySpinTextBoost_ValueChanged);
            this.mySpinTextFreq.ValueChanged -= new EventHandler(this.mySpinTextFreq_ValueChanged);
            this.paramEQControl1.FilterSelected -= new EventHandler(this.paramEQControl1_FilterSelected);
        }

        private void PoolDesign_EnableEvent()
        {
            this.paramEQControl1.ParameterChanged += new EventHandler(this.paramEQControl1_ParameterChanged);
            this.cb_FilterConfig.SelectedIndexChanged += new EventHandler(this.cbFilterConfig_SelectedIndexChanged);
            this.mySpinTextQ.ValueChanged += new EventHandler(this.mySpinTextQ_ValueChanged);
            this.mySpinTextBoost.ValueChanged += new EventHandler(this.mySpinTextBoost_ValueChanged);
            this.mySpinTextFreq.ValueChanged += new EventHandler(this.mySpinTextFreq_ValueChanged);
            this.paramEQControl1.FilterSelected += new EventHandler(this.paramEQControl1_FilterSelected);
        }

        /// <summary>
        /// Recreates tabs from saved streams. Canvases are built with the larger of the previous
        /// and current counts so that a stream saved with more parts can load, then
        /// bt_RemoveComponents removes the surplus on every tab. For example, with 8 previous
        /// filters and 5 current, the canvases are built with 8 and each gets 3 RemoveFilter calls;
        /// with 3 previous, they are built with 5 and nothing is removed. Existing tabs count
        /// toward the limit of eight.
        /// </summary>
        private void PopulateTab(int nNumTab, List<byte[]> Arraylist, int Current, List<System.IO.Stream> LoadStream, int nNumPreviousFilter, int nNumInputPrevious, int nNumOutputPrevious)
        {
            int nNumberOfFilters = (nNumPreviousFilter > this.nNumFilters) ? nNumPreviousFilter : this.nNumFilters;
            int nNumInput = (nNumInputPrevious > this.nNumInput) ? nNumInputPrevious : this.nNumInput;
            int nNumOutput = (nNumOutputPrevious > this.nNumOutput) ? nNumOutputPrevious : this.nNumOutput;
            for (int i = 0; i < nNumTab; i++)
            {
                if (this.tabControl1.TabCount < 8)
                {
                    TabPage page = new TabPage();
                    page.Location = new Point(4, 22);
                    page.Name = "" + this.tabControl1.TabCount;
                    page.Padding = new Padding(3);
                    page.Size = new Size(1107, 675);
                    page.TabIndex = 0;
                    page.Text = "" + this.tabControl1.TabCount;
                    page.UseVisualStyleBackColor = true;
                    Stud.multipletabs tabletabs = new Stud.multipletabs(nNumInput, nNumOutput, nNumberOfFilters);
                    tabletabs.Dock = DockStyle.Right;
                    tabletabs.Location = new Point(820, 0);
                    tabletabs.Name = "" + this.tabControl1.TabCount;
                    tabletabs.Size = new Size(540, 500);
                    tabletabs.TabIndex = 0;
                    page.Controls.Add(tabletabs);
                    this.tabControl1.Controls.Add(page);
                    // LoadStream[i] pairs with the i-th page created here, and a null entry leaves
                    // that canvas empty. The stream is rewound first so that Load starts from its
                    // beginning.
                    if (LoadStream[i] != null)
                    {
                        LoadStream[i].Seek(0L, SeekOrigin.Begin);
                        Stud.FxStudCtrl selectedControl = tabletabs.SelectedControl;
                        selectedControl.Load(LoadStream[i], "BPPreLoad");
                    }
                    foreach (IP.Components.Toolbox.Tab tab in tabletabs.hostToolbox1.Categories)
                    {
                        tab.Opened = true;
                    }
                    this.bt_RemoveTab.Enabled = true;
                    if (this.tabControl1.TabCount >= 8)
                    {
                        this.bt_AddTab.Enabled = false;
                    }
                }
            }
            nNumberOfFilters = ((nNumPreviousFilter - this.nNumFilters) > 0) ? (nNumPreviousFilter - this.nNumFilters) : 0;
            nNumInput = ((nNumInputPrevious - this.nNumInput) > 0) ? (nNumInputPrevious - this.nNumInput) : 0;
            nNumOutput = ((nNumOutputPrevious - this.nNumOutput) > 0) ? (nNumOutputPrevious - this.nNumOutput) : 0;
            this.bt_RemoveComponents(nNumberOfFilters, nNumInput, nNumOutput);
            // The setter clamps Current into the range of existing tabs.
            this.CurrentTabIndex = Current;
            // The three buttons lie within tabControl1's bounds, so they are brought back to the
            // front after new pages are added.
            this.bt_AddTab.BringToFront();
            this.bt_DownLoad.BringToFront();
            this.bt_RemoveTab.BringToFront();
        }

        /// <summary>
        /// Asks the selected tab's canvas for its wiring and turns the result into processing-order
        /// tables. GenerateCode fills ConnectionOrderFilter with filters in order, ActiveWires with
        /// each one's source port, ConnectionOrderOutput with the connected outputs and FromPort
        /// with their sources. Ports below nNumInput are inputs, and a port p at or above nNumInput
        /// is filter p − nNumInput.
        /// </summary>
        public void Parse_Connection()
        {
            TabPage page = this.tabControl1.TabPages[this.tabControl1.SelectedIndex];
            if (page.Controls.ContainsKey("" + this.tabControl1.SelectedIndex))
            {
                Stud.multipletabs tabletabs = (Stud.multipletabs)page.Controls["" + this.tabControl1.SelectedIndex];
                int[] ActiveWires = new int[this.nNumFilters];
                int[] FromPort = new int[this.nNumOutput];
                tabletabs.SelectedControl.GenerateCode(this.ConnectionOrderFilter, this.ConnectionOrderOutput, ActiveWires, FromPort, this.nNumInput, this.nNumOutput, this.nNumFilters, this.ValidCount);
                for (int i = 0; i < this.nNumFilters; i++)
                {
                    this.FilterOrder[i] = 0xff;
                }
                for (int j = 0; j < this.ValidCount[0]; j++)
                {
                    int filterIndex = this.ConnectionOrderFilter[j];
                    this.FilterOrder[filterIndex] = j;
                }
                // Example with 1 input and ConnectionOrderFilter [2, 0]: FilterOrder[2] = 0 and
                // FilterOrder[0] = 1. If ActiveWires[1] is 3 (filter 2), then
                // FinalInputConnection[1] = 0 + 1 = 1, the port of the first filter in order.
                for (int k = 0; k < this.ValidCount[0]; k++)
                {
                    if (ActiveWires[k] >= this.nNumInput)
                    {
                        int index = ActiveWires[k] - this.nNumInput;
                        this.FinalInputConnection[k] = this.FilterOrder[index] + this.nNumInput;
                    }
                    else
                    {
                        this.FinalInputConnection[k] = ActiveWires[k];
                    }
                }
                // Unconnected outputs keep nNumInput + nNumFilters, which is 6 with 1 input and 5
                // filters.
                for (int m = 0; m < this.nNumOutput; m++)
                {
                    this.FinalOutputConnection[m] = this.nNumInput + this.nNumFilters;
                }
                for (int n = 0; n < this.ValidCount[1]; n++)
                {
                    int outputIndex = this.ConnectionOrderOutput[n];
                    if (FromPort[n] >= this.nNumInput)
                    {
                        int sourceFilter = FromPort[n] - this.nNumInput;
                        this.FinalOutputConnection[outputIndex] = this.FilterOrder[sourceFilter] + this.nNumInput;
                    }
                    else
                    {
                        this.FinalOutputConnection[outputIndex] = FromPort[n];
                    }
                }
            }
        }

        /// <summary>
        /// Makes the same GenerateCode call into local tables, then walks back from each connected
        /// output through the chain of source ports. Example with one input: output 0 fed by port 4
        /// (filter 3), filter 3 fed by port 2 (filter 1), and filter 1 fed by port 0 gives [3, 1].
        /// An output fed straight from an input keeps an empty list. FiltersInEachOutput is the
        /// only field this method changes.
        /// </summary>
        public void Parse_Connection_For_TF()
        {
            TabPage page = this.tabControl1.TabPages[this.tabControl1.SelectedIndex];
            if (page.Controls.ContainsKey("" + this.tabControl1.SelectedIndex))
            {
                Stud.multipletabs tabletabs = (Stud.multipletabs)page.Controls["" + this.tabControl1.SelectedIndex];
                int[] ActiveWires = new int[this.nNumFilters];
                int[] FromPort = new int[this.nNumOutput];
                int[] ConnectionOrder_Filter = new int[this.MaxFilters];
                int[] ConnectionOrder_Output = new int[16];
                int[] ValidCount = new int[2];
                int[] filterOrder = new int[this.MaxFilters];
                this.FiltersInEachOutput = new List<int>[16];
                for (int j = 0; j < 16; j++)
                {
                    this.FiltersInEachOutput[j] = new List<int>();
                }
                tabletabs.SelectedControl.GenerateCode(ConnectionOrder_Filter, ConnectionOrder_Output, ActiveWires, FromPort, this.nNumInput, this.nNumOutput, this.nNumFilters, ValidCount);
                for (int k = 0; k < this.nNumFilters; k++)
                {
                    filterOrder[k] = 0xff;
                }
                for (int m = 0; m < ValidCount[0]; m++)
                {
                    int filterIndex = ConnectionOrder_Filter[m];
                    filterOrder[filterIndex] = m;
                }
                for (int n = 0; n < ValidCount[1]; n++)
                {
                    int index = ConnectionOrder_Output[n];
                    if (FromPort[n] >= this.nNumInput)
                    {
                        int filter = FromPort[n] - this.nNumInput;
                        this.FiltersInEachOutput[index].Add(filter);
                        int orderPosition = filterOrder[filter];
                        int sourcePort = ActiveWires[orderPosition];
                        filter = sourcePort - this.nNumInput;
                        // The walk stops at the first source port below nNumInput, which is an
                        // input.
                        while (sourcePort >= this.nNumInput)
                        {
                            this.FiltersInEachOutput[index].Add(filter);
                            orderPosition = filterOrder[filter];
                            sourcePort = ActiveWires[orderPosition];
                            filter = sourcePort - this.nNumInput;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the transfer-function graph with a new one. It detaches ParameterChanged from
        /// the old graph, disposes it, adds the new graph with the designer's settings and attaches
        /// ParameterChanged to it. FilterSelected is attached later by TF_EnableEvent or the
        /// channel handler. The filter combo is cleared so that TF_TuningInit can refill it.
        /// </summary>
        private void reset_TFWindow()
        {
            this.TF_panel.Controls.Remove(this.paramEQControlTF);
            this.paramEQControlTF.ParameterChanged -= new EventHandler(this.paramEQControlTF_ParameterChanged);
            this.paramEQControlTF.Dispose();
            this.paramEQControlTF = new ParamEQControl();
            this.TF_panel.Controls.Add(this.paramEQControlTF);
            this.paramEQControlTF.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.paramEQControlTF.BackColor = Color.SeaShell;
            this.paramEQControlTF.Cursor = Cursors.Default;
            this.paramEQControlTF.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.paramEQControlTF.ForeColor = Color.SlateGray;
            this.paramEQControlTF.GraphBackColor = Color.SeaShell;
            this.paramEQControlTF.GraphKey = null;
            this.paramEQControlTF.InitialLimits = new Rectangle(0, 0, 0, 0);
            this.paramEQControlTF.Location = new Point(1, 75);
            this.paramEQControlTF.Name = "paramEQControlTF";
            this.paramEQControlTF.NumFilters = 1;
            this.paramEQControlTF.SelectRect = new Rectangle(0, 0, 0, 0);
            this.paramEQControlTF.SetScaleX = WeldeLin.Graphing.scale.Log;
            this.paramEQControlTF.SetScaleY = WeldeLin.Graphing.scale.Linear;
            this.paramEQControlTF.SetYScale_RHS = WeldeLin.Graphing.scale.Linear;
            this.paramEQControlTF.ShowAxisLabels = false;
            this.paramEQControlTF.ShowLabels = true;
            this.paramEQControlTF.ShowRightYScale = false;
            this.paramEQControlTF.ShowXGrid = true;
            this.paramEQControlTF.ShowYGrid = true;
            this.paramEQControlTF.Size = new Size(403, 457);
            this.paramEQControlTF.TabIndex = 0;
            this.paramEQControlTF.XAxisLabel = "";
            this.paramEQControlTF.XGridColor = Color.SandyBrown;
            this.paramEQControlTF.XMaximumValue = 25000.0;
            this.paramEQControlTF.XMinimumValue = 20.0;
            this.paramEQControlTF.YAxisLabel = "";
            this.paramEQControlTF.YAxisLabel_RHS = "";
            this.paramEQControlTF.YGridColor = Color.SandyBrown;
            this.paramEQControlTF.YMaximumValue = 20.0;
            this.paramEQControlTF.YMaximumValue_RHS = 2.0;
            this.paramEQControlTF.YMinimumValue = -20.0;
            this.paramEQControlTF.YMinimumValue_RHS = -20.0;
            this.paramEQControlTF.Zoomable = false;
            this.paramEQControlTF.ZoomTool = null;
            this.paramEQControlTF.ParameterChanged += new EventHandler(this.paramEQControlTF_ParameterChanged);
            this.cb_TFFilterSlection.Items.Clear();
        }

        /// <summary>
        /// Stores tab i into stream. The stream must be writable, readable and seekable, because
        /// Length, Seek and Read are used after storing. Tab i must exist and its child must be
        /// named "" + i, or nothing is stored.
        /// </summary>
        public void SaveSchematic(int i, System.IO.Stream stream)
        {
            TabPage page = this.tabControl1.TabPages[i];
            if (page.Controls.ContainsKey("" + i))
            {
                Stud.multipletabs tabletabs = (Stud.multipletabs)page.Controls["" + i];
                Stud.FxStudCtrl currentControl = tabletabs.SelectedControl;
                currentControl.Store(stream, "InMemory");
                byte[] storedBytes = new byte[stream.Length];
                stream.Seek(0L, SeekOrigin.Begin);
                stream.Read(storedBytes, 0, (int)stream.Length);
            }
        }

        /// <summary>
        /// Runs on a design-page change, a schematic-tab change, the Update button and OnLoad. Page
        /// 1 re-parses the wiring, lists the channels, rebuilds the graph and loads the selected
        /// filter's stored values. Page 0 remembers the transfer-function selections and reloads
        /// the tab's pool filter into slot 0, with the pool-page handlers detached while it does
        /// so.
        /// </summary>
        private void TabControl_FilterDesign_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.TabControl_FilterDesign.SelectedIndex == 1)
            {
                this.TF_DisableEvent();
                // This must run first, because the channel list below reads FiltersInEachOutput.
                this.Parse_Connection_For_TF();
                this.cb_TFChannelSel.Items.Clear();
                // Only outputs with at least one filter on their path get an entry, so combo
                // position and channel number can differ; the number is parsed back from "Channel
                // n".
                for (int i = 0; i < this.nNumOutput; i++)
                {
                    if (this.FiltersInEachOutput[i].Count > 0)
                    {
                        this.cb_TFChannelSel.Items.Add("Channel " + i);
                    }
                }
                this.reset_TFWindow();
                if (this.cb_TFChannelSel.Items.Count > 0)
                {
                    if (this.TFCurrentChSelectedIndex < this.cb_TFChannelSel.Items.Count)
                    {
                        this.cb_TFChannelSel.SelectedIndex = this.TFCurrentChSelectedIndex;
                    }
                    else
                    {
                        this.cb_TFChannelSel.SelectedIndex = 0;
                    }
                    int filterIndexTF = this.GetFilterIndexTF(this.cb_TFChannelSel.SelectedItem.ToString());
                    this.TF_TuningInit(filterIndexTF);
                    if (this.cb_TFFilterSlection.SelectedItem != null)
                    {
                        string filterName = this.cb_TFFilterSlection.Items[this.cb_TFFilterSlection.SelectedIndex].ToString();
                        int filterIndex = this.GetFilterIndexTF(filterName);
                        // The spinners show the stored values of the selected filter while the
                        // handlers are still detached.
                        this.mySpinTextFreqTF.CurrentValue = this.frequencies[this.CurrentTabIndex][filterIndex];
                        this.mySpinTextBoostTF.CurrentValue = this.boosts[this.CurrentTabIndex][filterIndex];
                        this.mySpinTextQTF.CurrentValue = this.Qs[this.CurrentTabIndex][filterIndex];
                    }
                    // ParameterChanged is not attached here, because reset_TFWindow already
                    // attached it to the new graph. If no channel is listed, the handlers stay
                    // detached until a later pass lists one.
                    this.TF_EnableEvent();
                }
                else
                {
                    this.cb_TFChannelSel.Text = "No Channel";
                    this.cb_TFFilterSlection.Text = "No Filter";
                }
            }
            else
            {
                this.PoolDesign_DisableEvent();
                // Direct calls pass a null sender, so only a real page switch saves the
                // transfer-function selections.
                if (sender != null)
                {
                    this.TFCurrentChSelectedIndex = (this.cb_TFChannelSel.Items.Count > 0) ? this.cb_TFChannelSel.SelectedIndex : 0;
                    this.TFCurrentFilterSelectedIndex = (this.cb_TFFilterSlection.Items.Count > 0) ? this.cb_TFFilterSlection.SelectedIndex : 0;
                }
                this.cb_FilterSelection.SelectedIndex = this.CurrFilterForAllMix[this.CurrentTabIndex];
                // Called directly as well, so the values load even when the index is unchanged.
                this.cbFilterSelection_SelectedIndexChanged(null, null);
                this.PoolDesign_EnableEvent();
            }
        }

        /// <summary>
        /// ParameterChanged is removed from the current graph, which reset_TFWindow then replaces.
        /// </summary>
        private void TF_DisableEvent()
        {
            this.cb_TFChannelSel.SelectedIndexChanged -= new EventHandler(this.cb_TFChannelSel_SelectedIndexChanged);
            this.paramEQControlTF.ParameterChanged -= new EventHandler(this.paramEQControlTF_ParameterChanged);
            this.mySpinTextBoostTF.ValueChanged -= new EventHandler(this.mySpinTextBoostTF_ValueChanged);
            this.mySpinTextQTF.ValueChanged -= new EventHandler(this.mySpinTextQTF_ValueChanged);
            this.mySpinTextFreqTF.ValueChanged -= new EventHandler(this.mySpinTextFreqTF_ValueChanged);
            this.cb_TFFilterConfig.SelectedIndexChanged -= new EventHandler(this.cb_TFFilterConfig_SelectedIndexChanged);
            this.paramEQControlTF.FilterSelected -= new EventHandler(this.paramEQControlTF_FilterSelected);
        }

        private void TF_EnableEvent()
        {
            this.cb_TFChannelSel.SelectedIndexChanged += new EventHandler(this.cb_TFChannelSel_SelectedIndexChanged);
            this.mySpinTextBoostTF.ValueChanged += new EventHandler(this.mySpinTextBoostTF_ValueChanged);
            this.mySpinTextQTF.ValueChanged += new EventHandler(this.mySpinTextQTF_ValueChanged);
            this.mySpinTextFreqTF.ValueChanged += new EventHandler(this.mySpinTextFreqTF_ValueChanged);
            this.cb_TFFilterConfig.SelectedIndexChanged += new EventHandler(this.cb_TFFilterConfig_SelectedIndexChanged);
            this.paramEQControlTF.FilterSelected += new EventHandler(this.paramEQControlTF_FilterSelected);
        }
        /// <summary>
        /// Requires FiltersInEachOutput to have been filled by Parse_Connection_For_TF and Channel
        /// to be below 16. It sizes the graph for the chain's length and adds the filters in
        /// reverse list order, so the graph and combo run from input to output: [3, 1] gives
        /// "Filter 1" then "Filter 3". Graph position i matches combo position i.
        /// </summary>
        public void TF_TuningInit(int Channel)
        {
            int count = this.FiltersInEachOutput[Channel].Count;
            this.paramEQControlTF.Sizeit(count, this.types[this.CurrentTabIndex], this.Qs[this.CurrentTabIndex]);
            this.paramEQControlTF.filteradded = true;
            for (int i = 0; i < count; i++)
            {
                int index = this.FiltersInEachOutput[Channel][(count - 1) - i];
                this.paramEQControlTF.addfilter(this.frequencies[this.CurrentTabIndex][index], this.boosts[this.CurrentTabIndex][index], this.types[this.CurrentTabIndex][index], this.Qs[this.CurrentTabIndex][index]);
                this.cb_TFFilterSlection.Items.Add("Filter " + index);
            }
            if (this.cb_TFFilterSlection.Items.Count > 0)
            {
                // The last filter position is restored when the new chain is long enough;
                // otherwise the first filter is selected.
                if (this.TFCurrentFilterSelectedIndex < this.cb_TFFilterSlection.Items.Count)
                {
                    this.cb_TFFilterSlection.SelectedIndex = this.TFCurrentFilterSelectedIndex;
                }
                else
                {
                    this.cb_TFFilterSlection.SelectedIndex = 0;
                }
                this.cb_TFFilterSlection.Enabled = true;
            }
            else
            {
                this.cb_TFFilterSlection.Text = "No Filter";
                this.cb_TFFilterSlection.Enabled = false;
            }
            this.paramEQControlTF.Invalidate();
        }

        /// <summary>
        /// Changing the schematic tab reloads whichever design page is shown from the new tab's
        /// stored values and wiring.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.TabControl_FilterDesign_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// FilterConfigChanged is invoked with no null check, so the host must subscribe before any
        /// combo, spinner or graph edit.
        /// </summary>
        private void UpdateFilterConfigChange(object sender, EventArgs e)
        {
            this.FilterConfigChanged(sender, e);
        }

        /// <summary>
        /// These are public so the host can reach the graphs. reset_TFWindow replaces
        /// paramEQControlTF, so a reference taken earlier then points at the disposed graph.
        /// </summary>
        public ParamEQControl paramEQControl1;
        public ParamEQControl paramEQControlTF;

        // Events
        public event EventHandler FilterConfigChanged;

        /// <summary>
        /// Raised by the Download button through bt_DownloadClick.
        /// </summary>
        public event EventHandler ConnectionChanged;
    }
}
