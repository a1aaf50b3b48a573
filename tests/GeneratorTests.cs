/*
 * Checks the source files that RegWin writes when it opens a register map. Each test copies a map
 * from the working directory into its own temporary folder, optionally editing the XML text on the
 * way. It then opens the copy and reads the generated files back, matching them with plain strings
 * and regular expressions. The simulated board is marked connected before the window is shown, and
 * Dispose closes the window and deletes the folder with everything written into it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CyUSB;
using RegisterWindowBuilder;
using Xunit;

namespace Tests
{
    public class GeneratorTests : IDisposable
    {
        readonly RegWin win = new RegWin();
        /// <summary>
        /// A new folder for each test instance, so files generated by one test never reach another.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public GeneratorTests()
        {
            SimulatedBoard.Connected = true;
            Directory.CreateDirectory(dir);
            win.Show();
        }

        public void Dispose()
        {
            win.Close();
            Directory.Delete(dir, true);
        }

        string Open(string map, Func<string, string> change = null)
        {
            string path = Path.Combine(dir, map);
            // The map is read by a relative path from the working directory and written into the
            // folder, so the generated files land beside the copy.
            string text = File.ReadAllText(map);
            File.WriteAllText(path, change == null ? text : change(text));
            // OpenMap reports success as a bool, so a refused map fails here.
            Assert.True(win.OpenMap(path));
            return path;
        }

        string Read(string name)
        {
            return File.ReadAllText(Path.Combine(dir, name));
        }

        static string Define(string header, string name)
        {
            // The name must be followed by whitespace, so REG_SERIAL_PORT_ADDR cannot match a
            // longer name that starts the same way. With no match, the group's Value is an empty
            // string.
            return Regex.Match(header, "#define " + name + @"\s+(\S+)").Groups[1].Value;
        }

        [Fact]
        public void OpeningAMapWritesEveryFileBesideIt()
        {
            Open("SampleMap.xml");
            // Exactly these eight names, including the map copy. Ordinal sorting puts upper case
            // before lower case, which fixes the expected order.
            Assert.Equal(new[] { "DEMOCODECRegWinFrm.Designer.cs", "DEMOCODECRegWinFrm.cs", "DEMOCODEC_IC.cs", "DEMOCODEC_USBi.cs", "IDEMOCODEC.cs", "SampleMap.h", "SampleMap.xml", "SampleMap_REG.h" },
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void RegisterHeaderHoldsTheCompiledRegistersAndFollowsTheDefaults()
        {
            Open("SampleMap.xml");
            string reg = Read("SampleMap_REG.h");
            Assert.Equal(new[] { "0x4001", "2", "0x18" }, new[] { "ADDR", "BYTE", "VALUE" }.Select(d => Define(reg, "REG_SERIAL_PORT_" + d)));
            Assert.Equal(new[] { "0x1", "0xC", "2" }, new[] { "R0_CLK_DIV", "R0_CLK_DIV_MASK", "R0_CLK_DIV_SHIFT" }.Select(d => Define(reg, d)));
            Assert.Equal(new[] { "0x1", "0x80", "7" }, new[] { "R3_ADC_MUTE", "R3_ADC_MUTE_MASK", "R3_ADC_MUTE_SHIFT" }.Select(d => Define(reg, d)));
            // No RESERVED text appears anywhere in the register header.
            Assert.DoesNotContain("RESERVED", reg);
            // The two-byte value 0x18 appears in SampleMap.h as the byte pair 0x00, 0x18, high
            // byte first.
            Assert.Contains("0x00, 0x18", Read("SampleMap.h"));

            // Raising the Clk Div default from 1 to 3 changes the register value to 3 << 2 = 0xC
            // under mask 0xC, so the register's other fields add nothing.
            Open("SampleMap.xml", t => t.Replace("fname=\"Clk Div\" length=\"2\" type=\"ComboBox\" value=\"1\"", "fname=\"Clk Div\" length=\"2\" type=\"ComboBox\" value=\"3\""));
            reg = Read("SampleMap_REG.h");
            Assert.Equal("0xC", Define(reg, "REG_CLOCK_CTRL_VALUE"));
            Assert.Equal("0x3", Define(reg, "R0_CLK_DIV"));
        }

        [Fact]
        public void FormSourceHasOneBoundControlPerField()
        {
            Open("SampleMap.xml");
            string form = Read("DEMOCODECRegWinFrm.cs");
            string designer = Read("DEMOCODECRegWinFrm.Designer.cs");
            // Each field kind gets its own binding: a list field binds a combo box by name, a bool
            // field binds a check box, and an integer field binds a text box by string.
            Assert.Contains("(regs.CLOCK_CTRL.GetField(\"Clk Div\") as IntListField).BindDataName(this.Clk_Div_cmbx);", form);
            Assert.Contains("(regs.CLOCK_CTRL.GetField(\"PLL En\") as BoolField).BindDataBool(this.PLL_En_ckbx);", form);
            Assert.Contains("(regs.SERIAL_PORT.GetField(\"Word Length\") as IntField).BindDataString(this.Word_Length_nmtxbx);", form);
            Assert.Contains("ToolTip.SetToolTip(this.Dac_Level_sldr, \"DAC volume in dB\");", form);
            Assert.Contains("this.Dac_Level_sldr.MinimumY = -63;", form);
            Assert.Contains("this.Adc_Gain_sldr.Resolution = 63;", form);
            // Each control is declared exactly once in the designer file.
            foreach (string ctrl in new[] { "Clk_Div_cmbx", "PLL_Lock_ckbx", "PLL_En_ckbx", "Master_Mode_cmbx", "Word_Length_nmtxbx", "Dac_Level_sldr", "Adc_Mute_ckbx", "Adc_Gain_sldr" })
                Assert.Single(Regex.Matches(designer, @"private \w+ " + ctrl + ";"));
            Assert.StartsWith("using System;", designer.TrimStart());
            Assert.Contains("this.groupBox2.Location = new System.Drawing.Point(152,2);", designer);

            // A combo box with fewer settings than its bits allow keeps the last of them.
            Open("SampleMap.xml", t => t.Replace("fname=\"Reserved15\" length=\"8\"", "fname=\"Reserved15\" length=\"6\"").Replace("fname=\"Master Mode\" length=\"1\"", "fname=\"Master Mode\" length=\"3\"")
                .Replace("<setting tag=\"Master\" value=\"1\"/>", "<setting tag=\"Master\" value=\"1\"/><setting tag=\"Auto\" value=\"2\"/><setting tag=\"Ext\" value=\"3\"/><setting tag=\"Test\" value=\"4\"/>"));
            // Reserved15 shrinks by two bits while Master Mode grows by two (8 + 1 = 6 + 3), so
            // the register width is unchanged. The live control is named Master_Modecmbx, without
            // the underscore used in the generated source.
            Assert.Equal(new object[] { "Slave", "Master", "Auto", "Ext", "Test" }, Gui.Find<ComboBox>(win.Frame, "Master_Modecmbx").Items.Cast<object>());
        }

        [Fact]
        public void DriverAndICSourcesTakeTheMapSettings()
        {
            Open("SampleMap.xml");
            Assert.Contains("[PartAddresses(0x70, 0x72, 0x74, 0x76)]", Read("DEMOCODEC_USBi.cs"));
            // SampleMap gets no AddressByteLength attribute, while SecondMap below gets one of 1.
            Assert.DoesNotContain("AddressByteLength", Read("DEMOCODEC_USBi.cs"));
            Assert.Contains("class DEMOCODEC_IC : BaseIC", Read("DEMOCODEC_IC.cs"));

            // A second map opened in the same window writes its files under its own chip name,
            // with its own addresses and base class.
            Open("SecondMap.xml");
            Assert.Contains("[PartAddresses(0x34, 0x36, 0x38, 0x3A)]", Read("TESTAMP_USBi.cs"));
            Assert.Contains("[AddressByteLength(1)]", Read("TESTAMP_USBi.cs"));
            Assert.Contains("class TESTAMP_IC : SigmaIC, IReadCallback, ISafeLoad", Read("TESTAMP_IC.cs"));
            Assert.Contains("this.Amp_En_btsw.BTextPressed = \"On\";", Read("TESTAMPRegWinFrm.cs"));
        }
    }
}
