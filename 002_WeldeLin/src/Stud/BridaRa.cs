/*
 * Builds a diagram editor on Northwoods.Go: FxStudDoc is the document, FxView is the view that
 * creates it and handles drops and arrow-key nudging, and multipletabs is a tabbed host that pairs
 * a toolbox with an FxStudCtrl. FxView.CreateDocument binds each new FxStudDoc back to its view,
 * and Load later uses that view to select and nudge the loaded objects. Modules dragged from the
 * toolbox are copied into the document and their toolbox items are disabled. Change hints 902 and
 * 903 disable or re-enable those items, and RecreateToolboxDependencies rebinds them after a load.
 * Store and Load move the document to and from XML, using transformers built from a
 * caller-supplied list of types.
 */
namespace Stud
{
    using BridaRa;
    using Northwoods.Go;
    using Northwoods.Go.Xml;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Diagram document that also tracks its file location, the active processor and a property
    /// grid. It keeps each placed BaseModule's toolbox item disabled while the module is in the
    /// document.
    /// </summary>
    [Serializable]
    public class FxStudDoc : GoDocument, IDocument
    {
        #region FIELDS
        /// <summary>
        /// Only exposed through ActiveProcessor; nothing in this class reads it.
        /// </summary>
        private BridaRa.ProcBase currentprocessor;
        /// <summary>
        /// The view that created this document; Load uses it to select all loaded objects, so it
        /// must not be null when Load runs.
        /// </summary>
        private FxView fxview;
        /// <summary>
        /// Stays null until ReceivePropertyGrid is called; RefreshPropertyGrid dereferences it, so
        /// calling that first throws NullReferenceException.
        /// </summary>
        private PropertyGrid pptygrd;
        /// <summary>
        /// Full path last passed to Store or Load; empty for a new document.
        /// </summary>
        private string myLocation;

        /// <summary>
        /// Every read returns a fresh enumerator over all layers' objects, positioned before the
        /// first element, so MoveNext must be called before Current.
        /// </summary>
        public Northwoods.Go.GoLayerCollectionObjectEnumerator GetObjects
        {
            get
            {
                return base.GetEnumerator();
            }
        }
        #endregion 

        #region PROPERTIES
        public ProcBase ActiveProcessor
        {
            get
            {
                return currentprocessor;
            }
            set
            {
                currentprocessor = value;
            }
        }
        #endregion 

        #region CTORS
        public FxStudDoc(FxView view)
        {
            // Adds a second layer after the default one, so the document starts with two layers.
            // IsModified is cleared last so a new document is not reported as changed.
            myLocation = "";
            this.fxview = view;
            base.Name = "UNTITLED.STUD";
            base.Layers.CreateNewLayerAfter(base.Layers.Default);
            base.MaintainsPartID = true;
            base.IsModified = false;
        }
        #endregion 

        #region METHODS
        public void ReceivePropertyGrid(PropertyGrid ppt)
        {
            pptygrd = ppt;
        }
        #endregion 

        #region Properties

        public string Location
        {
            get
            {
                return this.myLocation;
            }
            set
            {
                if (myLocation != value)
                {
                    myLocation = value;
                }
            }
        }

        #endregion

        #region GOXMLREADERINTEGRATION
        /// <summary>
        /// Writes the document as XML under an "FxStud" root. Name becomes the text after the last
        /// '\' or '/': "C:\work\a.stud" gives "a.stud", and a bare "a.stud" (index -1) is used
        /// whole. The modified flag is cleared before writing, so it is cleared even if Generate
        /// then throws.
        /// </summary>
        public void Store(Stream file, string loc, List<Type> ts)
        {
            bool skipsUndo = base.SkipsUndoManager;
            base.SkipsUndoManager = true;
            this.Location = loc;
            int index = loc.LastIndexOfAny(new[] { '\\', '/' });

            if (index >= 0)
            {
                base.Name = loc.Substring(index + 1);
            }
            else
            {
                base.Name = loc;
            }
            base.IsModified = false;
            base.SkipsUndoManager = skipsUndo;
            GoXmlWriter writer = new GoXmlWriter();
            writer.NodesGeneratedFirst = true;
            writer.RootElementName = "FxStud";
            GoXmlTransformer transformer;

            // Each type is instantiated by full name from its own assembly through its
            // parameterless constructor; the `as` cast yields null for a type that is not a
            // GoXmlTransformer.
            foreach (Type type in ts)
            {
                transformer = type.Assembly.CreateInstance(type.FullName) as GoXmlTransformer;
                writer.AddTransformer(transformer);
            }
            writer.Objects = this;
            writer.Generate(file);
        }

