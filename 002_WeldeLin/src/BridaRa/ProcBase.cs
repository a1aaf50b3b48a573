using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BridaRa
{
    /// <summary>
    /// All processor classes have to derive from this one.
    /// </summary>
    [Serializable]
    public class ProcBase : System.ComponentModel.Component
    {
        protected IDocument doc;        // Needed so that a processor can control no-parse behavior

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The post-creation and post-deletion hooks keep this list in step with the page designer.
        /// Positions matter, because deletion is by index.
        /// </summary>
        public List<BaseModule> createdmodules; // list of all modules on the page designer, regardless of type

        #region Initialization
        public virtual void ReceivedDocument(IDocument dc)
        {
            // dc must not be null, because it is dereferenced at once to make this processor the
            // document's active one.
            this.doc = dc;
            doc.ActiveProcessor = this;
        }
        #endregion
        
        /// <summary>
        /// Overridden by the processor to tell the page designer
        /// if the selected connection is valid or not.
        /// In the base processor both are false. It is not meant for being used.
        /// It should always be overridden by the processors are children. It is intended
        /// that the controlling pins check with their oposing modules whether they are
        /// compatible or not before they help the connection to be established.
        /// </summary>
        /// <param name="input">Pin on the current module</param>
        /// <param name="output">Pin on the opposing module</param>
        /// <returns>True if connection is allowed, false if not allowed</returns>
        public virtual Boolean ArePinsCompatible(BridaRaInPort input, BridaRaOutPort output)
        {
            // The base processor allows no pin pair, so nothing can be wired until a processor
            // overrides this.
            return (false);
        }

        // Overload for Control pins
        public virtual Boolean ArePinsCompatible(BridaRaCtrlPort input, BridaRaOutPort output)
        {
            // This base answer also makes every BridaRaCtrlPort.IsValidLink false.
            return (false);
        }

        /// <summary>
        /// This method is called by the MainWindow when it saves the file.
        /// It contains the code to create the formated con file from the page designer drawn circuit.
        /// It must be overwritten by the children processors because the logic strongly 
        /// depends on the processor it self and therefore cannot be implemented at this level
        /// </summary>
        /// <param name="filename">The name of the file the xml parameter save belongs to</param>
        public virtual void GenerateCode(String filename)
        {

        }

        /// <summary>
        /// NEW Revised code function 7/02. Caveat; the controller must be able to handle AD modules as well
        /// Main assumption is that the size of the valid receivers input array and 
        /// the sending modules output array are equal and that they both match together
        /// </summary>
        /// <param name="ConnectionOrderInput">Array of valid input pins on the receiving module,
        /// the value -1 means the pin was not set, all unused pins can have value -1</param>
        /// <param name="ConnectionOrderOutput">Array of valid output pins from each sending module
        /// the value -1 means the pin was not set, all unused pins can have value -1</param>
        /// <param name="FilterInputConnection">Array of valid connections from each filter module.
        /// the value -1 means the pin was not set, all unused pins can have value -1</param>        
        /// <param name="OutputConnection">directs the patch choice to the right output and leave the rest to 0 (not connected)
        /// The value -1 means the pin was not set, all unused pins can have value -1</param>
        /// <param name="nNumInput">Number of sending modules</param>
        /// <param name="nNumOutput">Number of non-filter receiving modules</param>
        /// <param name="nNumFilter">Number of filter modules</param>
        /// <param name="nValidCount">returns the number of options available to us The index 
        /// has to correspond with the index the processor has into the module list used for the connections</param>
        public virtual void GenerateConnection(int[] ConnectionOrderInput, int[] ConnectionOrderOutput,
            int[] FilterInputConnection, int[] OutputConnection, int nNumInput, int nNumOutput, int nNumFilter, int[] nValidCount)
        {

        }

        /// <summary>
        /// This method is called by BridaRaMain.AddModule, after it created a new item. 
        /// Here the processor class can do anything it feels it needs to do to the new module.
        /// </summary>
        /// <param name="mod">The new created module on the page designer</param>
        public virtual void ProcessorSpecificPostModuleCreation(BaseModule mod)
        {
            // Overrides must call this or add mod themselves. Otherwise ModulePresent and the
            // context menus never see the module.
            this.createdmodules.Add(mod);
        }

        /// <summary>
        /// This method is called by BridaRaMain.Delete, after it deleted an item. 
        /// Here the processor class can do anything it feels it needs to do after the deletion.
        /// </summary>
        /// <param name="index">Specifies where the module was in the list</param>
        public virtual void ProcessorSpecificPostModuleDeletion(int index)
        {
            // index must lie within the list, or List.RemoveAt throws. Every module after it moves
            // down one position.
            this.createdmodules.RemoveAt(index);
        }

        /// <summary>
        /// This method should return a list of module names that can be inputs to the specific 
        /// module. It is used to determine which pin connections are compatible with each other.
        /// If it is not needed anymore this call will just return an empty list.
        /// </summary>
        /// <param name="mod">The module whichs input list we want</param>
        /// <returns>An empty list or a list of module names that can be the input 
        /// for the specified module</returns>
        public virtual List<String> GetCompatibleOutputModules(BaseModule mod)
        {
            // Returns a new empty list, never null.
            return new List<string>();
        }


        public ProcBase()
		{
            // The list exists before InitializeComponent and before any module can be added.
            this.createdmodules = new List<BaseModule>();
            InitializeComponent();
		}

        #region Container stuff
        public ProcBase(System.ComponentModel.IContainer container)
		{
            // Adding to the container ties this component's disposal to it. The list is created
            // only after this call.
            container.Add(this);
            this.createdmodules = new List<BaseModule>();
            InitializeComponent();
        }

        // Test if a given module is present in the list
        public virtual Boolean ModulePresent(BaseModule bModule)
        {
            // This is a linear search through createdmodules.
            return createdmodules.Contains(bModule);
        }

        // Adds filter modules, this method checks all modules on
        // the page designer, if its of the same type as this module
        public virtual int AddFilter(int nNumFilter,List<ModuleDescription> modules)
        {
            // The base processor adds no filters and reports 0.
            return 0;
        }

        // Removes Modules from filter modules, this method checks all modules on
        // the page designer, if its of the same type as this module
        // it removes the filter or sets its textbox to empty
        public virtual List<string> RemoveFilter(int nNumFilter, List<ModuleDescription> modules)
        {
            // The base returns null, not an empty list. Callers must allow for null here and in
            // RemoveOutput and RemoveInput.
            return null;
        }

        // Removes an output from outputs, this method checks all modules on
        // the page designer, if its of the same type as this module
        // it reduces the output by one
        public virtual List<string> RemoveOutput(int nOutput, List<ModuleDescription> modules)
        {
            return null;
        }

        // Removes an input from inputs, this method checks all modules on
        // the page designer, if its of the same type as this module
        // it reduces the input by one
        public virtual List<string> RemoveInput(int nInput, List<ModuleDescription> modules)
        {
            return null;
        }

        /// <summary>
        /// Returns a list of all modules that were in the toolbox
        /// when the page designer last saved.
        /// </summary>
        public virtual List<ModuleDescription> NewReturnHardwareDescription
        {
            // The base processor has no hardware description and returns null.
            get { return null; }
        }

        //Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, never from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion

        /// <summary>
        /// DEPRECIATED - DO NOT USE
        /// Called by EMMA before all the modules are written to the database
        /// Allows the Processor to create modules dynamically before the file is written to the database.
        /// </summary>
        public virtual List<ModuleDescription> BiquadPoolDefinition(int nNumInput, int nNumOutput, int nNumFilter)
        {
            // Always returns null.
            return null;
            //The new processors are configured by have a list of static modules
            //This is from an older time. it is still referenced in the EMMA
            //software but is obsolete. it will be removed in future revisions
        }

        //Required method for Designer support - do not modify
        //the contents of this method with the code editor.
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #region Compatibilty
        public virtual Boolean AreModulesCompatible(String input, String output)
        {
            // The base processor treats every pair of module names as incompatible.
            return false;
        }
        #endregion
    }
}
