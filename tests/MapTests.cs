/*
 * Loads register maps into a RegWin that is never shown and checks the parsed chip settings,
 * modules, registers and per-field lists. A malformed map raises FormatException and a missing
 * file raises FileNotFoundException. In both cases the map loaded before stays in place.
 */
using System;
using System.IO;
using System.Linq;
using RegisterWindowBuilder;
using Xunit;

namespace Tests
{
    public class MapTests
    {
        [Fact]
        public void SampleMapLoadsModulesRegistersAndFields()
        {
            RegWin win = new RegWin();
            win.LoadMap("SampleMap.xml");

            Assert.Equal("DEMOCODEC", win.ChipName);
            // The chip address is kept as hex digits with no prefix.
            Assert.Equal("70", win._icaddress);
            Assert.Equal("I2C", win.Communication);
            Assert.Equal(2, win.RegisterAddressSize);
            Assert.Equal(new[] { "Clock Control", "Volume" }, win.Modules.Select(m => m.Name));
            RegWin.RegisterInfo clk = win.Modules[0].Register[0];
            // 16384 is 0x4000.
            Assert.Equal(16384, clk.Address_Start);
            Assert.Equal(new[] { "null", "ComboBox", "CheckBoxRO", "CheckBox" }, clk.FieldType);
            // Nine setting tags in all, summed over the register's fields.
            Assert.Equal(1 + 4 + 2 + 2, clk.SettingsTags.Count);
            RegWin.RegisterInfo dac = win.Modules[1].Register[0];
            Assert.Equal(new[] { "", "0" }, dac.UIMaxValue);
            Assert.Equal(new[] { "", "dB" }, dac.UIUnits);
            // A register without UI limits gives an empty array.
            Assert.Empty(win.Modules[1].Register[1].UIMaxValue);
        }

        [Fact]
        public void MalformedMapIsRefusedAndKeepsTheOpenMap()
        {
            RegWin win = new RegWin();
            win.LoadMap("SampleMap.xml");
            string bad = Path.GetTempFileName();
            File.WriteAllText(bad, "<registerMap chipname=\"X\" regaddresssize=\"2\"><module name=\"M\"><registerData name=\"R\" alias=\"R\" addressStart=\"1\" addressStop=\"1\" read=\"1\" write=\"1\" bitlength=\"8\"/></module></registerMap>");

            Assert.Throws<FormatException>(() => win.LoadMap(bad));
            File.Delete(bad);
            Assert.Throws<FileNotFoundException>(() => win.LoadMap(bad + ".missing"));
            // Both failed loads left the sample map in place.
            Assert.Equal("DEMOCODEC", win.ChipName);
            Assert.Equal(2, win.Modules.Count);
        }
    }
}
