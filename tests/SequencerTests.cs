/*
 * Tests the sequencer window. Modes are items in an explorer-bar group, and each item's Tag holds
 * a ROMInfo whose Commands the pane shows as rows. The tests cover editing those commands,
 * dragging rows in from the capture window, saving and reopening, exporting headers, downloading
 * to SimulatedBoard and the launch window. Setup resets the static board, opens SampleMap.xml and
 * creates a unique temp folder, which Dispose deletes. Private controls and methods are reached
 * through reflection by name, and commands are often added straight to a mode's list with the
 * Command helper.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using CyUSB;
using Infragistics.Win.UltraWinExplorerBar;
using RegisterWindowBuilder;
using Xunit;

namespace Tests
{
    public class SequencerTests : IDisposable
    {
        readonly RegWin win = new RegWin();
        SequenceWnd seq { get { return win.Sequencer; } }
        readonly string tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public SequencerTests()
        {
            SimulatedBoard.Connected = true;
            SimulatedBoard.I2CAddressBytes = 2;
            SimulatedBoard.Registers.Clear();
            win.Show();
            Assert.True(win.OpenMap("SampleMap.xml"));
            Directory.CreateDirectory(tmp);
        }

        public void Dispose()
        {
            win.Close();
            SimulatedBoard.Connected = true;
            Directory.Delete(tmp, true);
        }

        static T Field<T>(object o, string name)
        {
            // GetField returns null for an unknown name, so a renamed field shows up here as a
            // NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        UltraExplorerBarGroup Modes { get { return Field<UltraExplorerBarGroup>(seq, "_Modes"); } }
        TreeViewAdv Pane { get { return Field<TreeViewAdv>(seq, "SequencePane"); } }
        ContextMenu RowMenu { get { return Field<ContextMenu>(seq, "_rClickMenu"); } }
        ContextMenu ModeMenu { get { return Field<ContextMenu>(seq, "_rClickModeItemMenu"); } }

        ROMGenerate.ROMInfo Mode(int i) { return (ROMGenerate.ROMInfo)Modes.Items[i].Tag; }
        string[] Commands(int i) { return Mode(i).Commands.Select(c => c.Command).ToArray(); }
        /// <summary>
        /// Only top-level rows are commands. A command with eight data bytes also gets a level-2
        /// child row.
        /// </summary>
        TreeNodeAdv Row(int i) { return Pane.AllNodes.Where(n => n.Level == 1).ElementAt(i); }

        void Add(string kind)
        {
            // The row menu's first item is the Add submenu, and its entries are matched by text.
            MenuItem add = RowMenu.MenuItems[0];
            add.MenuItems.Cast<MenuItem>().Single(m => m.Text == kind).PerformClick();
        }

        void RowCommand(string text)
        {
            RowMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == text).PerformClick();
        }

        ROMGenerate.ROMInfo.CommandInfo Command(string command, uint address, string data, string param)
        {
            ROMGenerate.ROMInfo.CommandInfo c = new ROMGenerate.ROMInfo.CommandInfo(command);
            c.Command = command;
            c.Address = address;
            c.Data = data;
            // The stored length is the number of space-separated data bytes plus two, so "0D"
            // gives 3 and "00 0A" gives 4.
            c.ByteLenght = data.Split(' ').Length + 2;
            c.ParamName = param;
            c.CellName = param == null ? null : "Cell " + param;
            return c;
        }

        [Fact]
        public void ModesAreAddedRenamedRemovedAndShowTheirCommands()
        {
            Add("Write");
            // Adding a mode checks it, and the pane shows only the checked mode's commands. The
            // pane is therefore empty until Mode 0 is checked again.
            ModeMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Add Mode").PerformClick();
            Assert.Equal(new[] { "Mode 0", "Mode 1" }, Modes.Items.Select(m => m.Text));
            Assert.Same(Modes.Items[1], Modes.CheckedItem);
            Assert.Empty(Pane.AllNodes);

            Modes.CheckedItem = Modes.Items[0];
            Assert.Single(Pane.AllNodes);

            // Rename and Remove act on the item held in ModeMenu.Tag. The rename is typed into the
            // bar's in-place editor, and ExitEditMode(true) commits it to the ROMInfo's ModeType.
            ModeMenu.Tag = Modes.Items[1];
            ModeMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Rename...").PerformClick();
            UltraExplorerBar bar = Field<UltraExplorerBar>(seq, "ModePane");
            bar.Controls.OfType<TextBox>().Single().Text = "Startup";
            bar.ExitEditMode(true);
            Assert.Equal("Startup", Mode(1).ModeType);

            ModeMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Remove Mode").PerformClick();
            Assert.Equal(new[] { "Mode 0" }, Modes.Items.Select(m => m.Text));
        }

        [Fact]
        public void CommandsAreAddedChangedCopiedMovedAndEditedInPlace()
        {
            Add("Write");
            Add("Read");
            Add("Delay");
            Assert.Equal(new[] { "writeXbytes", "read", "delay" }, Commands(0));

            Pane.SelectedNode = Row(0);
            // The row menu's second item holds a submenu. Choosing Safeload Write there rewrites
            // the selected command in place.
            RowMenu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "Safeload Write").PerformClick();
            Assert.Equal("writeSafeload", Mode(0).Commands[0].Command);

            RowCommand("Copy");
            // Paste appends the copied command at the end, even though row 0 is selected.
            RowCommand("Paste");
            Assert.Equal(new[] { "writeSafeload", "read", "delay", "writeSafeload" }, Commands(0));
            Pane.SelectedNode = Row(2);
            RowCommand("Cut");
            Assert.Equal(new[] { "writeSafeload", "read", "writeSafeload" }, Commands(0));
            Pane.SelectedNode = Row(1);
            RowCommand("Move Up");
            Assert.Equal(new[] { "read", "writeSafeload", "writeSafeload" }, Commands(0));
            Pane.SelectedNode = Row(0);
            RowCommand("Move Down");
            Assert.Equal(new[] { "writeSafeload", "read", "writeSafeload" }, Commands(0));

            Pane.SelectedNode = Row(1);
            // Each tuple pairs a column editor with the text typed into it, and EndEdit(true)
            // commits the text. Typing 2 into nodeTextBox8 stores a length of 4 (two data bytes
            // plus two), and "0x12, 0x34" is stored as "12 34".
            foreach (var edit in new[] { Tuple.Create("nodeTextBox5", "0x4001"), Tuple.Create("nodeTextBox8", "2"), Tuple.Create("nodeTextBox6", "0x12, 0x34"), Tuple.Create("nodeTextBox3", "Clock Cell"), Tuple.Create("nodeTextBox4", "Serial Port") })
            {
                Field<NodeTextBox>(seq, edit.Item1).BeginEdit();
                Pane.Controls.OfType<TextBox>().Single().Text = edit.Item2;
                Pane.EndEdit(true);
            }
            ROMGenerate.ROMInfo.CommandInfo read = Mode(0).Commands[1];
            Assert.Equal(new object[] { 0x4001u, 4, "12 34", "Clock Cell", "Serial Port" }, new object[] { read.Address, read.ByteLenght, read.Data.Trim(), read.CellName, read.ParamName });

            // Eight bytes show over two lines; editing the second line keeps the bytes of the first.
            Mode(0).Commands.Add(Command("writeXbytes", 0x4003, "01 02 03 04 05 06 07 08", null));
            // Unchecking and rechecking the mode rebuilds the pane, so the command added straight
            // to the list gets its rows.
            Modes.CheckedItem = null;
            Modes.CheckedItem = Modes.Items[0];
            Pane.SelectedNode = Pane.AllNodes.Single(n => n.Level == 2);
            Field<NodeTextBox>(seq, "nodeTextBox6").BeginEdit();
            Pane.Controls.OfType<TextBox>().Single().Text = "0x17, 0x18";
            Pane.EndEdit(true);
            ROMGenerate.ROMInfo.CommandInfo block = Mode(0).Commands[3];
            // Only the last two bytes change, so the second line held bytes 7 and 8. The length
            // stays at 8 + 2 = 10.
            Assert.Equal("01 02 03 04 05 06 17 18", string.Join(" ", block.Data.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)));
            Assert.Equal(10, block.ByteLenght);
        }

        [Fact]
        public void CaptureRowsDragIntoTheModeWhateverTheirFormat()
        {
            // Switching to hex and then dec leaves the capture window in decimal before the write
            // and the read are recorded.
            win.capture_regwin.hEXToolStripMenuItem.PerformClick();
            win.capture_regwin.dECToolStripMenuItem1.PerformClick();
            Gui.Find<ComboBox>(win.Frame, "Clk_Divcmbx").SelectedIndex = 2;
            Gui.Find<Button>(win.Frame, "Clock_CtrlReadbtn").PerformClick();
            TreeViewAdv capture = Gui.Find<TreeViewAdv>(win.capture_regwin, "treeViewAdv1");
            TreeNodeAdv[] rows = capture.AllNodes.ToArray();
            // The drop handler is called directly with every capture node as the dragged data.
            seq.SequencePane_DragDrop(Pane, new DragEventArgs(new DataObject(rows), 0, -1, -1, DragDropEffects.Copy, DragDropEffects.Copy));

            // ParamAddress shows the address as two hex bytes even in decimal format. The write
            // lands at 16384 (0x4000) with data 08, which is Div3's index 2 shifted into bits 2-3.
            Assert.Equal("0x40, 0x00", rows[0].Tag.GetType().GetProperty("ParamAddress").GetValue(rows[0].Tag));
            Assert.Equal(new[] { "writeXbytes", "read" }, Commands(0));
            Assert.Equal(16384u, Mode(0).Commands[0].Address);
            Assert.Equal("Clock Ctrl", Mode(0).Commands[0].ParamName);
            Assert.Equal("08", Mode(0).Commands[0].Data.Trim());

            // With no mode checked, the drop adds nothing. After rechecking, a drop in binary
            // format adds two more rows, four in all, and the new write still shows its data as
            // 0x08.
            Modes.CheckedItem = null;
            seq.SequencePane_DragDrop(Pane, new DragEventArgs(new DataObject(rows), 0, -1, -1, DragDropEffects.Copy, DragDropEffects.Copy));
            Modes.CheckedItem = Modes.Items[0];
            win.capture_regwin.bINToolStripMenuItem1.PerformClick();
            seq.SequencePane_DragDrop(Pane, new DragEventArgs(new DataObject(rows), 0, -1, -1, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.Equal(4, Pane.AllNodes.Count(n => n.Level == 1));
            Assert.Equal("0x08", Row(2).Tag.GetType().GetProperty("DataText").GetValue(Row(2).Tag));
        }

        [Fact]
        public void SequenceFileRoundTripKeepsEveryCommand()
        {
            Mode(0).Commands.Add(Command("writeXbytes", 16384, "0D", "Clock Ctrl"));
            Mode(0).Commands.Add(Command("delay", 0, "00 0A", null));
            Mode(0).Commands.Add(Command("read", 16385, "00 00", null));
            string path = Path.Combine(tmp, "seq.xml");
            // Saving clears IsModified. Reopening must return each command in order with its
            // address, data, length and names.
            seq.DoSave(path);
            Assert.False(seq.IsModified);
            seq.DoOpen(path);

            Assert.Equal(new[] { "writeXbytes", "delay", "read" }, Commands(0));
            ROMGenerate.ROMInfo.CommandInfo w = Mode(0).Commands[0];
            Assert.Equal(new object[] { 16384u, "0D", 3, "Clock Ctrl", "Cell Clock Ctrl" }, new object[] { w.Address, w.Data.Trim(), w.ByteLenght, w.ParamName, w.CellName });
            Assert.Equal(3, Pane.AllNodes.Count(n => n.Level == 1));

            // A save that cannot be written says so; a prompt whose save is cancelled keeps the sequence.
            using (ModalCloser closer = new ModalCloser())
            {
                seq.DoSave(Path.Combine(tmp, "missing", "seq.xml"));
                Assert.Equal(new[] { "Save Sequence" }, closer.Captions);
            }
            Assert.True(seq.IsModified);
            using (new ModalCloser("Yes"))
                Assert.False(seq.PromptForSave());

            // The truncated file fails to load and leaves the current commands in place.
            File.WriteAllText(path, "<ROM><page modetype=\"Broken\"><action instr=");
            seq.DoOpen(path);
            Assert.Equal(new[] { "writeXbytes", "delay", "read" }, Commands(0));
        }

        [Fact]
        public void ExportWritesAHeaderPerModeAndTheMainFiles()
        {
            Modes.Items[0].Text = "Init";
            Mode(0).Commands.Add(Command("writeXbytes", 16384, "0D", "Clock Ctrl"));
            // writeSequenceDataFiles is private, so it is invoked through reflection with the
            // header path.
            typeof(SequenceWnd).GetMethod("writeSequenceDataFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(seq, new object[] { Path.Combine(tmp, "seq.h") });

            // The per-mode header is named from the mode's text, Init here. Ordinal sorting puts
            // that uppercase name before seq.c and seq.h.
            Assert.Equal(new[] { "Init_Modes_DEMOCODEC.h", "seq.c", "seq.h" }, Directory.GetFiles(tmp).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Assert.Contains("0x0D", File.ReadAllText(Path.Combine(tmp, "Init_Modes_DEMOCODEC.h")));
        }

        [Fact]
        public void DownloadRunsEveryCommandOnTheBoard()
        {
            SimulatedBoard.Registers[0x4002 + 5] = 0x02;
            // Address 0 with the parameter Clock Ctrl is expected to land on 0x4000, and writing
            // it updates Clk_Div: bits 2-3 of 0x0D give Div4.
            Mode(0).Commands.Add(Command("writeXbytes", 0, "0D", "Clock Ctrl"));
            Mode(0).Commands.Add(Command("writeXbytes", 0x4003, "2A", null));
            Mode(0).Commands.Add(Command("delay", 0, "00 05", null));
            Mode(0).Commands.Add(Command("pllwait", 0, "0", null));
            Mode(0).Commands.Add(Command("writeSafeload", 0x4004, "07", null));
            Mode(0).Commands.Add(Command("read", 0x4001, "00 00", null));
            // Clearing Requests means only this download's requests are counted.
            SimulatedBoard.Requests.Clear();
            Field<ToolStripButton>(seq, "downloadButton").PerformClick();

            Assert.Equal(0x0D, SimulatedBoard.Registers[0x4000]);
            Assert.Equal("Div4", Gui.Find<ComboBox>(win.Frame, "Clk_Divcmbx").Text);
            Assert.Equal(0x2A, SimulatedBoard.Registers[0x4003]);
            Assert.Equal(0x07, SimulatedBoard.Registers[0x4004]);
            Assert.Equal(2, SimulatedBoard.Requests.Count(r => r.StartsWith("B3")));
        }

        [Fact]
        public void DownloadReadsOverTheMapsCommunication()
        {
            Assert.True(win.OpenMap("SecondMap.xml"));
            Mode(0).Commands.Add(Command("read", 0x10, "00", null));
            SimulatedBoard.Requests.Clear();
            Field<ToolStripButton>(seq, "downloadButton").PerformClick();
            Assert.Equal(new[] { "B3:52:101:1" }, SimulatedBoard.Requests.Where(r => r.StartsWith("B3")));
        }

        [Fact]
        public void DownloadWithNoBoardReportsTheFailure()
        {
            Mode(0).Commands.Add(Command("writeXbytes", 0, "0D", "Clock Ctrl"));
            // With the board off, the first write fails, one Communication Failure is shown and
            // nothing reaches 0x4000.
            SimulatedBoard.Connected = false;
            using (ModalCloser closer = new ModalCloser())
            {
                Field<ToolStripButton>(seq, "downloadButton").PerformClick();
                Assert.Equal(new[] { "Communication Failure" }, closer.Captions);
            }
            Assert.False(SimulatedBoard.Registers.ContainsKey(0x4000));

            SimulatedBoard.Connected = true;
            // Data that is not hex makes the download show its own Sequence Download message.
            Mode(0).Commands.Add(Command("writeXbytes", 0x4003, "zz", null));
            using (ModalCloser closer = new ModalCloser())
            {
                Field<ToolStripButton>(seq, "downloadButton").PerformClick();
                Assert.Equal(new[] { "Sequence Download" }, closer.Captions);
            }
        }

        [Fact]
        public void LaunchWindowHasAButtonPerModeThatDownloadsIt()
        {
            // Clear empties the modes first, so Mode(0) and Mode(1) are the Low and High modes
            // added below.
            seq.Clear();
            Mode0And1();
            seq.DoSave(Path.Combine(tmp, "seq.xml"));
            Field<ToolStripButton>(seq, "LaunchButton").PerformClick();
            Form launch = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Sequencer Window");
            Button[] buttons = Gui.All(launch).OfType<Button>().ToArray();
            Assert.Equal(new[] { "Low", "High" }, buttons.Select(b => b.Text));
            // The buttons follow mode order, so clicking High runs Mode 1 and writes 0x22 to
            // 0x4003.
            buttons[1].PerformClick();
            Assert.Equal(0x22, SimulatedBoard.Registers[0x4003]);
            launch.Close();
        }

        void Mode0And1()
        {
            // addMode is private, so it is invoked through reflection; its second argument is
            // passed as null.
            MethodInfo addMode = typeof(SequenceWnd).GetMethod("addMode", BindingFlags.NonPublic | BindingFlags.Instance);
            addMode.Invoke(seq, new object[] { "Low", null });
            addMode.Invoke(seq, new object[] { "High", null });
            Mode(0).Commands.Add(Command("writeXbytes", 0x4003, "11", null));
            Mode(1).Commands.Add(Command("writeXbytes", 0x4003, "22", null));
        }

        [Fact]
        public void ResyncTakesAddressesFromParameterNames()
        {
            // Resync looks up each parameter name in the map. DAC Volume gets 16387 (0x4003),
            // while the unknown name keeps its address of 7. ModalCloser answers Yes to the
            // confirmation.
            Mode(0).Commands.Add(Command("writeXbytes", 5, "39", "DAC Volume"));
            Mode(0).Commands.Add(Command("writeXbytes", 7, "01", "No Such Register"));
            using (new ModalCloser("Yes"))
                Field<ContextMenu>(seq, "_rClickModeMenu").MenuItems.Cast<MenuItem>().Single(m => m.Text.StartsWith("Resync")).PerformClick();
            Assert.Equal(new[] { 16387u, 7u }, Mode(0).Commands.Select(c => c.Address));
        }

        [Fact]
        public void HideAndDisplayButtonsHideAndShowTheSequencer()
        {
            // The sequencer's hideButton hides it, and toolStripButton1 on the capture window
            // shows it again.
            Field<ToolStripButton>(seq, "hideButton").PerformClick();
            Assert.False(seq.Visible);
            Field<ToolStripButton>(win.capture_regwin, "toolStripButton1").PerformClick();
            Assert.True(seq.Visible);
        }
    }
}
