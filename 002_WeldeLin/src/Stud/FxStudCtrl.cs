using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Remoting;
using Northwoods.Go;

using BridaRa;


namespace Stud
{
    [Serializable]
    public class FxStudCtrl : UserControl
    {
        // the contents of the ToolBox:
        private IP.Components.HostToolbox iptoolbox;
        // the name of the file we're editing
        private string filename;

        BridaRa.ProcBase basi;
        List<string> cats;
        List<ModuleDescription> desc;
        
        // for deserialization of known elements
        Hashtable _elementtypes;
        // for receiving new processors
        public Hashtable _processortypes;

        // holds available Transformers
        private List<Type> _transformers;
        // boolean for internal use of selecting from the view rather than the toolbox/treeview.
        public bool selectedfromview = false;

        private System.ComponentModel.IContainer components;
        public FxView fxView1;

        /// <summary>
        /// Initializes a new instance of the <see cref="FxStudCtrl"/> class.
        /// </summary>
        public FxStudCtrl()
        {
            InitializeComponent();
            Init();
            // Init runs before this line, so add-in types are already loaded when the default
            // filename is set in the current directory.
            filename = System.IO.Directory.GetCurrentDirectory() + @"\studdocument.fsf";
        }

        /// <summary>
        /// Initializes internal lists and hooks onto events.
        /// </summary>
        public void Init()
        {
            // This must run before Store or Load, which pass on _transformers.
            CheckForAddins();
        }

        /// <summary>
        /// Gets the <see cref="FxStudDoc"/> held by the <see cref="FxView"/> associated with the current <see cref="FxStudCtrl"/>.
        /// </summary>
        /// <value>The <see cref="FxStudDoc"/> held by the <see cref="FxView"/> associated with the current <see cref="FxStudCtrl"/>.</value>
        public FxStudDoc Doc
        {
            // This is null if the view holds a document that is not an FxStudDoc.
            get { return fxView1.Document as FxStudDoc; }
        }

        public void Store(System.IO.Stream file, string loc)
        {
            this.Doc.Store(file, loc, _transformers);
            // The filename changes only after Doc.Store returns, so if the store throws, the old
            // name is kept.
            this.filename = loc;
        }

        public void Load(System.IO.Stream file, string loc)
        {

            Doc.Load(file, loc, _transformers);
            Doc.RecreateToolboxDependencies(this.iptoolbox);

            // Modules read from the file are linked again to this control and to the document's
            // active processor, not to basi.
            foreach (object o in Doc)
            {
                if (o is BridaRa.BaseModule)
                {
                    (o as BridaRa.BaseModule).UserObject = this;
                    (o as BridaRa.BaseModule).processor = Doc.ActiveProcessor;
                }
                else if (o is BridaRa.BridaRaLink)
                {
                    (o as BridaRa.BridaRaLink).OnPortChanged(null, 1302, 0, 0, new RectangleF(), 0, null, new RectangleF());
                }
            }
            // As with Store, the filename changes only after loading and relinking succeed.
            this.filename = loc;
        }
        // Asks for the filter and output lists fromt the processor
        public void GenerateCode(int[] ConnectionOrderFilter, int[] ConnectionOrderOutput, int[]  FilterInputConnection,
            int[] OutputConnection, int nNumInput, int nNumOutput, int nNumFilter, int[] ValidCount)
        {
            // basi is null until ReceiveProcessor has run.
            basi.GenerateConnection(ConnectionOrderFilter, ConnectionOrderOutput, FilterInputConnection, 
                OutputConnection, nNumInput, nNumOutput, nNumFilter, ValidCount);
        }

