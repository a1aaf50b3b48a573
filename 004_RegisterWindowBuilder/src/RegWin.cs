using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Analog.FixInt;

namespace RegisterWindowBuilder
{
    /// <summary>
    /// The main window. It opens a register map and hosts the register window, the capture window
    /// and the sequencer that read their settings from it.
    /// </summary>
    public class RegWin : Form
    {
        /// <summary>
        /// One register of the map. The field lists are index-aligned with FieldNames; the
        /// settings lists are flat per register and consumed in field order.
        /// </summary>
        public class RegisterInfo
        {
            public string Name;
            public string Alias;
            public int Address_Start;
            public int Address_Stop;
            public int Read;
            public int Write;
            public int Bitlength;
            public List<string> FieldNames = new List<string>();
            public List<string> Length = new List<string>();
            public List<string> FieldType = new List<string>();
            public List<string> Value = new List<string>();
            public List<string> SettingsTags = new List<string>();
            public List<string> SettingsValues = new List<string>();
            public List<string> Description = new List<string>();
            public List<string> ToolTip = new List<string>();
            public List<string> UIMaxValue = new List<string>();
            public List<string> UIMinValue = new List<string>();
            public List<string> UIIncrementValue = new List<string>();
            public List<string> UIUnits = new List<string>();
        }

        /// <summary>
        /// One tab of the register window.
        /// </summary>
        public class RegisterModule
        {
            public string Name;
            public List<RegisterInfo> Register = new List<RegisterInfo>();
        }

        public CaptureWnd capture_regwin;
        public CellFrame Frame;
        public SequenceWnd Sequencer;
        private Splitter sequencerSplitter = new Splitter();
        public CodeBuilder Code;
        public string ChipName;
        public string _icaddress;
        public string Communication;
        public int RegisterAddressSize;
        public bool IsDsp;
        public bool UseCheckBox;
        public string MapFile;
        public List<RegisterModule> Modules = new List<RegisterModule>();

        public RegWin()
        {
            this.Text = "Register Window Builder";
            this.IsMdiContainer = true;
            this.Size = new System.Drawing.Size(1024, 768);
            sequencerSplitter.Dock = DockStyle.Right;
            sequencerSplitter.Visible = false;
            this.Controls.Add(sequencerSplitter);
            capture_regwin = new CaptureWnd();
            capture_regwin.Dock = DockStyle.Bottom;
            capture_regwin.Height = 220;
            Splitter captureSplitter = new Splitter();
            captureSplitter.Dock = DockStyle.Bottom;
            this.Controls.Add(captureSplitter);
            this.Controls.Add(capture_regwin);
            capture_regwin.DisplaySequenceWindow += delegate { ShowSequencer(true); };
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open...", null, Open_Click);
            file.DropDownItems.Add("&Save Settings...", null, SaveSettings_Click);
            file.DropDownItems.Add("&Load Settings...", null, LoadSettings_Click);
            file.DropDownItems.Add("E&xit", null, delegate { Close(); });
            menu.Items.Add(file);
            this.MainMenuStrip = menu;
            this.Controls.Add(menu);
        }

        private void Open_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Register map (*.xml)|*.xml|All files (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                OpenMap(dlg.FileName);
            }
        }

        /// <summary>
        /// Loads the map, compiles its register model and shows its register window. Errors are
        /// shown in a message box; the result is false when the window could not be built.
        /// </summary>
        public bool OpenMap(string path)
        {
            try
            {
                LoadMap(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Cannot open the register map " + path + ":\n" + ex.Message, "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (Frame != null)
                Frame.Close();
            Frame = new CellFrame();
            Frame.MdiParent = this;
            Frame.Text = ChipName;
            Frame.use_checbox = UseCheckBox;
            Frame._I2C_address = int.Parse(_icaddress, NumberStyles.HexNumber);
            Frame._Communication = Communication;
            Frame.RegAddress_Size = RegisterAddressSize;
            Frame.IsDsp = IsDsp;
            Frame.CreateTheCode(MapFile, Path.GetFileName(MapFile), ChipName, _icaddress, Modules, Frame);
            Code = Frame.C_code;
            if (Code._assembly_properties == null)
            {
                Frame.Close();
                Frame = null;
                return false;
            }
            Frame.CreateTheRegisterWindow(Modules);
            foreach (RegisterModule module in Modules)
            {
                foreach (RegisterInfo info in module.Register)
                {
                    Register reg = (Register)Code._assembly_properties.GetType().GetProperty(info.Name.Replace(' ', '_').ToUpper()).GetValue(Code._assembly_properties, null);
                    reg.DataChanged += Register_Written;
                    reg.ReadBack += Register_Read;
                }
            }
            if (Sequencer != null)
                Sequencer.Dispose();
            Sequencer = new SequenceWnd(ChipName, RegisterAddressSize);
            Sequencer.Dock = DockStyle.Right;
            Sequencer.Width = 520;
            Sequencer.HideSequence += delegate { ShowSequencer(false); };
            this.Controls.Add(Sequencer);
            this.Controls.SetChildIndex(Sequencer, this.Controls.GetChildIndex(sequencerSplitter) + 1);
            ShowSequencer(true);
            Frame.WindowState = FormWindowState.Maximized;
            Frame.Show();
            this.Text = "Register Window Builder - " + ChipName;
            return true;
        }

        /// <summary>
        /// Shows or hides the sequencer beside the register window.
        /// </summary>
        public void ShowSequencer(bool show)
        {
            if (Sequencer == null)
                return;
            Sequencer.Visible = show;
            sequencerSplitter.Visible = show;
        }

        private void Register_Written(object sender, EventArgs e)
        {
            capture_regwin.DisplayRegisterInfo((Register)sender);
        }

        /// <summary>
        /// Runs after the register window's own ReadBack handler has read the device.
        /// </summary>
        private void Register_Read(object sender, EventArgs e)
        {
            RegisterLooseGroup group = new RegisterLooseGroup(((Register)sender).Name);
            group.Add((Register)sender);
            capture_regwin.DisplayInfo(group);
        }

        private void SaveSettings_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Register settings (*.xml)|*.xml|All files (*.*)|*.*";
            if (Frame != null && dlg.ShowDialog(this) == DialogResult.OK)
                SaveSettings(dlg.FileName);
        }

        private void LoadSettings_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Register settings (*.xml)|*.xml|All files (*.*)|*.*";
            if (Frame != null && dlg.ShowDialog(this) == DialogResult.OK)
                LoadSettings(dlg.FileName);
        }

