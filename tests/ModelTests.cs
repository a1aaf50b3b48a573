/*
 * Tests the register data model without a board: packing fields into bits and bytes, two-way
 * binding to WinForms controls, reflection-based member access, alarm-list bindings and package
 * comparison. MakeRegister builds a fresh register for each test that needs one, so tests share no
 * state. Field writes raise the register's DataChanged event, and the first test counts these
 * events to show which kinds of write notify.
 */
using System;
using System.Windows.Forms;
using Analog.BaseLib.IC;
using Analog.Data;
using Analog.Data.UI;
using Analog.FixInt;
using Xunit;

namespace Tests
{
    public class ModelTests
    {
        // Built as the generated register class builds it: fields passed least significant first.
        static Register MakeRegister(out BoolField en, out IntListField div, out IntField level)
        {
            en = new BoolField("Enable", new NameInt("Off", 0), new NameInt("On", 1));
            div = new IntListField("Div", false, 2, new NameInt("D1", 0), new NameInt("D2", 1), new NameInt("D3", 2), new NameInt("D4", 3));
            level = new IntField("Level", false, 9);
            // Widths of 1, 2, 9 and 4 bits fill 16 bits, so the register holds two bytes. The
            // enable bit sits at bit 0 and the divider at bits 1-2.
            IntField reserved = new IntField("Spare Reserved", true, 4);
            return new Register(new SigmaRegisters(), "Ctrl Reg", new MemoryField(0x4010, 0x4011, 1, 1, "CTRL"), en, div, level, reserved);
        }

        [Fact]
        public void RegisterPacksFieldsIntoBitsAndBytes()
        {
            BoolField en; IntListField div; IntField level;
            Register reg = MakeRegister(out en, out div, out level);
            int changed = 0;
            // The sender must be the register itself, not the field that changed.
            reg.DataChanged += delegate (object s, EventArgs e) { Assert.Same(reg, s); changed++; };

            en.DataBool = true;
            div.Data = 2;
            level.Data = 0x1FF;
            Assert.Equal(3, changed);
            // Trace: enable 1 at bit 0, plus divider 2 at bits 1-2 (0b100), plus level 0x1FF
            // shifted left by 3 (0xFF8), gives 0x0FFD. GetBytes lists the high byte first.
            Assert.Equal("b 0000111111111101", reg.DataString);
            Assert.Equal(new byte[] { 0x0F, 0xFD }, reg.GetBytes());
            Assert.Equal(new RangeInt32(3, 11), level.BitPosRange);

            Package pack = reg.CreatePack("register", true);
            Assert.Equal(0x4010u, pack.address);
            Assert.Equal(new byte[] { 0x0F, 0xFD }, pack.values);
            Assert.Equal(2, reg.MemField.BytesWrite);

            // Offset 1 skips the first byte, so 0x001A is unpacked: enable 0, divider 1 (shown as
            // D2), level 0x1A >> 3 = 3. The count staying at 3 shows that SetBytes raises no
            // DataChanged.
            reg.SetBytes(new byte[] { 0xAA, 0x00, 0x1A }, 1);
            Assert.Equal(3, changed);
            Assert.Equal(3, level.Data);
            Assert.Equal("D2", div.ToString("T", null));
            Assert.False(en.DataBool);

            // The space between the bytes does not affect the value, and the whole assignment
            // raises one DataChanged. A digit other than 0 or 1 throws FormatException.
            reg.DataString = "b 00000000 00000001";
            Assert.Equal(4, changed);
            Assert.True(en.DataBool);
            Assert.Equal(0, level.Data);
            Assert.Throws<FormatException>(() => reg.DataString = "b 12");
        }