        // Accepts the outside processor to build a toolbox
        public void ReceiveProcessor(Type processor, int nNumInput, int nNumOutput, int nNumFilter)
        {
            // The type needs a public parameterless constructor and must derive from
            // BridaRa.ProcBase. If it does not derive from it, basi is null and the next line
            // throws.
            basi = processor.Assembly.CreateInstance(processor.FullName) as BridaRa.ProcBase;
            desc = basi.BiquadPoolDefinition(nNumInput, nNumOutput, nNumFilter);
            // The document is handed over before any module is built, so
            // ProcessorSpecificPostModuleCreation sees the current document.
            basi.ReceivedDocument(this.Doc);

            cats = new List<string>();
            List<IP.Components.Toolbox.Tab> tabs = new List<IP.Components.Toolbox.Tab>();
                        
            // Tab order follows the first time each category appears in desc. Later descriptions
            // with the same category reuse the tab made in this call.
            foreach (ModuleDescription moduledescription in desc)
            {
                if (!cats.Contains(moduledescription.Category))
                {
                    cats.Add(moduledescription.Category);
                    IP.Components.Toolbox.Tab t = new IP.Components.Toolbox.Tab(moduledescription.Category);
                    
                    // The tab is put into the toolbox right away only while this control has
                    // focus. Otherwise it stays on the description until PopulateToolBox adds it.
                    if (this.Focused)
                    {
                        this.iptoolbox.Categories.Add(t);
                    }
                    tabs.Add(t);
                    moduledescription.ToolboxTab = t;
                }
                else
                {
                    foreach (IP.Components.Toolbox.Tab t in tabs)
                    {
                        if (t.Text == moduledescription.Category)
                        {
                            moduledescription.ToolboxTab = t;
                            break;
                        }
                    }                    
                }

                // do the toolbox work. This is set differently according to which module we look at (filter, input or output)
                // changes here also affect fix and remove.
                IP.Components.Toolbox.Item i = new IP.Components.Toolbox.Item(moduledescription.Identifier);
                moduledescription.ToolboxTab.Items.Add(i);
                moduledescription.ToolBoxItem = i;

                // This instance is only a template stored in the item's Tag. It is not added to
                // the document here.
                object e = moduledescription.ModuleType.Assembly.CreateInstance(moduledescription.ModuleType.FullName);
                if (e is BaseModule)
                {
                    // we can treat the element as a base module
                    BaseModule m = e as BaseModule;
                    m.processor = basi;
                    m.UserObject = this;
                    m.Category = moduledescription.Category;
                    m.SetName(moduledescription.Identifier);
                    m.ToolboxItem = moduledescription.ToolBoxItem;
                    m.ID = moduledescription.InternalID;
                    i.Tag = m;
                    // This is called last, after every field is set, so the processor sees a fully
                    // set up module.
                    basi.ProcessorSpecificPostModuleCreation(m);
                }
                else
                {
                    // something else - let's just store it naked
                    i.Tag = e;
                }
            }
        }

        /// <summary>
        /// Receives an unsireal Add request. Returns an updated toolbox.
        /// </summary>
        public void AddFilterToCtrl(int nNumFilter)
        {
            
            int oldvsnew = basi.AddFilter(nNumFilter, desc); // amount of filters in the old array

            cats = new List<string>();
            List<IP.Components.Toolbox.Tab> tabs = new List<IP.Components.Toolbox.Tab>();

            foreach (ModuleDescription moduledescription in desc)
            {
                // Only descriptions at or above the index returned by AddFilter get a new toolbox
                // item. Earlier filters keep the items they already have.
                if (moduledescription.IndexIdentifier >= oldvsnew )
                {
                    // This needs a tab titled "Filter" to be in the toolbox already. If none is
                    // found, ToolboxTab keeps whatever value the description had before.
                    foreach (IP.Components.Toolbox.Tab t in this.iptoolbox.Categories)
                    {
                        if (t.Text == "Filter")
                        {
                            moduledescription.ToolboxTab = t;
                            break;
                        }

                    }
                    

                    // do the toolbox work. This is set differently according to which module we look at (filter, input or output)
                    // changes here also affect fix and remove.
                    IP.Components.Toolbox.Item i = new IP.Components.Toolbox.Item(moduledescription.Identifier);
                    moduledescription.ToolboxTab.Items.Add(i);
                    moduledescription.ToolBoxItem = i;

                    object e = moduledescription.ModuleType.Assembly.CreateInstance(moduledescription.ModuleType.FullName);
                    if (e is BaseModule)
                    {
                        // we can treat the element as a base module
                        BaseModule m = e as BaseModule;
                        m.processor = basi;
                        m.UserObject = this;
                        m.Category = moduledescription.Category;
                        m.SetName(moduledescription.Identifier);
                        m.ToolboxItem = moduledescription.ToolBoxItem;
                        m.ID = moduledescription.InternalID;
                        i.Tag = m;
                        basi.ProcessorSpecificPostModuleCreation(m);
                    }
                    else
                    {
                        // something else - let's just store it naked
                        i.Tag = e;
                    }
                }
            }  
        }

