/*
 * Exercises the USB layer against a simulated board, and the capture window and two controls,
 * through their public calls and through reflection. Every test shares the WelriRio.USBi instance
 * and the static SimulatedBoard state. The constructor resets that state before each test. The
 * capture tests read private tree rows through the Tree, Row and P helpers.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Analog.BaseLib.IC;
using Analog.Data;
using Analog.FixInt;
using Analog.WelriRio;
using Aga.Controls.Tree;
using CyUSB;
using RegisterWindowBuilder;
using Xunit;

namespace Tests
{
    public class UsbCaptureTests
    {
        /// <summary>
        /// Every test uses the same shared instance, so settings changed on it, such as bitshift,
        /// carry into later tests because the constructor does not reset them.
        /// </summary>
        static WelriRio Usb { get { return WelriRio.USBi; } }

        public UsbCaptureTests()
        {
            // xUnit builds a new instance per test, so this reset runs before each one and gives
            // it a connected board with no registers and an empty request log.
            SimulatedBoard.Connected = true;
            SimulatedBoard.Registers.Clear();
            SimulatedBoard.Requests.Clear();
        }

        [Fact]
        public void I2CWriteThenReadBackThroughTheBoard()
        {
            // The first two bytes are the register address 0x4002, and the two data bytes after
            // them are expected at 0x4002 and 0x4003.
            byte[] buf = { 0x40, 0x02, 0xAB, 0xCD };
            Assert.True(Usb.WriteData(ref buf, buf.Length, 2, 0x70, WelriRio.CommsFormat.I2C, 2));
            Assert.Equal(new byte[] { 0xAB, 0xCD }, SimulatedBoard.Read(0x4002, 2));

            byte[] read = new byte[2];
            byte[] addr = { 0x40, 0x02 };
            Assert.True(Usb.ReadData(ref read, 2, ref addr, 2, 0x70, WelriRio.CommsFormat.I2C, 2));
            Assert.Equal(new byte[] { 0xAB, 0xCD }, read);
        }

        [Fact]
        public void SpiWriteThenReadBackThroughTheBoard()
        {
            // Address bytes 0x00 and 0x12 select register 0x12, so the one data byte 0x5A is
            // expected there.
            byte[] buf = { 0x00, 0x12, 0x5A };
            Assert.True(Usb.WriteDataSPI(ref buf, buf.Length, 1, 0x01, WelriRio.CommsFormat.SPI));
            Assert.Equal(0x5A, SimulatedBoard.Registers[0x12]);

            byte[] read = new byte[1];
            byte[] addr = { 0x12 };
            Assert.True(Usb.SPIReadData(ref read, 1, ref addr, 1, 0x01, WelriRio.CommsFormat.SPI));
            Assert.Equal(0x5A, read[0]);
        }

        [Fact]
        public void SpiLWriteGoesToTheRegisterAddress()
        {
            // The SPI_L write must put its data at the address carried in the buffer, 0x0020.
            byte[] buf = { 0x00, 0x20, 0x77, 0x88 };
            Assert.True(Usb.WriteData(ref buf, buf.Length, 2, 0x20, WelriRio.CommsFormat.SPI_L, true));
            Assert.Equal(new byte[] { 0x77, 0x88 }, SimulatedBoard.Read(0x20, 2));
        }

        [Fact]
        public void LongTransferIsSplitAndLandsWhole()
        {
            // The pattern i*7 is truncated to a byte, so neighbouring bytes differ and a misplaced
            // chunk shows. For example, i = 37 gives 259, which is stored as 3.
            byte[] data = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            byte[] buf = new byte[] { 0x10, 0x00 }.Concat(data).ToArray();
            Assert.True(Usb.WriteData(ref buf, buf.Length, 1, 0x70, WelriRio.CommsFormat.I2C, 2));
            // The 5000 data bytes must go out in exactly two requests with this tag, and both must
            // land whole from 0x1000.
            Assert.Equal(2, SimulatedBoard.Requests.Count(r => r.StartsWith("B2")));
            Assert.Equal(data, SimulatedBoard.Read(0x1000, 5000));

            byte[] read = new byte[5000];
            byte[] addr = { 0x10, 0x00 };
            Assert.True(Usb.ReadData(ref read, 5000, ref addr, 1, 0x70, WelriRio.CommsFormat.I2C, 2));
            Assert.Equal(data, read);

            // SPI chunks keep the SPI chip address and status polls, and carry every data byte.
            Usb.bitshift = false;
            // Clearing the log limits the checks below to the SPI read's own requests.
            SimulatedBoard.Requests.Clear();
            addr = new byte[] { 0x10, 0x00 };
            Assert.True(Usb.SPIReadData(ref read, 5000, ref addr, 1, 0x01, WelriRio.CommsFormat.SPI));
            Assert.Equal(data, read);
            Assert.All(SimulatedBoard.Requests.Where(r => r.StartsWith("B3") || r.StartsWith("B4")), r => Assert.Contains(":1:101:", r));
            SimulatedBoard.Requests.Clear();
            // The write reuses the buffer that starts with address 0x1000.
            Assert.True(Usb.WriteDataSPI(ref buf, buf.Length, 1, 0x01, WelriRio.CommsFormat.SPI));
            string[] writes = SimulatedBoard.Requests.Where(r => r.StartsWith("B2")).ToArray();
            Assert.All(writes, r => Assert.StartsWith("B2:1:101:", r));
            // In each chunk, the fourth field minus one counts that chunk's data bytes, so these
            // counts must add up to 5000 with none dropped or repeated.
            Assert.Equal(5000, writes.Sum(r => int.Parse(r.Split(':')[3]) - 1));
        }

        [Fact]
        public void PlugAndPlayAndBoardCommands()
        {
            // The list records each connected state passed to the handler, in order.
            System.Collections.Generic.List<bool> events = new System.Collections.Generic.List<bool>();
            WelriRio.PnPCallback handler = delegate (bool connected) { events.Add(connected); };
            Usb.PnPCallbackEvent += handler;
            SimulatedBoard.Connected = false;
            Assert.False(Usb.IsDeivceConnected);
            byte[] buf = { 0x40, 0x00, 0x01 };
            // While the board is disconnected, writes and board commands return false rather than
            // throwing.
            Assert.False(Usb.WriteData(ref buf, buf.Length, 1, 0x70, WelriRio.CommsFormat.I2C, 2));
            Assert.False(Usb.PowerBoard(true));
            SimulatedBoard.Connected = true;
            // The handler is removed before the connection is queried again, so both events must
            // already be raised by the Connected changes themselves.
            Usb.PnPCallbackEvent -= handler;
            Assert.True(Usb.IsDeivceConnected);
            Assert.Equal(new[] { false, true }, events);

            // The && chain stops at the first false, which would leave the request list below
            // shorter.
            Assert.True(Usb.PowerBoard(true) && Usb.EnableLED(false) && Usb.ResetDeviceToggle(true) && Usb.ResetDevice() && Usb.Reset());
            // Only the first two fields are compared, and the second follows each boolean
            // argument, true as 1 and false as 0. Five calls produce four requests.
            Assert.Equal(new[] { "B8:1", "B9:0", "BA:1", "B7:0" }, SimulatedBoard.Requests.Select(r => string.Join(":", r.Split(':').Take(2))));
        }

        /// <summary>
        /// DataInt 0x012C is 1*256 + 44 = 300, which shows as bytes 0x01, 0x2C, as 300 in DEC, and
        /// as 00000001 00101100 in BIN.
        /// </summary>
        static Register MakeRegister()
        {
            IntField low = new IntField("Low", false, 8);
            IntField high = new IntField("High", false, 8);
            Register reg = new Register(new SigmaRegisters(), "Gain Reg", new MemoryField(300, 301, 1, 1, "GAIN"), low, high);
            reg.DataInt = 0x012C;
            return reg;
        }

        /// <summary>
        /// Reads the window's private field named treeViewAdv1, so renaming that field breaks these
        /// tests.
        /// </summary>
        static TreeViewAdv Tree(CaptureWnd wnd)
        {
            return (TreeViewAdv)typeof(CaptureWnd).GetField("treeViewAdv1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wnd);
        }

        static Node Row(CaptureWnd wnd, int i)
        {
            // Level-1 nodes are the top rows in the order they were added. Child lines sit deeper,
            // so i does not count them.
            return (Node)Tree(wnd).AllNodes.Where(n => n.Level == 1).ElementAt(i).Tag;
        }

        // The capture rows are the program's internal CaptureTreeNode.
        static object P(Node row, string property)
        {
            // The row type is not public, so its properties are read by name through reflection.
            return row.GetType().GetProperty(property).GetValue(row, null);
        }

        [Fact]
        public void CaptureShowsWritesAndReadsInEachFormat()
        {
            CaptureWnd wnd = new CaptureWnd();
            Register reg = MakeRegister();
            RegisterLooseGroup group = new RegisterLooseGroup("g");
            group.Add(reg);

            // The register gives the write row and the group gives the read row, as rows 0 and 1.
            wnd.DisplayRegisterInfo(reg);
            wnd.DisplayInfo(group);
            Node write = Row(wnd, 0), read = Row(wnd, 1);
            Assert.Equal(new object[] { "Register Write", "Gain Reg", "300", "0x01, 0x2C", "2" }, new[] { "ModeText", "ParamName", "ParamAddress", "DataText", "ByteText" }.Select(p => P(write, p)));
            Assert.Equal("Register Read", P(read, "ModeText"));
            Assert.Equal(true, P(read, "IsRead"));
            Assert.Equal(false, P(write, "IsRead"));

            // Menu items ending in 1 switch the data format of rows already shown. Those without
            // it switch the address format, so hex turns address 300 into 0x01, 0x2C.
            wnd.dECToolStripMenuItem1.PerformClick();
            Assert.Equal("300", P(write, "DataText"));
            wnd.bINToolStripMenuItem1.PerformClick();
            Assert.Equal("b 00000001 00101100", ((string)P(write, "DataText")).Trim());
            wnd.hEXToolStripMenuItem.PerformClick();
            Assert.Equal("0x01, 0x2C", P(read, "ParamAddress"));

            // A row added later takes the current BIN data format.
            wnd.DisplayRegisterInfo(reg);
            Assert.StartsWith("b", (string)P(Row(wnd, 2), "DataText"));

            // Addresses above 32767 show in every address format.
            Register high = new Register(new SigmaRegisters(), "High Reg", new MemoryField(40000, 40000, 1, 1, "HIGH"), new IntField("V", false, 8));
            // 40000 is 0x9C40, which is 156*256 + 64, and it does not fit in a signed 16-bit
            // value. The DEC row is added first and then converted to hex.
            wnd.dECToolStripMenuItem.PerformClick();
            wnd.DisplayRegisterInfo(high);
            wnd.hEXToolStripMenuItem.PerformClick();
            Assert.Equal("0x9C, 0x40", P(Row(wnd, 3), "ParamAddress"));
            // The address of a row added under BIN must match the one the existing row was
            // converted to.
            wnd.bINToolStripMenuItem.PerformClick();
            wnd.DisplayRegisterInfo(high);
            Assert.Equal(P(Row(wnd, 3), "ParamAddress"), P(Row(wnd, 4), "ParamAddress"));
        }

        [Fact]
        public void AddTextAddsItsRowAndChildLinesAndCopiesThem()
        {
            CaptureWnd wnd = new CaptureWnd();
            CaptureText text = new CaptureText();
            text.mode = "Block Write";
            text.paramName = "Coefs";
            text.paramAddress = "16";
            // The first data line goes on the row itself, and each further line becomes a child
            // node.
            text.paramData = "0x01, 0x02\n0x03, 0x04\n0x05, 0x06";
            text.paramValue = "";
            text.numBytes = "6";
            text.type = CaptureText.CaptureType.SafeLoad;
            wnd.AddText(ref text);

            TreeViewAdv tree = Tree(wnd);
            Node row = Row(wnd, 0);
            Assert.Equal("0x01, 0x02", P(row, "DataText"));
            Assert.Equal(true, P(row, "IsSafeLoad"));
            Assert.Equal(new object[] { "0x03, 0x04", "0x05, 0x06" }, row.Nodes.Select(n => P(n, "DataText")));

            // The copy text comes from the selected row, so that row is selected first.
            tree.FindNodeByTag(row).IsSelected = true;
            string copied = typeof(CaptureWnd).GetMethod("getCaptureWndText", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wnd, null).ToString();
            // The expected string is compared exactly, including its trailing line-ending
            // characters.
            Assert.Equal("Block Write\r\nParam Name:  Coefs\r\nParam Address:  16\r\nBytes:  6\r\nParam Data:\r\n0x01, 0x02\r\n0x03, 0x04\r\n0x05, 0x06\r\n\n\r\n\r", copied);

            // A text that fails (here with no value text) adds nothing, and the rows added after it show.
            CaptureText bad = new CaptureText();
            bad.paramData = "0x01";
            wnd.AddText(ref bad);
            wnd.DisplayRegisterInfo(MakeRegister());
            // Four nodes: the Block Write row, its two child lines, and the register row added
            // after the failed text.
            Assert.Equal(4, tree.AllNodes.Count());
        }

        [Fact]
        public void SliderKeepsItsValueInRangeAndRaisesChanges()
        {
            Slider slider = new Slider();
            slider.MinimumY = -10;
            slider.MaximumY = 10;
            int y = 0, x = 0;
            slider.YValueChanged += delegate { y++; };
            slider.XValueChanged += delegate { x++; };

            // 25 is clamped to MaximumY 10, which puts YPosition at Resolution and raises
            // YValueChanged once.
            slider.Value = 25;
            Assert.Equal(10, slider.Value);
            Assert.Equal(slider.Resolution, slider.YPosition);
            Assert.Equal(1, y);
            // An X past MaximumX is clamped to it and raises XValueChanged once.
            slider.XPosition = slider.MaximumX + 100;
            Assert.Equal(slider.MaximumX, slider.XPosition);
            Assert.Equal(1, x);
        }

        [Fact]
        public void ButtonSwitchTogglesOnClick()
        {
            WeldeLin.ButtonSwitch sw = new WeldeLin.ButtonSwitch();
            bool pressedInClick = false;
            sw.Click += delegate { pressedInClick = sw.Pressed; };
            // OnClick is protected, so it is invoked through reflection. The Click handler must
            // already see Pressed as true, so the toggle happens before Click is raised.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sw, new object[] { EventArgs.Empty });
            Assert.True(sw.Pressed);
            Assert.True(pressedInClick);
        }
    }
}
