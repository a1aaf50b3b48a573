/*
 * Builds a tabbed register editor and moves register values between it, XML settings files and a
 * device. CreateTheCode must run first. It creates the CodeBuilder whose _assembly_properties
 * object exposes one Register property per register, found by reflection under the register name
 * with spaces turned into underscores and then upper-cased. CreateTheRegisterWindow then adds one
 * tab per module and one grid row per register, binds each bit-field control to its Register
 * field, and subscribes DataChanged and ReadBack, which write to and read from the device over the
 * protocol in _communication. SaveProject and LoadSettings write field values to XML and restore
 * them.
 */
namespace RegisterWindowBuilder
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using Analog.WelriRio;
    using Analog.BaseLib;
    using Analog.FixInt;
    using Analog.Data;
    using System.Xml;
    using EConTech.Windows.MACUI;
    using System.Collections.Generic;
   
    

    /// <summary>
    /// A form that hosts the generated register tabs and handles every event their controls raise.
    /// It also implements ISequencer, whose _Communication member shares its storage with the
    /// public property of the same name, so setting either one sets both.
    /// </summary>
    public class CellFrame : Form, ISequencer
    {
        /// <summary>
        /// Holds one layout grid per module, at the same index as the module list and the tab
        /// pages. The field handlers search these grids in order to find which module holds the
        /// control that raised the event, and then recolour a cell inside that grid.
        /// </summary>
        MyTableLayout[] tbl;
        MyTableLayout[] tbl_tabs;
        /// <summary>
        /// Reused for each check box or switch cell during the build. It only ever refers to the
        /// cell being built at that moment, so nothing reads it after CreateTheRegisterWindow
        /// returns.
        /// </summary>
        MyTableLayout innerTble;
        TabControl TaskTabCtrl;
        MyTableLayout auxtbl;
        /// <summary>
        /// Device address passed to the I2C and SPI transfers. SPI_L and SPI_M pass the register's
        /// own address instead. It is set through the _I2C_address property.
        /// </summary>
        private int _I2C_Address;
        /// <summary>
        /// Protocol selector that the transfer handlers compare against I2C, SPI, SPI_L and SPI_M.
        /// For any other value, including null, those handlers fall to the default case and neither
        /// send nor read anything.
        /// </summary>
        private string _communication;
        TabPage[] _the_tabs;
        TabPage[] nwTabpg;
        /// <summary>
        /// Chooses which control CheckBox and CheckBoxRO fields get: a RegCheckBox when true, a
        /// ButtonSwitch when false. It is read only while the window is being built, so it must be
        /// set before CreateTheRegisterWindow to take effect.
        /// </summary>
        public bool use_checbox;
        /// <summary>
        /// The register that the field elements in LoadSettings write into. It is replaced each
        /// time a registerData element is read.
        /// </summary>
        private Register reg;
        private string validate;
        private int counter;
        private int flag;
        private int read_couter;
        /// <summary>
        /// Number of address bytes placed in front of each transfer, most significant byte first.
        /// With 2, address 0x1A3 is sent as 0x01 then 0xA3.
        /// </summary>
        private int _NumRegAddrBytes = 2;
        
        /// <summary>
        /// Created by CreateTheCode. Every reflective register lookup in this form goes through its
        /// _assembly_properties object, so it must exist before the window is built, before saving
        /// or loading, and before any handler runs.
        /// </summary>
        public CodeBuilder C_code;
        /// <summary>
        /// The read and write text boxes for each register row. Handlers find a row's box by
        /// matching its name, which is the register name plus a fixed suffix such as Readtxbx or
        /// Writetxbxw.
        /// </summary>
        private List<TextBox> list_txtbx_read = new List<TextBox>();
        private List<TextBox> list_txtbx_write = new List<TextBox>();
        /// <summary>
        /// Radio buttons for each register and number format. decw_rad_CheckedChanged matches its
        /// sender against these lists by name.
        /// </summary>
        private List<RadioButton> list_read_rad_dec = new List<RadioButton>();
        private List<RadioButton> list_read_rad_bin = new List<RadioButton>();
        private List<RadioButton> list_read_rad_hex = new List<RadioButton>();
        private List<RadioButton> list_write_rad_dec = new List<RadioButton>();
        private List<RadioButton> list_write_rad_bin = new List<RadioButton>();
        private List<RadioButton> list_write_rad_hex = new List<RadioButton>();
     
        private List<RegWin.RegisterInfo> GeneralRegisterInfo = new List<RegWin.RegisterInfo>();
        /// <summary>
        /// The module list last passed to CreateTheRegisterWindow. SaveProject walks this list, so
        /// saving before the window has been built writes no module elements.
        /// </summary>
        private List<RegWin.RegisterModule> GeneralModuleInfo = new List<RegWin.RegisterModule>();
        private ToolTip ToolTip = new ToolTip();

        /// <summary>
        /// The write attribute of the most recent registerData element read by LoadSettings. It
        /// stays in force for every field element that follows, until the next registerData element
        /// replaces it.
        /// </summary>
        String w = "";
        bool _isread;
        /// <summary>
        /// Starts true. ShowCommError clears it, and any successful transfer sets it again.
        /// btn_Click refreshes its text box only while this flag and the device connection are both
        /// true.
        /// </summary>
        bool IsHW_Connected = true;
        private int regaddress_size;
        private bool _isDsp;
        /// <summary>
        /// Character sets passed to TrimEnd. decw_rad_CheckedChanged uses MyChar_rad_dec to strip
        /// the suffix characters from a radio button name before adding the write box suffix.
        /// </summary>
        char[] MyChar_Btn = new char[] { 'W','r', 'i' ,'t', 'e' , 'b', 't', 'n', 'w' };
        char[] MyChar_rad_bin = new char[] { 'W', 'r', 'i', 't', 'e', 'b', 'i', 'n',
            'w', '_', 'r', 'a', 'd' };
        char[] MyChar_rad_dec = new char[] { 'W', 'r', 'i', 't', 'e', 'd', 'e', 'c',
            'w', '_', 'r', 'a', 'd' };
        char[] MyChar_rad_hex = new char[] { 'W', 'r', 'i', 't', 'e', 'h', 'e', 'x',
            'w', '_', 'r', 'a', 'd' };
        char[] MyChar_txt = new char[] { 'W', 'r', 'i', 't', 'e', 't', 'x', 'b', 'x', 'w' };
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The tab control is created here but not added to the form. CreateTheRegisterWindow or
        /// CreateTheSequencerWindow adds it the first time either of them runs.
        /// </summary>
        public CellFrame()
        {
            InitializeComponent();

            this.auxtbl = new MyTableLayout();
            this.TaskTabCtrl = new TabControl();
            this.TaskTabCtrl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Builds one tab per module and one grid row per register. Column 0 holds the name and
        /// address labels, column 1 the Read button and box, column 2 the Write button and box, and
        /// field k goes in column k+3. Every field control is bound to its Register field found
        /// through C_code, so C_code must already exist. Calling this again adds further tabs.
        /// </summary>
        public void CreateTheRegisterWindow(List<RegWin.RegisterModule> M)
        {
            int count = M.Count;
            GeneralModuleInfo = M;
            // The object whose properties are the Register instances. Every field below reaches
            // its register through this object by property name.
            object o = C_code._assembly_properties;
            
            tbl_tabs = new MyTableLayout[count];
            _the_tabs = new TabPage[count];
            nwTabpg = new TabPage[count];
            tbl = new MyTableLayout[count];
            for (int j = 0; j < M.Count; j++)
            {
                tbl[j] = new MyTableLayout();
                // The grid's layout stays suspended while its rows are filled. It resumes only
                // after the grid has been placed on its tab page.
                tbl[j].SuspendLayout();              
                tbl[j].CellBorderStyle = TableLayoutPanelCellBorderStyle.Inset;
                tbl[j].Dock = DockStyle.Fill;
                tbl[j].AutoScroll = true;
                nwTabpg[j] = new TabPage();
                nwTabpg[j].Text = M[j].Name;
                
                // One row per register. Row i holds that register's label cell, field cells, read
                // cell and write cell.
                tbl[j].RowCount = M[j].Register.Count;
                tbl[j].BackColor = Color.LightGray;
                
                int i = 0;
                foreach (RegWin.RegisterInfo r in M[j].Register)
                {
                    Label n = new Label();
                    n.AutoSize = true;
                    n.Text = r.Name;
                    Label l = new Label();
                    l.AutoSize = true;
                    // Shows the address range in decimal, and the next label repeats it in
                    // hexadecimal. For example, 16 - 19 is also shown as 0x10 - 0x13.
                    l.Text = r.Address_Start.ToString() +" - "+ r.Address_Stop.ToString();
                    Label hex = new Label();
                    hex.AutoSize = true;
                    hex.Text = "0x" + r.Address_Start.ToString("X") + " - " + "0x" + r.Address_Stop.ToString("X");
                    MyTableLayout innerReg = new MyTableLayout();
                    innerReg.SuspendLayout();
                    innerReg.AutoSize = true;
                    innerReg.Controls.Add(n,0,0);
                    innerReg.Controls.Add(l,0,1);
                    innerReg.Controls.Add(hex,0,2);
                    tbl[j].Controls.Add(innerReg, 0, i);
                    innerReg.ResumeLayout();

                    // A second name and address pair goes into auxtbl at the same row index i.
                    // Because i starts again at zero for each module, registers from different
                    // modules share those row indices.
                    Label n_alias = new Label();
                    n_alias.AutoSize = true;
                    n_alias.Text = r.Name;
                    Label l_alias = new Label();
                    l_alias.AutoSize = true;
                    l_alias.Text = r.Address_Start.ToString() + " - " + r.Address_Stop.ToString();                   
                    MyTableLayout auxReg = new MyTableLayout();
                    auxReg.SuspendLayout();
                    auxReg.AutoSize = true;
                    auxReg.Controls.Add(n_alias, 0, 0);
                    auxReg.Controls.Add(l_alias, 0, 1);                    
                    auxtbl.Controls.Add(auxReg, 0, i);
                    auxReg.ResumeLayout();
                    
                    tbl[j].AutoSize = true;
                    tbl[j].AutoSizeMode = AutoSizeMode.GrowAndShrink;                    
                    auxtbl.AutoSize = true;
                    auxtbl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    
                    // An index into r.SettingsTags, a flat list shared by all fields of the
                    // register. CheckBox, CheckBoxRO and ComboBox fields each use 2^Length
                    // entries, RegisterError uses 2 and null uses 1; NumericTxbx and Slider use
                    // none. With a 1-bit check box, a 2-bit combo box and then another 1-bit check
                    // box, the first takes entries 0-1, the combo 2-5 and the second check box
                    // 6-7.
                    int count_tags = 0;
                    // FieldNames, FieldType, Length, Value and ToolTip are parallel lists indexed
                    // by k. Each must have an entry for every field that reads it, otherwise the
                    // indexing throws while the window is being built.
                    for (int k = 0; k < r.FieldNames.Count; k++)
                    {
                        // The field type string decides which control is built. A type that
                        // matches none of the branches gets no cell, but the row still shows its
                        // read and write controls.
                        if (r.FieldType[k] == "CheckBox")
                        {
                            // Both choices take their off caption from SettingsTags at count_tags
                            // and their on caption from count_tags+1. So a 1-bit field needs two
                            // consecutive entries starting at count_tags.
                            if (use_checbox)
                            {
                                RegCheckBox ckbx_w = new RegCheckBox();
                                Label label_w_ck = new Label();
                                if (r.FieldType[k] == "CheckBoxRO")
                                {
                                    ckbx_w.Enabled = false;
                                }
                                innerTble = new MyTableLayout();
                                innerTble.SuspendLayout();
                                innerTble.AutoSize = true;
                                ckbx_w.Name = r.FieldNames[k].Replace(' ', '_') + "ckbx";
                                // Starts with the off caption. ckbx_CheckedChanged swaps it to the
                                // other caption whenever the box toggles.
                                ckbx_w.Text = r.SettingsTags[count_tags];
                                ckbx_w.Appearance = System.Windows.Forms.Appearance.Button;
                                ckbx_w.BackColor = Color.IndianRed;
                                // The value from the register description. The toggle handlers
                                // compare the live state with it to decide whether to highlight
                                // the field's cell.
                                ckbx_w.DefaultValue = Convert.ToInt32(r.Value[k]);
                                label_w_ck.Text = r.FieldNames[k];
                                label_w_ck.AutoSize = true;
                                ckbx_w.AutoSize = true;
                                ckbx_w.CheckedChanged += new EventHandler(ckbx_CheckedChanged);
                                ckbx_w.Names = r.SettingsTags;
                                // Fetches the Register property named after the register; for
                                // example, "Ctrl reg" becomes CTRL_REG. If no property has that
                                // name, InvokeMember throws and the build stops at this field.
                                Register reg_c = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                                ckbx_w.TagPointer = count_tags;
                                ckbx_w.NextTagPointer = count_tags + 1;
                                innerTble.Controls.Add(label_w_ck,0, 0);
                                innerTble.Controls.Add(ckbx_w, 0, 1);
                                // Field k goes in column k+3, after the label, read and write
                                // columns. For example, field 0 lands in column 3.
                                tbl[j].Controls.Add(innerTble, k + 1 + 2, i);                               
                                innerTble.ResumeLayout();
                                // Read after the add, so ControlIndex-1 is this cell's index in
                                // the grid's control collection. For the first register's first
                                // field, the name cell is index 0, this cell is index 1 and
                                // ControlIndex is 2.
                                ckbx_w.ControlIndex = tbl[j].Controls.Count;
                                // Moves past the 2^Length captions this field owns; a 1-bit field
                                // moves on by 2. Length must parse as a 16-bit integer.
                                count_tags += Convert.ToInt32(Math.Pow(2, Int16.Parse(r.Length[k])));
                                // GetField looks the field up by its display name. The as cast
                                // yields null when the field is not a BoolField.
                                BoolField bf_c = reg_c.GetField(r.FieldNames[k]) as BoolField;
                                bf_c.BindDataBool(ckbx_w as CheckBox);
                                ToolTip.SetToolTip(ckbx_w, r.ToolTip[k]);
                            }
                            else
                            {
                                WeldeLin.ButtonSwitch butsw_w = new WeldeLin.ButtonSwitch();
                                // Subscribed before the Bind handler further down, and Click runs
                                // its handlers in the order they were added. So the cell is
                                // recoloured before the binding handler runs on each click.
                                butsw_w.Click += new EventHandler(btsw_ButtonPressed);
                                butsw_w.Size= new System.Drawing.Size(76, 30);
                                Label label_w_butsw = new Label();
                                if (r.FieldType[k] == "CheckBoxRO")
                                {
                                    butsw_w.Enabled = false;
                                }
                                innerTble = new MyTableLayout();
                                innerTble.SuspendLayout();
                                innerTble.AutoSize = true;
                                butsw_w.Name = r.FieldNames[k].Replace(' ', '_') + "btsw";
                                butsw_w.ShowText = true;
                                butsw_w.BTextUnpressed = r.SettingsTags[count_tags];
                                butsw_w.BTextPressed = r.SettingsTags[count_tags + 1];
                                butsw_w.ButtonColorPressed = Color.YellowGreen; 
                                butsw_w.ButtonColorUnpressed = Color.IndianRed;
                                 butsw_w.DefaultValue = Convert.ToInt32(r.Value[k]);
                                 // A description value of 1 starts the switch pressed; any other
                                 // value starts it unpressed.
                                 if (butsw_w.DefaultValue == 1)
                                 {
                                     butsw_w.Pressed = true;
                                 }
                                 else
                                 {
                                     butsw_w.Pressed = false;
                                 }
                                label_w_butsw.Text = r.FieldNames[k];
                                label_w_butsw.AutoSize = true;
                                butsw_w.AutoSize = true;
                                // The switch keeps the whole SettingsTags list. TagPointer and
                                // NextTagPointer pick its two entries out of that list.
                                butsw_w.Names = r.SettingsTags;

                                Register reg_c = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                                butsw_w.TagPointer = count_tags;
                                butsw_w.NextTagPointer = count_tags + 1;
                                innerTble.Controls.Add(label_w_butsw, 0, 0);
                                innerTble.Controls.Add(butsw_w, 0, 1);
                                tbl[j].Controls.Add(innerTble, k + 1 + 2, i);
                                innerTble.ResumeLayout();

                                butsw_w.ControlIndex = tbl[j].Controls.Count;
                                count_tags += Convert.ToInt32(Math.Pow(2, Int16.Parse(r.Length[k])));
                                object FT = reg_c.GetField(r.FieldNames[k]);
                                BoolField bf_c = FT as BoolField;
                                // Bind receives the switch, its Pressed property name and the
                                // field's DataBool name. The handler it returns is attached to
                                // Click, so the binding runs on each click.
                                butsw_w.Click += bf_c.Bind(butsw_w, "Pressed", "DataBool");
                                ToolTip.SetToolTip(butsw_w, r.ToolTip[k]);
                            }
                        }
                        else if (r.FieldType[k] == "CheckBoxRO")
                        {
                            if (use_checbox)
                            {
                                RegCheckBox ckbx_w = new RegCheckBox();
                                Label label_w_ck = new Label();
                                if (r.FieldType[k] == "CheckBoxRO")
                                {
                                    ckbx_w.Enabled = false;
                                }
                                innerTble = new MyTableLayout();
                                innerTble.SuspendLayout();
                                innerTble.AutoSize = true;
                                ckbx_w.Name = r.FieldNames[k].Replace(' ', '_') + "ckbx";
                                ckbx_w.Text = r.SettingsTags[count_tags];
                                ckbx_w.Appearance = System.Windows.Forms.Appearance.Button;
                                ckbx_w.BackColor = Color.IndianRed;
                                ckbx_w.DefaultValue = Convert.ToInt32(r.Value[k]);
                                label_w_ck.Text = r.FieldNames[k];
                                label_w_ck.AutoSize = true;
                                ckbx_w.AutoSize = true;
                                ckbx_w.CheckedChanged += new EventHandler(ckbx_CheckedChanged);
                                ckbx_w.Names = r.SettingsTags;
                                Register reg_c = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                                ckbx_w.TagPointer = count_tags;
                                ckbx_w.NextTagPointer = count_tags + 1;
                                innerTble.Controls.Add(label_w_ck, 0, 0);
                                innerTble.Controls.Add(ckbx_w, 0, 1);
                                tbl[j].Controls.Add(innerTble, k + 1 + 2, i);
                                innerTble.ResumeLayout();
                                ckbx_w.ControlIndex = tbl[j].Controls.Count;
                                count_tags += Convert.ToInt32(Math.Pow(2, Int16.Parse(r.Length[k])));
                                BoolField bf_c = (reg_c.GetField(r.FieldNames[k])) as BoolField;
                                bf_c.BindDataBool(ckbx_w as CheckBox);
                                ToolTip.SetToolTip(ckbx_w, r.ToolTip[k]);
                            }
                            else
                            {
                                WeldeLin.ButtonSwitch butsw_w = new WeldeLin.ButtonSwitch();
                                butsw_w.Click += new EventHandler(btsw_ButtonPressed);
                                butsw_w.Size = new System.Drawing.Size(76, 30);
                                Label label_w_butsw = new Label();
                                if (r.FieldType[k] == "CheckBoxRO")
                                {
                                    butsw_w.Enabled = false;
                                }
                                innerTble = new MyTableLayout();
                                innerTble.SuspendLayout();
                                innerTble.AutoSize = true;
                                butsw_w.Name = r.FieldNames[k].Replace(' ', '_') + "btsw";
                                butsw_w.ShowText = true;
                                butsw_w.BTextUnpressed = r.SettingsTags[count_tags];
                                butsw_w.BTextPressed = r.SettingsTags[count_tags + 1];
                                butsw_w.ButtonColorPressed = Color.YellowGreen;
                                butsw_w.ButtonColorUnpressed = Color.IndianRed;
                                butsw_w.DefaultValue = Convert.ToInt32(r.Value[k]);
                                if (butsw_w.DefaultValue == 1)
                                {
                                    butsw_w.Pressed = true;
                                }
                                else
                                {
                                    butsw_w.Pressed = false;
                                }
                                label_w_butsw.Text = r.FieldNames[k];
                                label_w_butsw.AutoSize = true;
                                butsw_w.AutoSize = true;
                                butsw_w.Names = r.SettingsTags;
                                Register reg_c = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                                butsw_w.TagPointer = count_tags;
                                butsw_w.NextTagPointer = count_tags + 1;
                                innerTble.Controls.Add(label_w_butsw, 0, 0);
                                innerTble.Controls.Add(butsw_w, 0, 1);
                                tbl[j].Controls.Add(innerTble, k + 1 + 2, i);
                                innerTble.ResumeLayout();

                                butsw_w.ControlIndex = tbl[j].Controls.Count;
                                count_tags += Convert.ToInt32(Math.Pow(2, Int16.Parse(r.Length[k])));
                                object FT = reg_c.GetField(r.FieldNames[k]);
                                BoolField bf_c = FT as BoolField;                                
                                butsw_w.Click += bf_c.Bind(butsw_w, "Pressed", "DataBool");
                                ToolTip.SetToolTip(butsw_w, r.ToolTip[k]);
                            }
                        }
                        else if (r.FieldType[k] == "ComboBox")
                        {
                            ComboBox cbx_w = new ComboBox();
                            Label label_w_ck = new Label();
                            // Registers described with Write 0 get a disabled combo box, but it is
                            // still bound to its IntListField.
                            if (r.Write == 0)
                            {
                                cbx_w.Enabled = false;
                            }
                            label_w_ck.AutoSize = true;
                            label_w_ck.Text = r.FieldNames[k];
                            cbx_w.Name = r.FieldNames[k].Replace(' ', '_') + "cmbx";
                            // Widens the drop-down list each time it opens, so long item names are
                            // not cut off.
                            cbx_w.DropDown += new System.EventHandler(this.cmbx_DropDown);
                            Register reg_c = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                            MyTableLayout cbx_w_tbl = new MyTableLayout();
                            cbx_w_tbl.SuspendLayout();
                            cbx_w_tbl.AutoSize = true;
                            cbx_w_tbl.Controls.Add(label_w_ck, 0, 0);
                            cbx_w_tbl.Controls.Add(cbx_w, 0, 1);
                            tbl[j].Controls.Add(cbx_w_tbl, k + 1+2, i);
                            cbx_w_tbl.ResumeLayout();
                            // The combo box uses no caption here, but count_tags still moves past
                            // its 2^Length entries so that later check boxes find their own
                            // captions.
                            count_tags += Convert.ToInt32(Math.Pow(2, Int16.Parse(r.Length[k])));                          
                            object FT = reg_c.GetField(r.FieldNames[k]);
                            IntListField ilf_c = FT as IntListField;
                            ilf_c.BindDataName(cbx_w);
                            ToolTip.SetToolTip(cbx_w, r.ToolTip[k]);
                        }
                        else if (r.FieldType[k] == "NumericTxbx")
                        {
                            NumericUpDown numup_w = new NumericUpDown();
                            Label label_w_ck = new Label();
                            if (r.Write == 0)
                            {
                                numup_w.Enabled = false;
                            }
                            label_w_ck.AutoSize = true;
                            label_w_ck.Text = r.FieldNames[k];
                            numup_w.Name = r.FieldNames[k].Replace(' ', '_') + "nmtxbx";
                            // The range covers the field's full unsigned width; Length 8 gives 0
                            // to 255. count_tags is not advanced for this field type.
                            double range = Math.Pow(2, double.Parse(r.Length[k]));
                            numup_w.Maximum = Convert.ToInt32(range-1);
                            numup_w.Minimum = 0;
                            Register reg_c = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                            MyTableLayout numup_w_tbl = new MyTableLayout();
                            numup_w_tbl.SuspendLayout();
                            numup_w_tbl.AutoSize = true;
                            numup_w_tbl.Controls.Add(label_w_ck, 0, 0);
                            numup_w_tbl.Controls.Add(numup_w, 0, 1);
                            tbl[j].Controls.Add(numup_w_tbl, k + 1+2, i);
                            numup_w_tbl.ResumeLayout();
                            object FT = reg_c.GetField(r.FieldNames[k]);
                            IntField intf_c = FT as IntField;
                            intf_c.BindDataDecimal(numup_w);
                            ToolTip.SetToolTip(numup_w, r.ToolTip[k]);
                        }
                        else if (r.FieldType[k] == "Slider")
                        {                           
                            MACTrackBar macSldr = new MACTrackBar();
                            MyTableLayout macSldr_tbl = new MyTableLayout();
                            
                            // Write 0 disables the slider, but it is still bound to its field
                            // below.
                            if (r.Write == 0)
                            {
                                macSldr.Enabled = false;
                            }
                             macSldr_tbl.SuspendLayout();
                            // mac_ValueChanged compares against this default to decide whether to
                            // highlight the slider's cell.
                            macSldr.DefaultValue = Convert.ToInt32(r.Value[k]);
                            macSldr.BackColor = Color.Transparent;
                            macSldr.BorderColor = SystemColors.ActiveBorder;
                            macSldr.Font = new Font("Verdana",8.25f, FontStyle.Bold,GraphicsUnit.Point, (Byte)0);
                            macSldr.ForeColor = Color.FromArgb(123, 125, 123);
                            macSldr.IndentHeight = 6;
                            // Length 3 gives Maximum 7, the field's range, with a tick every 3.
                            // TickFrequency uses integer division.
                            macSldr.Maximum = Convert.ToInt32(Math.Pow(2, Int16.Parse(r.Length[k]))) - 1;
                            macSldr.Minimum = 0;
                            macSldr.Name = r.FieldNames[k].Replace(' ', '_') + "macSldr";
                            macSldr.Size = new System.Drawing.Size(100, 47);
                            macSldr.TickColor = Color.FromArgb(148, 146, 148);
                            macSldr.TickHeight = 4;
                            macSldr.TrackerColor = Color.IndianRed;
                            macSldr.TrackerSize = new Size(16, 16);
                            macSldr.TrackLineColor = Color.FromArgb(90, 93, 90);
                            macSldr.TrackLineHeight = 3;
                            macSldr.TickFrequency = macSldr.Maximum / 2;
                            macSldr.MouseDown += new MouseEventHandler(mac_MouseDown);
                            macSldr.MouseUp += new MouseEventHandler(mac_MouseUp);                            
                            // Stored so that mac_ValueChanged can fetch the register under the
                            // same upper-cased, underscored property name used here.
                            macSldr.RegisterName = ( r.Name.Replace(' ', '_')).ToUpper();
                            // Counts from the end of FieldNames: with 4 names, k=0 stores 3 and
                            // k=3 stores 0. mac_ValueChanged uses this number directly as an index
                            // into reg_c.Fields.
                            macSldr.Field = r.FieldNames.Count - (k + 1);
                            Register reg_c = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                            Label label_w_ck = new Label();
                            label_w_ck.AutoSize = true;

                            // When any units are listed, UIUnits is indexed by field position, so
                            // it needs an entry for every slider field k that reaches this line.
                            if (r.UIUnits.Count > 0)
                            {
                                label_w_ck.Text = r.FieldNames[k] + " in " + r.UIUnits[k];
                            }
                            else
                            {
                                label_w_ck.Text = r.FieldNames[k];
                            }

                            macSldr_tbl.AutoSize = true;
                            macSldr_tbl.Controls.Add(label_w_ck, 0, 0);
                            macSldr_tbl.Controls.Add(macSldr, 0, 1);
                            tbl[j].Controls.Add(macSldr_tbl, k + 1 + 2, i);                            
                            macSldr_tbl.ResumeLayout();
                            // As with the check boxes, ControlIndex-1 points to this slider's own
                            // cell table, which mac_ValueChanged recolours.
                            macSldr.ControlIndex = tbl[j].Controls.Count;                           
                            IntField intf_c = (reg_c.GetField(r.FieldNames[k]) as IntField);
                            // The binding is made before ValueChanged is subscribed, so any value
                            // change made while binding cannot reach mac_ValueChanged.
                            intf_c.BindData(macSldr, "Value");                              
                            macSldr.ValueChanged += new ValueChangedHandler(mac_ValueChanged);
                            ToolTip.SetToolTip(macSldr, r.ToolTip[k]);
                        }
                        else if (r.FieldType[k] == "RegisterError")
                        {                            
                            // CodeBuilder used the field's two settings before marking it.
                            count_tags += 2;
                            Label label_not_done = new Label();
                            label_not_done.AutoSize = true;
                            label_not_done.Text = "-- ERROR ON THIS BITFIELD --";
                            label_not_done.ForeColor = Color.Red;
                            // The error label is placed straight into the grid, without the inner
                            // table and name label the other field cells have.
                            tbl[j].Controls.Add(label_not_done, k + 1 +2, i);
                        }
                        else if (r.FieldType[k] == "null")
                        {
                            // A reserved field uses one caption entry and shows only a red marker.
                            count_tags += 1;
                            Label label_not_ok = new Label();
                            label_not_ok.AutoSize = true;
                            label_not_ok.Text = "-- Reserved --";
                            label_not_ok.ForeColor = Color.Red;
                            tbl[j].Controls.Add(label_not_ok, k + 1 + 2, i);
                        }
                    }

                    // The register's transfers are handled once per change, whatever its fields.
                    Register reg_r = (Register)o.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
                    // DataChanged sends the register to the device, and ReadBack reads it from the
                    // device. The handlers are attached outside the field loop, so a register with
                    // many fields still has one subscription each.
                    reg_r.DataChanged += new EventHandler(_invoked_register_ckbx_DataChanged);
                    reg_r.ReadBack += new EventHandler(_invoked_register_ReadBack);

                    //Create Read/ Write button
                    ////////////start read control
                    TextBox txtbx_r = new TextBox();
                    Button btn_r = new Button();
                    btn_r.AutoSize = true;
                    MyTableLayout simpleinnerTbl = new MyTableLayout();
                    simpleinnerTbl.SuspendLayout();
                    simpleinnerTbl.AutoSize = true; 
                    // Each name is the register name plus a fixed suffix. btn_Click cuts Readbtn
                    // off its own name and adds Readtxbx to find this box.
                    txtbx_r.Name = r.Name.Replace(' ', '_') + "Readtxbx";
                    // Read-only for the user; only btn_Click writes text into it.
                    txtbx_r.ReadOnly = true;
                    list_txtbx_read.Add(txtbx_r);
                    btn_r.Name = r.Name.Replace(' ', '_') + "Readbtn";
                    btn_r.Text = "Read";
                    btn_r.Click += new EventHandler(btn_Click);
                    //radio buttons on Read
                    RadioButton read_rd_b = new RadioButton();
                    read_rd_b.Name = r.Name.Replace(' ', '_') + "Readbin_rad";
                    read_rd_b.Checked = true;
                    read_rd_b.Text = "Binary";
                    read_rd_b.CheckedChanged += new System.EventHandler(
                        this.bin_rad_CheckedChanged);
                    list_read_rad_bin.Add(read_rd_b);
                    RadioButton read_rd_d = new RadioButton();
                    read_rd_d.Name = r.Name.Replace(' ', '_') + "Readdec_rad";
                    read_rd_d.Checked = false;
                    read_rd_d.Text = "Decimal";
                    read_rd_d.CheckedChanged += new EventHandler(
                        dec_rad_CheckedChanged);
                    list_read_rad_dec.Add(read_rd_d);
                    RadioButton read_rd_x = new RadioButton();
                    read_rd_x.Name = r.Name.Replace(' ', '_') + "Readhex_rad";
                    read_rd_x.Checked = false;
                    read_rd_x.Text = "Hexadecimal";
                    read_rd_x.CheckedChanged += new EventHandler(
                        hex_rad_CheckedChanged);
                    list_read_rad_hex.Add(read_rd_x);                   
                    simpleinnerTbl.Controls.Add(btn_r, 0, 0);
                    simpleinnerTbl.Controls.Add(txtbx_r, 0, 1);
                   
                    // The read button and its box fill column 1 of the row.
                    tbl[j].Controls.Add(simpleinnerTbl, 1, i);
                    simpleinnerTbl.ResumeLayout();

                    ////*********Start write control
                    TextBox txtbx_w = new TextBox();
                    Button btn_w = new Button();
                    // Write 0 disables only the button; the text box still accepts typing.
                    if (r.Write == 0)
                    {
                        btn_w.Enabled = false;                       
                    }
                    btn_w.AutoSize = true;
                    simpleinnerTbl = new MyTableLayout();
                    simpleinnerTbl.SuspendLayout();
                    simpleinnerTbl.AutoSize = true;
                                        
                    txtbx_w.Name = r.Name.Replace(' ', '_') + "Writetxbxw";
                    txtbx_w.KeyPress += new System.Windows.Forms.KeyPressEventHandler(
                        this.txtbxw_KeyPress);
                    // Limits input to as many characters as the register has bits, which fits a
                    // full binary entry. Hex and decimal entries are limited to the same count.
                    txtbx_w.MaxLength = r.Bitlength;
                    list_txtbx_write.Add(txtbx_w);
                    btn_w.Name = r.Name.Replace(' ', '_') + "Writebtnw";
                    btn_w.Text = "Write";
                    btn_w.Click += new EventHandler(btnw_Click);
                    //radio buttons on Write
                    RadioButton wrote_rd_b = new RadioButton();
                    wrote_rd_b.Name = r.Name.Replace(' ', '_') + "Writebinw_rad";
                    wrote_rd_b.Checked = true;
                    wrote_rd_b.Text = "Binary";
                    wrote_rd_b.CheckedChanged += new System.EventHandler(this.binw_rad_CheckedChanged);
                    list_write_rad_bin.Add(wrote_rd_b);
                    RadioButton wrote_rd_d = new RadioButton();
                    wrote_rd_d.Name = r.Name.Replace(' ', '_')  + "Writedecw_rad";
                    wrote_rd_d.Checked = false;
                    wrote_rd_d.Text = "Decimal";
                    wrote_rd_d.CheckedChanged += new EventHandler(decw_rad_CheckedChanged);
                    list_write_rad_dec.Add(wrote_rd_d);
                    RadioButton wrote_rd_x = new RadioButton();
                    wrote_rd_x.Name = r.Name.Replace(' ', '_') + "Writehexw_rad";
                    wrote_rd_x.Checked = false;
                    wrote_rd_x.Text = "Hexadecimal";
                    wrote_rd_x.CheckedChanged += new EventHandler(
                        hexw_rad_CheckedChanged);
                    list_write_rad_hex.Add(wrote_rd_x);
                     
                    simpleinnerTbl.Controls.Add(btn_w, 0, 0);
                    simpleinnerTbl.Controls.Add(txtbx_w, 0, 1);
                    
                    // The write button and its box fill column 2 of the row.
                    tbl[j].Controls.Add(simpleinnerTbl, 2, i);
                    simpleinnerTbl.ResumeLayout();

                    i++;
                }                

                nwTabpg[j].Controls.Add(tbl[j]);
                TaskTabCtrl.TabPages.Add(nwTabpg[j]);
                
                // Each new tab is selected as it is added. SelectTab(0) after the loop returns to
                // the first module.
                TaskTabCtrl.SelectedTab = nwTabpg[j];
               
                tbl[j].ResumeLayout();
            }
            // Subscribed after the loop, so the tab selections made while adding tabs do not reach
            // this handler.
            TaskTabCtrl.Selected += new TabControlEventHandler(TaskTabCtrl_Selected);
            TaskTabCtrl.SelectTab(0);
            // The check keeps a rebuild, or an earlier sequencer tab, from adding the tab control
            // to the form twice.
            if (!this.Controls.Contains(TaskTabCtrl))
            {
                this.Controls.Add(TaskTabCtrl);
            }
        }

        /// <summary>
        /// Sets DropDownWidth to the widest item's measured text, adding the scroll bar width when
        /// there are more items than MaxDropDownItems. It never shrinks the width: an item 150
        /// pixels wide with a 17-pixel scroll bar gives 167 only if the current width is smaller.
        /// </summary>
        private void cmbx_DropDown(object sender, System.EventArgs e)
        {
            ComboBox senderComboBox = (ComboBox)sender;
            int width = senderComboBox.DropDownWidth;
            Graphics g = senderComboBox.CreateGraphics();
            Font font = senderComboBox.Font;
            int vertScrollBarWidth = 0;
          
            if (senderComboBox.Items.Count > senderComboBox.MaxDropDownItems)
                vertScrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            string s;
            int newWidth;
            foreach (Object obj in ((ComboBox)sender).Items )
            {
            
                 s = ((ComboBox)sender).GetItemText(obj);
                 newWidth = (int)g.MeasureString(s, font).Width + vertScrollBarWidth;
                 if (width < newWidth)
                 width = newWidth;
            }
            senderComboBox.DropDownWidth = width;
        }

        private void TaskTabCtrl_Selected(object sender, TabControlEventArgs e)
        {
        }

        /// <summary>
        /// Appends an empty tab after any module tabs and selects it. It can run before or after
        /// CreateTheRegisterWindow, and the tab control is added to the form only once.
        /// </summary>
        public void CreateTheSequencerWindow()
        {
            TabPage tp5 = new TabPage();
            tp5.Text = "Sequencer For THIS IC";
            
            TaskTabCtrl.TabPages.Add(tp5);
            TaskTabCtrl.SelectedTab = tp5;
            
            if (!this.Controls.Contains(TaskTabCtrl))
            {
                this.Controls.Add(TaskTabCtrl);
            }
        }

      
        /// <summary>
        /// Restores the idle tracker colour set when the slider was created. mac_MouseDown darkens
        /// it while the mouse button is held.
        /// </summary>
        private void mac_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as MACTrackBar).TrackerColor = Color.IndianRed;
        }

        private void mac_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as MACTrackBar).TrackerColor = Color.DarkRed;
        }

        /// <summary>
        /// Highlights the slider's cell when the value differs from its default, then writes the
        /// new value into the register field. The value arrives as a decimal and is cast to int.
        /// </summary>
        private void mac_ValueChanged(object sender, decimal value)
        {
            Register reg_c = (Register)C_code._assembly_properties.GetType().InvokeMember((sender as MACTrackBar).RegisterName, System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, C_code._assembly_properties, null);
            // Counts the module grids before the one that holds the slider. Contains also finds
            // controls nested inside the cell tables, so the search succeeds even though the
            // slider sits one level down.
            int prev_module = 0;
            for (int sd = 0; sd < tbl.Length; sd++)
            {
                if (tbl[sd].Contains(sender as MACTrackBar))
                {
                    break;
                }
                else
                {
                    prev_module++;
                }
            }

            if ((sender as MACTrackBar).DefaultValue!=value)
            {
                // DarkSeaGreen marks a changed value. Returning to the default sets LightGray,
                // which matches the grid's background.
                tbl[prev_module].Controls[((sender as MACTrackBar).ControlIndex - 1)].BackColor = Color.DarkSeaGreen;
            }
            else
            {
                tbl[prev_module].Controls[((sender as MACTrackBar).ControlIndex - 1)].BackColor = Color.LightGray;
            }
            
            // The index comes from the reversed position stored in Field at build time, not from
            // the field name.
            IntField intf_c = (reg_c.Fields[(sender as MACTrackBar).Field]) as IntField;
            intf_c.Data = (int)value;
        }

        /// <summary>
        /// Reads the digits from right to left with a weight that doubles at each step: 101 gives 1
        /// + 0*2 + 1*4 = 5. An empty string returns 0.
        /// </summary>
        private int BinToInt(string binaryNumber)
        {

            int multiplier = 1;
            int result = 0;
            for (int cnt = binaryNumber.Length - 1; cnt >= 0; cnt--)
            {
                int val = Convert.ToInt16(binaryNumber[cnt].ToString());

                result += val * multiplier;
                multiplier *= 2;
            }

            return result;
        }

        /// <summary>
        /// Writes one module element per module, with registerData children holding the register
        /// description and field children holding name, length, type and value. Values come from
        /// the live Register fields, so edits made since loading are saved. Any enclosing element
        /// is left for the caller to write.
        /// </summary>
        public void SaveProject(XmlTextWriter iter)
        {
            for (int i = 0; i < GeneralModuleInfo.Count; i++)
            {                
                iter.WriteStartElement("module");
                iter.WriteStartAttribute("name", "");
                iter.WriteString(GeneralModuleInfo[i].Name);
                iter.WriteEndAttribute();
                
                foreach(RegWin.RegisterInfo r in (GeneralModuleInfo[i].Register))
                {
                    iter.WriteStartElement("registerData");
                    iter.WriteStartAttribute("name","");
                    iter.WriteString(r.Name);
                    iter.WriteEndAttribute();
                    iter.WriteStartAttribute("alias", "");
                    iter.WriteString(r.Alias);
                    iter.WriteEndAttribute();
                    iter.WriteStartAttribute("addressStart","");
                    iter.WriteString(r.Address_Start.ToString());
                    iter.WriteEndAttribute();
                    iter.WriteStartAttribute("addressStop","");
                    iter.WriteString(r.Address_Stop.ToString());
                    iter.WriteEndAttribute();
                    iter.WriteStartAttribute("read","");
                    iter.WriteString(r.Read.ToString());
                    iter.WriteEndAttribute();
                    iter.WriteStartAttribute("write","");
                    iter.WriteString(r.Write.ToString());
                    iter.WriteEndAttribute();
                    iter.WriteStartAttribute("bitlength","");
                    iter.WriteString(r.Bitlength.ToString());
                    iter.WriteEndAttribute();
                    for (int j = 0; j < r.FieldNames.Count; j++)
                    {
                        iter.WriteStartElement("field");
                        iter.WriteStartAttribute("fname", "");
                        iter.WriteString(r.FieldNames[j]);
                        iter.WriteEndAttribute();
                        iter.WriteStartAttribute("length", "");
                        iter.WriteString(r.Length[j]);
                        iter.WriteEndAttribute();
                        iter.WriteStartAttribute("type", "");
                        iter.WriteString(r.FieldType[j]);
                        iter.WriteEndAttribute();
                        iter.WriteStartAttribute("value", "");
                        // The register is looked up again for each field. Fields of type null are
                        // not read from it; they are saved as 0.
                        Register reg_c = (Register)C_code._assembly_properties.GetType().InvokeMember(r.Name.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, C_code._assembly_properties, null);

                        if (r.FieldType[j] != "null")
                        {
                            iter.WriteString((reg_c.GetField(r.FieldNames[j]).Data).ToString());
                        }
                        else
                        {
                            iter.WriteString("0");
                        }
                        iter.WriteEndAttribute();
                        iter.WriteEndElement();
                    }                              
                    iter.WriteEndElement();
                }                
                iter.WriteEndElement();
            }                        
        }

        /// <summary>
        /// Streams the file and writes field values into the matching registers. A registerMap
        /// element whose chipname differs shows an error box and stops the load. Each field element
        /// applies to the register named by the most recent registerData element, matching the
        /// nesting SaveProject writes. The reader is closed before returning.
        /// </summary>
        public void LoadSettings(XmlTextReader iter, string chipname)
        {                       
            while ((iter.Read()) == true)
            {                
                // MoveToElement returns the reader from an attribute to its element. Right after
                // Read has landed on an element, it leaves the position unchanged.
                iter.MoveToElement();

                // The chip check happens only when the registerMap element is reached. Anything
                // read before that point has already been applied.
                if ( iter.Name == "registerMap" && iter.NodeType == XmlNodeType.Element && iter.GetAttribute("chipname") != chipname)
                {
                    MessageBox.Show("The current file does not cointain the IC " + chipname
                        + ". Please verify your settings file", 
                        "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    iter.Close();
                    break;
                }

                if (iter.Name == "registerData" && iter.NodeType == XmlNodeType.Element)
                {
                    string n = iter.GetAttribute("name");                    
                    w = iter.GetAttribute("write");
                    
                    object o = C_code._assembly_properties;
                    // Kept in a field so that the field elements that follow can reach this
                    // register.
                    reg = (Register)o.GetType().InvokeMember(n.Replace(' ', '_').ToUpper(), System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, C_code._assembly_properties, null);
                }

                if (iter.Name == "field" && iter.NodeType == XmlNodeType.Element)
                {
                    string n = iter.GetAttribute("fname");
                    int t = int.Parse(iter.GetAttribute("value"));
                    // Registers saved with write 0 and fields of type null are skipped, so their
                    // saved values never overwrite the register.
                    if (w != "0" && iter.GetAttribute("type") != "null")
                    {
                        reg.GetField(n).Data = int.Parse(iter.GetAttribute("value"));                        
                    }
                }
            }
            iter.Close(); 
        }


        /// <summary>
        /// Sends the register's current bytes to the device on each DataChanged, using the
        /// protocol named in _communication. Any other protocol string sends nothing.
        /// </summary>
        private void _invoked_register_ckbx_DataChanged(object sender, EventArgs e)
        {
            Register reg_c = sender as Register;
            if (reg_c != null)
            {
                // The handler is subscribed once per register, so each change is one transfer.
                {
                    // Keeps the data string of the most recently sent register in validate.
                    validate = reg_c.DataString;
                    Analog.BaseLib.IC.Package P = reg_c.CreatePack("register", true);
                    byte[] v = P.values;
                    int regSize = P.values.Length;
                    // The packet is the address bytes followed by the data bytes. Address 0x1234
                    // with two address bytes and three data bytes gives five bytes: 12 34 v0 v1
                    // v2.
                    byte[] pamq = new byte[regSize + _NumRegAddrBytes];
                    int j2 = 0;

                    for (int i = _NumRegAddrBytes - 1; i >= 0; i--)
                    {
                        // Shifting by i*8 and casting to byte takes one address byte per step,
                        // most significant first. Any address bits above _NumRegAddrBytes bytes
                        // are dropped.
                        pamq[j2] = (byte)((P.address) >> (i * 8));
                        j2++;
                    }
                    for (int kj = 0; kj < regSize; kj++)
                    {
                        pamq[kj + _NumRegAddrBytes] = v[kj];
                    }

                    switch (_communication)
                    {
                        case "I2C":
                            // I2C sends to _I2C_Address with RegAddress_Size. Both must be set
                            // before any change reaches this handler.
                            if (WelriRio.USBi.WriteData(ref pamq, pamq.Length, regSize, _I2C_Address, WelriRio.CommsFormat.I2C, RegAddress_Size))
                            {
                                IsHW_Connected = true;
                            }
                            else
                            {
                                ShowCommError();
                            } 
                            break;
                        case "SPI":
                            // SPI also sends to _I2C_Address as its device address. Failure shows
                            // the error box, and success sets IsHW_Connected.
                            if (!WelriRio.USBi.WriteDataSPI(ref pamq, pamq.Length, regSize, _I2C_Address, WelriRio.CommsFormat.SPI))
                            {
                                ShowCommError();
                            }
                            else
                            {
                                IsHW_Connected = true;
                            }
                            break;
                        case "SPI_L":
                            // SPI_L and SPI_M pass the register's own address instead of the
                            // device address.
                            if (!WelriRio.USBi.WriteData(ref pamq, pamq.Length, regSize, (int)reg_c.Address, WelriRio.CommsFormat.SPI_L, true))
                            {
                                ShowCommError();
                            }
                            else
                            {
                                IsHW_Connected = true;
                            }
                            break;
                        case "SPI_M":
                            if (!WelriRio.USBi.WriteData(ref pamq, pamq.Length, regSize, (int)reg_c.Address, WelriRio.CommsFormat.SPI_M, true))
                            {
                                ShowCommError();
                            }
                            else
                            {
                                IsHW_Connected = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Marks the hardware as disconnected, which stops btn_Click from refreshing its text box
        /// until a later transfer succeeds. Then shows an information box.
        /// </summary>
        public void ShowCommError()
        {
            IsHW_Connected = false;
            string msg = string.Empty;
            msg = "A USBi communication failure has occured.\n\n* If the development hardware is connected, check the cable connections or try resetting the device.";            
            MessageBox.Show(msg, "Communication Failure", MessageBoxButtons.OK, MessageBoxIcon.Information);                       
        }

        /// <summary>
        /// Reads the register's bytes from the device on each ReadBack and loads them into
        /// the register. SetBytes exceptions are swallowed, so a bad read leaves the register as it
        /// was.
        /// </summary>
        private void _invoked_register_ReadBack(object sender, EventArgs e1)
        {
            Register reg_c = sender as Register;
                        
            // The handler is subscribed once per register, so each request is one read.
            {
                // No read is attempted without a device. The else branch shows a warning box
                // instead.
                if (WelriRio.USBi.IsDeivceConnected)
                {
                    if (reg_c != null)
                    {
                        // The pack's write flag is false when MemField.BytesWrite is 0. Only the
                        // pack's address and length are used below, and readBVal is sized to
                        // match.
                        Analog.BaseLib.IC.Package P = reg_c.CreatePack("register", (reg_c.MemField.BytesWrite == 0 ? 
                                                                false : true));
                        flag = 1;                        
                        int regSize = P.values.Length;
                        byte[] readBVal = new byte[regSize];
                        // The address travels in its own buffer, separate from the data; readBVal
                        // receives regSize bytes.
                        byte[] pamq = new byte[_NumRegAddrBytes];
                        int j = 0;

                        for (int i = _NumRegAddrBytes - 1; i >= 0; i--)
                        {                                                       
                            pamq[j] = (byte)((P.address) >> (i * 8));
                            j++;
                        }

                        switch (_communication)
                        {
                            case "I2C":
                                if (WelriRio.USBi.ReadData(ref readBVal, regSize, ref pamq, regSize, _I2C_Address, WelriRio.CommsFormat.I2C, RegAddress_Size))
                                {
                                    try
                                    {
                                        IsHW_Connected = true;
                                        reg_c.SetBytes(readBVal, 0);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    ShowCommError();
                                }
                                break;
                            case "SPI":
                                // SPI reads replace the two-byte address with a single byte, the
                                // low 8 bits of the address: 0x1234 sends 0x34.
                                pamq = new byte[] { (byte)(P.address) };
                                if (!WelriRio.USBi.SPIReadData(ref readBVal, regSize, ref pamq, regSize, _I2C_Address, WelriRio.CommsFormat.SPI))
                                {
                                    ShowCommError();
                                }
                                else
                                {
                                    try
                                    {
                                        IsHW_Connected = true;
                                        // IsHW_Connected is set before SetBytes, so a read whose
                                        // bytes SetBytes rejects still counts as a working link.
                                        reg_c.SetBytes(readBVal, 0);
                                    } catch { }
                                }
                                break;
                            case "SPI_L":
                            // SPI_L and SPI_M share one call, with the format chosen from
                            // _communication.
                            case "SPI_M":
                                if (!WelriRio.USBi.ReadData(ref readBVal, regSize, ref pamq, regSize, (int)reg_c.Address, _communication == "SPI_L" ? WelriRio.CommsFormat.SPI_L : WelriRio.CommsFormat.SPI_M, true))
                                {
                                    ShowCommError();
                                    
                                }
                                else
                                {
                                    try
                                    {                                        
                                        IsHW_Connected = true;
                                        reg_c.SetBytes(readBVal, 0);
                                    } catch { }
                                }
                                break;
                            default:
                                break;
                        }
                      
                    }
                }                
                else
                {
                    // With no device present, the warning appears once per read request.
                    MessageBox.Show("Device is not connected, please verify your connection",
                        "Communication Failure",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }   
            }
        }

        /// <summary>
        /// Builds the CodeBuilder that owns the register objects. file_name must contain a dot,
        /// because its second dot-separated part is replaced by Chipname: regs.xml with chip ABC
        /// becomes the parts regs and ABC. A name with no dot throws IndexOutOfRangeException.
        /// </summary>
        public void CreateTheCode(string CurrentDir, string file_name, string Chipname, string IC_Address, List<RegWin.RegisterModule> Code, CellFrame cf )
        {
            string[] File_name = file_name.Split('.'); 
            File_name[1] = Chipname;
            C_code = new CodeBuilder(File_name, CurrentDir, IC_Address, Code, cf);
        }

        /// <summary>
        /// C_code is null until CreateTheCode has run, so calling this earlier throws.
        /// </summary>
        public object GetTheRegisterAssembly()
        {
            return C_code._assembly_properties;
        }

        /// <summary>
        /// Highlights the box's cell when its state differs from DefaultValue, then shows the
        /// caption for the new state: the NextTagPointer entry when checked, the TagPointer entry
        /// when not. With TagPointer 6, checking the box shows Names[7] on a YellowGreen
        /// background.
        /// </summary>
        private void ckbx_CheckedChanged(object sender, EventArgs e)
        {
            RegCheckBox btsw = new RegCheckBox();
            btsw = (sender as RegCheckBox);
            string name = btsw.Name;
            int prev_module = 0;
            // Finds the index of the module grid that holds the box. The box sits inside a cell
            // table, which Contains also searches.
            for (int sd = 0; sd < tbl.Length; sd++)
            {
                if (tbl[sd].Contains(btsw))
                {
                    break;
                }
                else
                {
                    prev_module++;
                }
            }
            List<string> aux_stags = new List<string>();
            if (btsw.DefaultValue != Convert.ToInt32(btsw.Checked))
            {
                 tbl[prev_module].Controls[(btsw.ControlIndex - 1)].BackColor = Color.DarkSeaGreen;
            }
            else if (TaskTabCtrl.SelectedIndex == -1)
            {
                tbl[prev_module].Controls[(btsw.ControlIndex - 1)].BackColor = Color.LightGray;
            }
            else
            {
                tbl[prev_module].Controls[(btsw.ControlIndex - 1)].BackColor = Color.LightGray;
            }

            aux_stags = btsw.Names;

            if (btsw.Checked)
            {                
                btsw.Text = aux_stags[btsw.NextTagPointer];
                btsw.BackColor = Color.YellowGreen; 
            }
            else
            {
                btsw.Text = aux_stags[btsw.TagPointer];
                btsw.BackColor = Color.IndianRed;
            }
        }

        /// <summary>
        /// Only recolours the switch's cell. The switch shows its own pressed and unpressed
        /// captions, and the Bind handler updates the field.
        /// </summary>
        private void btsw_ButtonPressed(object sender, EventArgs e)
        {
            WeldeLin.ButtonSwitch btsw = new WeldeLin.ButtonSwitch();
            btsw = (sender as WeldeLin.ButtonSwitch);
            string name = btsw.Name;
            int prev_module = 0;
            for (int sd = 0; sd < tbl.Length; sd++)
            {
                if (tbl[sd].Contains(btsw))
                {
                    break;
                }
                else
                {
                    prev_module++;
                }
            }
            List<string> aux_stags = new List<string>();
            if (btsw.DefaultValue != Convert.ToInt32(btsw.Pressed))
            {
                tbl[prev_module].Controls[(btsw.ControlIndex - 1)].BackColor = Color.DarkSeaGreen;
            }
            else if (TaskTabCtrl.SelectedIndex == -1)
            {
                tbl[prev_module].Controls[(btsw.ControlIndex - 1)].BackColor = Color.LightGray;
            }
            else
            {
                tbl[prev_module].Controls[(btsw.ControlIndex - 1)].BackColor = Color.LightGray;
            }
            aux_stags = btsw.Names;
        }        

        /// <summary>
        /// Read button handler. It recovers the register from the button's own name and calls
        /// PerformReadBack. It then shows DataString in the row's read box, in whichever format the
        /// capture window has checked.
        /// </summary>
        private void btn_Click(object sender, EventArgs e1)
        {
            object o = C_code._assembly_properties;
            string name = (sender as Button).Name;
            string reg_path="";
            // For the name CTRL_REGReadbtn, k is 8 and reg_path is CTRL_REG. If the suffix is at
            // the start of the name, or missing, reg_path stays empty.
            int k = name.LastIndexOf("Readbtn");
            if (k > 0)
            {
                reg_path = name.Substring(0,k);
            }
            name = reg_path.ToUpper();            
            Register reg_c = (Register)o.GetType().InvokeMember(name, System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
            _isread = false;
            reg_c.PerformReadBack();
            string name_read_txtbx = reg_path + "Readtxbx";
            // The box keeps its old text when either flag is false, for example after
            // ShowCommError.
            if (WelriRio.USBi.IsDeivceConnected & IsHW_Connected)
            {
                foreach (TextBox tbx in list_txtbx_read)
                {
                    if (tbx.Name == name_read_txtbx)
                    {
                        // The form must be hosted in a RegWin. The format comes from that form's
                        // capture window; when it has none, the menu checks of a fresh CaptureWnd
                        // decide.
                        RegWin current_form = (this.ParentForm) as RegWin;                        
                        CaptureWnd capture_wnd = new CaptureWnd();

                        if (current_form.capture_regwin == null)
                        {
                            if (capture_wnd.bINToolStripMenuItem1.Checked)
                            {
                                tbx.Text = reg_c.DataString;
                                // Binary shows DataString passed through FormatIntoEight. The hex
                                // and decimal branches convert that same formatted string.
                                tbx.Text = capture_wnd.FormatIntoEight(tbx.Text);
                            }
                            else if (capture_wnd.hEXToolStripMenuItem1.Checked)
                            {
                                tbx.Text = reg_c.DataString;
                                tbx.Text = capture_wnd.FormatIntoEight(tbx.Text);
                                tbx.Text = capture_wnd.BinToHex(tbx.Text);
                            }
                            else if (capture_wnd.dECToolStripMenuItem1.Checked)
                            {
                                tbx.Text = reg_c.DataString;
                                tbx.Text = capture_wnd.FormatIntoEight(tbx.Text);
                                // BinToDecimal returns a long, which is shown as decimal text.
                                long aux_l = capture_wnd.BinToDecimal(tbx.Text);
                                tbx.Text = aux_l.ToString();
                            }
                        }
                        else
                        {
                            if (current_form.capture_regwin.bINToolStripMenuItem1.Checked)
                            {
                                tbx.Text = reg_c.DataString;
                                tbx.Text = current_form.capture_regwin.FormatIntoEight(tbx.Text);
                            }
                            else if (current_form.capture_regwin.hEXToolStripMenuItem1.Checked)
                            {
                                tbx.Text = reg_c.DataString;
                                tbx.Text = current_form.capture_regwin.FormatIntoEight(tbx.Text);
                                tbx.Text = current_form.capture_regwin.BinToHex(tbx.Text);                                
                            }
                            else if (current_form.capture_regwin.dECToolStripMenuItem1.Checked)
                            {
                                tbx.Text = reg_c.DataString;
                                tbx.Text = current_form.capture_regwin.FormatIntoEight(tbx.Text);
                                long aux_l = current_form.capture_regwin.BinToDecimal(tbx.Text);
                                tbx.Text = aux_l.ToString();
                                
                            }
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Write button handler. It converts the row's text into the DataString form for the
        /// checked format, assigns it to the register and clears the box. Empty text shows an input
        /// error and changes nothing.
        /// </summary>
        private void btnw_Click(object sender, EventArgs e)
        {
            object o = C_code._assembly_properties;
            string name = (sender as Button).Name;
            string reg_path = "";
            int k = name.LastIndexOf("Writebtnw");
            if (k > 0)
            {
                reg_path = name.Substring(0, k);
            }
            name = reg_path.ToUpper();            
            Register reg_c = (Register)o.GetType().InvokeMember(name, System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, o, null);
            string name1 = (sender as Button).Name;
            name1 = reg_path + "Writetxbxw";
            foreach (TextBox tbx in list_txtbx_write)
            {
                if (tbx.Name == name1)
                {
                    if (tbx.Text != "")
                    {
                        RegWin current_form = (this.ParentForm) as RegWin;
                        string value ="";
                        if (current_form.capture_regwin != null)
                        {
                            if (current_form.capture_regwin.hEXToolStripMenuItem1.Checked)
                            {
                                // Hex and decimal text is converted using the register's
                                // BytesCount as the width. Binary text is not converted; it is
                                // given a "b " prefix instead.
                                value = current_form.capture_regwin.HexToBin(tbx.Text,
                                    (reg_c.BytesCount));
                                reg_c.DataString = value;
                            }
                            else if (current_form.capture_regwin.dECToolStripMenuItem1.Checked)
                            {
                                value = current_form.capture_regwin.DecimalToBin(Convert.ToInt64(tbx.Text),
                                    (reg_c.BytesCount));
                                reg_c.DataString = value;
                            }
                            else if (current_form.capture_regwin.bINToolStripMenuItem1.Checked)
                            {
                                reg_c.DataString = "b " + tbx.Text;
                            }
                        }
                        else
                        {
                            // With no capture window open, a fresh CaptureWnd's default menu
                            // checks choose the format, the same way txtbxw_KeyPress chooses its
                            // allowed keys.
                            CaptureWnd aux_cw = new CaptureWnd();
                            if (aux_cw.hEXToolStripMenuItem1.Checked)
                            {
                                value = aux_cw.HexToBin(tbx.Text,
                                    (reg_c.BytesCount));
                                reg_c.DataString = value;
                            }
                            else if (aux_cw.dECToolStripMenuItem1.Checked)
                            {
                                value = aux_cw.DecimalToBin(Convert.ToInt64(tbx.Text),
                                    (reg_c.BytesCount));
                                reg_c.DataString = value;
                            }
                            else if (aux_cw.bINToolStripMenuItem1.Checked)
                            {
                                reg_c.DataString = "b " + tbx.Text;
                            }
                        }
                        // The box is cleared only after non-empty text has been applied.
                        tbx.Clear();     
                    }                    
                    else
                    {
                        MessageBox.Show("Input was not in a correct format", "Input Error", 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }        
        
     
        private void hex_rad_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void dec_rad_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void bin_rad_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void hexw_rad_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// When a write-side Decimal radio button becomes checked, clears and focuses that row's
        /// write box. TrimEnd removes the trailing run of characters that appear in MyChar_rad_dec,
        /// then the write box suffix is added to form the box name. CheckedChanged also fires on
        /// unchecking, and the Checked test ignores that case.
        /// </summary>
        private void decw_rad_CheckedChanged(object sender, System.EventArgs e)
        {
            string radSnd = (sender as RadioButton).Name;
            radSnd = radSnd.TrimEnd(MyChar_rad_dec) + "Writetxbxw";
            
            foreach (RadioButton rad_w in list_write_rad_dec)
            {
                if (rad_w.Name == (sender as RadioButton).Name && rad_w.Checked)
                {
                    foreach (TextBox tbx in list_txtbx_write)
                    {
                        if (tbx.Name == radSnd)
                        {
                            tbx.Text = "";
                            tbx.Focus();
                        }
                    }
                }
            }
        }

        private void binw_rad_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Blocks any key outside the characters allowed by the checked format; backspace is
        /// included in every set. When no format is checked, the set is empty and every key is
        /// blocked.
        /// </summary>
        private void txtbxw_KeyPress(object sender, KeyPressEventArgs e)
        {
            RegWin current_form = (this.ParentForm) as RegWin;
            string radSnd; 
            if (current_form.capture_regwin != null)
            {
                radSnd = "";
                if (current_form.capture_regwin.hEXToolStripMenuItem1.Checked)
                {
                    radSnd = "\b0123456789abcdefABCDEF";
                }
                else if (current_form.capture_regwin.dECToolStripMenuItem1.Checked)
                {
                    radSnd = "\b0123456789";
                }
                else if (current_form.capture_regwin.bINToolStripMenuItem1.Checked)
                {
                    radSnd = "\b01";
                }
                string name = (sender as TextBox).Name;
                e.Handled = !radSnd.Contains(e.KeyChar.ToString());
            }
            else
            {
                CaptureWnd aux_cw = new CaptureWnd();
                radSnd = "";
                if (aux_cw.hEXToolStripMenuItem1.Checked)
                {
                    radSnd = "\b0123456789abcdefABCDEF";
                }
                else if (aux_cw.dECToolStripMenuItem1.Checked)
                {
                    radSnd = "\b0123456789";
                }
                else if (aux_cw.bINToolStripMenuItem1.Checked)
                {
                    radSnd = "\b01";
                }
                string name = (sender as TextBox).Name;
                e.Handled = !radSnd.Contains(e.KeyChar.ToString());
            }
        }

         private void GetControlType(System.Collections.DictionaryEntry CtrlType, System.Collections.Hashtable package)
        {
            System.Collections.Generic.List<string> controlTypes = (System.Collections.Generic.List<string>)CtrlType.Value;
            foreach (System.Collections.DictionaryEntry dta in package)
            {
                if (dta.Key == (object)"SettingTag")
                {
                    System.Collections.Generic.List<string> SettingTags = (System.Collections.Generic.List<string>)dta.Value;
                    
                }
            }
            for (var k = 0; k < (CtrlType.Value as System.Collections.Generic.List<string>).Count; k++)
            {
                switch (controlTypes[k])
                {
                    case "CheckBox":                       
                        break;
                    default:
                        break;
                }
            }
        }
       
        /// <summary>
        /// Public access to _I2C_Address; the two names differ only in letter case.
        /// </summary>
        public int _I2C_address
        {
            get
            {
                return this._I2C_Address;
            }
            set
            {
                this._I2C_Address = value;
            }
        }

        /// <summary>
        /// Must be set before any transfer. ISequencer's member of the same name writes through
        /// this property.
        /// </summary>
        public string _Communication
        {
            get
            {
                return this._communication;
            }
            set
            {
                this._communication = value;
            }
        }

        /// <summary>
        /// Passed only to the I2C read and write calls.
        /// </summary>
        public int RegAddress_Size
        {
            get
            {
                return regaddress_size;
            }
            set
            {
                regaddress_size = value;
            }
        }

        public bool IsDsp
        {
            get
            {
                return _isDsp;
            }
            set
            {
                _isDsp = value;
            }
        }

        /// <summary>
        /// Explicit ISequencer member. Its setter goes through the public property, so both names
        /// hold one value.
        /// </summary>
        string ISequencer._Communication
        {
            get
            {
                return _communication;
            }
            set
            {
                this._Communication = value;
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing. The base Form disposes the controls
        /// placed on the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: font-based scaling, AutoScroll on the form and a small starting client
        /// size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // CellFrame
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "CellFrame";
            this.Text = "CellFrame";
            this.ResumeLayout(false);

        }
    }
}
