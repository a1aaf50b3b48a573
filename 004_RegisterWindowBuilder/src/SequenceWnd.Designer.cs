namespace RegisterWindowBuilder
{
    using Analog.BaseLib.IC;
    using Infragistics.Win.UltraWinExplorerBar;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Aga.Controls.Tree;
    using static Analog.WelriRio.WelriRio;
    using System.Text.RegularExpressions;
    
    
    public class SequenceWnd : System.Windows.Forms.UserControl
    {
        private ContextMenu _columnContextMenu = new ContextMenu();

        private ContextMenu _rClickMenu = new ContextMenu();

        private ContextMenu _rClickModeMenu = new ContextMenu();

        private ContextMenu _rClickModeItemMenu = new ContextMenu();

        private string item = "";

        private string dateTime = "";

        private Point _ptMenuPosition = new Point(-1, -1);
        
        private System.Windows.Forms.ToolStrip SequenceWndtoolStrip;
        
        private Aga.Controls.Tree.TreeColumn modeColumn;
        
        private Aga.Controls.Tree.TreeColumn cellColumn;
        
        private Aga.Controls.Tree.TreeColumn paramNameColumn;
        
        private Aga.Controls.Tree.TreeColumn addressColumn;
        
        private Aga.Controls.Tree.TreeColumn dataColumn;
        
        private Aga.Controls.Tree.TreeColumn bytesColumn;
        
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox1;
        
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox3;
        
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox4;
        
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox5;
        
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox6;
        
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox8;
        
        private System.ComponentModel.Container components = null;
        
        private Aga.Controls.Tree.TreeColumn plusMinusColumn;
        
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox0;
        
        private Aga.Controls.Tree.TreeModel _model;

        private bool _bBinaryDataDisplay = false;
        
        private System.Windows.Forms.SplitContainer splitContainer1;
        
        private System.Windows.Forms.Panel panel2;
        
        private Aga.Controls.Tree.TreeViewAdv SequencePane;
        
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar ModePane;
        
        private System.Windows.Forms.ToolStripButton newToolStripButton;
        
        private System.Windows.Forms.ToolStripButton openToolStripButton;
        
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        
        private System.Windows.Forms.ToolStripButton cutToolStripButton;
        
        private System.Windows.Forms.ToolStripButton copyToolStripButton;
        
        private System.Windows.Forms.ToolStripButton pasteToolStripButton;
        
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        
        private System.Windows.Forms.ToolStripButton downloadButton;
        
        private System.Windows.Forms.ToolStripButton exportToolStripButton;
        
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        
        private System.Windows.Forms.ToolStripButton hideButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton LaunchButton;

        private bool _bHexAddressDisplay = false;

        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup _Modes;
        private string _chipname;
        private int _regAddressSize;
        private string _filename;
        private TreeNodeAdv[] theClipBoard;

        private FileStream modes = null;
        private StreamWriter modesfile = null;
        private FileStream modes_c = null;
        private StreamWriter modesfile_c = null;
        private StringBuilder sb_license;

        private int item_count;
        private List<string> VARIABLES;
        private List<string> COMMANDS;
        private List<string> Functions;

        public SequenceWnd(string ChipName, int RegAddressSize)
        {
            _bLoading = true;
            _chipname = ChipName;
            _regAddressSize = RegAddressSize;
            try
            {
                // This call is required by the Windows Form Designer.
                InitializeComponent();
                _model = new Aga.Controls.Tree.TreeModel();
                SequencePane.Model = _model;
                nodeTextBox1.DrawText += new EventHandler<Aga.Controls.Tree.NodeControls.DrawEventArgs>(nodeTextBox_DrawText);
                nodeTextBox3.DrawText += new EventHandler<Aga.Controls.Tree.NodeControls.DrawEventArgs>(nodeTextBox_DrawText);
                nodeTextBox4.DrawText += new EventHandler<Aga.Controls.Tree.NodeControls.DrawEventArgs>(nodeTextBox_DrawText);
                nodeTextBox5.DrawText += new EventHandler<Aga.Controls.Tree.NodeControls.DrawEventArgs>(nodeTextBox_DrawText);
                nodeTextBox6.DrawText += new EventHandler<Aga.Controls.Tree.NodeControls.DrawEventArgs>(nodeTextBox_DrawText);
                nodeTextBox8.DrawText += new EventHandler<Aga.Controls.Tree.NodeControls.DrawEventArgs>(nodeTextBox_DrawText);
                
                nodeTextBox3.LabelChanged += new EventHandler(onCellTextChange);
                nodeTextBox4.LabelChanged += new EventHandler(onParamTextChange);
                nodeTextBox5.LabelChanged += new EventHandler(onAddressTextChange);
                nodeTextBox6.LabelChanged += new EventHandler(onDataTextChange);
                nodeTextBox8.LabelChanged += new EventHandler(onByteTextChange);

                nodeTextBox3.EditorShowing += new System.ComponentModel.CancelEventHandler(onEditorShowing);
                nodeTextBox4.EditorShowing += new System.ComponentModel.CancelEventHandler(onEditorShowing);
                nodeTextBox5.EditorShowing += new System.ComponentModel.CancelEventHandler(onEditorShowing);

                // Add context menu item to add write a command
                MenuItem ami = new MenuItem("Add Item");

                MenuItem ami1 = new MenuItem("Write", new System.EventHandler(addwrite_Close));
                ami.MenuItems.Add(ami1);

                MenuItem ami2 = new MenuItem("Read", new System.EventHandler(addRead_Close));
                ami.MenuItems.Add(ami2);

                MenuItem ami3 = new MenuItem("Delay", new System.EventHandler(addDelay_Close));
                ami.MenuItems.Add(ami3);

                _rClickMenu.MenuItems.Add(ami);
                MenuItem[] mis = new MenuItem[] {
            new MenuItem("Write",  new System.EventHandler(changeDataMode_Close)), 
            new MenuItem("Safeload Write", new System.EventHandler(changeDataMode_Close)),
            new MenuItem("writeSingle", new System.EventHandler(changeDataMode_Close)),
            new MenuItem("Read", new System.EventHandler(changeDataMode_Close)),
            new MenuItem("pllwait", new System.EventHandler(changeDataMode_Close)),
            new MenuItem("DELAY", new System.EventHandler(changeDataMode_Close)),
            new MenuItem("NOOP", new System.EventHandler(changeDataMode_Close)),
            new MenuItem("END", new System.EventHandler(changeDataMode_Close))};

                MenuItem mi_submenu = new MenuItem("Change Item Mode", mis);
                _rClickMenu.MenuItems.Add(mi_submenu);

                _rClickMenu.MenuItems.Add(new MenuItem("-"));

                // copy, paste
                MenuItem mi = new MenuItem("Cut", new System.EventHandler(CutData_Close));
                _rClickMenu.MenuItems.Add(mi);

                mi = new MenuItem("Copy", new System.EventHandler(copyData_Close));
                _rClickMenu.MenuItems.Add(mi);

                mi = new MenuItem("Paste", new System.EventHandler(PasteData_Close));
                _rClickMenu.MenuItems.Add(mi);

                _rClickMenu.MenuItems.Add(new MenuItem("-"));

                // item up/down
                mi = new MenuItem("Move Up", new System.EventHandler(moveup_handler));
                _rClickMenu.MenuItems.Add(mi);

                mi = new MenuItem("Move Down", new System.EventHandler(movedown_handler));
                _rClickMenu.MenuItems.Add(mi);

                _rClickMenu.MenuItems.Add(new MenuItem("-"));

                // hex/binary values
                mi = new MenuItem("Address in Hex", new System.EventHandler(hexAddress_Close));
                mi.Checked = _bHexAddressDisplay;
                _rClickMenu.MenuItems.Add(mi);

                mi = new MenuItem("Data in Binary", new System.EventHandler(binData_Close));
                mi.Checked = _bBinaryDataDisplay;
                _rClickMenu.MenuItems.Add(mi);


                mi = new MenuItem("Add Mode", new System.EventHandler(ModeAdd_Click));
                _rClickModeMenu.MenuItems.Add(mi);

                _rClickModeMenu.MenuItems.Add(new MenuItem("-"));

                mi = new MenuItem("New sequence...", new System.EventHandler(new_Close));
                _rClickModeMenu.MenuItems.Add(mi);

                mi = new MenuItem("Open sequence...", new System.EventHandler(open_Close));
                _rClickModeMenu.MenuItems.Add(mi);

                mi = new MenuItem("Save sequence...", new System.EventHandler(save_Close));
                _rClickModeMenu.MenuItems.Add(mi);

                _rClickModeMenu.MenuItems.Add(new MenuItem("-"));

                mi = new MenuItem("Resync parameter addresses...", new System.EventHandler(resyncButton_Click));
                _rClickModeMenu.MenuItems.Add(mi);

                mi = new MenuItem("Export sequence data...", new System.EventHandler(export_Close));
                _rClickModeMenu.MenuItems.Add(mi);

                mi = new MenuItem("Rename...", new System.EventHandler(ModeRename_Click));
                _rClickModeItemMenu.MenuItems.Add(mi);

                mi = new MenuItem("Add Mode", new System.EventHandler(ModeAdd_Click));
                _rClickModeItemMenu.MenuItems.Add(mi);

                mi = new MenuItem("Remove Mode", new System.EventHandler(ModeRemove_Click));
                _rClickModeItemMenu.MenuItems.Add(mi);

                _rClickModeItemMenu.MenuItems.Add(new MenuItem("-"));

                mi = new MenuItem("Download", new System.EventHandler(ModeDwnLoad_Click));
                _rClickModeItemMenu.MenuItems.Add(mi);

                _Modes = this.ModePane.Groups[0];
            }
            finally
            {
                _bLoading = false;
                clear();
                addMode("Mode 0", null);
                IsModified = false;
            }
        }

        private void showHideColumns_Close(object o, EventArgs e)
        {
            MenuItem mi = o as MenuItem;
            if (mi == null)
                return;

            showHideColumn(mi.Text, !mi.Checked);
        }

        private void showHideColumn(string column, bool bShow)
        {
            switch (column)
            {
                case "Mode":
                    if (bShow && modeColumn.Width == 0)
                        modeColumn.Width = 115;
                    else
                        modeColumn.Width = 0;
                    break;
                case "Parameter Name":
                    if (bShow && paramNameColumn.Width == 0)
                        paramNameColumn.Width = 95;
                    else
                        paramNameColumn.Width = 0;
                    break;
                case "Address":
                    if (bShow && addressColumn.Width == 0)
                        addressColumn.Width = 50;
                    else
                        addressColumn.Width = 0;
                    break;
                case "Cell Name":
                    if (bShow && cellColumn.Width == 0)
                        cellColumn.Width = 80;
                    else
                        cellColumn.Width = 0;
                    break;
                case "Data":
                    if (bShow && dataColumn.Width == 0)
                        dataColumn.Width = 165;
                    else
                        dataColumn.Width = 0;
                    break;
                case "Bytes":
                    if (bShow && bytesColumn.Width == 0)
                        bytesColumn.Width = 40;
                    else
                        bytesColumn.Width = 0;
                    break;
                default:
                    break;
            }
        }

        private void hexAddress_Close(object o, EventArgs e)
        {
            _bHexAddressDisplay = !_bHexAddressDisplay;

            foreach (CaptureTreeNode node in _model.Nodes)
            {
                if (_bHexAddressDisplay)
                {
                    try
                    {
                        int ia = Convert.ToInt32(node.ParamAddress);
                        node.ParamAddress = string.Format("0x{0:X4}", ia);
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        string sa = node.ParamAddress.Replace("0x", "");
                        int ia = Convert.ToInt32(sa, 16);
                        node.ParamAddress = Convert.ToString(ia);
                    }
                    catch { }
                }
            }
        }

        private void binData_Close(object o, EventArgs e)
        {
            _bBinaryDataDisplay = !_bBinaryDataDisplay;

            foreach (CaptureTreeNode node in _model.Nodes)
            {
                node.DataText = convertBinaryString(node.DataText, !_bBinaryDataDisplay);

                foreach (CaptureTreeNode nodech in node.Nodes)
                {
                    nodech.DataText = convertBinaryString(nodech.DataText, !_bBinaryDataDisplay);
                }
            }
        }

        private void addwrite_Close(object o, EventArgs e)
        {
            try
            {
                TreeNodeAdv node = SequencePane.GetNodeAt(this._ptMenuPosition);

                int index = -1;
                if (node != null)
                {
                    if (node.Level > 1)
                        index = node.Parent.Index;
                    else
                        index = node.Index;
                }

                CaptureText cpText;
                cpText.mode = "Write";
                cpText.type = CaptureText.CaptureType.Write;
                cpText.time = "";
                cpText.paramName = "";
                cpText.paramAddress = "0";
                cpText.cellName = "";
                cpText.paramValue = "";
                cpText.paramData = "";
                cpText.numBytes = "1";
                cpText.paramValue = "";

                CaptureTreeNode tn = new CaptureTreeNode(cpText.mode, cpText.paramName, cpText.paramAddress, cpText.paramData, cpText.numBytes);
                tn.Type = cpText.type;
                tn.IsRead = cpText.type == CaptureText.CaptureType.Read;
                if ((index >= 0) && (index < this._model.Nodes.Count))
                    _model.Nodes.Insert(index, tn);
                else
                {
                    index = -1;
                    this._model.Nodes.Add(tn);
                }

                addModeCommand(tn, index);

                IsModified = true;
            }
            catch
            { }
        }

        private void addRead_Close(object o, EventArgs e)
        {
            try
            {
                TreeNodeAdv node = SequencePane.GetNodeAt(this._ptMenuPosition);

                int index = -1;
                if (node != null)
                {

                    if (node.Level > 1)
                        index = node.Parent.Index;
                    else
                        index = node.Index;
                }


                CaptureText cpText;
                cpText.mode = "Read";
                cpText.type = CaptureText.CaptureType.Read;
                cpText.time = "";
                cpText.paramName = "";
                cpText.paramAddress = "0";
                cpText.cellName = "";
                cpText.paramValue = "";
                cpText.paramData = "";
                cpText.numBytes = "1";
                cpText.paramValue = "";

                CaptureTreeNode tn = new CaptureTreeNode(cpText.mode, cpText.paramName, cpText.paramAddress, cpText.paramData, cpText.numBytes);
                tn.Type = cpText.type;
                tn.IsRead = cpText.type == CaptureText.CaptureType.Read;

                if ((index >= 0) && (index < this._model.Nodes.Count))
                    _model.Nodes.Insert(index, tn);
                else
                {
                    index = -1;
                    this._model.Nodes.Add(tn);
                }

                addModeCommand(tn, index);

                IsModified = true;
            }
            catch
            { }
        }

        private void addDelay_Close(object o, EventArgs e)
        {
            try
            {
                TreeNodeAdv node = SequencePane.GetNodeAt(this._ptMenuPosition);

                int index = -1;
                if (node != null)
                {

                    if (node.Level > 1)
                        index = node.Parent.Index;
                    else
                        index = node.Index;
                }


                CaptureText cpText;
                cpText.mode = "DELAY";
                cpText.type = CaptureText.CaptureType.Delay;
                cpText.time = "";
                cpText.paramName = "";
                cpText.paramAddress = "";
                cpText.cellName = "";
                cpText.paramValue = "";
                cpText.paramData = "0x01";
                cpText.numBytes = "";
                cpText.paramValue = "";

                CaptureTreeNode tn = new CaptureTreeNode(cpText.mode, cpText.paramName, cpText.paramAddress, cpText.paramData, cpText.numBytes);
                tn.Type = cpText.type;
                tn.IsRead = cpText.type == CaptureText.CaptureType.Read;

                if ((index >= 0) && (index < this._model.Nodes.Count))
                    _model.Nodes.Insert(index, tn);
                else
                {
                    index = -1;
                    this._model.Nodes.Add(tn);
                }

                addModeCommand(tn, index);

                IsModified = true;
            }
            catch
            { }
        }

        private void CutData_Close(object o, EventArgs e)
        {
            if (this.SequencePane.SelectedNodes.Count <= 0)
                return;

            try
            {
                try
                {
                    SequencePane.BeginUpdate();
                    IsModified = true;

                    TreeNodeAdv[] temp = new TreeNodeAdv[SequencePane.SelectedNodes.Count];
                    SequencePane.SelectedNodes.CopyTo(temp, 0);
                    TreeNodeAdv lastTN = null;
                    foreach (TreeNodeAdv tna in temp)
                    {
                        CaptureTreeNode copyNode = tna.Tag as CaptureTreeNode;
                        if (copyNode == null)
                            return;

                        lastTN = tna.NextNode;
                        this._model.Nodes.Remove(copyNode);
                        Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem selItem = _Modes.CheckedItem;
                        ROMGenerate.ROMInfo romInfo = selItem.Tag as ROMGenerate.ROMInfo;
                        if (romInfo != null)
                        {
                            romInfo.Commands.Remove(copyNode.Tag as ROMGenerate.ROMInfo.CommandInfo);
                        }
                    }

                    if (lastTN != null)
                        lastTN.IsSelected = true;

                    _ClipBoard = temp;
                    downloadButton.Enabled = _model.Nodes.Count > 0;
                    LaunchButton.Enabled = _model.Nodes.Count > 0;
                    exportToolStripButton.Enabled = _model.Nodes.Count > 0;
                }
                catch
                {
                    _ClipBoard = null;
                }

            }
            finally
            {
                SequencePane.EndUpdate();
            }
        }

        private void delete()
        {
            if (this.SequencePane.SelectedNodes.Count <= 0)
                return;

            try
            {
                try
                {
                    SequencePane.BeginUpdate();
                    IsModified = true;

                    TreeNodeAdv[] temp = new TreeNodeAdv[SequencePane.SelectedNodes.Count];
                    SequencePane.SelectedNodes.CopyTo(temp, 0);
                    TreeNodeAdv lastTN = null;
                    foreach (TreeNodeAdv tna in temp)
                    {
                        CaptureTreeNode copyNode = tna.Tag as CaptureTreeNode;
                        if (copyNode == null)
                            return;

                        lastTN = tna.NextNode;
                        this._model.Nodes.Remove(copyNode);
                        Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem selItem = _Modes.CheckedItem;
                        ROMGenerate.ROMInfo romInfo = selItem.Tag as ROMGenerate.ROMInfo;
                        if (romInfo != null)
                        {
                            romInfo.Commands.Remove(copyNode.Tag as ROMGenerate.ROMInfo.CommandInfo);
                        }
                    }

                    if(lastTN !=null)
                        lastTN.IsSelected = true;

                    downloadButton.Enabled = _model.Nodes.Count > 0;
                    LaunchButton.Enabled = _model.Nodes.Count > 0;
                    exportToolStripButton.Enabled = _model.Nodes.Count > 0;
                }
                catch
                { }
            }
            finally
            {
                SequencePane.EndUpdate();
            }
        }

        private void copyData_Close(object o, EventArgs e)
        {
            if (this.SequencePane.SelectedNodes.Count <= 0)
                return;

            try
            {
                try
                {
                    SequencePane.BeginUpdate();
                    TreeNodeAdv[] temp = new TreeNodeAdv[SequencePane.SelectedNodes.Count];
                    SequencePane.SelectedNodes.CopyTo(temp, 0);

                    for (int index = 0; index < SequencePane.SelectedNodes.Count; index++)
                    {
                        CaptureTreeNode copyNode = SequencePane.SelectedNodes[index].Tag as CaptureTreeNode;
                        if (copyNode == null)
                            return;

                        CaptureTreeNode ctn = copyNode.Clone() as CaptureTreeNode;
                        temp.SetValue(new TreeNodeAdv(ctn), index);
                    }

                    _ClipBoard = temp;
                }
                catch
                {
                    _ClipBoard = null;
                }

            }
            finally
            {
                SequencePane.EndUpdate();
            }
        }

        private void PasteData_Close(object o, EventArgs e)
        {
            if (_ClipBoard == null)
                return;

            try
            {
                try
                {
                    SequencePane.BeginUpdate();
                    IsModified = true;

                    TreeNodeAdv node = SequencePane.GetNodeAt(this._ptMenuPosition);

                    int index = -1;
                    if (node != null)
                    {
                        if (node.Level > 1)
                            index = node.Parent.Index;
                        else
                            index = node.Index;
                    }

                    for (int idx = 0; idx < _ClipBoard.Length; idx++)
                    {
                        CaptureTreeNode copyNode = _ClipBoard[idx].Tag as CaptureTreeNode;
                        if (copyNode == null)
                            return;

                        CaptureTreeNode ctn = copyNode.Clone() as CaptureTreeNode;

                        if ((index >= 0) && (index < this._model.Nodes.Count))
                            _model.Nodes.Insert(index, ctn);
                        else
                        {
                            index = -1;
                            this._model.Nodes.Add(ctn);
                        }

                        addModeCommand(ctn, index);
                    }
                }
                catch
                {
                    _ClipBoard = null;
                }
            }
            finally
            {
                SequencePane.EndUpdate();
            }
        }

        private void moveup_handler(object o, EventArgs e)
        {
            if (this.SequencePane.SelectedNodes.Count <= 0)
                return;

            List<CaptureTreeNode> ctList = new List<CaptureTreeNode>();

            try
            {
                SequencePane.BeginUpdate();
                IsModified = true;
                ArrayList tnaList = new ArrayList(SequencePane.SelectedNodes);
                tnaList.Sort(new NodeComparer(false));

                foreach (TreeNodeAdv tna in tnaList)
                {
                    CaptureTreeNode node = tna.Tag as CaptureTreeNode;
                    if (node == null)
                        continue;
                    if (node.Parent is CaptureTreeNode)
                        continue;

                    ctList.Add(node);
                    int i = node.Index;
                    i--;

                    if ((i >= 0) && (i < _model.Nodes.Count))
                    {
                        _model.Nodes.Remove(node);
                        _model.Nodes.Insert(i, node);

                        ROMGenerate.ROMInfo romInfo = _Modes.CheckedItem.Tag as ROMGenerate.ROMInfo;

                        if (romInfo != null)
                        {
                            romInfo.Commands.Remove(node.Tag as ROMGenerate.ROMInfo.CommandInfo);
                            romInfo.Commands.Insert(i, node.Tag as ROMGenerate.ROMInfo.CommandInfo);
                        }
                    }
                }

                foreach (TreeNodeAdv tna in SequencePane.AllNodes)
                {
                    if(ctList.Contains(tna.Tag as CaptureTreeNode))
                        tna.IsSelected = true;
                }
            }
            finally
            {
                SequencePane.EndUpdate();
            }
        }

        internal class NodeComparer : IComparer
        {
            private bool _bInverse;

            public NodeComparer(bool inverse)
            {
                _bInverse = inverse;
            }

            public int Compare(Object x, Object y)
            {
                //Check whether the objects are of right type or not          
                Aga.Controls.Tree.TreeNodeAdv tna1;
                if (x is Aga.Controls.Tree.TreeNodeAdv)
                    tna1 = x as Aga.Controls.Tree.TreeNodeAdv;
                else
                    throw new ArgumentException("Object is not of proper type.");

                Aga.Controls.Tree.TreeNodeAdv tna2;
                if (y is Aga.Controls.Tree.TreeNodeAdv)
                    tna2 = y as Aga.Controls.Tree.TreeNodeAdv;
                else
                    throw new ArgumentException("Object is not of proper type.");

                if(_bInverse)
                    return tna2.Index - tna1.Index;
                else
                    return tna1.Index - tna2.Index;
            }
        }
               
        private void movedown_handler(object o, EventArgs e)
        {
            if (this.SequencePane.SelectedNodes.Count <= 0)
                return;

            List<CaptureTreeNode> ctList = new List<CaptureTreeNode>();

            try
            {
                SequencePane.BeginUpdate();
                IsModified = true;
                ArrayList tnaList = new ArrayList(SequencePane.SelectedNodes);
                tnaList.Sort(new NodeComparer(true));

                foreach (TreeNodeAdv tna in tnaList)
                {
                    CaptureTreeNode node = tna.Tag as CaptureTreeNode;
                    if (node == null)
                        continue;

                    if (node.Parent is CaptureTreeNode)
                        continue;

                    ctList.Add(node);
                    int i = node.Index;
                    i++;

                    if ((i >= 0) && (i < _model.Nodes.Count))
                    {
                        _model.Nodes.Remove(node);
                        _model.Nodes.Insert(i, node);

                        ROMGenerate.ROMInfo romInfo = _Modes.CheckedItem.Tag as ROMGenerate.ROMInfo;

                        if (romInfo != null)
                        {
                            romInfo.Commands.Remove(node.Tag as ROMGenerate.ROMInfo.CommandInfo);
                            romInfo.Commands.Insert(i, node.Tag as ROMGenerate.ROMInfo.CommandInfo);
                        }
                    }
                }

                foreach (TreeNodeAdv tna in SequencePane.AllNodes)
                {
                    if (ctList.Contains(tna.Tag as CaptureTreeNode))
                        tna.IsSelected = true;
                }
            }
            finally
            {
                SequencePane.EndUpdate();
            }
        }

        private TreeNodeAdv[] _ClipBoard
        {
            get
            {
                return theClipBoard;
            }
            set
            {
                theClipBoard = value;
                pasteToolStripButton.Enabled = theClipBoard != null && theClipBoard.Length > 0;
            }
        }

        private void new_Close(object o, EventArgs e)
        {
            if (!PromptForSave())
                return;
            clear();
            addMode("Mode 0", null);
            IsModified = false;
        }

        private void open_Close(object o, EventArgs e)
        {
            if (!PromptForSave())
                return;
            DoOpen(null);
        }

        private void save_Close(object o, EventArgs e)
        {
            DoSave(null);
        }

        private void resyncButton_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Re-sync will update the register address for any sequence");
            sb.AppendLine("paramter matching those in the active project's schematic .");
            sb.AppendLine("If the current project does not match the sequence source,");
            sb.AppendLine("the resulting addresses may be invalid.\n");
            sb.AppendLine("Do you want to continue?");

            DialogResult dr = MessageBox.Show(this, sb.ToString(), "Re-sync Param Addresses", MessageBoxButtons.YesNo);
            if (dr != DialogResult.Yes)
                return;

            UltraExplorerBarItem selItem = _Modes.CheckedItem;
            foreach (UltraExplorerBarItem item in _Modes.Items)
            {
                ROMGenerate.ROMInfo romInfo = item.Tag as ROMGenerate.ROMInfo;
                if (romInfo != null)
                {
                    foreach (ROMGenerate.ROMInfo.CommandInfo cmdInfo in romInfo.Commands)
                    {
                        if (cmdInfo.ParamName != null && cmdInfo.ParamName.Length != 0)
                        {
                            object asp = (this.ParentForm as RegWin).Code._assembly_properties;
                            System.Reflection.PropertyInfo reg = asp.GetType().GetProperty(cmdInfo.ParamName.Replace(' ', '_').ToUpper());
                            if (reg != null)
                                cmdInfo.Address = ((Analog.FixInt.Register)reg.GetValue(asp, null)).Address;
                        }
                    }
                }
            }

            ModePane_ItemCheckStateChanged(this, new Infragistics.Win.UltraWinExplorerBar.ItemEventArgs(selItem));
        }

        private void export_Close(object o, EventArgs e)
        {
            FileStream fs_h = null;
            StreamWriter str_h = null;

            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.AddExtension = true;
                sfd.Filter = "C source files (*.h)|*.h|All files (*.*)|*.*";

                if (sfd.ShowDialog() != DialogResult.OK || sfd.FileName == "")
                    return;

                writeSequenceDataFiles(sfd.FileName);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (str_h != null)
                    str_h.Close();
                if (fs_h != null)
                    fs_h.Close();
            }
        }

        private void changeDataMode_Close(object o, EventArgs e)
        {
            if (SequencePane.SelectedNodes.Count <= 0)
                return;

            try
            {
                try
                {
                    string header = (o as MenuItem).Text;

                    SequencePane.BeginUpdate();
                    IsModified = true;
                    TreeNodeAdv[] temp = new TreeNodeAdv[SequencePane.SelectedNodes.Count];
                    SequencePane.SelectedNodes.CopyTo(temp, 0);

                    foreach (TreeNodeAdv tna in temp)
                    {
                        CaptureTreeNode copyNode = tna.Tag as CaptureTreeNode;
                        if (copyNode != null)
                        {
                            copyNode.ModeText = header;
                            copyNode.IsRead = header == "Read";
                            copyNode.IsSafeLoad = header == "Safeload Write";
                            ROMGenerate.ROMInfo.CommandInfo cmd_data = copyNode.Tag as ROMGenerate.ROMInfo.CommandInfo;
                            switch (copyNode.ModeText)
                            {
                                case "END":
                                    cmd_data.Command = "end";
                                    break;
                                case "DELAY":
                                    cmd_data.Command = "delay";
                                    break;
                                case "NOOP":
                                    cmd_data.Command = "NOOP";
                                    break;
                                case "pllwait":
                                    cmd_data.Command = "pllwait";
                                    break;
                                case "Write":
                                    cmd_data.Command = "writeXbytes";
                                    break;
                                case "writeSingle":
                                    cmd_data.Command = "writeSingle";
                                    break;
                                case "Safeload Write":
                                    cmd_data.Command = "writeSafeload";
                                    break;
                                case "Read":
                                    cmd_data.Command = "read";
                                    break;
                            }
                        }
                    }
                }
                catch
                { }
            }
            finally
            {
                SequencePane.EndUpdate();
            }
        }

        public bool PromptForSave()
        {
            if (IsModified)
            {
                bool bNote = false;
                foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem mode in this._Modes.Items)
                {
                    ROMGenerate.ROMInfo romInfo = mode.Tag as ROMGenerate.ROMInfo;
                    if (romInfo != null && romInfo.Commands.Count > 0)
                    {
                        bNote = true;
                        break;
                    }
                }

                if (!bNote)
                    return true;

                string msg = "The sequence has not been saved. Would you \nlike to save the changes before Closing?";
                string caption = "Unsaved sequence";
                MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel;
                DialogResult dr = MessageBox.Show(msg, caption, buttons);
                if (dr == DialogResult.Cancel)
                    return false;

                else if (dr == DialogResult.Yes)
                {
                    DoSave(null);
                    return !IsModified;
                }
            }

            return true;
        }

        private string convertBinaryString(string nodeData, bool bIsBinary)
        {
            try
            {
                string retVal = string.Empty;
                if (bIsBinary)
                {
                    string[] sArray = new string[0];

                    sArray = nodeData.Split(' ');
                    retVal = "";
                    int nRet = 0;
                    for (int idx = 0; idx < sArray.Length; idx++)
                    {
                        string strArg = sArray[idx];

                        strArg = strArg.Replace("b", "");
                        strArg = strArg.Replace(" ", "");
                        if (strArg.Length == 0)
                            continue;

                        if (retVal.Length > 0)
                            retVal += ", ";

                        nRet = Convert.ToInt32(strArg, 2);
                        strArg = string.Format("0x{0:X2}", nRet);
                        retVal = retVal + strArg;
                    }
                }
                else
                {
                    string[] sArray = new string[0];

                    sArray = nodeData.Split(',');
                    retVal = "b";
                    for (int idx = 0; idx < sArray.Length; idx++)
                    {
                        string strArg = sArray[idx];

                        strArg = strArg.Replace("0x", "");
                        strArg = strArg.Replace("\t", "");
                        strArg = strArg.Replace("\n", "");
                        strArg = strArg.Replace(" ", "");
                        if (strArg.Length == 0)
                            continue;

                        int ret = Convert.ToInt32(strArg, 16);
                        strArg = Convert.ToString(ret, 2);
                        strArg = strArg.PadLeft(8, '0') + " ";

                        retVal = retVal + strArg;
                    }
                }

                return retVal;
            }
            catch
            {
                return nodeData;
            }
        }

        private void nodeTextBox_DrawText(object sender, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            if (((e.Node.Tag as CaptureTreeNode).IsRead))
            {
                e.TextColor = System.Drawing.Color.Purple;
            }
            else if (((e.Node.Tag as CaptureTreeNode).IsSafeLoad))
            {
                e.TextColor = System.Drawing.Color.Green;
            }
            else if ((e.Node.Tag as CaptureTreeNode).IsSpecial)
            {
                e.TextColor = System.Drawing.Color.Maroon;
            }
            else
            {
                e.TextColor = System.Drawing.Color.Blue;
            }
            
            if (e.Node.IsSelected)
                e.BackgroundBrush = System.Drawing.Brushes.LightGray;
        }

        private System.Text.StringBuilder getSequenceWndText()
        {
            List<CaptureTreeNode> rctns = new List<CaptureTreeNode>();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (UltraExplorerBarItem mode in this._Modes.Items)
            {
                ROMGenerate.ROMInfo romInfo = mode.Tag as ROMGenerate.ROMInfo;
                if (romInfo != null)
                {
                    sb.Append(string.Format("MODE: {0} ({1} commands)\r\n\r\n", romInfo.ModeType, romInfo.Commands.Count));
                    foreach (ROMGenerate.ROMInfo.CommandInfo cmdInfo in romInfo.Commands)
                    {
                        if (cmdInfo != null)
                        {
                            sb.Append(string.Format("{0}\r\n", cmdInfo.Command));
                            if (cmdInfo.CellName != null)
                                sb.Append(string.Format("Cell Name:  {0}\r\n", cmdInfo.CellName));

                            if (cmdInfo.ParamName != null)
                                sb.Append(string.Format("Param Name:  {0}\r\n", cmdInfo.ParamName));

                            sb.Append(string.Format("Param Address:  {0}\r\n", cmdInfo.Address));
                            sb.Append(string.Format("Bytes:  {0}\r\n", cmdInfo.ByteLenght - 2));
                            sb.Append(string.Format("Param Data:\r\n{0}\r\n", cmdInfo.Data));
                            sb.Append("\r\n\r\n");
                        }
                    }
                }
            }

            return sb;
        }

        internal delegate CaptureTreeNode AddTextDelegate(ref CaptureText captureText);

        internal CaptureTreeNode AddText(ref CaptureText captureText)
        {
            if (this.InvokeRequired)
            {
                AddTextDelegate _dAddText = new AddTextDelegate(this.AddText);
                return this.Invoke(_dAddText, captureText) as CaptureTreeNode;
            }

            try
            {
                SequencePane.BeginUpdate();
                string[] sArray = new string[0];

                if (captureText.paramData.Contains("\n"))
                {
                    sArray = captureText.paramData.Split('\n');
                    if (sArray.Length > 0)
                        captureText.paramData = sArray[0];
                }

                string[] sArray2 = new string[0];

                if (captureText.paramValue.Contains("\n"))
                {
                    sArray2 = captureText.paramValue.Split('\n');
                    if (sArray2.Length > 0)
                        captureText.paramValue = sArray2[0];
                }


                string[] sss = new string[0];

                if (this._bBinaryDataDisplay)
                {
                    sss = captureText.paramData.Split(',');
                    captureText.paramData = "b";

                    for (int i = 0; i < sss.Length; i++)
                    {
                        string s = sss[i];

                        s = s.Replace("0x", "");
                        s = s.Replace("\t", "");
                        s = s.Replace("\n", "");
                        s = s.Replace(" ", "");
                        if (s.Length == 0)
                            continue;

                        try
                        {
                            int value = Convert.ToInt32(s, 16);
                            s = Convert.ToString(value, 2);
                            s = s.PadLeft(8, '0') + "  ";
                        }
                        catch
                        {
                        }

                        captureText.paramData = captureText.paramData + s;
                    }
                }

                if (this._bHexAddressDisplay)
                {
                    try
                    {
                        if (captureText.paramAddress != string.Empty)
                        {
                            int ia = Convert.ToInt32(captureText.paramAddress);
                            captureText.paramAddress = string.Format("0x{0:X4}", ia);
                        }
                    }
                    catch { }
                }


                string sData = captureText.paramData.TrimEnd(new char[] { '\n', '\t', ' ', ',' });
                string sVal = captureText.paramValue.TrimEnd(new char[] { '\n', '\t', ',' });

                CaptureTreeNode tn = new CaptureTreeNode(captureText.mode, captureText.paramName, captureText.paramAddress, sData, captureText.numBytes);
                tn.Type = captureText.type;
                tn.IsRead = captureText.type == CaptureText.CaptureType.Read;
                tn.IsSafeLoad = captureText.type == CaptureText.CaptureType.SafeLoad;
                tn.CellText = captureText.cellName;
                _model.Nodes.Add(tn);

                List<string> sAdLst = new List<string>();
                for (int i = 1; i < sArray.Length; i++)
                {
                    sData = sArray[i].TrimEnd(new char[] { '\n', '\t', ',' });
                    if (sData.Length > 0)
                    {
                        sss = new string[0];

                        if (this._bBinaryDataDisplay)
                        {
                            sss = sData.Split(',');
                            sData = "b";

                            for (int j = 0; j < sss.Length; j++)
                            {
                                string s = sss[j];

                                s = s.Replace("0x", "");
                                s = s.Replace("\t", "");
                                s = s.Replace("\n", "");
                                s = s.Replace(" ", "");
                                if (s.Length == 0)
                                    continue;

                                try
                                {
                                    int value = Convert.ToInt32(s, 16);
                                    s = Convert.ToString(value, 2);
                                    s = s.PadLeft(8, '0') + "  ";
                                }
                                catch
                                {
                                }

                                sData = sData + s;
                            }
                        }
                        sAdLst.Add(sData);
                    }
                }

                List<string> sValLst = new List<string>();
                for (int i = 1; i < sArray2.Length; i++)
                {
                    sVal = sArray2[i].TrimEnd(new char[] { '\n', '\t', ',' });
                    if (sVal.Length > 0)
                    {
                        sValLst.Add(sVal);
                    }
                }

                {
                    int maxItems = Math.Max(sAdLst.Count, sValLst.Count);
                    for (int i = 0; i < maxItems; i++)
                    {
                        sData = "";
                        sVal = "";
                        if (sAdLst.Count > i)
                            sData = sAdLst[i];
                        if (sValLst.Count > i)
                            sVal = sValLst[i];

                        CaptureTreeNode childNode = new CaptureTreeNode("", "", "", sData, "");
                        tn.Nodes.Add(childNode);
                    }
                }

                SequencePane.EndUpdate();
                SequencePane.EnsureVisible(SequencePane.FindNodeByTag(tn));

                return (tn);
            }
            catch
            {
                return null;
            }
        }

        private UltraExplorerBarItem addMode(string modeName, ROMGenerate.ROMInfo ri)
        {
            UltraExplorerBarItem uebi = new UltraExplorerBarItem();

            uebi.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.True;
            uebi.Text = modeName;
            _Modes.Items.Add(uebi);
            if (ri == null)
            {
                ri = new ROMGenerate.ROMInfo();
                ri.ModeType = modeName;
            }

            uebi.Tag = ri;
            IsModified = true;
            return uebi;
        }

        private void writeSequenceDataFiles(string fileName)
        {
            FileStream fs_h = null;
            StreamWriter str_h = null;
            modes = null;
            modesfile = null;
            modes_c = null;
            modesfile_c = null;

            try
            {
                string sTempDir = Path.GetDirectoryName(fileName);
                sTempDir = sTempDir + Path.DirectorySeparatorChar;
                string fileNameOnly = Path.GetFileNameWithoutExtension(fileName);

                string outputFile = fileNameOnly + ".h";
                string outputFile_c = fileNameOnly + ".c";

                fs_h = File.Open(sTempDir + outputFile, FileMode.Create, FileAccess.Write);
                str_h = new StreamWriter(fs_h, Encoding.ASCII);

                modes_c = File.Open(sTempDir + outputFile_c, FileMode.Create, FileAccess.Write);
                modesfile_c = new StreamWriter(modes_c, Encoding.ASCII);

                string currentYear = DateTime.Now.Year.ToString();

                string time = (DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                string description = "";

                sb_license = new StringBuilder();
                sb_license.AppendLine(" *");
                sb_license.AppendLine(" * This software is distributed in the hope that it will be useful,");
                sb_license.AppendLine(" * but is distributed on an \"AS IS\" BASIS, WITHOUT WARRANTIES OR");
                sb_license.AppendLine(" * CONDITIONS OF ANY KIND, without even the implied warranty of");
                sb_license.AppendLine(" * MERCHANTABILITY or FITNESS FOR A PARTICULAR PURPOSE.");
                sb_license.AppendLine(" *");
                sb_license.AppendLine(" * This software may only be used to program products purchased from");
                sb_license.AppendLine(" * Fabrikam Audio for incorporation by you into audio products that");
                sb_license.AppendLine(" * are intended for resale to audio product end users. This software");
                sb_license.AppendLine(" * may not be distributed whole or in any part to third parties.");
                sb_license.AppendLine(" *");
                sb_license.AppendLine(" * Copyright (c) " + currentYear + " Fabrikam Audio, Inc. All rights reserved.");
                sb_license.AppendLine(" */");

                string info_c = "/*\r\n";
                info_c = info_c + " * File:           " + outputFile + "\r\n *\r\n";
                info_c = info_c + " * Created:        " + time + "\r\n";
                info_c = info_c + " * Description:    " + description + " Sequence data definitions.\r\n";

                string header_macro = string.Format("#ifndef __{0}_H__\r\n", fileNameOnly.ToUpper());
                header_macro = header_macro + string.Format("#define __{0}_H__\r\n", fileNameOnly.ToUpper());

                str_h.WriteLine(info_c + sb_license.ToString() + header_macro);

                string inc = "\n\n";
                inc = inc + "/* Includes ------------------------------------------------------------------*/\n\n";

                string variablesStr = "/* Private variables ---------------------------------------------------------*/\n\n";
                string funcStr = "/* Private functions ---------------------------------------------------------*/\n";

                modesfile_c.WriteLine(info_c + sb_license.ToString() + inc + variablesStr + funcStr);

                Functions = new List<string>();

                foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem mode in this._Modes.Items)
                {

                    ROMGenerate.ROMInfo romInfo = mode.Tag as ROMGenerate.ROMInfo;
                    if (romInfo != null)
                    {
                        //---------
                        // h file
                        //---------

                        outputFile = mode.Text + "_Modes_" + _chipname + ".h";
                        modes = File.Open(sTempDir + outputFile, FileMode.Create, FileAccess.Write);
                        modesfile = new StreamWriter(modes, Encoding.ASCII);

                        string info = "/*\r\n";
                        info = info + " * File:           " + outputFile + "\r\n *\r\n";
                        info = info + " * Created:        " + time + "\r\n";
                        info = info + " * Description:    " + description + " Sequence data definitions.\r\n";
                        modesfile.WriteLine(info + sb_license.ToString());
                        modesfile.Write("\n");
                        modesfile.Write("\n\n");
                        
                        str_h.WriteLine("#include \"" + outputFile + "\"");

                        int regAdd = _regAddressSize;

                        int regAddCounter = 0;
                        VARIABLES = new List<string>();
                        COMMANDS = new List<string>();

                        Functions.Add("void " + CFormattedString(mode.Text) + "_download(void);\n");

                        foreach (ROMGenerate.ROMInfo.CommandInfo cmdInfo in romInfo.Commands)
                        {
                            if (cmdInfo != null)
                            {
                                int nBytes = cmdInfo.ByteLenght;
                                regAddCounter += nBytes;
                                int[] addressArray = new int[regAdd];

                                string formattedAddress = "";

                                for (int j = regAdd - 1; j >= 0; j--)
                                {
                                    addressArray[j] = ((int)cmdInfo.Address >> (8 * j)) & 0xFF;
                                    formattedAddress = formattedAddress + string.Format("0x{0:X2}, ", addressArray[j]);
                                }

                                string data = cmdInfo.Data;
                                data = "0x" + data.Trim();
                                data = data.Replace("  ", " ");
                                string tempData = "";

                                if (!data.EndsWith(","))
                                {
                                    data = data + ",";
                                }

                                tempData = data.Replace(" ", ", 0x");

                                DeclareVariables(cmdInfo, nBytes, tempData, mode.Text);
                                WriteCommands(cmdInfo, nBytes, formattedAddress, tempData, mode.Text, null);

                                item_count++;
                            }
                        }

                        for (int i = 0; i < (VARIABLES.Count); i++)
                        {
                            modesfile.Write(VARIABLES[i]);
                        }

                        modesfile.Write("\n");

                        modesfile.Write("void " + CFormattedString(mode.Text) + "_download()" + "{");
                        modesfile.Write("\n");

                        for (int i = 0; i < (COMMANDS.Count); i++)
                        {
                            modesfile.Write((COMMANDS[i]));
                        }

                        modesfile.Write("}\n");

                        if (modesfile != null)
                            modesfile.Close();
                        if (modes != null)
                            modes.Close();

                        modesfile = null;
                        modes = null;
                        item_count = 0;
                    }
                }

                for (int i = 0; i < (Functions.Count); i++)
                {
                    modesfile_c.Write((Functions[i]));
                }

                str_h.WriteLine("\r\n#endif");
            }
            finally
            {
                if (str_h != null)
                    str_h.Close();
                if (fs_h != null)
                    fs_h.Close();
                if (modesfile != null)
                    modesfile.Close();
                if (modes != null)
                    modes.Close();
                if (modesfile_c != null)
                    modesfile_c.Close();
                if (modes_c != null)
                    modes_c.Close();

                if (modesfile_c != null)
                    modesfile_c.Close();
                if (modes_c != null)
                    modes_c.Close();
            }
        }

        private void WriteCommands(ROMGenerate.ROMInfo.CommandInfo cmd, int nBytes, string formatted, string data, string fileName, string dsp)
        {
            int regAdd = _regAddressSize;
            string device_add = CFormattedString("DEVICE_ADDR_" + _chipname);
            formatted = regAdd == 2 ? formatted.Remove(4, 4) : formatted;
            formatted = formatted.Remove(formatted.LastIndexOf(','));
            string variable = CFormattedString(fileName + "_" + item_count.ToString());
            data = data.Remove(data.LastIndexOf(','));
            string[] dataValues = data.Split(',');

            if (cmd.Command == "delay")
                COMMANDS.Add("SIGMA_WRITE_DELAY( " + device_add + ", " + ((dataValues.Length + regAdd).ToString()) + ", " + variable + " );");
            else
                COMMANDS.Add("SIGMA_WRITE_REGISTER_BLOCK( " + device_add + ", " + formatted + ", " + nBytes.ToString() + ", " + variable + ");");

            COMMANDS.Add(string.Format("\t\t\t/* " + cmd.ParamName + " */"));
            COMMANDS.Add("\n");
        }

        private void DeclareVariables(ROMGenerate.ROMInfo.CommandInfo cmd, int nBytes, string data, string fileName)
        {
            int regAdd = _regAddressSize;
            string variable = CFormattedString(fileName + "_" + item_count.ToString());
            data = data.Remove(data.LastIndexOf(','));
            string[] dataValues = data.Split(',');

            //DELAY
            if (cmd.Command == "delay")
            {
                VARIABLES.Add("RALDAREN_REG_TYPE " + variable + "[" + dataValues.Length + "] = {");
            }
            else
            {
                VARIABLES.Add("RALDAREN_REG_TYPE " + variable + "[" + (nBytes - regAdd) + "] = {");
            }

            for (int i = 0; i < dataValues.Length; i++)
            {
                if (i < (dataValues.Length - 1)) { VARIABLES.Add(dataValues[i] + ","); }
                else { VARIABLES.Add(dataValues[i]); }

                if (i % 4 == 0 && i != 0) { VARIABLES.Add("\n"); }
            }
            VARIABLES.Add("};\n");
        }

        public static string CFormattedString(string strName)
        {
            //Replace the chracters in strName with standard character
            //defined by C to declare variable.            
            strName = strName.Replace('.', '_');
            strName = strName.Replace("-", "_");
            strName = strName.Replace(' ', '_');
            strName = strName.ToUpper();

            MatchCollection matches = Regex.Matches(strName, "(?m:[_0-9A-Z]+)");
            string retStr = "";

            foreach (Match m in matches)
            {
                retStr += m.ToString();
            }

            return (retStr);
        }

        private void addModeCommand(CaptureTreeNode treeNode, int index)
        {
            if (this._Modes.CheckedItem == null)
                return;

            ROMGenerate.ROMInfo romInfo = this._Modes.CheckedItem.Tag as ROMGenerate.ROMInfo;
            if (romInfo == null)
                return;

            if (treeNode == null)
                return;

            // add command
            ROMGenerate.ROMInfo.CommandInfo cmd = new ROMGenerate.ROMInfo.CommandInfo(treeNode.ModeText);
            try
            {
                cmd.CellName = treeNode.CellText;
                cmd.ParamName = treeNode.ParamName;
                cmd.ByteLenght = 0;
                string s = treeNode.DataText;
                if (s.Contains("b"))
                    s = convertBinaryString(s, true);

                string tmp;
                foreach (CaptureTreeNode tn in treeNode.Nodes)
                {
                    tmp = tn.DataText;
                    if (tmp.Contains("b"))
                        tmp = convertBinaryString(tmp, true);

                    s = s + " " + tmp;
                }

                s = s.Replace("0x", "");
                s = s.Replace("\t", "");
                cmd.Data = s.Replace(",", "");

                try
                {
                    if (treeNode.ParamAddress.Contains("0x"))
                    {
                        string address = treeNode.ParamAddress.Replace("0x", "");
                        cmd.Address = (uint)Convert.ToInt32(address, 16);
                    }
                    else
                        cmd.Address = (uint)Convert.ToInt32(treeNode.ParamAddress);
                }
                catch
                {
                }


                switch (treeNode.ModeText)
                {
                    case "END":
                        cmd.Command = "end";
                        break;
                    case "DELAY":
                        cmd.Command = "delay";
                        break;
                    case "NOOP":
                        cmd.Command = "NOOP";
                        break;
                    case "pllwait":
                        cmd.Command = "pllwait";
                        break;
                    case "Write":
                        {
                            cmd.Command = "writeXbytes";
                            cmd.ByteLenght = Convert.ToInt32(treeNode.ByteText) + 2;
                        }
                        break;
                    case "writeSingle":
                        {
                            cmd.Command = "writeSingle";
                            cmd.ByteLenght = Convert.ToInt32(treeNode.ByteText) + 2;
                        }
                        break;
                    case "Safeload Write":
                        cmd.Command = "writeSafeload";
                        cmd.ByteLenght = Convert.ToInt32(treeNode.ByteText) + 2;
                        break;
                    case "Read":
                        cmd.Command = "read";
                        cmd.ByteLenght = Convert.ToInt32(treeNode.ByteText) + 2;
                        break;
                }

                treeNode.Tag = cmd;
                downloadButton.Enabled = _model.Nodes.Count > 0;
                LaunchButton.Enabled = _model.Nodes.Count > 0;
                exportToolStripButton.Enabled = _model.Nodes.Count > 0;
            }
            finally
            {
                if (-1 != index)
                    romInfo.Commands.Insert(index, cmd);
                else
                    romInfo.Commands.Add(cmd);
            }
        }

        public event System.EventHandler SequenceWndCleared;

        private bool _bLoading = false;

        private ROMGenerate xmlROMimage = null;

        private void clear()
        {
            _model.Nodes.Clear();
            _Modes.Items.Clear();
            IsModified = true;

            if (this.SequenceWndCleared != null)
                this.SequenceWndCleared(this, System.EventArgs.Empty);
        }

        public void Clear()
        {
            clear();
        }

        public void DoOpen(string filename)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.AddExtension = true;
                ofd.Filter = "Sequence XML File (*.xml)|*.xml|Text files (*.txt)|*.txt|All files (*.*)|*.*";
                ofd.DefaultExt = "xml";

                DialogResult dr = DialogResult.Cancel;
                if (filename == null)
                    dr = ofd.ShowDialog();
                else
                    ofd.FileName = filename;

                if ((dr == DialogResult.OK) || (filename != null))
                {
                    xmlROMimage = new ROMGenerate();
                    xmlROMimage.ReadXmlFile(ofd.FileName);
                    
                    clear();

                    try
                    {
                        SequencePane.BeginUpdate();
                        _bLoading = true;
                        foreach (ROMGenerate.ROMInfo ri in xmlROMimage.Filvals)
                        {
                            addMode(ri.ModeType, ri);
                        }

                        _bLoading = false;

                        if(this._Modes.Items.Count > 0)
                            _Modes.CheckedItem = _Modes.Items[0];

                        LaunchButton.Enabled = !(null == xmlROMimage);
                    }
                    catch
                    {
                        xmlROMimage = null;
                    }
                    finally
                    {
                        _bLoading = false;
                        SequencePane.EndUpdate();
                    }
                }
            }
            catch
            {
            }

            IsModified = false;
        }

        public void DoSave(string filename)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.AddExtension = true;
                sfd.Filter = "Sequence XML File (*.xml)|*.xml|Text files (*.txt)|*.txt|All files (*.*)|*.*";

                if (filename == null)
                {
                    if (sfd.ShowDialog() != DialogResult.OK)
                        return;

                    filename = sfd.FileName;
                }

                if ((filename != null) && (filename.Length > 0))
                {
                    ArrayList al = new ArrayList();
                    foreach (UltraExplorerBarItem mode in this._Modes.Items)
                    {
                        if (mode.Tag is ROMGenerate.ROMInfo)
                        {
                            al.Add(mode.Tag as ROMGenerate.ROMInfo);
                        }
                    }

                    ROMGenerate xmlROMimage = new ROMGenerate(al);
                    IsModified = !xmlROMimage.WriteXmlFile(filename);
                    if (IsModified)
                        MessageBox.Show("The sequence could not be saved to " + filename, "Save Sequence");

                    this.xmlROMimage = xmlROMimage;
                    LaunchButton.Enabled = !(null == xmlROMimage);
                }
            }
            catch (Exception)
            {
            }
        }

        private bool _bIsModified;
        public bool IsModified
        {
            get
            {
                return _bIsModified;
            }
            set
            {
                _bIsModified = value;
                saveToolStripButton.Enabled = value;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance164 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem uEBI = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance165 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance166 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance167 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance168 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SequenceWnd));
            this.SequenceWndtoolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.LaunchButton = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ModePane = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SequencePane = new Aga.Controls.Tree.TreeViewAdv();
            this.plusMinusColumn = new Aga.Controls.Tree.TreeColumn();
            this.modeColumn = new Aga.Controls.Tree.TreeColumn();
            this.addressColumn = new Aga.Controls.Tree.TreeColumn();
            this.bytesColumn = new Aga.Controls.Tree.TreeColumn();
            this.dataColumn = new Aga.Controls.Tree.TreeColumn();
            this.cellColumn = new Aga.Controls.Tree.TreeColumn();
            this.paramNameColumn = new Aga.Controls.Tree.TreeColumn();
            this.nodeTextBox0 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeTextBox1 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeTextBox5 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeTextBox6 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeTextBox8 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeTextBox3 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeTextBox4 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.hideButton = new System.Windows.Forms.ToolStripButton();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.exportToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.cutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pasteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.downloadButton = new System.Windows.Forms.ToolStripButton();
            this.SequenceWndtoolStrip.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ModePane)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // SequenceWndtoolStrip
            // 
            this.SequenceWndtoolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.SequenceWndtoolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.SequenceWndtoolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideButton,
            this.toolStripSeparator3,
            this.newToolStripButton,
            this.openToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator,
            this.exportToolStripButton,
            this.toolStripSeparator4,
            this.cutToolStripButton,
            this.copyToolStripButton,
            this.pasteToolStripButton,
            this.toolStripSeparator2,
            this.downloadButton,
            this.LaunchButton});
            this.SequenceWndtoolStrip.Location = new System.Drawing.Point(0, 0);
            this.SequenceWndtoolStrip.Name = "SequenceWndtoolStrip";
            this.SequenceWndtoolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.SequenceWndtoolStrip.Size = new System.Drawing.Size(714, 25);
            this.SequenceWndtoolStrip.TabIndex = 1;
            this.SequenceWndtoolStrip.TabStop = true;
            this.SequenceWndtoolStrip.Text = "toolStrip1";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // LaunchButton
            // 
            this.LaunchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.LaunchButton.Enabled = false;
            this.LaunchButton.Image = global::RegisterWindowBuilder.Properties.Resources.file_import;
            this.LaunchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LaunchButton.Name = "LaunchButton";
            this.LaunchButton.Size = new System.Drawing.Size(23, 22);
            this.LaunchButton.Text = "toolStripButton1";
            this.LaunchButton.ToolTipText = "Launch Sequencer Window";
            this.LaunchButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.AliceBlue;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ModePane);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Size = new System.Drawing.Size(714, 373);
            this.splitContainer1.SplitterDistance = 100;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 2;
            // 
            // ModePane
            // 
            appearance164.BackColor = System.Drawing.SystemColors.Control;
            appearance164.BackColor2 = System.Drawing.SystemColors.Control;
            appearance164.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            appearance164.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
            this.ModePane.Appearance = appearance164;
            this.ModePane.Dock = System.Windows.Forms.DockStyle.Fill;
            uEBI.Checked = true;
            uEBI.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.True;
            uEBI.Text = "Mode 0";
            ultraExplorerBarGroup2.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            uEBI});
            ultraExplorerBarGroup2.Settings.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.True;
            appearance165.BackColor = System.Drawing.Color.AliceBlue;
            appearance165.FontData.BoldAsString = "True";
            appearance165.ForeColor = System.Drawing.Color.Black;
            ultraExplorerBarGroup2.Settings.ItemSettings.AppearancesSmall.ActiveAppearance = appearance165;
            appearance166.BackColor = System.Drawing.Color.WhiteSmoke;
            appearance166.FontData.BoldAsString = "False";
            appearance166.ForeColor = System.Drawing.Color.DimGray;
            ultraExplorerBarGroup2.Settings.ItemSettings.AppearancesSmall.Appearance = appearance166;
            appearance167.BackColor = System.Drawing.Color.AliceBlue;
            appearance167.FontData.BoldAsString = "True";
            appearance167.ForeColor = System.Drawing.Color.Black;
            ultraExplorerBarGroup2.Settings.ItemSettings.AppearancesSmall.CheckedAppearance = appearance167;
            appearance168.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            ultraExplorerBarGroup2.Settings.ItemSettings.AppearancesSmall.HotTrackAppearance = appearance168;
            ultraExplorerBarGroup2.Settings.ItemSettings.HotTrackBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            ultraExplorerBarGroup2.Settings.ItemSettings.HotTracking = Infragistics.Win.DefaultableBoolean.True;
            ultraExplorerBarGroup2.Settings.ItemSettings.HotTrackStyle = Infragistics.Win.UltraWinExplorerBar.ItemHotTrackStyle.BorderAppearanceOnHotTrack;
            ultraExplorerBarGroup2.Settings.ItemSettings.MaxLines = 3;
            ultraExplorerBarGroup2.Settings.ItemSettings.ReserveImageSpace = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Settings.ItemSettings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            ultraExplorerBarGroup2.Settings.ItemSettings.UseDefaultImage = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Text = "Modes";
            this.ModePane.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup2});
            this.ModePane.GroupSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ModePane.GroupSettings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.True;
            this.ModePane.GroupSettings.HotTracking = Infragistics.Win.DefaultableBoolean.False;
            this.ModePane.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.Office2003;
            this.ModePane.Location = new System.Drawing.Point(0, 0);
            this.ModePane.Name = "ModePane";
            this.ModePane.Size = new System.Drawing.Size(100, 373);
            this.ModePane.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Standard;
            this.ModePane.TabIndex = 0;
            this.ModePane.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.OutlookExpress;
            this.ModePane.ContextMenuInitializing += new Infragistics.Win.UltraWinExplorerBar.ContextMenuInitializingEventHandler(this.ModePane_ContextMenuInitializing);
            this.ModePane.ItemAdded += new Infragistics.Win.UltraWinExplorerBar.ItemAddedEventHandler(this.ModePane_ItemAdded);
            this.ModePane.ItemCheckStateChanged += new Infragistics.Win.UltraWinExplorerBar.ItemCheckStateChangedEventHandler(this.ModePane_ItemCheckStateChanged);
            this.ModePane.ItemDoubleClick += new Infragistics.Win.UltraWinExplorerBar.ItemDoubleClickEventHandler(this.ModePane_ItemDoubleClick);
            this.ModePane.ItemDropped += new Infragistics.Win.UltraWinExplorerBar.ItemDroppedEventHandler(this.ModePane_ItemDropped);
            this.ModePane.ItemExitedEditMode += new Infragistics.Win.UltraWinExplorerBar.ItemExitedEditModeEventHandler(this.ModePane_ItemExitedEditMode);
            this.ModePane.ItemRemoved += new Infragistics.Win.UltraWinExplorerBar.ItemRemovedEventHandler(this.ModePane_ItemRemoved);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.SequencePane);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(613, 373);
            this.panel2.TabIndex = 2;
            // 
            // SequencePane
            // 
            this.SequencePane.AllowColumnReorder = true;
            this.SequencePane.AllowDrop = true;
            this.SequencePane.BackColor = System.Drawing.Color.AliceBlue;
            this.SequencePane.Columns.Add(this.plusMinusColumn);
            this.SequencePane.Columns.Add(this.modeColumn);
            this.SequencePane.Columns.Add(this.addressColumn);
            this.SequencePane.Columns.Add(this.bytesColumn);
            this.SequencePane.Columns.Add(this.dataColumn);
            this.SequencePane.Columns.Add(this.cellColumn);
            this.SequencePane.Columns.Add(this.paramNameColumn);
            this.SequencePane.DefaultToolTipProvider = null;
            this.SequencePane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SequencePane.DragDropMarkColor = System.Drawing.Color.Black;
            this.SequencePane.DragDropMarkWidth = 0F;
            this.SequencePane.ForeColor = System.Drawing.Color.Black;
            this.SequencePane.GridLineStyle = ((Aga.Controls.Tree.GridLineStyle)((Aga.Controls.Tree.GridLineStyle.Vertical | Aga.Controls.Tree.GridLineStyle.Horizontal)));
            this.SequencePane.HighlightDropPosition = false;
            this.SequencePane.Indent = 4;
            this.SequencePane.LineColor = System.Drawing.Color.SlateGray;
            this.SequencePane.Location = new System.Drawing.Point(0, 0);
            this.SequencePane.Model = null;
            this.SequencePane.Name = "SequencePane";
            this.SequencePane.NodeControls.Add(this.nodeTextBox0);
            this.SequencePane.NodeControls.Add(this.nodeTextBox1);
            this.SequencePane.NodeControls.Add(this.nodeTextBox5);
            this.SequencePane.NodeControls.Add(this.nodeTextBox6);
            this.SequencePane.NodeControls.Add(this.nodeTextBox8);
            this.SequencePane.NodeControls.Add(this.nodeTextBox3);
            this.SequencePane.NodeControls.Add(this.nodeTextBox4);
            this.SequencePane.SelectedNode = null;
            this.SequencePane.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.SequencePane.ShowLines = false;
            this.SequencePane.ShowNodeToolTips = true;
            this.SequencePane.Size = new System.Drawing.Size(613, 373);
            this.SequencePane.TabIndex = 2;
            this.SequencePane.Text = "treeViewAdv1";
            this.SequencePane.UseColumns = true;
            this.SequencePane.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.SequencePane_ItemDrag);
            this.SequencePane.SelectionChanged += new System.EventHandler(this.SequencePane_SelectionChanged);
            this.SequencePane.DragDrop += new System.Windows.Forms.DragEventHandler(this.SequencePane_DragDrop);
            this.SequencePane.DragOver += new System.Windows.Forms.DragEventHandler(this.SequencePane_DragOver);
            this.SequencePane.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewAdv1_KeyDown);
            this.SequencePane.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeViewAdv1_MouseUp);
            // 
            // plusMinusColumn
            // 
            this.plusMinusColumn.AllowReorder = false;
            this.plusMinusColumn.Header = "";
            this.plusMinusColumn.MaxColumnWidth = 18;
            this.plusMinusColumn.MinColumnWidth = 18;
            this.plusMinusColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.plusMinusColumn.TooltipText = null;
            this.plusMinusColumn.Width = 18;
            // 
            // modeColumn
            // 
            this.modeColumn.AllowReorder = true;
            this.modeColumn.Header = "Mode";
            this.modeColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.modeColumn.TooltipText = null;
            this.modeColumn.Width = 85;
            // 
            // addressColumn
            // 
            this.addressColumn.AllowReorder = true;
            this.addressColumn.Header = "Address";
            this.addressColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.addressColumn.TooltipText = null;
            // 
            // bytesColumn
            // 
            this.bytesColumn.AllowReorder = true;
            this.bytesColumn.Header = "Bytes";
            this.bytesColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.bytesColumn.TooltipText = null;
            this.bytesColumn.Width = 40;
            // 
            // dataColumn
            // 
            this.dataColumn.AllowReorder = true;
            this.dataColumn.Header = "Data";
            this.dataColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.dataColumn.TooltipText = null;
            this.dataColumn.Width = 165;
            // 
            // cellColumn
            // 
            this.cellColumn.AllowReorder = true;
            this.cellColumn.Header = "Cell Name";
            this.cellColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.cellColumn.TooltipText = null;
            this.cellColumn.Width = 80;
            // 
            // paramNameColumn
            // 
            this.paramNameColumn.AllowReorder = true;
            this.paramNameColumn.Header = "Parameter Name";
            this.paramNameColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.paramNameColumn.TooltipText = null;
            this.paramNameColumn.Width = 95;
            // 
            // nodeTextBox0
            // 
            this.nodeTextBox0.DataPropertyName = "Text";
            this.nodeTextBox0.EditEnabled = false;
            this.nodeTextBox0.IncrementalSearchEnabled = true;
            this.nodeTextBox0.LeftMargin = 0;
            this.nodeTextBox0.ParentColumn = this.plusMinusColumn;
            // 
            // nodeTextBox1
            // 
            this.nodeTextBox1.DataPropertyName = "ModeText";
            this.nodeTextBox1.EditEnabled = false;
            this.nodeTextBox1.IncrementalSearchEnabled = true;
            this.nodeTextBox1.LeftMargin = 3;
            this.nodeTextBox1.ParentColumn = this.modeColumn;
            this.nodeTextBox1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // nodeTextBox5
            // 
            this.nodeTextBox5.DataPropertyName = "ParamAddress";
            this.nodeTextBox5.EditOnDblClick = true;
            this.nodeTextBox5.IncrementalSearchEnabled = true;
            this.nodeTextBox5.LeftMargin = 3;
            this.nodeTextBox5.ParentColumn = this.addressColumn;
            this.nodeTextBox5.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // nodeTextBox6
            // 
            this.nodeTextBox6.DataPropertyName = "DataText";
            this.nodeTextBox6.EditOnDblClick = true;
            this.nodeTextBox6.IncrementalSearchEnabled = true;
            this.nodeTextBox6.LeftMargin = 3;
            this.nodeTextBox6.ParentColumn = this.dataColumn;
            this.nodeTextBox6.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // nodeTextBox8
            // 
            this.nodeTextBox8.DataPropertyName = "ByteText";
            this.nodeTextBox8.EditOnDblClick = true;
            this.nodeTextBox8.IncrementalSearchEnabled = true;
            this.nodeTextBox8.LeftMargin = 3;
            this.nodeTextBox8.ParentColumn = this.bytesColumn;
            this.nodeTextBox8.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // nodeTextBox3
            // 
            this.nodeTextBox3.DataPropertyName = "CellText";
            this.nodeTextBox3.EditOnDblClick = true;
            this.nodeTextBox3.IncrementalSearchEnabled = true;
            this.nodeTextBox3.LeftMargin = 3;
            this.nodeTextBox3.ParentColumn = this.cellColumn;
            this.nodeTextBox3.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // nodeTextBox4
            // 
            this.nodeTextBox4.DataPropertyName = "ParamName";
            this.nodeTextBox4.EditOnDblClick = true;
            this.nodeTextBox4.IncrementalSearchEnabled = true;
            this.nodeTextBox4.LeftMargin = 3;
            this.nodeTextBox4.ParentColumn = this.paramNameColumn;
            this.nodeTextBox4.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // hideButton
            // 
            this.hideButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.hideButton.Image = ((System.Drawing.Image)(resources.GetObject("hideButton.Image")));
            this.hideButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.hideButton.Name = "hideButton";
            this.hideButton.Size = new System.Drawing.Size(23, 22);
            this.hideButton.Text = "Display Sequence Window";
            this.hideButton.ToolTipText = "Hide Sequence Window";
            this.hideButton.Click += new System.EventHandler(this.hideButton_Click);
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("newToolStripButton.Image")));
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.newToolStripButton.Text = "&New";
            this.newToolStripButton.ToolTipText = "New Sequence";
            this.newToolStripButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripButton.Image")));
            this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.openToolStripButton.Text = "&Open";
            this.openToolStripButton.ToolTipText = "Open Sequence File...";
            this.openToolStripButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Enabled = false;
            this.saveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripButton.Image")));
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.ToolTipText = "Save Sequnce File...";
            this.saveToolStripButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // exportToolStripButton
            // 
            this.exportToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.exportToolStripButton.Enabled = false;
            this.exportToolStripButton.Image = global::RegisterWindowBuilder.Properties.Resources.export;
            this.exportToolStripButton.ImageTransparentColor = System.Drawing.Color.White;
            this.exportToolStripButton.Name = "exportToolStripButton";
            this.exportToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.exportToolStripButton.Text = "Export";
            this.exportToolStripButton.ToolTipText = "Export Sequence Data...";
            this.exportToolStripButton.Click += new System.EventHandler(this.export_Close);
            // 
            // cutToolStripButton
            // 
            this.cutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cutToolStripButton.Enabled = false;
            this.cutToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("cutToolStripButton.Image")));
            this.cutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cutToolStripButton.Name = "cutToolStripButton";
            this.cutToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.cutToolStripButton.Text = "C&ut";
            this.cutToolStripButton.ToolTipText = "Cut selected command(s)";
            this.cutToolStripButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // copyToolStripButton
            // 
            this.copyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyToolStripButton.Enabled = false;
            this.copyToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("copyToolStripButton.Image")));
            this.copyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyToolStripButton.Name = "copyToolStripButton";
            this.copyToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.copyToolStripButton.Text = "&Copy";
            this.copyToolStripButton.ToolTipText = "Copy selected command(s)";
            this.copyToolStripButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // pasteToolStripButton
            // 
            this.pasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pasteToolStripButton.Enabled = false;
            this.pasteToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("pasteToolStripButton.Image")));
            this.pasteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pasteToolStripButton.Name = "pasteToolStripButton";
            this.pasteToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.pasteToolStripButton.Text = "&Paste";
            this.pasteToolStripButton.ToolTipText = "Paste command(s)";
            this.pasteToolStripButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // downloadButton
            // 
            this.downloadButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.downloadButton.Enabled = false;
            this.downloadButton.Image = global::RegisterWindowBuilder.Properties.Resources.Disconnected;
            this.downloadButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.Size = new System.Drawing.Size(23, 22);
            this.downloadButton.Text = "toolStripButton1";
            this.downloadButton.ToolTipText = "Download Mode to Hardware";
            this.downloadButton.Click += new System.EventHandler(this.ToolStripButton_Click);
            // 
            // SequenceWnd
            // 
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.SequenceWndtoolStrip);
            this.Name = "SequenceWnd";
            this.Size = new System.Drawing.Size(714, 398);
            this.SequenceWndtoolStrip.ResumeLayout(false);
            this.SequenceWndtoolStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ModePane)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void onCellTextChange(object sender, EventArgs e)
        {
            IsModified = true;
            try
            {
                Aga.Controls.Tree.NodeControls.NodeTextBox ntb = sender as Aga.Controls.Tree.NodeControls.NodeTextBox;
                if (ntb != null)
                {
                    if (ntb.Parent.CurrentNode != null)
                    {
                        CaptureTreeNode ctn = ntb.Parent.CurrentNode.Tag as CaptureTreeNode;
                        if (ctn == null)
                            return;

                        ROMGenerate.ROMInfo.CommandInfo ri = ctn.Tag as ROMGenerate.ROMInfo.CommandInfo;
                        if (ri == null)
                            return;

                        ri.CellName = ctn.CellText;
                    }
                }
            }
            catch
            {
            }
        }

        private void onParamTextChange(object sender, EventArgs e)
        {
            IsModified = true;
            try
            {
                Aga.Controls.Tree.NodeControls.NodeTextBox ntb = sender as Aga.Controls.Tree.NodeControls.NodeTextBox;
                if (ntb != null)
                {
                    if (ntb.Parent.CurrentNode != null)
                    {
                        CaptureTreeNode ctn = ntb.Parent.CurrentNode.Tag as CaptureTreeNode;
                        if (ctn == null)
                            return;

                        ROMGenerate.ROMInfo.CommandInfo ri = ctn.Tag as ROMGenerate.ROMInfo.CommandInfo;
                        if (ri == null)
                            return;

                        ri.ParamName = ctn.ParamName;
                    }
                }
            }
            catch
            {
            }
        }

        private void onAddressTextChange(object sender, EventArgs e)
        {
            IsModified = true;
            try
            {
                Aga.Controls.Tree.NodeControls.NodeTextBox ntb = sender as Aga.Controls.Tree.NodeControls.NodeTextBox;
                if (ntb != null)
                {
                    if (ntb.Parent.CurrentNode != null)
                    {
                        CaptureTreeNode ctn = ntb.Parent.CurrentNode.Tag as CaptureTreeNode;
                        if (ctn == null)
                            return;

                        ROMGenerate.ROMInfo.CommandInfo ri = ctn.Tag as ROMGenerate.ROMInfo.CommandInfo;
                        if (ri == null)
                            return;

                        string s = ctn.ParamAddress;
                        bool bHex = s.Contains("0x") || System.Text.RegularExpressions.Regex.Matches(s, "(?m:[a-fA-F]+)").Count > 0;

                        s = System.Text.RegularExpressions.Regex.Replace(s, "(?m:^(\\u0020+|\\t)+)", "");
                        s = s.Replace("0x", "");
                        s = s.Replace("\t", "");
                        s = s.Replace("\n", "");
                        s = s.Replace(" ", "");

                        Match m = System.Text.RegularExpressions.Regex.Match(s, "(?m:[0-9a-fA-F]+)");
                        if (m.Length == 0)
                        {
                            ctn.ParamAddress = ri.Address.ToString();
                            return;
                        }

                        int value = (int)ri.Address;
                        if (bHex)
                            value = Convert.ToInt32(m.Value, 16);
                        else
                            value = Convert.ToInt32(m.Value);

                        ri.Address = (uint)value;

                        if (this._bHexAddressDisplay)
                        {
                            ctn.ParamAddress = string.Format("0x{0:X4}", value);
                        }
                        else
                        {
                            ctn.ParamAddress = Convert.ToString(value);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void onDataTextChange(object sender, EventArgs e)
        {
            IsModified = true;
            try
            {
                Aga.Controls.Tree.NodeControls.NodeTextBox ntb = sender as Aga.Controls.Tree.NodeControls.NodeTextBox;
                if (ntb != null)
                {
                    if (ntb.Parent.CurrentNode != null)
                    {
                        CaptureTreeNode ctn = ntb.Parent.CurrentNode.Tag as CaptureTreeNode;
                        if (ctn == null)
                            return;

                        CaptureTreeNode tn = ctn;
                        if (ctn.Parent is CaptureTreeNode)
                        {
                            tn = ctn.Parent as CaptureTreeNode;
                        }

                        ROMGenerate.ROMInfo.CommandInfo ri = tn.Tag as ROMGenerate.ROMInfo.CommandInfo;
                        if (ri == null)
                            return;

                        string s = ctn.DataText;

                        bool bBinary = s.Contains("b");

                        string[] ary = new string[0];
                        s = s.Replace("\t", " ");
                        s = s.Replace("\n", " ");
                        ary = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        s = "";
                        int count = 0;
                        for (int i = 0; i < ary.Length; i++)
                        {
                            string strArg = ary[i];
                            strArg = strArg.Replace("b", "");
                            strArg = strArg.Replace("0x", "");

                            Match m = System.Text.RegularExpressions.Regex.Match(strArg, "(?m:[0-9a-fA-F]+)");
                            if (m.Length == 0)
                                continue;

                            if (i > 0)
                                s += ", ";

                            int value = 0;
                            if (bBinary)
                                value = Convert.ToInt32(m.Value, 2);
                            else
                                value = Convert.ToInt32(m.Value, 16);

                            s = s + string.Format("0x{0:X2}", value);
                            count++;
                        }

                        if (_bBinaryDataDisplay)
                            s = convertBinaryString(s, false);

                        ctn.DataText = s;
                        ctn = tn;
                        s = ctn.DataText;
                        foreach (CaptureTreeNode atn in ctn.Nodes)
                        {
                            string s1 = atn.DataText;
                            if (s1.Contains("b"))
                                s1 = convertBinaryString(s1, true);

                            s = s + ", " + s1;
                        }

                        s = s.Replace("0x", "");
                        ri.Data = s.Replace(",", "");
                        count = ri.Data.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
                        ctn.ByteText = count.ToString();
                        ri.ByteLenght = count + 2;
                    }
                }
            }
            catch
            {
            }
        }

        private void onByteTextChange(object sender, EventArgs e)
        {
            try
            {
                Aga.Controls.Tree.NodeControls.NodeTextBox ntb = sender as Aga.Controls.Tree.NodeControls.NodeTextBox;
                if (ntb != null)
                {
                    if (ntb.Parent.CurrentNode != null)
                    {
                        CaptureTreeNode ctn = ntb.Parent.CurrentNode.Tag as CaptureTreeNode;
                        if (ctn == null)
                            return;

                        CaptureTreeNode tn = ctn;
                        if (ctn.Parent is CaptureTreeNode)
                        {
                            tn = ctn.Parent as CaptureTreeNode;
                        }

                        ROMGenerate.ROMInfo.CommandInfo ri = tn.Tag as ROMGenerate.ROMInfo.CommandInfo;
                        if (ri == null)
                            return;

                        if (!ctn.IsRead)
                        {
                            ctn.ByteText = (ri.ByteLenght - 2).ToString();
                            return;
                        }

                        string s = ctn.ByteText;
                        bool bHex = s.Contains("0x") || System.Text.RegularExpressions.Regex.Matches(s, "(?m:[a-fA-F]+)").Count > 0;

                        s = System.Text.RegularExpressions.Regex.Replace(s, "(?m:^(\\u0020+|\\t)+)", "");
                        s = s.Replace("0x", "");
                        s = s.Replace("\t", "");
                        s = s.Replace("\n", "");
                        s = s.Replace(" ", "");

                        Match m = System.Text.RegularExpressions.Regex.Match(s, "(?m:[0-9a-fA-F]+)");
                        if (m.Length == 0)
                        {
                            ctn.ByteText = (ri.ByteLenght - 2).ToString();
                            return;
                        }

                        IsModified = true;
                        int value = ri.ByteLenght;
                        if (bHex)
                            value = Convert.ToInt32(m.Value, 16);
                        else
                            value = Convert.ToInt32(m.Value);

                        ctn.ByteText = value.ToString();
                        ri.ByteLenght = value + 2;
                    }
                }
            }
            catch
            {
            }
        }

        private void onEditorShowing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Aga.Controls.Tree.NodeControls.NodeTextBox ntb = sender as Aga.Controls.Tree.NodeControls.NodeTextBox;
                if (ntb != null)
                {
                    if (ntb.Parent.CurrentNode != null)
                    {
                        CaptureTreeNode ctn = ntb.Parent.CurrentNode.Tag as CaptureTreeNode;
                        if (ctn == null)
                            return;
                        if (ctn.Parent is CaptureTreeNode)
                            e.Cancel = true;
                    }
                }
            }
            catch
            {
                e.Cancel = true;
            }
        }

        private void treeViewAdv1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (sender == this.SequencePane)
                {
                    if (e.Location.Y < 18)
                    {
                        this._columnContextMenu.MenuItems.Clear();
                        MenuItem mi = new MenuItem("Mode", new System.EventHandler(showHideColumns_Close));
                        mi.Checked = modeColumn.Width > 0;
                        this._columnContextMenu.MenuItems.Add(mi);

                        mi = new MenuItem("Cell Name", new System.EventHandler(showHideColumns_Close));
                        mi.Checked = cellColumn.Width > 0;
                        this._columnContextMenu.MenuItems.Add(mi);

                        mi = new MenuItem("Parameter Name", new System.EventHandler(showHideColumns_Close));
                        mi.Checked = paramNameColumn.Width > 0;
                        this._columnContextMenu.MenuItems.Add(mi);

                        mi = new MenuItem("Address", new System.EventHandler(showHideColumns_Close));
                        mi.Checked = addressColumn.Width > 0;
                        this._columnContextMenu.MenuItems.Add(mi);

                        mi = new MenuItem("Data", new System.EventHandler(showHideColumns_Close));
                        mi.Checked = dataColumn.Width > 0;
                        this._columnContextMenu.MenuItems.Add(mi);

                        mi = new MenuItem("Bytes", new System.EventHandler(showHideColumns_Close));
                        mi.Checked = bytesColumn.Width > 0;
                        this._columnContextMenu.MenuItems.Add(mi);

                        this._columnContextMenu.Show(this.SequencePane, e.Location);
                        return;
                    }
                }

                bool state = this.SequencePane.SelectedNodes.Count > 0;
                this._rClickMenu.MenuItems[3].Enabled = state;
                this._rClickMenu.MenuItems[4].Enabled = state;
                this._rClickMenu.MenuItems[5].Enabled = !(null == this._ClipBoard);

                this._rClickMenu.MenuItems[7].Enabled = state;
                this._rClickMenu.MenuItems[8].Enabled = state;

                this._rClickMenu.MenuItems[10].Checked = _bHexAddressDisplay;
                this._rClickMenu.MenuItems[11].Checked = _bBinaryDataDisplay;

                this._ptMenuPosition = e.Location;
                this._rClickMenu.Show(this.SequencePane, e.Location);
            }
        }

        private void treeViewAdv1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                delete();
            }

            if (e.Control)
            {
                if (e.KeyCode == Keys.C)
                {
                    copyData_Close(null, new System.EventArgs());
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.V)
                {
                    PasteData_Close(null, new System.EventArgs());
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Up)
                {
                    moveup_handler(this, new System.EventArgs());
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    movedown_handler(this, new System.EventArgs());
                    e.Handled = true;
                }
            }
        }

        private void ToolStripButton_Click(object sender, System.EventArgs e)
        {
            ToolStripItem tsItem = sender as ToolStripItem;
            if (tsItem == null)
                return;

            switch (tsItem.Name)
            {
                case "newToolStripButton":
                    new_Close(this, new System.EventArgs());
                    break;
                case "openToolStripButton":
                    open_Close(this, new System.EventArgs());
                    break;
                case "saveToolStripButton":
                    save_Close(this, new System.EventArgs());
                    break;
                case "cutToolStripButton":
                    CutData_Close(this, new System.EventArgs());
                    break; 
                case "copyToolStripButton":
                    copyData_Close(this, new System.EventArgs());
                    break;
                case "pasteToolStripButton":
                    PasteData_Close(this, new System.EventArgs());
                    break;
                case "downloadButton":
                    ModeDwnLoad_Click(this, new System.EventArgs());
                    break;
                case "LaunchButton":
                    LaunchWndw_Click(this, new System.EventArgs());
                    break;
                default:
                    break;
            }

        }

        private void SequencePane_SelectionChanged(object sender, EventArgs e)
        {
            bool state = this.SequencePane.SelectedNodes.Count > 0;
            cutToolStripButton.Enabled = state;
            copyToolStripButton.Enabled = state;
            LaunchButton.Enabled = !(null == this.xmlROMimage);
        }

        /// <summary>
        /// Raised by the hide button; the host hides the sequencer.
        /// </summary>
        public event EventHandler HideSequence;

        private void hideButton_Click(object sender, EventArgs e)
        {
            if (HideSequence != null)
                HideSequence(this, e);
        }

        private void SequencePane_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            bool state = e.Data.GetDataPresent(typeof(TreeNodeAdv[]));
            if (!state)
                return;

            try
            {
                TreeNodeAdv[] temp = e.Data.GetData(typeof(TreeNodeAdv[])) as TreeNodeAdv[];
                if (temp == null || temp.Length == 0)
                    return;

                if ((e.KeyState & 8) != 0 || !_model.Nodes.Contains(temp[0].Tag as CaptureTreeNode))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                    e.Effect = DragDropEffects.Move;
            }
            catch
            {
            }
        }

        public void SequencePane_DragDrop(object sender, DragEventArgs e)
        {
            Aga.Controls.Tree.TreeNodeAdv[] adv_nodes = null;
            if (e.Data == null)
            {
                adv_nodes = sender as Aga.Controls.Tree.TreeNodeAdv[];
            }
            else
            {
                adv_nodes = e.Data.GetData(typeof(Aga.Controls.Tree.TreeNodeAdv[])) as Aga.Controls.Tree.TreeNodeAdv[];
            }

            if (adv_nodes != null)
            {
                try
                {
                    this.SequencePane.BeginUpdate();

                    CaptureTreeNode copy = null;
                    foreach (Aga.Controls.Tree.TreeNodeAdv node in adv_nodes)
                    {
                        CaptureTreeNode copyNode = node.Tag as CaptureTreeNode;
                        if (copyNode == null)
                            return;

                        Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem selItem = this._Modes.CheckedItem;
                        if (selItem == null)
                            return;

                        ROMGenerate.ROMInfo romInfo = selItem.Tag as ROMGenerate.ROMInfo;
                        if (romInfo == null)
                            return;

                        TreeNodeAdv dstTN = this.SequencePane.GetNodeAt(this.SequencePane.PointToClient(new Point(e.X, e.Y)));
                        int index = -1;
                        if (dstTN != null)
                        {
                            if (dstTN.Level > 1)
                                index = dstTN.Parent.Index;
                            else
                                index = dstTN.Index;
                        }

                        if (_model.Nodes.Contains(copyNode))
                        {
                            if (e.Effect == DragDropEffects.Copy)
                            {
                                copy = copyNode.Clone() as CaptureTreeNode;
                                if ((index >= 0) && (index < this._model.Nodes.Count))
                                    _model.Nodes.Insert(index, copy);
                                else
                                {
                                    index = -1;
                                    this._model.Nodes.Add(copy);
                                }
                            }
                            else
                            {
                                this._model.Nodes.Remove(copyNode);

                                if ((index >= 0) && (index < this._model.Nodes.Count))
                                    _model.Nodes.Insert(index, copyNode);
                                else
                                {
                                    index = -1;
                                    this._model.Nodes.Add(copyNode);
                                }

                                copy = copyNode;
                                romInfo.Commands.Remove(copyNode.Tag as ROMGenerate.ROMInfo.CommandInfo);

                                if (-1 != index)
                                    romInfo.Commands.Insert(index, copyNode.Tag as ROMGenerate.ROMInfo.CommandInfo);
                                else
                                    romInfo.Commands.Add(copyNode.Tag as ROMGenerate.ROMInfo.CommandInfo);
                            }
                        }
                        else
                        {
                            if (copyNode.ModeText == "Read Result")
                                continue;

                            copy = copyNode.Clone() as CaptureTreeNode;

                            // The row is taken back to the capture window's default formats
                            // (address DEC, data HEX) whatever it shows.
                            CaptureWnd capture = (this.ParentForm as RegWin).capture_regwin;
                            if (copy.ParamAddress.Contains("x"))
                                copy.ParamAddress = capture.HexToDec(copy.ParamAddress, capture.GetNumBytes(copy.ParamAddress));
                            else if (copy.ParamAddress.Contains("b"))
                                copy.ParamAddress = capture.BinToDecimal(copy.ParamAddress).ToString();
                            if (!copy.DataText.Contains("x") && !copy.DataText.Contains("b"))
                                copy.DataText = capture.DecimalToHex(Convert.ToInt64(copy.DataText), Convert.ToInt16(copy.ByteText));

                            if (copy.ParamAddress.Contains("0x") && !this._bHexAddressDisplay)
                            {
                                string s = copy.ParamAddress.Replace("0x", "");
                                int value = Convert.ToInt32(s, 16);
                                copy.ParamAddress = Convert.ToString(value);
                            }
                            else if(this._bHexAddressDisplay && !copy.ParamAddress.Contains("0x"))
                            {
                                int value = Convert.ToInt32(copy.ParamAddress);
                                copy.ParamAddress = string.Format("0x{0:X4}", value);
                            }

                            if (copy.DataText.Contains("b") && !this._bBinaryDataDisplay)
                            {
                                copy.DataText = convertBinaryString(copy.DataText, true);
                                foreach (CaptureTreeNode ctn in copy.Nodes)
                                {
                                    ctn.DataText = convertBinaryString(ctn.DataText, true);
                                }
                            }
                            else if (this._bBinaryDataDisplay && !copy.DataText.Contains("b"))
                            {
                                copy.DataText = convertBinaryString(copy.DataText, false);
                                foreach (CaptureTreeNode ctn in copy.Nodes)
                                {
                                    ctn.DataText = convertBinaryString(ctn.DataText, false);
                                }
                            }

                            if(copy.IsRead)
                                copy.ModeText = "Read";
                            else if(copy.IsWrite)
                                copy.ModeText = "Write";

                            if ((index >= 0) && (index < this._model.Nodes.Count))
                                _model.Nodes.Insert(index, copy);
                            else
                            {
                                index = -1;
                                this._model.Nodes.Add(copy);
                            }
                        }

                        if (e.Effect != DragDropEffects.Move)
                            addModeCommand(copy, index);
                    }

                    IsModified = true;
                    this.SequencePane.EndUpdate();
                    this.SequencePane.EnsureVisible(this.SequencePane.FindNodeByTag(copy));
                }
                catch
                { }
            }
        }

        private void SequencePane_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item != null)
            {
                this.SequencePane.DoDragDrop(e.Item, DragDropEffects.All);
            }
        }

        private void ModePane_ItemCheckStateChanged(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            if (_bLoading)
                return;

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem uebi = e.Item;
            if (uebi != null)
            {
                if (uebi.Checked)
                {
                    try
                    {
                        this.SequencePane.BeginUpdate();

                        _model.Nodes.Clear();
                        ROMGenerate.ROMInfo romInfo = uebi.Tag as ROMGenerate.ROMInfo;
                        if (romInfo != null)
                        {
                            // reload the data
                            for (int i = 0; i < romInfo.Commands.Count; i++)
                            {
                                CaptureText captureText;
                                captureText = default(CaptureText);

                                captureText.mode = "";
                                captureText.time = "";
                                captureText.paramName = "";
                                captureText.paramAddress = "";
                                captureText.cellName = "";
                                captureText.paramValue = "";
                                captureText.paramData = "";
                                captureText.numBytes = "";

                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                System.Text.StringBuilder sb1 = new System.Text.StringBuilder();

                                ROMGenerate.ROMInfo.CommandInfo cmdInfo = romInfo.Commands[i];

                                switch (cmdInfo.Command)
                                {
                                    case "end":
                                        captureText.mode = "END";
                                        captureText.type = CaptureText.CaptureType.End;
                                        break;
                                    case "writeXbytes":
                                        captureText.mode = "Write";
                                        captureText.type = CaptureText.CaptureType.Write;
                                        break;
                                    case "delay":
                                        captureText.mode = "DELAY";
                                        captureText.type = CaptureText.CaptureType.Delay;
                                        break;
                                    case "NOOP":
                                        captureText.mode = "NOOP";
                                        captureText.type = CaptureText.CaptureType.Nop;
                                        break;
                                    case "pllwait":
                                        captureText.mode = "pllwait";
                                        captureText.type = CaptureText.CaptureType.Wait;
                                        break;
                                    case "writeSingle":
                                        captureText.mode = "writeSingle";
                                        captureText.type = CaptureText.CaptureType.SingleWrite;
                                        break;
                                    case "writeSafeload":
                                        captureText.mode = "Safeload Write";
                                        captureText.type = CaptureText.CaptureType.SafeLoad;
                                        break;
                                    case "read":
                                        captureText.mode = "Read";
                                        captureText.type = CaptureText.CaptureType.Read;
                                        break;
                                }

                                try
                                {
                                    captureText.cellName = cmdInfo.CellName;
                                }
                                catch
                                {
                                }

                                try
                                {
                                    captureText.paramName = cmdInfo.ParamName;
                                }
                                catch
                                {
                                }

                                try
                                {
                                    captureText.paramAddress = cmdInfo.Address.ToString();
                                }
                                catch
                                {
                                }

                                try
                                {
                                    int ctr = 0;
                                    string[] sHexValue = cmdInfo.Data.Split(" \r\n\t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string strData in sHexValue)
                                    {
                                        string s = strData;
                                        if (s.Length == 2)
                                            s = "0x" + s;
                                        else
                                            s = "0x0" + s;
                                        sb.AppendFormat("{0}, \t", s);
                                        ctr++;

                                        if (ctr == 6)
                                        {
                                            sb.Append("\n");
                                            ctr = 0;
                                        }
                                    }
                                    sb.Append("\n");
                                    captureText.numBytes = (cmdInfo.ByteLenght - 2).ToString();
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (captureText.type != CaptureText.CaptureType.Read)
                                        captureText.paramData = sb.ToString();

                                    if (captureText.type == CaptureText.CaptureType.Delay)
                                    {
                                        captureText.numBytes = "";
                                        captureText.paramAddress = "";
                                    }
                                    else if ((captureText.type == CaptureText.CaptureType.End) || (captureText.type == CaptureText.CaptureType.Wait)
                                        || (captureText.type == CaptureText.CaptureType.Nop))
                                    {
                                        captureText.numBytes = "";
                                        captureText.paramData = "";
                                        captureText.paramAddress = "";
                                    }
                                }
                                catch
                                {
                                }

                                {
                                    CaptureTreeNode nn = this.AddText(ref captureText);
                                    nn.Tag = cmdInfo;
                                }
                            }
                        }
                    }
                    finally
                    {
                        downloadButton.Enabled = _model.Nodes.Count > 0;
                        LaunchButton.Enabled = _model.Nodes.Count > 0;
                        exportToolStripButton.Enabled = _model.Nodes.Count > 0;
                        this.SequencePane.EndUpdate();
                    }
                }
            }
        }

        private void ModePane_ItemDoubleClick(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            try
            {
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem item = e.Item;
                if (item != null)
                {
                    item.Rename();
                    IsModified = true;
                }
            }
            catch
            {
            }
        }

        private void ModePane_ItemAdded(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            if (_bLoading)
                return;

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem uebi = e.Item;
            if (uebi != null)
            {
                _Modes.CheckedItem = uebi;
                IsModified = true;
            }
        }

        private void ModePane_ItemRemoved(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            if (_bLoading)
                return;

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem uebi = e.Item;
            if (uebi != null)
            {
                if (uebi == _Modes.CheckedItem || _Modes.CheckedItem == null)
                {
                    if (this._Modes.Items.Count > 0)
                        _Modes.CheckedItem = _Modes.Items[0];
                }
            }
            IsModified = true;
        }

        private void ModePane_ItemExitedEditMode(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem uebi = e.Item;
            if (uebi != null)
            {
                ROMGenerate.ROMInfo romInfo = uebi.Tag as ROMGenerate.ROMInfo;
                if (romInfo != null)
                    romInfo.ModeType = uebi.Text;
            }
            IsModified = true;
        }

        private void ModePane_ItemDropped(object sender, Infragistics.Win.UltraWinExplorerBar.ItemDroppedEventArgs e)
        {
            if (e.DragAction != Infragistics.Win.UltraWinExplorerBar.ItemDragAction.Move)
                return;

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem mode = e.Item;
            if (mode != null)
            {
                mode.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.True;
                ROMGenerate.ROMInfo romInfo = mode.Tag as ROMGenerate.ROMInfo ?? new ROMGenerate.ROMInfo();
                romInfo.ModeType = mode.Text;
                mode.Tag = romInfo;
            }
            IsModified = true;
        }

        private void ModePane_ContextMenuInitializing(object sender, Infragistics.Win.UltraWinExplorerBar.CancelableContextMenuInitializingEventArgs e)
        {
            if (e.ClickArea == Infragistics.Win.UltraWinExplorerBar.ClickArea.BackgroundOfGroups)
            {
                e.ContextMenu = this._rClickModeMenu;
            }
            else if (e.ClickArea == Infragistics.Win.UltraWinExplorerBar.ClickArea.Items)
            {
                this._rClickModeItemMenu.Tag = e.Item;
                e.ContextMenu = this._rClickModeItemMenu;
            }
            else
                e.Cancel = true;
        }

        private void ModeRename_Click(object o, EventArgs e)
        {
            try
            {
                Menu menu = (o as MenuItem).Parent;
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem item = menu.Tag as Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem;
                if (item != null)
                    item.Rename();
            }
            catch
            { }
        }

        private void ModeAdd_Click(object o, EventArgs e)
        {
            int ctr = _Modes.Items.Count;
            this.addMode(string.Format("Mode {0}", ctr), null);
        }

        private void ModeRemove_Click(object o, EventArgs e)
        {
            try
            {
                Menu menu = (o as MenuItem).Parent;
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem item = menu.Tag as Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem;
                if (item != null)
                    this._Modes.Items.Remove(item);
            }
            catch
            { }
        }

        Form frm = null;

        private void LaunchWndw_Click(object o, EventArgs e)
        {
            if (this.xmlROMimage == null)
                return;

            frm = new Form();

            CreateGUI(xmlROMimage.Filvals);

            frm.Text = "Sequencer Window";
            frm.FormClosing += new FormClosingEventHandler(frm_FormClosing);

            LaunchButton.Enabled = false;
            frm.Show();
        }

        private void frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LaunchButton.Enabled = true;
            
            frm = null;
        }

        private void CreateGUI(ArrayList theModes)
        {
            TableLayoutPanel theTable3 = new TableLayoutPanel();

            int column = 0;
            int row = 0;
            foreach (ROMGenerate.ROMInfo mode in theModes)
            {
                System.Windows.Forms.Button theButton = new Button();
                theButton.Name = mode.ModeType + "btn";
                theButton.Text = mode.ModeType + "";
                theButton.Size = new System.Drawing.Size(83, 38);
                theButton.Click += new EventHandler(ModeBtn_Click);
                theTable3.Controls.Add(theButton, column, row);
                if (column == 2)
                {
                    column = -1;
                    row++;
                }
                column++;
            }
            theTable3.Dock = System.Windows.Forms.DockStyle.Fill;
            frm.Controls.Add(theTable3);
        }

        private void ModeBtn_Click(object sender, EventArgs e)
        {
            ModeDwnLoad_Click(sender, new EventArgs());
        }

        private void ModeDwnLoad_Click(object o, EventArgs e)
        {
            Cursor currentCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            try
            {
                ROMGenerate.ROMInfo ri;
                if (o is Button)
                {
                    string buttonName = "";
                    int btnindex = (o as Button).Name.LastIndexOf("btn");
                    if (btnindex > 0)
                        buttonName = (o as Button).Name.Substring(0, btnindex);

                    int itemindex = 0;
                    for (int i = 0; i < _Modes.Items.Count; i++)
                    {
                        if (_Modes.Items[i].Text == buttonName)
                        {
                            itemindex = i;
                            break;
                        }
                    }

                    ri = _Modes.Items[itemindex].Tag as ROMGenerate.ROMInfo;
                }
                else
                {
                    ri = _Modes.CheckedItem.Tag as ROMGenerate.ROMInfo;
                }

                if (o is MenuItem)
                {
                    Menu menu = (o as MenuItem).Parent;
                    Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem item = menu.Tag as Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem;
                    if (item != null)
                        ri = item.Tag as ROMGenerate.ROMInfo;
                }

                List<ROMGenerate.ROMInfo.CommandInfo> safeloads = new List<ROMGenerate.ROMInfo.CommandInfo>();

                for (int i = 0; i < ri.Commands.Count; i++)
                {
                    ROMGenerate.ROMInfo.CommandInfo cmdInfo = ri.Commands[i];
                    switch(cmdInfo.Command)
                    {
                        case "end":
                            break;
                        case "NOOP":
                            break;
                        case "delay":
                            delay(cmdInfo.Data);
                            break;
                        case "pllwait":
                            pllWait();
                            break;
                        case "writeSingle":
                            regWrite(cmdInfo.Data, (int)cmdInfo.Address, 1, cmdInfo.ParamName);
                            break;
                        case "writeXbytes":
                            regWrite(cmdInfo.Data, (int)cmdInfo.Address, cmdInfo.ByteLenght - 2, cmdInfo.ParamName);
                            break;
                        case "writeSafeload":
                            if (safeloads.Count < 5)
                                safeloads.Add(cmdInfo);

                            if (safeloads.Count >= 5)
                            {
                                regSafeLoad(safeloads);
                                safeloads.Clear();
                                break;
                            }

                            if (i < (ri.Commands.Count - 1))
                            {
                                if (ri.Commands[i + 1].Command == "writeSafeload")
                                    continue;
                            }

                            regSafeLoad(safeloads);
                            safeloads.Clear();
                            break;

                        case "read":
                            regRead((int)cmdInfo.Address, cmdInfo.ByteLenght - 2);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Sequence Download");
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = currentCursor;
            }
        }

        private void delay(string strHexDelay)
        {
            string strDelay = strHexDelay.Replace(" ", "");

            try
            {
                int delay = Convert.ToInt32(strDelay, 16);
                if (delay > 0)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(delay);
                }
            }
            catch
            { }
        }

        private void pllWait()
        {
            DateTime start = DateTime.Now;
            TimeSpan timeout = new TimeSpan(0, 0, 5);
            bool bLock = false;
            byte[] regs = new byte[6];
            byte bLockMask = 0x02;
            byte tmp = 0;
            int pllbit = 0;

            while (!bLock)
            {
                if (DateTime.Now - start > timeout)
                {
                    System.Windows.Forms.MessageBox.Show("TimeOut operation, pll did not lock");
                    return;
                }
                
                regRead(0x4002, regs);
                tmp = regs[5];
                
                pllbit = bLockMask & tmp;
                if (pllbit == 0x02)
                    bLock = true;
                else
                    bLock = false;
            }
        }

        private bool regWrite(string strData, int address, int bytes, string ParamName) // bytes is not size of adress.
        {
            byte[] data = new byte[bytes];
            
            strData = strData.Replace("\r", " ");
            strData = strData.Replace("\t", "");
            strData = strData.Replace("\n", "");
            string[] pvalues = strData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (bytes != pvalues.Length)
                return false;
            for (int i = 0; i < pvalues.Length; i++)
            {
                data[i] = (byte)Convert.ToInt32(pvalues[i], 16);
            }

            string outComm = (this.ParentForm as RegWin).Communication;
            int regImpAddressSize = (this.ParentForm as RegWin).RegisterAddressSize;
            int icAddressSize = 2;
            int icAddress = int.Parse((this.ParentForm as RegWin)._icaddress, System.Globalization.NumberStyles.HexNumber);

            int totalBytes = bytes + icAddressSize;
            byte[] outData = new byte[totalBytes];

            int tmp = 0;
            for (int i = icAddressSize - 1; i >= 0; i--)
            {
                outData[tmp] = (byte)(address >> (8 * i));
                tmp++;
            }

            for (int i = 0; i < data.Length; i++)
            {
                outData[i + icAddressSize] = data[i];
            }

            if (!string.IsNullOrEmpty(ParamName))
            {
                RegWin o = (this.ParentForm as RegWin);

                object asp = o.Code._assembly_properties;
                Analog.FixInt.Register fr = (Analog.FixInt.Register)asp.GetType().InvokeMember(
                                                            ParamName.Replace(' ', '_').ToUpper(),
                                                            System.Reflection.BindingFlags.DeclaredOnly |
                                                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
                                                            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, asp, null);

                // The command data is always hex text, whatever the capture window shows.
                fr.DataString = (o.capture_regwin ?? new CaptureWnd()).HexToBin(strData, fr.BytesCount);
            }
            else
            {
                switch (outComm)
                {
                    case "I2C":
                        {
                            USBi.WriteData(ref outData, outData.Length, bytes, icAddress, CommsFormat.I2C, regImpAddressSize);
                            break;
                        }

                    case "SPI":
                        USBi.WriteDataSPI(ref outData, outData.Length, bytes, icAddress, CommsFormat.SPI);
                        break;

                    case "SPI_L":
                        {
                            USBi.WriteData(ref outData, outData.Length, bytes, address, CommsFormat.SPI_L, true);
                            break;
                        }
                    case "SPI_M":
                        USBi.WriteData(ref outData, outData.Length, bytes, address, CommsFormat.SPI_M, true); break;
                }
            }
            return true;
        }

        private bool regSafeLoad(List<ROMGenerate.ROMInfo.CommandInfo> safeloads)
        {
            if (safeloads.Count == 1)
            {
                uint address = safeloads[0].Address;
                int bytes = safeloads[0].ByteLenght - 2;
                byte[] data = new byte[bytes];
                
                string strData = safeloads[0].Data.Replace("\r", " ");
                strData = strData.Replace("\t", "");
                strData = strData.Replace("\n", "");
                string[] pvalues = strData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < pvalues.Length; i++)
                {
                    data[i] = (byte)Convert.ToInt32(pvalues[i], 16);
                }
                // The safeload protocol is not known here, so the entry is written as a plain write.
                return regWrite(safeloads[0].Data, (int)address, bytes, safeloads[0].ParamName);
            }
 
            List<byte> bList = new List<byte>();
            List<int> addressList = new List<int>();
            List<int> byteCntList = new List<int>();

            foreach (ROMGenerate.ROMInfo.CommandInfo cmdInfo in safeloads)
            {
                addressList.Add((int)cmdInfo.Address);
                byteCntList.Add(cmdInfo.ByteLenght - 2);

                string strData = cmdInfo.Data.Replace("\r", " ");
                strData = strData.Replace("\t", "");
                strData = strData.Replace("\n", "");
                string[] pvalues = strData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < pvalues.Length; i++)
                {
                    bList.Add((byte)Convert.ToInt32(pvalues[i], 16));
                }
            }

            byte[] dataBytes = new byte[bList.Count];
            bList.CopyTo(dataBytes);
            int[] addresses = new int[addressList.Count];
            addressList.CopyTo(addresses);
            int[] counts = new int[byteCntList.Count];
            byteCntList.CopyTo(counts);
            bool ok = true;
            foreach (ROMGenerate.ROMInfo.CommandInfo cmdInfo in safeloads)
                ok &= regWrite(cmdInfo.Data, (int)cmdInfo.Address, cmdInfo.ByteLenght - 2, cmdInfo.ParamName);
            return ok;
        }

        private bool regRead(int address, int bytes) // bytes is not size of adress.
        {
            return regRead(address, new byte[bytes]);
        }

        /// <summary>Reads data.Length bytes over the map's communication, as the register window's Read does.</summary>
        private bool regRead(int address, byte[] data)
        {
            RegWin host = this.ParentForm as RegWin;
            int bytes = data.Length;
            int icAddress = int.Parse(host._icaddress, System.Globalization.NumberStyles.HexNumber);
            byte[] regAddress = new byte[] { (byte)(address >> 8), (byte)address };
            switch (host.Communication)
            {
                case "I2C":
                    return USBi.ReadData(ref data, bytes, ref regAddress, bytes, icAddress, CommsFormat.I2C, host.RegisterAddressSize);
                case "SPI":
                    regAddress = new byte[] { (byte)address };
                    return USBi.SPIReadData(ref data, bytes, ref regAddress, bytes, icAddress, CommsFormat.SPI);
                case "SPI_M":
                    return USBi.ReadData(ref data, bytes, ref regAddress, bytes, address, CommsFormat.SPI_M, true);
            }
            return false;
        }
    }
}
