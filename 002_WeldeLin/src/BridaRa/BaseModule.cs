using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;
using IP.Components.Toolbox;
using System.ComponentModel;

namespace BridaRa
{
    /// <summary>
    /// This is the Base class for all Modules, we use it to store the bare minimum information
    /// All modules specific to the processor will differ from these generic ones
    /// </summary>
    public class BaseModule : GoNode, ICustomTypeDescriptor
    {
        protected int StandardFontSize;
        protected Color StandardTextColor;

        // This holds the reference to the item that created this module
        private Item item;

        // Category marks the modules on the toolbox for sorting for easy access
        // all modules have to have a category
        private string category;

        // Name of the module, can be changed at will
        public string _name;
        // ID of the module, is required - use one of the page designers supplied IDs
        private string _id;

        /// <summary>
        /// This must be set before the context menu opens, before a menu choice is handled, and
        /// before a BridaRaCtrlPort checks a link.
        /// </summary>
        public ProcBase processor; //The processor this module belongs to

        // For compatibility with old Emma. Database ComponentID, do not use in new code
        private Object compatibilityobject;

        /// <summary>
        /// If a child module of this one gets selected this method will be called
        /// If your module has children modules this methods allows you to be informed
        /// Default implementation does nothing
        /// </summary>
        public virtual void ChildGotSelection()
        {
        }

        /// <summary>
        /// If a child module of this one loses selection status this method will be called
        /// If your module has children modules this methods allows you to be informed
        /// Default implementation does nothing
        /// </summary>
        public virtual void ChildLostSelection()
        {

        }

        /// <summary>
        /// The default null means the module has no output port. Subclasses with ports override
        /// this.
        /// </summary>
        public virtual BridaRaOutPort OutputPort()
        {
            return null;
        }

        /// <summary>
        /// The default null means the module has no input port.
        /// </summary>
        public virtual BridaRaInPort InputPort()
        {
            return null;
        }        

        #region popupMenu

        /// <summary>
        /// A new menu is built on every call. It lists the names of created modules whose runtime
        /// type matches this module exactly and whose toolbox item is still enabled.
        /// </summary>
        public override GoContextMenu GetContextMenu(GoView view)
        {
            GoContextMenu contextmenu = new GoContextMenu(view);

            // We get the names of all modules of the same type. That would be different for various
            // synthesizer tabs we may have on the page designer. For example poly synths would be replaced
            // with macros and have to be grouped together
            List<string> names = new List<string>();
            // Every module the processor created is scanned, of any type. The type test below
            // picks the matching ones.
            foreach (BaseModule mod in processor.createdmodules)
            {
                if (mod.GetType().FullName == base.GetType().FullName && mod.ToolboxItem.Enabled)
                    names.Add(mod._name);
            }

            // We add those names to the context menu
            // If there are none available we have to make our own item for display
            if (names.Count==0)
            {
                // This placeholder is disabled so that an empty list still shows a menu that does
                // nothing when clicked.
                MenuItem item = new MenuItem("No Available Objects");
                item.Enabled = false;
                contextmenu.MenuItems.Add(item);
            }
            else
            {
                foreach (string t in names)
                {
                    MenuItem item = new MenuItem(t);
                    // Every listed name is wired to the same handler, which finds the module again
                    // by its text.
                    item.Click += new EventHandler(m_Click);
                    contextmenu.MenuItems.Add(item);
                }
            }
            return (contextmenu);
        }

        private void m_Click(Object sender, EventArgs e)
        {
            // The whole swap, including the toolbox redraw, is skipped while
            // BridaRaSimSettings.isActive is true. The redraw runs even when no name matched.
            if (!BridaRaSimSettings.isActive)
            {
                MenuItem mi = sender as MenuItem;

                // search for the module the user selected
                foreach (BaseModule b in processor.createdmodules)
                {
                    // Matching is by name, so with duplicate names the first module in
                    // createdmodules wins.
                    if (b._name == mi.Text)
                    {
                        // disable the item the module that gets replaced had
                        b.ToolboxItem.Enabled = false;

                        // copy the data from the new original
                        this.ToolboxItem.Enabled = true;
                        this.Category = b.Category;
                        // The item is swapped only after this module's previous item was
                        // re-enabled. The item it gives up therefore shows as available again, and
                        // the chosen one stays disabled.
                        this.ToolboxItem = b.ToolboxItem;
                        this.ID = b.ID;
                        // SetName does nothing in BaseModule, so only subclasses apply the name.
                        SetName(b._name);

                        // We need to let our links know that connectivity has changed, because the new
                        // module may not be able to support previous links
                        GoNodeLinkEnumerator j = this.Links;
                        // Each BridaRaLink is told its port changed, so it can recheck its
                        // connection against the module this one now stands for. Other link types
                        // are left alone.
                        while (j.MoveNext())
                        {
                            GoObject c = (GoObject)j.Current;
                            if (c is BridaRaLink)
                            {
                                (c as BridaRaLink).OnPortChanged(null, 1302, 0, 0, new RectangleF(), 0, null, new RectangleF());
                            }
                        }
                        // The search stops at the first match.
                        break;
                    }
                }
                // we have to invalidate the toolbox view
                ToolboxItem.Toolbox.Invalidate();
            }
        }

        /// <summary>
        /// Returning true marks the context click as handled by this node.
        /// </summary>
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            return true;
        }

        /// <summary>
        /// if a context menu is available but not needed the processor can
        /// activate the menu by using this method
        /// Parameter is the current context menu
        /// </summary>
        public virtual void FillContextMenu(ContextMenu cm)
        {

        }
        #endregion

        #region properties
        public object CompatibilityObject
        {
            get { return compatibilityobject; }
            set { compatibilityobject = value; }
        }

        public virtual string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The base module refuses every connection.
        /// </summary>
        public virtual bool IsConnectionAllowed(bool currenreturnvalue, BridaRaInPort receivingport, BridaRaOutPort outputport, BridaRaCtrlPort controlport, string current)
        {
            return false;
        }
        #endregion

        #region ActivationText
        /// <summary>
        /// The base module contributes empty activation text.
        /// </summary>
        public virtual string Code
        {
            get { return ""; }
        }
        #endregion
        #region constructor
        public BaseModule()
        {
            StandardFontSize = 7;
            StandardTextColor = Color.Black;
            category = "";
            _name = "";
            // Copyable is off, so the view does not copy modules.
            this.Copyable = false;
        }
        #endregion

        #region Initialization
        public virtual void Init()
        {
        }

        public virtual void SetName(string name)
        {
        }

        #endregion
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public IP.Components.Toolbox.Item ToolboxItem
        {
            get { return item; }
            set { item = value; }
        }

        /// <summary>
        /// This adds Text to the caller's list and returns that same list. Overrides may add more
        /// names, and these names are the only properties GetProperties(Attribute[]) lets through.
        /// </summary>
        public virtual List<string> ExposedProperties(List<string> PropertyNames)
        {
            PropertyNames.Add("Text");
            return PropertyNames;
        }

        #region ICustomTypeDescriptor
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        /// <summary>
        /// The result is whatever TypeDescriptor.GetEditor returns for this module and editor type.
        /// </summary>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Only this overload filters by ExposedProperties. The parameterless one returns every
        /// property.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection orig = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
            List<string> exposedproperties = new List<string>();
            exposedproperties = ExposedProperties(exposedproperties);

            foreach (PropertyDescriptor pd in orig)
            {
                if (exposedproperties.Contains(pd.Name))
                    pdc.Add(pd);
            }
            return (pdc);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion
    }
}