        /// <summary>
        /// Remove filters from the toolbox on request by the backend.
        /// </summary>
        public void RemoveFilterFromCtrl(int nNumFilter)
        {
            List<string> ids = basi.RemoveFilter(nNumFilter, desc);
            
            foreach (IP.Components.Toolbox.Tab t in iptoolbox.Categories)
            {
                int i = 0;
                while ( t.Text == "Filter")
                {
                    // Each pass removes the last item in the tab, so the tab must hold at least as
                    // many items as ids has entries.
                    int maxidx = t.Items.Count;
                    t.Items.RemoveAt(maxidx - 1); // remove one at a time.
                    Doc.RemoveObjItem(ids[i]); // remove one at the time
                    i++;
                    if (i == nNumFilter)
                        break;
                }
            }

            // This runs after the items and document objects are removed, so the document's
            // toolbox links match the shortened tab.
            Doc.RecreateToolboxDependencies(this.iptoolbox);
        }
        
        /// <summary>
        /// Remove inputs from the toolbox on request by the backend.
        /// </summary>
        public void RemoveInputFromCtrl(int nNumInput)
        {
            List<string> ids = basi.RemoveInput(nNumInput, this.desc);

            foreach (IP.Components.Toolbox.Tab t in iptoolbox.Categories)
            {
                int i = 0;
                while (t.Text == "Input")
                {
                    // Each pass removes the last item in the tab, so the tab must hold at least as
                    // many items as ids has entries.
                    int maxidx = t.Items.Count;
                    t.Items.RemoveAt(maxidx - 1); // remove one at a time.
                    Doc.RemoveObjItem(ids[i]); // remove one at the time
                    i++;
                    if (i == nNumInput)
                        break;
                }
            }

            Doc.RecreateToolboxDependencies(this.iptoolbox);
        }

        /// <summary>
        /// Remove outputs from the toolbox on request by the backend.
        /// </summary>
        public void RemoveOutputFromCtrl(int nNumOutput)
        {
            List<string> ids = basi.RemoveOutput(nNumOutput, this.desc);

            foreach (IP.Components.Toolbox.Tab t in iptoolbox.Categories)
            {
                int i = 0;
                while (t.Text == "Output")
                {
                    // Each pass removes the last item in the tab, so the tab must hold at least as
                    // many items as ids has entries.
                    int maxidx = t.Items.Count;
                    t.Items.RemoveAt(maxidx - 1); // remove one at a time.
                    Doc.RemoveObjItem(ids[i]); // remove one at the time
                    i++;
                    if (i == nNumOutput)
                        break;
                }
            }

            Doc.RecreateToolboxDependencies(this.iptoolbox);
        }

        /// <summary>
        /// Populates the toolbox according to the current configuration.
        /// </summary>
        public void PopulateToolBox()
        {
            // ReceiveProcessor must have run first, because cats and desc are null before that.
            // The tab objects stored on the descriptions are added again, so their items stay.
            iptoolbox.Categories.Clear();
            iptoolbox.Items.Clear();
            cats.Clear();
            foreach (ModuleDescription moduledescription in desc)
            {
                if (!cats.Contains(moduledescription.Category))
                {
                    iptoolbox.Categories.Add(moduledescription.ToolboxTab);
                    cats.Add(moduledescription.Category);
                }
            }
        }

        /// <summary>
        /// Accepts the HostToolbox.
        /// </summary>
        /// <param name="tbx">The toolbox hosting the modules.</param>
        public void ReceiveToolbox(IP.Components.HostToolbox tbx)
        {
            // This must be called before ReceiveProcessor or any add or remove call, since they
            // all use iptoolbox. Each call subscribes the DragLeave handler again.
            this.iptoolbox = tbx;
            this.iptoolbox.DragLeave += new EventHandler(iptoolbox_DragLeave);
        }

        #region HANDLING ADDINS:

        void iptoolbox_DragLeave(object sender, EventArgs e)
        {
            object mod = iptoolbox.SelectedItem;
            
        }
        /// <summary>
        /// The known elements hashtable.
        /// </summary>
        public Hashtable ElementHash
        {
            get { return this._elementtypes; }
        }

        /// <summary>
        /// The known processors hashtable.
        /// </summary>
        public Hashtable ProcessorHash
        {
            get { return this._processortypes; }
        }

        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            // Hashtable returns null for a missing key, so a node whose Name is not a registered
            // element sends a list holding null.
            object tosend = _elementtypes[node.Name];

            // The element type is sent inside an ArrayList, so the drop target must unwrap a list.
            ArrayList sendarray = new ArrayList();
            sendarray.Add(tosend);