        /// <summary>
        /// Writes the field values of the open register window under a registerMap root.
        /// </summary>
        public void SaveSettings(string path)
        {
            XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("registerMap");
            writer.WriteAttributeString("chipname", ChipName);
            Frame.SaveProject(writer);
            writer.WriteEndElement();
            writer.Close();
        }

        /// <summary>
        /// Loads saved field values into the open register window.
        /// </summary>
        public void LoadSettings(string path)
        {
            Frame.LoadSettings(new XmlTextReader(path), ChipName);
        }

        /// <summary>
        /// Reads a registerMap file into Modules and the chip settings.
        /// </summary>
        public void LoadMap(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            if (root.Name != "registerMap" || root.GetAttribute("chipname") == "")
                throw new FormatException("The root must be a registerMap element with a chipname.");
            List<RegisterModule> modules = new List<RegisterModule>();
            foreach (XmlElement m in root.SelectNodes("module"))
            {
                RegisterModule module = new RegisterModule();
                module.Name = m.GetAttribute("name");
                foreach (XmlElement rd in m.SelectNodes("registerData"))
                {
                    module.Register.Add(ReadRegister(rd));
                }
                modules.Add(module);
            }
            ChipName = root.GetAttribute("chipname");
            _icaddress = root.GetAttribute("icaddress");
            Communication = root.GetAttribute("communication");
            RegisterAddressSize = int.Parse(root.GetAttribute("regaddresssize"));
            IsDsp = root.GetAttribute("isdsp") == "1";
            UseCheckBox = root.GetAttribute("usecheckbox") == "1";
            MapFile = Path.GetFullPath(path);
            Modules = modules;
        }

        private static RegisterInfo ReadRegister(XmlElement rd)
        {
            RegisterInfo r = new RegisterInfo();
            r.Name = rd.GetAttribute("name");
            r.Alias = rd.GetAttribute("alias");
            r.Address_Start = int.Parse(rd.GetAttribute("addressStart"));
            r.Address_Stop = int.Parse(rd.GetAttribute("addressStop"));
            r.Read = int.Parse(rd.GetAttribute("read"));
            r.Write = int.Parse(rd.GetAttribute("write"));
            r.Bitlength = int.Parse(rd.GetAttribute("bitlength"));
            XmlNodeList fields = rd.SelectNodes("field");
            // The UI limits are either empty or hold one entry for every field.
            bool limits = rd.SelectNodes("field[@uimax]").Count > 0;
            bool units = rd.SelectNodes("field[@uiunits]").Count > 0;
            foreach (XmlElement f in fields)
            {
                r.FieldNames.Add(f.GetAttribute("fname"));
                r.Length.Add(f.GetAttribute("length"));
                r.FieldType.Add(f.GetAttribute("type"));
                r.Value.Add(int.Parse(f.GetAttribute("value")).ToString());
                r.Description.Add(f.GetAttribute("description"));
                r.ToolTip.Add(f.GetAttribute("tooltip"));
                if (limits)
                {
                    r.UIMaxValue.Add(f.GetAttribute("uimax"));
                    r.UIMinValue.Add(f.GetAttribute("uimin"));
                    r.UIIncrementValue.Add(f.GetAttribute("uiincrement"));
                }
                if (units)
                {
                    r.UIUnits.Add(f.GetAttribute("uiunits"));
                }
                foreach (XmlElement s in f.SelectNodes("setting"))
                {
                    r.SettingsTags.Add(s.GetAttribute("tag"));
                    r.SettingsValues.Add(int.Parse(s.GetAttribute("value")).ToString());
                }
            }
            if (r.FieldNames.Count == 0)
                throw new FormatException("The register " + r.Name + " has no field.");
            return r;
        }
    }
}
