/*
 * Builds the module list for one processor (a Controller, then numbered inputs, outputs and
 * filters) and keeps it in step as filters, inputs and outputs are added or removed. It also turns
 * the linked diagram into connection tables. BiquadPoolDefinition lays out the list and sets the
 * counts that AddFilter and the Remove methods later update and compute positions from.
 * GenerateConnection finds each module in the diagram by ID and records its links as BlockConfig
 * nodes. It then walks those nodes depth-first from every input and writes the filter and output
 * ordering arrays. ArePinsCompatible caps each output port at MaxBranch links, the same bound that
 * sizes the node slot arrays.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BridaRa;
using Northwoods.Go;
using Northwoods.Go.Xml;
using System.Xml;
using System.ComponentModel;

namespace PPPGen1
{
    /// <summary>
    /// Holds the module counts, and the traversal buffer that GenerateConnection shares with the
    /// TreeTraversal it drives.
    /// </summary>
    [global::System.Serializable]
    [ProcessorID(typeof(IProcessor1))]
    [Description("Description IProcessor1")]
    internal class SpecificProcessor1 : ProcBase
    {
        /// <summary>
        /// Next free slot in aLayOutInfo. GenerateConnection resets it to zero and TreeTraversal
        /// advances it once per visited block, so after the walk it is the number of blocks laid
        /// out.
        /// </summary>
        int nPositionIndex;
        /// <summary>
        /// Blocks in depth-first visiting order, sized for every filter, input and output together.
        /// </summary>
        BlockConfig[] aLayOutInfo;

        /// <summary>
        /// Largest number of links one output port may carry, set to 4 in the constructor; it sizes
        /// each filter's output slot array and is the limit ArePinsCompatible enforces.
        /// </summary>
        readonly int MaxBranch;

        /// <summary>
        /// Current module counts. BiquadPoolDefinition sets them and AddFilter and the Remove
        /// methods keep them in step, and those methods compute list positions from them.
        /// </summary>
        int nNumInput;
        int nNumOutput;
        int nNumFilter;
        /// <summary>
        /// Next IndexIdentifier to hand out; it only ever grows, even across removals.
        /// </summary>
        int indexid;

        /// <summary>
        /// Map from a module type to the names listed as compatible with it, filled once by
        /// ReadXMLFile.
        /// </summary>
        Dictionary<string, List<string>> compatibilitylists;
        /// <summary>
        /// List that ReadXMLFile is currently appending Compatible entries to.
        /// </summary>
        List<string> currentlist;

        #region Overriden Functions

        /// <summary>
        /// The caller supplies the output arrays, each large enough for the filters or outputs it
        /// will receive, and nValidCount with at least two slots. The counts come in as parameters
        /// and shadow the fields of the same names.
        /// </summary>
        public override void GenerateConnection(int[] ConnectionOrderInput, int[] ConnectionOrderOutput, int[] FilterInputConnection, int[] OutputConnection, int nNumInput, int nNumOutput, int nNumFilter, int[] nValidCount)
        {
            BlockConfig[] FilterConfig = new BlockConfig[nNumFilter];
            BlockConfig[] InputConfig = new BlockConfig[nNumInput];
            BlockConfig[] OutputConfig = new BlockConfig[nNumOutput];
            aLayOutInfo = new BlockConfig[nNumFilter + nNumInput + nNumOutput];

            for (int i = 0; i < nNumFilter; i++)
            {
                FilterConfig[i] = new BlockConfig();
                FilterConfig[i].sFilterName = "Filter" + i.ToString();
                // Filters get MaxBranch slots, while inputs and outputs get a fixed 4, which
                // equals MaxBranch as the constructor sets it.
                FilterConfig[i].sOutputConnection = new BlockConfig[MaxBranch];
            }

            for (int i = 0; i < nNumInput; i++)
            {
                InputConfig[i] = new BlockConfig();
                InputConfig[i].sFilterName = "Input" + i.ToString();
                InputConfig[i].sOutputConnection = new BlockConfig[4];
            }

            for (int i = 0; i < nNumOutput; i++)
            {
                OutputConfig[i] = new BlockConfig();
                OutputConfig[i].sFilterName = "Output" + i.ToString();
                OutputConfig[i].sOutputConnection = new BlockConfig[4];
            }

            for (int i = 0; i < nNumFilter; i++)
            {
                // A filter that is not in the diagram keeps null links.
                object mymod = GetCode("Filter" + i.ToString());

                if (mymod != null)
                {
                    BaseModule mod = (BaseModule)mymod;

                    // Only the first link on the input port is read, so a filter records a single
                    // upstream block.
                    IGoLink link = mod.InputPort().Links.First;
                    BridaRaOutPort outtlink = null;

                    if (mod.InputPort().LinksCount > 0)
                    {
                        // A link may point either way, so whichever end is an out-port is taken as
                        // the source.
                        if (link.FromPort is BridaRaOutPort)
                            outtlink = (BridaRaOutPort)link.FromPort;
                        else
                            outtlink = (BridaRaOutPort)link.ToPort;

                        BaseModule parentmod = outtlink.FindParentBaseModule();
                        string name = parentmod.ID;
                        string[] tempinputarray = SplitId(name);

                        // The module ID is split into its kind and its index. The first part picks
                        // the block kind and the second part is its index in that kind's array.
                        if (tempinputarray[0] == "Filter")
                            FilterConfig[i].sInputConnection = FilterConfig[Convert.ToInt32(tempinputarray[1])];
                        else
                            FilterConfig[i].sInputConnection = InputConfig[Convert.ToInt32(tempinputarray[1])];
                    }

                    int nCount = mod.OutputPort().LinksCount;
                    // The links are copied to an array so they can be indexed by j; slot j of the
                    // filter's output array then names the block at the far end of link j.
                    IGoLink[] linkarray = mod.OutputPort().CopyLinksArray();

                    for (int j = 0; j < nCount; j++)
                    {
                        mod.OutputPort().Links.MoveNext();

                        BridaRaInPort inplink = null;
                        if (linkarray[j].FromPort is BridaRaInPort)
                            inplink = (BridaRaInPort)linkarray[j].FromPort;
                        else
                            inplink = (BridaRaInPort)linkarray[j].ToPort;

                        BaseModule parentmod = inplink.FindParentBaseModule();
                        string name = parentmod.ID;
                        string[] tempoutputarray = SplitId(name);

                        // Any kind other than Filter is taken to be an output. j stays below
                        // MaxBranch because ArePinsCompatible refuses further links on a full
                        // port.
                        if (tempoutputarray[0] == "Filter")
                            FilterConfig[i].sOutputConnection[j] = FilterConfig[Convert.ToInt32(tempoutputarray[1])];
                        else
                            FilterConfig[i].sOutputConnection[j] = OutputConfig[Convert.ToInt32(tempoutputarray[1])];
                    }
                }
            }

            // Inputs have no upstream block, only downstream slots filled the same way as a
            // filter's.
            for (int i = 0; i < nNumInput; i++)
            {
                object mymod = GetCode("Input" + i.ToString());

                if (mymod != null)
                {
                    BaseModule mod = (BaseModule)mymod;
                    IGoLink[] linkarray = mod.OutputPort().CopyLinksArray();
                    int nCount = mod.OutputPort().LinksCount;

                    for (int j = 0; j < nCount; j++)
                    {
                        BridaRaInPort inplink = null;

                        if (linkarray[j].FromPort is BridaRaInPort)
                            inplink = (BridaRaInPort)linkarray[j].FromPort;
                        else
                            inplink = (BridaRaInPort)linkarray[j].ToPort;

                        BaseModule parentmod = inplink.FindParentBaseModule();
                        string name = parentmod.ID;
                        string[] tempoutputarray = SplitId(name);

                        if (tempoutputarray[0] == "Filter")
                            InputConfig[i].sOutputConnection[j] = FilterConfig[Convert.ToInt32(tempoutputarray[1])];
                        else
                            InputConfig[i].sOutputConnection[j] = OutputConfig[Convert.ToInt32(tempoutputarray[1])];
                    }
                }
            }

            // Outputs only record their upstream block, taken from their first input link.
            for (int i = 0; i < nNumOutput; i++)
            {
                object mymod = GetCode("Output" + i.ToString());

                if (mymod != null)
                {
                    BaseModule mod = (BaseModule)mymod;

                    IGoLink link = mod.InputPort().Links.First;
                    BridaRaOutPort outtlink = null;
                    if (mod.InputPort().LinksCount > 0)
                    {
                        if (link.FromPort is BridaRaOutPort)
                            outtlink = (BridaRaOutPort)link.FromPort;
                        else
                            outtlink = (BridaRaOutPort)link.ToPort;

                        BaseModule parentmod = outtlink.FindParentBaseModule();
                        string name = parentmod.ID;
                        string[] tempinputarray = SplitId(name);

                        if (tempinputarray[0] == "Filter")
                            OutputConfig[i].sInputConnection = FilterConfig[Convert.ToInt32(tempinputarray[1])];
                        else
                            OutputConfig[i].sInputConnection = InputConfig[Convert.ToInt32(tempinputarray[1])];
                    }
                }
            }

            // Depth-first walk from each input in turn. A filter or output that no input reaches
            // never enters aLayOutInfo and is left out of both tables.
            nPositionIndex = 0;

            for (int i = 0; i < nNumInput; i++)
            {
                BlockConfig temp = InputConfig[i];

                TreeTraversal(temp, 0, 0);
            }

            // First pass: in visiting order, each filter with a source gets its index in
            // ConnectionOrderInput and its source in FilterInputConnection at the same position.
            // Sources share one numbering: inputs keep their index and filters are offset by
            // nNumInput. With 2 inputs, a filter fed by Filter1 gets 1 + 2 = 3, and one fed by
            // Input1 gets 1.
            int nCurrentIndex = 0;
            for (int i = 0; i < nPositionIndex; i++)
            {
                string name = aLayOutInfo[i].sFilterName;
                string[] varname = SplitId(name);
                int blockIndex = Convert.ToInt32(varname[1]);

                if (varname[0] == "Filter" && aLayOutInfo[i].sInputConnection != null)
                {
                    ConnectionOrderInput[nCurrentIndex] = blockIndex;
                    string input = aLayOutInfo[i].sInputConnection.sFilterName;
                    string[] inputarray = SplitId(input);
                    int sourceIndex = Convert.ToInt32(inputarray[1]);

                    if (inputarray[0] == "Filter")
                        FilterInputConnection[nCurrentIndex] = sourceIndex + nNumInput;
                    else
                        FilterInputConnection[nCurrentIndex] = sourceIndex;

                    nCurrentIndex++;
                }
            }

            // Tells the caller how many entries of the two filter arrays are filled.
            nValidCount[0] = nCurrentIndex;
            int nCurrentIndex2 = 0;
            // Second pass: the same for outputs, writing ConnectionOrderOutput and
            // OutputConnection with the same source numbering.
            for (int i = 0; i < nPositionIndex; i++)
            {
                string name = aLayOutInfo[i].sFilterName;
                string[] varname = SplitId(name);
                int blockIndex = Convert.ToInt32(varname[1]);

                if (varname[0] == "Output")
                {
                    ConnectionOrderOutput[nCurrentIndex2] = blockIndex;
                    string input = aLayOutInfo[i].sInputConnection.sFilterName;
                    string[] inputarray = SplitId(input);
                    int sourceIndex = Convert.ToInt32(inputarray[1]);

                    if (inputarray[0] == "Filter")
                        OutputConnection[nCurrentIndex2] = sourceIndex + nNumInput;
                    else
                        OutputConnection[nCurrentIndex2] = sourceIndex;

                    nCurrentIndex2++;
                }
            }

            // Number of output entries written.
            nValidCount[1] = nCurrentIndex2;
        }

        /// <summary>
        /// Appends RootConfig and then, slot by slot, each downstream subtree into aLayOutInfo, so
        /// a block comes before everything it feeds. Siblings follow the slot order of their links,
        /// and null roots and empty slots are skipped.
        /// </summary>
        public void TreeTraversal(BlockConfig RootConfig, int ChainIndex, int PositionIndex)
        {
            if (RootConfig != null)
            {
                aLayOutInfo[nPositionIndex++] = RootConfig;

                for (int i = 0; i < MaxBranch; i++)
                {
                    if (RootConfig.sOutputConnection != null)
                    {
                        if (RootConfig.sOutputConnection[i] != null)
                        {
                            TreeTraversal(RootConfig.sOutputConnection[i], ChainIndex + i, PositionIndex + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a block ID such as "Filter3" into its kind and its index.
        /// </summary>
        private static string[] SplitId(string id)
        {
            // The first group takes the non-digit prefix and the second the trailing digits, so
            // "Output12" becomes {"Output", "12"}. An ID with no trailing digits does not match,
            // and the callers' Convert.ToInt32 then throws FormatException on the empty second
            // part.
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(id, @"^(\D+)_?(\d+)$");
            return new string[] { m.Groups[1].Value, m.Groups[2].Value };
        }

        private object GetCode(string id)
        {
            // Linear scan of the diagram's objects: the first BaseModule with a matching ID wins,
            // and null means no such module is present.
            foreach (object o in doc.GetObjects)
            {
                if (o is BaseModule && (o as BaseModule).ID == id)
                    return o;
            }

            return null;
        }

        /// <summary>
        /// Loads the compatibility map from Modules.xml, found relative to the process's current
        /// directory, and returns at once if the map already exists.
        /// </summary>
        private void ReadXMLFile()
        {
            if (compatibilitylists != null)
                return;

            string xmlpath = "Modules.xml";

            System.Xml.XmlTextReader rd = new System.Xml.XmlTextReader(xmlpath);
            // With no resolver, external entities and DTDs named in the file are not fetched.
            rd.XmlResolver = null;
            compatibilitylists = new Dictionary<string, List<string>>();

            // The file must open with a Root element in the Module namespace, otherwise this
            // throws XmlException.
            rd.ReadStartElement("Root", "Module");
            string modeltype = rd.GetAttribute("Type");

            while (rd.Read())
            {
                if (rd.IsStartElement())
                {
                    // Each Type element starts a new list keyed by its text; a repeated key makes
                    // Dictionary.Add throw.
                    if (rd.Name == "Type")
                    {
                        string key = rd.ReadString();
                        currentlist = new List<string>();
                        compatibilitylists.Add(key, currentlist);
                    }
                    // Compatible entries go to the list of the most recent Type, so a Compatible
                    // that appears before any Type finds currentlist null and throws.
                    if (rd.Name == "Compatible")
                    {
                        string name = rd.ReadString();
                        currentlist.Add(name);
                    }
                }
            }
            rd.Close();
        }


        /// <summary>
        /// Control pins accept any output.
        /// </summary>
        public override bool ArePinsCompatible(BridaRaCtrlPort input, BridaRaOutPort output)
        {
            return true;
        }

        /// <summary>
        /// Refuses a link from a DataOutput's port, and from any output port that already has
        /// MaxBranch links: with MaxBranch at 4, the fifth link is refused.
        /// </summary>
        public override bool ArePinsCompatible(BridaRaInPort input, BridaRaOutPort output)
        {
            BaseModule omod = output.FindParentBaseModule();

            if (omod is DataOutput)
                return false;

            if (output.LinksCount >= MaxBranch)
                return false;

            return true;
        }

        /// <summary>
        /// Looks up by the module's ID and returns the stored list itself, so changes the caller
        /// makes alter the map. Returns null when the map was never loaded or has no entry.
        /// </summary>
        public override List<string> GetCompatibleOutputModules(BaseModule mod)
        {
            if (compatibilitylists != null && compatibilitylists.ContainsKey(mod.ID))
                return compatibilitylists[mod.ID];

            else
                return null;
        }

        public override void ProcessorSpecificPostModuleCreation(BaseModule mod)
        {
            base.ProcessorSpecificPostModuleCreation(mod);
        }

        #endregion

        #region Additional Functions

        /// <summary>
        /// Accepts every pair of module names.
        /// </summary>
        public override bool AreModulesCompatible(string input, string output)
        {
            return true;
        }

        public void CreateCompatibilityLists()
        {
        }


        /// <summary>
        /// MaxBranch is readonly, so it can only be set here.
        /// </summary>
        public SpecificProcessor1()
        {
            MaxBranch = 4;

            nNumInput = 0;
            nNumOutput = 0;
            nNumFilter = 0;
            indexid = 0;

            CreateCompatibilityLists();
        }

        #endregion

        #region ProcBase Deriviation

        /// <summary>
        /// The order of the list matters because the Remove methods compute positions from the
        /// counts: Controller at 0, then inputs, outputs and filters. With 2 inputs, 1 output and 3
        /// filters, the output sits at 3 and the filters at 4 to 6. The IDs given here are the ones
        /// GenerateConnection later looks up.
        /// </summary>
        public override List<ModuleDescription> BiquadPoolDefinition(int nNumInput, int nNumOutput, int nNumFilter)
        {
            List<ModuleDescription> md = new List<ModuleDescription>();
            this.nNumInput = nNumInput;
            this.nNumOutput = nNumOutput;
            this.nNumFilter = nNumFilter;

            ModuleDescription md1;

            md1 = new ModuleDescription();
            md1.Identifier = "Controller";
            md1.ModuleType = typeof(Controller);
            // indexid is not reset, so a second call continues the numbering where the last one
            // stopped.
            md1.IndexIdentifier = indexid++;
            md1.Category = "Miscellaneous";
            md1.InternalID = "Controller";
            md.Add(md1);

            for (int i = 0; i < nNumInput; i++)
            {
                ModuleDescription md2 = new ModuleDescription();
                md2.Identifier = "Input" + i;
                md2.ModuleType = typeof(DataInput);
                md2.IndexIdentifier = indexid++;
                md2.Category = "Input";
                md2.InternalID = "Input" + i;
                md.Add(md2);

            }

            for (int i = 0; i < nNumOutput; i++)
            {
                ModuleDescription md3 = new ModuleDescription();
                md3.Identifier = "Output" + i;
                md3.ModuleType = typeof(DataOutput);
                md3.IndexIdentifier = indexid++;
                md3.Category = "Output";
                md3.InternalID = "Output" + i;
                md.Add(md3);
            }

            for (int i = 0; i < nNumFilter; i++)
            {
                ModuleDescription md4 = new ModuleDescription();
                md4.Identifier = "Filter" + i;
                md4.ModuleType = typeof(Filter);
                md4.IndexIdentifier = indexid++;
                md4.Category = "Filter";
                md4.InternalID = "Filter" + i;
                md.Add(md4);
            }

            return md;
        }

        /// <summary>
        /// New filters are numbered after the existing ones: with 3 filters, adding 2 gives Filter3
        /// and Filter4. Returns the IndexIdentifier of the first new filter, or the next unused one
        /// when nothing is added.
        /// </summary>
        public override int AddFilter(int nNumFilter, List<ModuleDescription> modules)
        {
            int res = indexid;

            for (int i = 0; i < nNumFilter; i++)
            {
                ModuleDescription md4 = new ModuleDescription();
                md4.Identifier = "Filter" + (i + this.nNumFilter).ToString();
                md4.ModuleType = typeof(Filter);
                md4.IndexIdentifier = indexid++;
                md4.Category = "Filter";
                md4.InternalID = "Filter" + (i + this.nNumFilter).ToString();
                modules.Add(md4);
            }
            this.nNumFilter += nNumFilter;

            return res;
        }

        /// <summary>
        /// Removes the highest-numbered filters from the end of the list and returns their IDs.
        /// index starts one past the last filter: with 2 inputs, 1 output and 3 filters it is 7, so
        /// removing 2 takes positions 6 and 5, first Filter2 and then Filter1.
        /// </summary>
        public override List<string> RemoveFilter(int nFilter, List<ModuleDescription> modules)
        {
            int index = nNumInput + nNumOutput + nNumFilter + 1;
            List<string> temp = new List<string>();

            for (int i = 0; i < nFilter; i++)
            {
                string ss = "Filter" + (nNumFilter - i - 1);
                temp.Add(ss);
                modules.RemoveAt(--index);
                // The value passed on is the removed list position less one, which is its position
                // counted without the leading Controller.
                ProcessorSpecificPostModuleDeletion(index - 1);
            }
            nNumFilter -= nFilter;

            return temp;
        }


        /// <summary>
        /// Outputs sit just before the filters, so index starts one past the last output and each
        /// removal shifts the filters down. With 2 inputs and 1 output, Output0 at position 3 is
        /// removed.
        /// </summary>
        public override List<string> RemoveOutput(int nOutput, List<ModuleDescription> modules)
        {
            int index = nNumInput + nNumOutput + 1;
            List<string> temp = new List<string>();

            for (int i = 0; i < nOutput; i++)
            {
                string ss = "Output" + (nNumOutput - i - 1);
                temp.Add(ss);
                modules.RemoveAt(--index);
                ProcessorSpecificPostModuleDeletion(index - 1);
            }
            nNumOutput -= nOutput;

            return temp;
        }

        /// <summary>
        /// Inputs follow the Controller, so index starts at nNumInput + 1 and the highest-numbered
        /// inputs are taken first.
        /// </summary>
        public override List<string> RemoveInput(int nInput, List<ModuleDescription> modules)
        {
            int index = nNumInput + 1;
            List<string> temp = new List<string>();

            for (int i = 0; i < nInput; i++)
            {
                string ss = "Input" + (nNumInput - i - 1);
                temp.Add(ss);
                modules.RemoveAt(--index);
                ProcessorSpecificPostModuleDeletion(index - 1);
            }
            nNumInput -= nInput;

            return temp;
        }



        #endregion
    }

    /// <summary>
    /// One block in the graph that GenerateConnection builds: its name in kind-plus-index form, its
    /// downstream blocks by link slot, and its single upstream block, which stays null when it has
    /// none.
    /// </summary>
    public class BlockConfig
    {
        public string sFilterName;
        public BlockConfig[] sOutputConnection;
        public BlockConfig sInputConnection;
        public double[] coeffecients;
    }
}