        [Fact]
        public void BoundControlsShowTheFieldAndWriteBack()
        {
            BoolField en; IntListField div; IntField level;
            Register reg = MakeRegister(out en, out div, out level);
            CheckBox box = new CheckBox();
            ComboBox combo = new ComboBox();
            NumericUpDown num = new NumericUpDown();
            num.Maximum = 511;
            // The divider is set before binding, so the combo must pick up the field's current
            // value.
            div.Data = 1;
            en.BindDataBool(box);
            div.BindDataName(combo);
            level.BindDataDecimal(num);

            Assert.Equal(new object[] { "D1", "D2", "D3", "D4" }, new System.Collections.ArrayList(combo.Items).ToArray());
            Assert.Equal("D2", combo.Text);
            Assert.False(box.Checked);

            // Bindings work both ways: field writes update the controls, and control edits write
            // the fields back.
            en.DataBool = true;
            level.Data = 300;
            Assert.True(box.Checked);
            Assert.Equal(300m, num.Value);

            box.Checked = false;
            combo.SelectedIndex = 3;
            num.Value = 17;
            Assert.False(en.DataBool);
            Assert.Equal(3, div.Data);
            Assert.Equal(17, level.Data);
        }

        [Fact]
        public void TextBindingShowsTheFieldAndTakesTypedText()
        {
            IntField f = new IntField("F", false, 8);
            TextBox box = new TextBox();
            f.Data = 42;
            f.BindDataString(box);
            Assert.Equal("42", box.Text);
            box.Text = "17";
            Assert.Equal(17, f.Data);
            f.Data = 99;
            Assert.Equal("99", box.Text);
        }

        [Fact]
        public void TypeDescriptorReadsAndWritesSettableMembers()
        {
            UITypeDescriptor d = new UITypeDescriptor(typeof(NameInt));
            // NameInt exposes two settable members, with Name at index 0. SetValue returns false
            // instead of throwing when the value's type does not fit.
            Assert.Equal(2, d.Count);
            NameInt item = new NameInt("Low", 1);
            string name;
            Assert.Equal("Low", d.GetValue(0, item, out name));
            Assert.Equal("Name", name);
            Assert.True(d.SetValue(1, item, 7));
            Assert.Equal(7, item.Value);
            Assert.False(d.SetValue(1, item, "seven"));
        }

        [Fact]
        public void AlarmListTracksTheCurrentValue()
        {
            IntField f = new IntField("F", false, 4);
            CheckBox box = new CheckBox();
            // The trailing 1, 3 and 5 form the value list. CurrentIndex is the position of the
            // field's value in that list, so 3 gives 1 and 5 gives 2.
            UIBindingAlarmList bnd = new UIBindingAlarmList(box, "Checked", f, "", 1, 3, 5);
            // Bind returns the handler that writes control changes back. Checking the box writes
            // only once that handler is hooked to CheckedChanged.
            box.CheckedChanged += bnd.Bind();

            f.Data = 3;
            Assert.Equal(1, bnd.CurrentIndex);
            Assert.False(box.Checked);
            bnd.CurrentValue = 5;
            Assert.Equal(5, f.Data);
            Assert.Equal(2, bnd.CurrentIndex);
            box.Checked = true;
            Assert.Equal(1, f.Data);
            Assert.Equal(0, bnd.CurrentIndex);
        }

        [Fact]
        public void PackageCompareNamesTheFirstMismatch()
        {
            Package written = new Package(null, null, 0x10u, 2);
            written.values = new byte[] { 0x12, 0x34 };
            // Compare returns an empty string on a match and a message naming the byte on a
            // mismatch. It returns fixed messages for a null read result and for differing
            // addresses.
            Assert.Equal("", Package.Compare(written, new PackageReturn(written, new byte[] { 0x12, 0x34 })));
            Assert.Contains("34", Package.Compare(written, new PackageReturn(written, new byte[] { 0x12, 0x35 })));
            Assert.Equal("Last read unsuccessfull", Package.Compare(written, (PackageReturn)null));
            Package other = new Package(null, null, 0x11u, 2);
            other.values = new byte[] { 0x12, 0x34 };
            Assert.Equal("Different Addess", Package.Compare(written, other));

            written.deviceAddress = 0x70;
            written.repnumber = 2;
            written.RegisterByteLength = 2;
            Package copy = new Package(written);
            Assert.Equal(new[] { 0x70, 2, 2 }, new[] { copy.deviceAddress, copy.repnumber, copy.RegisterByteLength });
        }
    }
}