        /// <summary>
        /// Replaces the document's contents with those read from XML. Undo recording is off for the
        /// whole load, so neither the cleared objects, the read objects nor the later nudges enter
        /// the undo history.
        /// </summary>
        public void Load(Stream file, string loc, List<Type> ts)
        {
            bool skipsUndo = base.SkipsUndoManager;
            base.SkipsUndoManager = true;
            this.Location = loc;
            int index = loc.LastIndexOfAny(new[] { '\\', '/' });

            if (index >= 0)
            {
                base.Name = loc.Substring(index + 1);
            }
            else
            {
                base.Name = loc;
            }
            // Updates stay suspended while clearing and reading, then views are invalidated once
            // to repaint the whole result.
            base.SuspendsUpdates = true;
            this.Clear();
            GoXmlReader reader = new GoXmlReader();
            GoXmlTransformer transformer;

            foreach (Type type in ts)
            {
                transformer = type.Assembly.CreateInstance(type.FullName) as GoXmlTransformer;
                reader.AddTransformer(transformer);
            }
            reader.RootObject = this;
            reader.Consume(file);
            base.SuspendsUpdates = false;
            base.InvalidateViews();
            fxview.Select();
            fxview.SelectAll();

            // Each non-link object is moved up one unit and straight back. The final position is
            // unchanged, but two position changes are raised for it. IsModified is reset
            // afterwards, so these moves do not mark the document dirty.
            foreach (GoObject selected in fxview.Selection)
            {
                if (!(selected is BridaRaLink))
                {
                    selected.Position = new PointF(selected.Position.X, selected.Position.Y - 1);
                    selected.Position = new PointF(selected.Position.X, selected.Position.Y + 1);
                }
            }
            fxview.Selection.Clear();
            base.IsModified = false;
            base.SkipsUndoManager = skipsUndo;
        }
        /// <summary>
        /// Binds each BaseModule in the document to the toolbox item whose tab text equals its
        /// Category and whose item text equals its _name, and disables that item. Every tab and
        /// item is scanned with no early exit, so when several items match, the last one wins. A
        /// module with no match keeps its current ToolboxItem.
        /// </summary>
        public void RecreateToolboxDependencies(IP.Components.HostToolbox toolbox)
        {
            object current;
            string category, moduleName;
            Northwoods.Go.GoLayerCollectionObjectEnumerator objects = GetEnumerator();

            while (objects.MoveNext())
            {
                current = objects.Current;
                if (current is BaseModule)
                {
                    category = (current as BaseModule).Category;
                    moduleName = (current as BaseModule)._name;
                    foreach (IP.Components.Toolbox.Tab tab in toolbox.Categories)
                    {
                        foreach (IP.Components.Toolbox.Item item in tab.Items)
                        {
                            if (tab.Text == category && item.Text == moduleName)
                            {
                                (current as BaseModule).ToolboxItem = item;
                                item.Enabled = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always reads 1; setting 1 is accepted and does nothing, while any other value throws
        /// NotSupportedException.
        /// </summary>
        public int Version
        {
            get
            {
                return 1;
            }
            set
            {
                if (value != Version)
                {
                    throw new NotSupportedException("d/Ti3reQLON386aOKXp#koF7gsj#YOuI");
                }
            }
        }

        /// <summary>
        /// After base handling, hint 902 on a BaseModule disables its toolbox item and repaints the
        /// owner. Hint 903 re-enables the item, repainting only when an owner exists. Both branches
        /// assume ToolboxItem is set, for example by a drop or by RecreateToolboxDependencies.
        /// </summary>
        protected override void OnChanged(GoChangedEventArgs evt)
        {
            base.OnChanged(evt);
            if (evt.Hint == 902 && evt.Object is BaseModule)
            {
                (evt.Object as BaseModule).ToolboxItem.Enabled = false;
                (evt.Object as BaseModule).ToolboxItem.Owner.Invalidate();
            }
            if (evt.Hint == 903 && evt.Object is BaseModule)
            {
                (evt.Object as BaseModule).ToolboxItem.Enabled = true;
                if ((evt.Object as BaseModule).ToolboxItem.Owner != null)
                {
                    (evt.Object as BaseModule).ToolboxItem.Owner.Invalidate();
                }
            }
        }

        /// <summary>
        /// Looks up the node for the given string with FindNode, then passes the result, whatever
        /// it is, to Remove.
        /// </summary>
        public void RemoveObjItem(string ID)
        {
            GoObject node = base.FindNode(ID);
            base.Remove(node);
        }

        public void RefreshPropertyGrid()
        {
            pptygrd.Refresh();
        }

        #endregion
    }

    /// <summary>
    /// View whose documents are FxStudDoc instances; drops from a tree or the toolbox add copies of
    /// the dragged object's Tag.
    /// </summary>
    public class FxView : GoView
    {
        private System.ComponentModel.IContainer components;

        public FxView()
        {
            this.InitializeComponent();
        }

        public FxView(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            // Only this constructor sets BridaRaLink as the class for new links; the parameterless
            // one keeps the view's default.
            this.NewLinkClass = typeof(BridaRaLink);
            this.InitializeComponent();
        }

        /// <summary>
        /// Passing this view to the document lets FxStudDoc.Load select and nudge through it; each
        /// document gets its own undo manager.
        /// </summary>
        public override GoDocument CreateDocument()
        {
            FxStudDoc document = new FxStudDoc(this);
            document.UserObject = this;
            document.UndoManager = new GoUndoManager();
            return document;
        }

        public override void Undo()
        {
            base.Document.Undo();
        }

        /// <summary>
        /// Handles three cases. A TreeNode adds a copy of its Tag at the drop point. A toolbox Item
        /// does the same, unless its template is a BaseModule whose _name already appears in the
        /// document; that drop goes to the base handling, so each named module is placed once.
        /// Anything else also goes to the base handling.
        /// </summary>
        protected override IGoCollection DoExternalDrop(DragEventArgs evt)
        {
            IDataObject data = evt.Data;
            object dragged = data.GetData(typeof(TreeNode));

            if (dragged != null && dragged is TreeNode)
            {
                TreeNode n = (TreeNode)dragged;
                // Drag coordinates are screen pixels; they are converted to client pixels and then
                // to document coordinates, taking scroll and scale into account.
                Point screenPoint = new Point(evt.X, evt.Y);
                Point clientPoint = this.PointToClient(screenPoint);
                PointF docPoint = base.ConvertViewToDoc(clientPoint);
                GoObject template = n.Tag as GoObject;

                if (template != null)
                {
                    this.StartTransaction();
                    this.Selection.Clear();
                    // A zero hot spot places the copy's position exactly at the drop point.
                    this.Selection.HotSpot = new SizeF(0f, 0f);
                    GoObject copy = this.Document.AddCopy(template, docPoint);
                    this.Selection.Add(copy);
                    this.FinishTransaction("Drop");
                }
                // The current selection is returned even when the Tag was not a GoObject and
                // nothing was added.
                return this.Selection;
            }
            dragged = data.GetData(typeof(IP.Components.Toolbox.Item));

            if (dragged != null && dragged is IP.Components.Toolbox.Item)
            {
                IP.Components.Toolbox.Item t = (IP.Components.Toolbox.Item)dragged;
                Point screenPoint = new Point(evt.X, evt.Y);
                Point clientPoint = this.PointToClient(screenPoint);
                PointF docPoint = base.ConvertViewToDoc(clientPoint);
                GoObject template = t.Tag as GoObject;

                if (template is BaseModule)
                {
                    string name = (template as BaseModule)._name;
                    Northwoods.Go.GoLayerCollectionObjectEnumerator objects = this.Document.GetEnumerator();

                    while (objects.MoveNext())
                    {
                        GoObject existing = objects.Current;
                        if (existing is BaseModule && name == (existing as BaseModule)._name)
                        {
                            return base.DoExternalDrop(evt);
                        }
                    }
                }
                if (template != null)
                {
                    this.StartTransaction();
                    this.Selection.Clear();
                    this.Selection.HotSpot = new SizeF(0f, 0f);
                    GoObject copy = this.Document.AddCopy(template, docPoint);

                    if (copy is BaseModule)
                    {
                        (copy as BaseModule).ToolboxItem.Enabled = false;
                        (copy as BaseModule).ToolboxItem.Owner.Invalidate();
                    }
                    else
                    {
                        // Disabling the item, repainting its owner and re-enabling it leaves a
                        // non-module item usable, so it can be dropped any number of times.
                        t.Enabled = false;
                        t.Owner.Invalidate();
                        t.Enabled = true;
                    }
                    this.Selection.Add(copy);
                    this.FinishTransaction("Drop");
                }
                return this.Selection;
            }
            return base.DoExternalDrop(evt);
        }

        protected override void OnDragDrop(DragEventArgs evt)
        {
            base.OnDragDrop(evt);
        }

        /// <summary>
        /// Divides the scale by 0.9 and rounds it to two decimals: 1.0 becomes 1.11, and 0.9
        /// returns to 1.0.
        /// </summary>
        public void ZoomIn()
        {
            float factor = (float)(Math.Round(this.DocScale / 0.9f * 100f) / 100.0);
            this.DocScale = factor;
        }

        /// <summary>
        /// Multiplies the scale by 0.9 and rounds it to two decimals: 1.0 becomes 0.9, then 0.81,
        /// then 0.73.
        /// </summary>
        public void ZoomOut()
        {
            float factor = (float)(Math.Round(this.DocScale * 0.9f * 100f) / 100.0);
            this.DocScale = factor;
        }

        public void ZoomNormal()
        {
            this.DocScale = 1f;
        }

        /// <summary>
        /// Arrow keys move every selected non-link object one unit in document coordinates, with Up
        /// decreasing Y. The key is still passed to the base handler afterwards.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs evt)
        {
            switch (evt.KeyCode)
            {
                case Keys.Up:
                    foreach (GoObject o in Selection)
                    {
                        if (!(o is BridaRaLink))
                        {
                            o.Position = new PointF(o.Position.X, o.Position.Y - 1);
                        }
                    }
                    break;
                case Keys.Right:
                    foreach (GoObject o in Selection)
                    {
                        if (!(o is BridaRaLink))
                        {
                            o.Position = new PointF(o.Position.X + 1, o.Position.Y);
                        }
                    }
                    break;
                case Keys.Down:
                    foreach (GoObject o in Selection)
                    {
                        if (!(o is BridaRaLink))
                        {
                            o.Position = new PointF(o.Position.X, o.Position.Y + 1);
                        }
                    }
                    break;
                case Keys.Left:
                    foreach (GoObject o in Selection)
                    {
                        if (!(o is BridaRaLink))
                        {
                            o.Position = new PointF(o.Position.X - 1, o.Position.Y);
                        }
                    }
                    break;
            }
            base.OnKeyDown(evt);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }

    /// <summary>
    /// Tabbed user control whose first page holds a toolbox docked left, a splitter and an
    /// FxStudCtrl filling the rest.
    /// </summary>
    public class multipletabs : UserControl
    {
        private IContainer components;
        public TabControl tabControl2;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton1;
        private ToolStripTextBox toolStripTextBox1;
        public TabPage tabPage2;
        private Splitter splitter2;
        public IP.Components.HostToolbox hostToolbox1;
        private ToolStrip toolStrip1;
        public FxStudCtrl fxStudCtrl2;

        /// <summary>
        /// A schematic page for a pool of nNumFilters filters between nNumInput inputs and
        /// nNumOutput outputs: the toolbox is filled from the processor.
        /// </summary>
        public multipletabs(int nNumInput, int nNumOutput, int nNumFilters)
        {
            // The controls must exist before the toolbox is handed to fxStudCtrl2; the processor
            // is received before PopulateToolBox is called.
            InitializeComponent();
            fxStudCtrl2.ReceiveToolbox(hostToolbox1);
            fxStudCtrl2.ReceiveProcessor(typeof(PPPGen1.SpecificProcessor1), nNumInput, nNumOutput, nNumFilters);
            fxStudCtrl2.PopulateToolBox();
        }

        /// <summary>
        /// Takes the first child of the selected tab. On the first page that is fxStudCtrl2,
        /// because it was added first, and on added pages it is their only control. Returns null if
        /// that child is not an FxStudCtrl.
        /// </summary>
        public FxStudCtrl SelectedControl
        {
            get 
            {
                return this.tabControl2.SelectedTab.Controls[0] as FxStudCtrl;
            }
        }

        /// <summary>
        /// Only an item whose exact runtime type is TreeNode starts a copy drag;
        /// FxView.DoExternalDrop reads the node back from the drag data.
        /// </summary>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item.GetType() == typeof(TreeNode))
            {
                TreeNode item = e.Item as TreeNode;
                base.DoDragDrop(item, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Ignores an empty text box. Otherwise it adds a page named after the text, clears the box
        /// and fills the page with a freshly initialised FxStudCtrl; unlike the first page, this
        /// one gets no toolbox or processor.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (this.toolStripTextBox1.Text != "")
            {
                TabPage page = new TabPage();
                page.Name = this.toolStripTextBox1.Text;
                page.Text = this.toolStripTextBox1.Text;
                page.TabIndex = this.tabControl2.Controls.Count + 1;
                this.tabControl2.Controls.Add(page);
                this.toolStripTextBox1.Text = "";
                FxStudCtrl fs = new FxStudCtrl();
                fs.Init();
                fs.Dock = DockStyle.Fill;
                page.Controls.Add(fs);
                page.Dock = DockStyle.Fill;
            }
        }

        private void tabPage1_Enter(object sender, EventArgs e)
        {
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// These four methods change fxStudCtrl2 by one unit and then repopulate the toolbox, so it
        /// matches the new counts.
        /// </summary>
        public void AddFilter()
        {
            fxStudCtrl2.AddFilterToCtrl(1);
            fxStudCtrl2.PopulateToolBox();
        }

        public void RemoveFilter()
        {
            fxStudCtrl2.RemoveFilterFromCtrl(1);
            fxStudCtrl2.PopulateToolBox();
        }

        public void RemoveInput()
        {
            fxStudCtrl2.RemoveInputFromCtrl(1);
            fxStudCtrl2.PopulateToolBox();
        }

        public void RemoveOutput()
        {
            fxStudCtrl2.RemoveOutputFromCtrl(1);
            fxStudCtrl2.PopulateToolBox();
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
        /// Builds the first page. The controls are added in the order control, splitter, toolbox,
        /// strip; WinForms docks later-added controls first, so the toolbox takes the left edge and
        /// fxStudCtrl2 fills the space that remains. The tool strip is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(multipletabs));
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.hostToolbox1 = new IP.Components.HostToolbox(false);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.fxStudCtrl2 = new FxStudCtrl();
            this.tabControl2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            base.SuspendLayout();
            this.tabControl2.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl2.Controls.Add(this.tabPage2);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl2.Multiline = true;
            this.tabControl2.Name = "Io3rXqtQS7W1r9Al3s";
            this.tabControl2.Padding = new System.Drawing.Point(0, 0);
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(726, 561);
            this.tabControl2.TabIndex = 3;
            this.tabPage2.Controls.Add(this.fxStudCtrl2);
            this.tabPage2.Controls.Add(this.splitter2);
            this.tabPage2.Controls.Add(this.hostToolbox1);
            this.tabPage2.Controls.Add(this.toolStrip1);
            this.tabPage2.Location = new System.Drawing.Point(4, 4);
            this.tabPage2.Name = "A46MpvBTJa0sg274Na";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(718, 535);
            this.tabPage2.TabIndex = 0;
            this.tabPage2.Text = "K%8IXfyPx5uCn598E5";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.splitter2.Location = new System.Drawing.Point(109, 3);
            this.splitter2.Name = "FyQsDf5Ds54ks0nB1b";
            this.splitter2.Size = new System.Drawing.Size(3, 529);
            this.splitter2.TabIndex = 16;
            this.splitter2.TabStop = false;
            this.hostToolbox1.AllowDrop = true;
            this.hostToolbox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.hostToolbox1.Location = new System.Drawing.Point(3, 3);
            this.hostToolbox1.Name = "I4PhFKrbqW9u76oSpX";
            this.hostToolbox1.SelectedCategory = "";
            this.hostToolbox1.ShowPointer = false;
            this.hostToolbox1.Size = new System.Drawing.Size(95, 529);
            this.hostToolbox1.TabIndex = 14;
            this.toolStrip1.Location = new System.Drawing.Point(3, 3);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(712, 25);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.Visible = false;
            this.toolStripButton2.Image = (System.Drawing.Image)manager.GetObject("rpJgrotoKaNllzRDAP");
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "YVwSWOSiuTOPiB9Rqn";
            this.toolStripButton2.Size = new System.Drawing.Size(85, 22);
            this.toolStripButton2.Text = "Add new tab";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            this.toolStripButton1.Image = (System.Drawing.Image)manager.GetObject("HXxkpDok1AylAVSIw5");
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "QV3ZvGQhYvZVAUgUzX";
            this.toolStripButton1.Size = new System.Drawing.Size(106, 22);
            this.toolStripButton1.Text = "Add New Filter";
            this.toolStripTextBox1.Name = "EjXS32LwKktUSBzcpr";
            this.toolStripTextBox1.Size = new System.Drawing.Size(100, 25);
            this.fxStudCtrl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fxStudCtrl2.Location = new System.Drawing.Point(112, 3);
            this.fxStudCtrl2.Name = "G0a1fhGBn8frglNyj9";
            this.fxStudCtrl2.Size = new System.Drawing.Size(603, 529);
            this.fxStudCtrl2.TabIndex = 17;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.tabControl2);
            base.Name = "MrEIktLhA8gTWhLtd0";
            base.Size = new System.Drawing.Size(726, 561);
            this.tabControl2.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
