/*
 * Drives the register window end to end against SimulatedBoard, a static simulated board whose
 * Registers dictionary is keyed by register address. The constructor resets that shared state and
 * shows a fresh window for every test. Dispose restores Connected, because some tests switch it
 * off. Each test opens a map, changes or reads fields through the generated controls found by
 * name, and checks the board's bytes, the controls and the capture window's rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using CyUSB;
using EConTech.Windows.MACUI;
using RegisterWindowBuilder;
using Xunit;

namespace Tests
{
    public class RegisterWindowTests : IDisposable
    {
        readonly RegWin win = new RegWin();

        public RegisterWindowTests()
        {
            SimulatedBoard.Connected = true;
            SimulatedBoard.I2CAddressBytes = 2;
            // The board is static, so clearing stops values written by an earlier test from
            // leaking into this one.
            SimulatedBoard.Registers.Clear();
            win.Show();
        }

        public void Dispose()
        {
            win.Close();
            SimulatedBoard.Connected = true;
        }

        T Find<T>(string name) where T : Control
        {
            return Gui.Find<T>(win.Frame, name);
        }

        int CaptureRows()
        {
            TreeViewAdv tree = Gui.Find<TreeViewAdv>(win.capture_regwin, "treeViewAdv1");
            // Only top-level nodes are counted; each write or read adds one.
            return tree.AllNodes.Count(n => n.Level == 1);
        }

        string OpenSecondMap(string communication)
        {
            string path = Path.GetFullPath("SecondMap_" + communication + ".xml");
            // The copy differs from SecondMap.xml only in its communication attribute, so one map
            // can be run over each SPI variant. The file is overwritten on every call.
            File.WriteAllText(path, File.ReadAllText("SecondMap.xml").Replace("communication=\"SPI\"", "communication=\"" + communication + "\""));
            Assert.True(win.OpenMap(path));
            return path;
        }

        [Fact]
        public void OpeningTheSampleMapBuildsTheRegisterWindow()
        {
            Assert.True(win.OpenMap("SampleMap.xml"));
            TabControl tabs = win.Frame.Controls.OfType<TabControl>().Single();
            Assert.Equal(new[] { "Clock Control", "Volume" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            Assert.Equal(2, ((TableLayoutPanel)tabs.TabPages[0].Controls[0]).RowCount);
            Assert.Equal("Div2", Find<ComboBox>("Clk_Divcmbx").Text);
            Assert.Equal(new object[] { "Slave", "Master" }, Find<ComboBox>("Master_Modecmbx").Items.Cast<object>());
            Assert.False(Find<RegCheckBox>("PLL_Lockckbx").Enabled);
            Assert.Equal(24m, Find<NumericUpDown>("Word_Lengthnmtxbx").Value);
            Assert.Equal(127m, Find<NumericUpDown>("Word_Lengthnmtxbx").Maximum);
            Assert.Equal(57, Find<MACTrackBar>("Dac_LevelmacSldr").Value);
            Assert.Equal(63, Find<MACTrackBar>("Dac_LevelmacSldr").Maximum);
            Assert.Contains(Gui.All(tabs.TabPages[1]), c => c is Label && c.Text == "-- Reserved --");
        }

        [Fact]
        public void ChangingAFieldWritesTheRegisterOverI2CAndCapturesIt()
        {
            win.OpenMap("SampleMap.xml");
            Find<ComboBox>("Clk_Divcmbx").SelectedIndex = 3;
            // Divider index 3 lands in bits 2-3 of 0x4000 (3 << 2 = 0x0C). PLL_En then sets bit 0,
            // giving 0x0D.
            Assert.Equal(0x0C, SimulatedBoard.Registers[0x4000]);
            Find<RegCheckBox>("PLL_Enckbx").Checked = true;
            Assert.Equal(0x0D, SimulatedBoard.Registers[0x4000]);
            Find<NumericUpDown>("Word_Lengthnmtxbx").Value = 16;
            // Word_Length spans two bytes from 0x4001 with the high byte first, so 16 reads back
            // as 00 10.
            Assert.Equal(new byte[] { 0x00, 0x10 }, SimulatedBoard.Read(0x4001, 2));
            Find<MACTrackBar>("Adc_GainmacSldr").Value = 5;
            Assert.Equal(0x85, SimulatedBoard.Registers[0x4004]);
            // Each of the four control changes wrote once and added one capture row.
            Assert.Equal(4, CaptureRows());
        }

        [Fact]
        public void ReadShowsTheBoardValueInTheCaptureFormat()
        {
            win.OpenMap("SampleMap.xml");
            SimulatedBoard.Registers[0x4000] = 0x0D;
            Find<Button>("Clock_CtrlReadbtn").PerformClick();
            // 0x0D decodes back to Div4 with PLL_En set. The read text follows the capture
            // window's format: hex here, binary after the switch below.
            Assert.Equal("0x0D", Find<TextBox>("Clock_CtrlReadtxbx").Text);
            Assert.Equal("Div4", Find<ComboBox>("Clk_Divcmbx").Text);
            Assert.True(Find<RegCheckBox>("PLL_Enckbx").Checked);
            Assert.Equal(1, CaptureRows());

            win.capture_regwin.bINToolStripMenuItem1.PerformClick();
            Find<Button>("Clock_CtrlReadbtn").PerformClick();
            Assert.Equal("b 00001101", Find<TextBox>("Clock_CtrlReadtxbx").Text);
        }

        [Fact]
        public void WriteParsesHexDecAndBinInput()
        {
            win.OpenMap("SampleMap.xml");
            TextBox input = Find<TextBox>("Clock_CtrlWritetxbxw");
            Button write = Find<Button>("Clock_CtrlWritebtnw");
            // Input is parsed in the capture window's current format. Hex "0E" gives divider bits
            // 11 (Div4), decimal "9" gives 9, and binary "00000100" gives 4.
            input.Text = "0E";
            write.PerformClick();
            Assert.Equal(0x0E, SimulatedBoard.Registers[0x4000]);
            Assert.Equal("Div4", Find<ComboBox>("Clk_Divcmbx").Text);
            win.capture_regwin.dECToolStripMenuItem1.PerformClick();
            input.Text = "9";
            write.PerformClick();
            Assert.Equal(9, SimulatedBoard.Registers[0x4000]);
            win.capture_regwin.bINToolStripMenuItem1.PerformClick();
            input.Text = "00000100";
            write.PerformClick();
            Assert.Equal(4, SimulatedBoard.Registers[0x4000]);
            // A successful write clears the input box.
            Assert.Equal("", input.Text);
        }

        [Fact]
        public void EmptyWriteInputGivesItsMessage()
        {
            win.OpenMap("SampleMap.xml");
            // ModalCloser dismisses each message box and records its caption, so the test can
            // check which messages appeared.
            using (ModalCloser closer = new ModalCloser())
            {
                Find<Button>("Clock_CtrlWritebtnw").PerformClick();
                Assert.Equal(new[] { "Input Error" }, closer.Captions);
            }
            Assert.False(SimulatedBoard.Registers.ContainsKey(0x4000));
        }

        [Fact]
        public void WithNoBoardWritesAndReadsReportIt()
        {
            win.OpenMap("SampleMap.xml");
            SimulatedBoard.Connected = false;
            using (ModalCloser closer = new ModalCloser())
            {
                // With the board disconnected, the combo write and the read each show their own
                // failure, and the read box stays empty.
                Find<ComboBox>("Clk_Divcmbx").SelectedIndex = 0;
                Find<Button>("Clock_CtrlReadbtn").PerformClick();
                Assert.Equal(new[] { "Communication Failure", "Communication Failure" }, closer.Captions);
            }
            Assert.Equal("", Find<TextBox>("Clock_CtrlReadtxbx").Text);
        }

        [Fact]
        public void AChangedCellIsColoured()
        {
            win.OpenMap("SampleMap.xml");
            RegCheckBox box = Find<RegCheckBox>("PLL_Enckbx");
            box.Checked = true;
            Assert.Equal(System.Drawing.Color.DarkSeaGreen, box.Parent.BackColor);
            box.Checked = false;
            Assert.Equal(System.Drawing.Color.LightGray, box.Parent.BackColor);
        }

        [Fact]
        public void SavedFieldValuesLoadBack()
        {
            win.OpenMap("SampleMap.xml");
            string path = Path.GetTempFileName();
            Find<ComboBox>("Clk_Divcmbx").SelectedIndex = 2;
            Find<NumericUpDown>("Word_Lengthnmtxbx").Value = 12;
            // LoadSettings restores the controls and also writes the register: Div3 is index 2,
            // and 2 << 2 = 0x08 with PLL_En clear.
            win.SaveSettings(path);
            Find<ComboBox>("Clk_Divcmbx").SelectedIndex = 0;
            Find<NumericUpDown>("Word_Lengthnmtxbx").Value = 30;

            win.LoadSettings(path);
            Assert.Equal("Div3", Find<ComboBox>("Clk_Divcmbx").Text);
            Assert.Equal(12m, Find<NumericUpDown>("Word_Lengthnmtxbx").Value);
            Assert.Equal(0x08, SimulatedBoard.Registers[0x4000]);
            File.Delete(path);
        }

        [Fact]
        public void SpiMapsWriteAndReadTheirRegisters()
        {
            foreach (string comm in new[] { "SPI", "SPI_L", "SPI_M" })
            {
                SimulatedBoard.Registers.Clear();
                OpenSecondMap(comm);
                WeldeLin.ButtonSwitch sw = Find<WeldeLin.ButtonSwitch>("Amp_Enbtsw");
                // Control.OnClick is protected, so it is invoked through reflection to raise Click
                // on the switch. The same 0x31 is expected at 0x10 over each SPI variant.
                typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(sw, new object[] { EventArgs.Empty });
                Assert.Equal(0x31, SimulatedBoard.Registers[0x10]);
                SimulatedBoard.Registers[0x10] = 0x59;
                Find<Button>("Amp_CtrlReadbtn").PerformClick();
                Assert.Equal("Mid", Find<ComboBox>("Amp_Modecmbx").Text);
            }
            // The gain slider and the switch reflect the last read of 0x59 made inside the loop.
            Assert.Equal(5, Find<MACTrackBar>("Amp_GainmacSldr").Value);
            Assert.True(Find<WeldeLin.ButtonSwitch>("Amp_Enbtsw").Pressed);

            OpenSecondMap("SPI");
            // Lowercase hex with no separators is split into three bytes written from 0x11. The
            // read text shows them with 0x prefixes and commas.
            Find<TextBox>("Amp_CoefWritetxbxw").Text = "a1b2c3";
            Find<Button>("Amp_CoefWritebtnw").PerformClick();
            Assert.Equal(new byte[] { 0xA1, 0xB2, 0xC3 }, SimulatedBoard.Read(0x11, 3));
            Find<Button>("Amp_CoefReadbtn").PerformClick();
            Assert.Equal("0xA1, 0xB2, 0xC3", Find<TextBox>("Amp_CoefReadtxbx").Text);
        }
    }
}