            DoDragDrop(sendarray, DragDropEffects.Move);
        }

        private void CheckForAddins()
        {
            // checks for dlls with Addins in the app's directory and loads them.
            // Is ran once, at beginning of program.

            String dir = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();
            string[] filenames = System.IO.Directory.GetFiles(dir);

            List<string> filestouse = new List<string>();

            foreach (string s in filenames)
            {
                // checks for specific dlls.
                if ((s.Contains("BinaryStud") || s.Contains("CustomControls")) && s.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                {
                    filestouse.Add(s);
                }
            }
            // These collections are made new on every call, so running it again clears what was
            // loaded before.
            _elementtypes = new Hashtable();
            _processortypes = new Hashtable();
            _transformers = new List<Type>();
            foreach (string s in filestouse)
            {
                LoadAssemblies( Assembly.LoadFrom(s));
            }
        }

        private void LoadAssemblies(Assembly _as)
        {
            // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot be
            // loaded. That stops CheckForAddins.
            Type[] t = _as.GetTypes();

            NameAttribute _myattr;
            // walk thru my element types
            foreach (Type _typ in t)
            {
                // if it's an BStudcDataModElement..
                if (_typ.IsSubclassOf(typeof(BaseModule)))
                {
                    // Hashtable.Add throws on a duplicate key, so two elements with the same Name
                    // attribute stop loading.
                    _myattr = NameAttribute.GetNameAttribute(_typ);
                    // insert a dictionary pair for parsing at the start of loaded .Element's.
                    _elementtypes.Add(_myattr.Name, _typ);
                }
                // if it's an BStudcDataModProcessor..
                if (_typ.IsSubclassOf(typeof(ProcBase)))
                {
                    ProcessorIDAttribute.GetAttr(_typ);
                    // insert a dictionary pair for parsing at the start of loaded .Processor's.
                    _processortypes.Add(_typ.Name, _typ);
                }
                // Commentlink is left out of the transformer list handed to Store and Load.
                if (_typ.IsSubclassOf(typeof(Northwoods.Go.Xml.GoXmlTransformer)) && _typ.Name != "Commentlink")
                {
                    _transformers.Add(_typ);
                }

            }

        }
        #endregion

        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.fxView1.ZoomIn();
        }

        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.fxView1.ZoomOut();
        }

        private void zoomnToNormalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.fxView1.ZoomNormal();
        }

        private void Panel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void fxView1_ObjectGotSelection(object sender, GoSelectionEventArgs e)
        {
            if (fxView1.Selection.Primary is BaseModule)
            {
                this.selectedfromview = true;
                this.selectedfromview = false;
            }
            else if (fxView1.Selection.Primary != null)
            {
                if (fxView1.Selection.Primary.Parent is BaseModule)
                {
                    this.selectedfromview = true;
                    this.selectedfromview = false;
                }
            }
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fxView1 = new FxView(this.components);
            this.SuspendLayout();
            // 
            // fxView1
            // 
            this.fxView1.ArrowMoveLarge = 10F;
            this.fxView1.ArrowMoveSmall = 1F;
            this.fxView1.BackColor = System.Drawing.Color.White;
            this.fxView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fxView1.GridCellSizeHeight = 10F;
            this.fxView1.GridCellSizeWidth = 10F;
            this.fxView1.GridLineColor = System.Drawing.Color.WhiteSmoke;
            this.fxView1.GridLineDashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            this.fxView1.GridLineWidth = 0.5F;
            this.fxView1.GridMajorLineColor = System.Drawing.Color.White;
            this.fxView1.GridSnapCellSpot = Northwoods.Go.GoObject.Middle;
            this.fxView1.GridSnapDrag = Northwoods.Go.GoViewSnapStyle.Jump;
            this.fxView1.Location = new System.Drawing.Point(0, 0);
            this.fxView1.Name = "fxView1";
            this.fxView1.NoFocusSelectionColor = System.Drawing.Color.Gainsboro;
            this.fxView1.Size = new System.Drawing.Size(763, 550);
            this.fxView1.TabIndex = 3;
            this.fxView1.Text = "fxView1";
            this.fxView1.ObjectGotSelection += new Northwoods.Go.GoSelectionEventHandler(this.fxView1_ObjectGotSelection);
            // 
            // FxStudCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fxView1);
            this.Name = "FxStudCtrl";
            this.Size = new System.Drawing.Size(763, 550);
            this.ResumeLayout(false);
        }

    }
}
