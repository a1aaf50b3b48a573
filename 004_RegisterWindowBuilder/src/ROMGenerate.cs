/*
 * Turns an XML description made of page and action elements into ROM content, and writes such XML
 * back out. ReadXmlFile parses each page into a ROMInfo with its CommandInfo list. At the same
 * time it encodes every action as two-digit hex strings into one flat list shared by all pages,
 * padded with FF so that each page ends on a three-byte boundary. It then records cumulative byte
 * counts and derives each page's start and end ROM address. CreateROMtextFile depends on that
 * state: it writes a lookup table with one three-byte row per page, then the flat list three bytes
 * per line. WriteXmlFile serializes the ROMInfo list back to XML.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;


// For building the ROM file and XML

namespace RegisterWindowBuilder
{   
    /// <summary>
    /// Builds ROM file using the configuration generated in the Register Window
    /// Can read and write values to an xml file.
    /// </summary>

    public class ROMGenerate
    {
        /// <summary>
        /// Set only by CreateROMtextFile after a file is saved; null before that.
        /// </summary>
        string romfilename;
        Hashtable _cellinfo;
        /// <summary>
        /// Running totals: entry i is the size of the flat ROM list after page i, padding included,
        /// not the size of page i alone.
        /// </summary>
        public List<int> Bytes_per_Page;
        /// <summary>
        /// The page currently being parsed; actions are added to it until the next page start tag
        /// replaces it.
        /// </summary>
        ROMInfo RI;
       
        // init vars
        private ArrayList filevalues = new ArrayList();
        /// <summary>
        /// After ReadXmlFile it holds 1, 2, ..., N, the page count recorded as each page ends.
        /// </summary>
        private ArrayList LUTvalues = new ArrayList();
        /// <summary>
        /// Flat list of hex byte strings for all pages in order; CreateROMtextFile prints it three
        /// entries per line.
        /// </summary>
        private List<string> _RomContents; 
        /// <summary>
        /// Position of the current action within RI.Commands; reset at each page start.
        /// </summary>
        private int _ActionIndex = 0; 

        // commands
        enum Commands { 
            /// <summary>
            /// The numeric values match the opcode strings that ReadXmlFile emits, 00 through 05.
            /// </summary>
            end=0, 
            writeXbytes, 
            delay, 
            NOOP, 
            pllwait, 
            writeSingle, 
        }
        
        public ROMGenerate()
        { }

        /// <summary>
        /// Stores the caller's list itself, so later changes through either reference are seen by
        /// both; its items must be ROMInfo for WriteXmlFile to cast them.
        /// </summary>
        public ROMGenerate(ArrayList theModes)
        {

            this.filevalues = theModes;       

        }


       // Properties
        public ArrayList Filvals
        {
            // Returns the live list, not a copy.
            get { return filevalues; }
          
        }

        public ArrayList LUTValues
        {
            get { return LUTvalues; }
          
        }
               
        public string ROMFileName
        {
            get { return romfilename; }
        }

        public Hashtable CellInfo
        {
            get { return _cellinfo; }
            set { _cellinfo = value; }
        }


        /// <summary>
        /// Each call starts over: the content list, byte counts, page list and LUT list are
        /// recreated, so earlier results are dropped. Action elements must come after a page start
        /// tag, because they are added to RI.
        /// </summary>
        public void ReadXmlFile(string xmlfile)
        { 
            // Read from XML
            XmlTextReader r = new XmlTextReader(xmlfile);
            // With no resolver, the reader does not fetch external resources such as a DTD
            // referenced by the file.
            r.XmlResolver = null;
            try
            {
                int numHexBytes = 0;
                string[] consts = new string[2];
                _RomContents = new List<string>(); // not exact size
                this.Bytes_per_Page = new List<int>();  // collection of byte widths for the ROM file page
                this.filevalues = new ArrayList();
                this.LUTvalues = new ArrayList();
            

                while (r.Read())
                {
                    // if it's an element named 'page'
                    r.MoveToElement();
                    // A new page resets the per-page action index and byte counter but not
                    // _RomContents, which keeps growing across pages.
                    if (r.Name == "page" && r.NodeType == XmlNodeType.Element)
                    {
                        RI = new ROMInfo();
                        RI.ModeType = r.GetAttribute("modetype");                        
                        _ActionIndex = 0;
                        numHexBytes = 0;
                    }

                    ROMInfo.CommandInfo ActionObj = null;

                    if (r.Name == "action" && r.NodeType == XmlNodeType.Element)
                    {
                        // get the values from the attributes
                        ActionObj = new ROMInfo.CommandInfo(r.GetAttribute("instr"));                        
                        RI.Commands.Add(ActionObj);
     

                        // len and addr are parsed as decimal text, matching the decimal ToString
                        // used by WriteXmlFile; a malformed value throws out of the method, and
                        // the finally block still closes the reader.
                        if (r.GetAttribute("len") != null)
                        {
                            ActionObj.ByteLenght = Int32.Parse(r.GetAttribute("len"));
                        }
                        else if (ActionObj.Command == "writeSingle")
                        {
                            // single commands are always writing 3 bytes
                            // there is no sampler count value bit like writeXbytes
                            ActionObj.ByteLenght = 3;  // default
                        }
                        else
                        { ActionObj.ByteLenght = 0; }

                        r.GetAttribute("addr");
                        
                        if (r.GetAttribute("addr") != null)
                        {
                            ActionObj.Address = UInt32.Parse(r.GetAttribute("addr"));
                        }
                        else
                        {
                            ActionObj.Address = 0;
                        }

                        if (r.GetAttribute("CellName") != null)
                        {
                            ActionObj.CellName = r.GetAttribute("CellName");
                        }

                        if (r.GetAttribute("ParamName") != null)
                        {
                            ActionObj.ParamName = r.GetAttribute("ParamName");
                        }

                        // Get the Action Object and grab the data field using ReadString
                        // Handles the old version of XML files where no attribute was given
                        if (r.GetAttribute("dataVal") != null)
                        {
                            ActionObj.Data = r.GetAttribute("dataVal");
                        }
                        else
                        {
                            // ReadString reads the element's text content and advances the reader;
                            // this is the path taken for files written by WriteXmlFile, which
                            // stores data as element text.
                            string entryData = r.ReadString();

                            if (entryData.Length == 0)
                            {
                                ActionObj.Data = "0";
                            }
                            else
                            {
                                ActionObj.Data = entryData.ToString();
                            }

                        }

                        // Create hex strings of the ActionValues

                        ActionObj = RI.Commands[_ActionIndex];

                            // Since _ActionIndex restarts at each page and rises once per action,
                            // the indexed command is the one just added. Commands not named below,
                            // such as writeSafeload or read, add no bytes.
                            switch (ActionObj.Command)
                            {
                                case "end":
                                    _RomContents.Add("00");

                                    numHexBytes = numHexBytes + 1;
                                    break;
                                // Example: len 3, addr 2064 and data "00 80 00" give 01, 00, 03,
                                // 08, 10, then 00, 80, 00, which is eight entries.
                                case "writeXbytes":
                                    _RomContents.Add("01");
                                    consts = ConvertInttoHexString(ActionObj.ByteLenght);
                                    _RomContents.Add(consts[0]);
                                    _RomContents.Add(consts[1]);

                                    consts = ConvertInttoHexString((int)ActionObj.Address);
                                    _RomContents.Add(consts[0]);
                                    _RomContents.Add(consts[1]);
                                    numHexBytes = numHexBytes + 5;

                                    //create Bytes and save individually
                                    string[] arrayofbytes1 = ActionObj.Data.Split(new string[] { " ", "\r\n\t\t" }, StringSplitOptions.None);
                                    // Pieces are copied as they are, without checking that each is
                                    // two hex digits; the split also breaks on a line break
                                    // followed by two tabs, and empty pieces are skipped.
                                    foreach (string bytes in arrayofbytes1)
                                    {
                                        if (bytes != "")
                                        {
                                            _RomContents.Add(bytes);
                                            numHexBytes++;
                                        }
                                    }

                                    break;
                                case "delay":
                                    _RomContents.Add("02");
                                    numHexBytes++;
                                    // As with writeXbytes, empty pieces from a double or trailing
                                    // space are left out.
                                    string[] arrayofbytes2 = ActionObj.Data.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string bytes in arrayofbytes2)
                                    {
                                        _RomContents.Add(bytes);
                                        numHexBytes++;
                                    }
                                   
                                    break;
                                case "NOOP":
                                    _RomContents.Add("03");
                                    numHexBytes++;
                                   
                                    break;
                                case "pllwait":
                                    _RomContents.Add("04");
                                    numHexBytes++;
                                   
                                    break;
                                // Emits 05, the two address bytes and the whole Data string as a
                                // single entry, so Data is expected to hold one byte's hex text
                                // for the three-byte rows to stay aligned.
                                case "writeSingle":
                                    _RomContents.Add("05");

                                    consts = ConvertInttoHexString((int)ActionObj.Address);
                                    _RomContents.Add(consts[0]);
                                    _RomContents.Add(consts[1]);
                                    _RomContents.Add(ActionObj.Data);
                                    numHexBytes = numHexBytes + 4;

                                    break;

                        }  // end switch

                        _ActionIndex++;
                    }  // end action node type

                    // Padding is based on the total count across all pages, so each page's bytes
                    // end at a multiple of three. For example, a total of 10 has remainder 1; two
                    // FF make it 12, and the second check then sees remainder 0.
                    if (r.Name == "page" && r.NodeType == XmlNodeType.EndElement)
                    {
                        // group the 3 ROM bytes together
                        if (_RomContents.Count != 0)
                        {
                            if (_RomContents.Count % 3 == 1)
                            {
                                _RomContents.Add("FF");
                                _RomContents.Add("FF");
                                numHexBytes = numHexBytes + 2;
                            }
                            if (_RomContents.Count % 3 == 2) // add FF byte for grouping
                            {
                                _RomContents.Add("FF");
                                numHexBytes = numHexBytes + 1;
                            }
                        }
                        // Bytes per page information
                        Bytes_per_Page.Add(_RomContents.Count);
                        
                        if (ActionObj != null)
                        {
                            ActionObj.PageBytes = numHexBytes;
                        }
                        // Pages are stored only when their end tag is read, in file order.
                        filevalues.Add(RI);

                        if (filevalues.Count != 0)
                        {
                            LUTvalues.Add(filevalues.Count);
                        }
                        
                        
                    }
                }  // end of XmlTextReader while

                // find the starting and ending addresses for ROM memory for each page mode 
                for (int outerloop = 0; outerloop < filevalues.Count; outerloop++)
                {
                    // Addresses count bytes from the start of the ROM, after the lookup table of N
                    // three-byte rows. With N = 2 and Bytes_per_Page = {6, 12}, page 0 starts at 6
                    // and ends at (2 + 1) * 3 + 2 = 11; page 1 starts at (2 + 1) * 3 + 3 = 12 and,
                    // being last, ends at (4 + 1) * 3 + 3 = 18.
                    if ((outerloop) == 0)
                    {
                        ((ROMInfo)filevalues[outerloop]).StartRomAddress = filevalues.Count * 3;
                        ((ROMInfo)filevalues[outerloop]).EndRomAddress = ((Bytes_per_Page[outerloop] / 3) + filevalues.Count - 1) * 3 + 2;
                    }
                    else
                    {
                        // updated values of page bytes
                        ((ROMInfo)filevalues[outerloop]).StartRomAddress = ((Bytes_per_Page[outerloop - 1] / 3) + filevalues.Count - 1) * 3 + 3;

                        if (outerloop == filevalues.Count-1 )              // handles the last mode not needing FFFF at the beginning of the 3 bytes
                        {
                            ((ROMInfo)filevalues[outerloop]).EndRomAddress = ((Bytes_per_Page[outerloop] / 3) + filevalues.Count - 1) * 3 + 3;
                        }
                        else
                        {
                           ((ROMInfo)filevalues[outerloop]).EndRomAddress = ((Bytes_per_Page[outerloop] / 3) + filevalues.Count - 1) * 3 + 2;
                        }
                    }
                }
                            
            }
            finally
            {
                // Closes the reader even when parsing throws; the exception still reaches the
                // caller, and the fields keep whatever was built before the failure.
                r.Close();
            }
        }  // end function



        // sets attributes using the collections of the ROMInfo classes
        public bool WriteXmlFile(string xmlfile)
        {
            // create the empty template xml file
            XmlTextWriter writer = null;
            // Returns false on any exception instead of throwing, and the file may then be left
            // holding only the bare ROM skeleton.
            try
            {
                writer = new XmlTextWriter(xmlfile, System.Text.Encoding.UTF8);

                if (writer == null)
                {
                    return false;
                }
               
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("xml", "version='1.0' standalone='no'");
                writer.WriteStartElement("ROM");
                // Closing the writer ends the open ROM element, which leaves a well-formed file
                // that XmlDocument can load and extend.
                writer.Close();
                

                XmlDocument doc = new XmlDocument();

                doc.Load(xmlfile);
                XmlNode root = doc.DocumentElement;
                // create the attributes of the action nodes
                foreach (ROMInfo theRomInfo in this.Filvals)         // for each page
                {
                    // Append the page node to the root node
                    XmlElement Page = doc.CreateElement("page");
                    root.AppendChild(Page);

                    // set the page's mode type
                    Page.SetAttribute("modetype", theRomInfo.ModeType);

                    // each page will have several action nodes
                    foreach (ROMInfo.CommandInfo ActionObj in theRomInfo.Commands) // for each command within the page
                    {
                        // Append the action node to the page node
                        XmlElement Action = doc.CreateElement("action");
                        Page.AppendChild(Action);

                        // set the action attributes
                        Action.SetAttribute("instr", ActionObj.Command);
                        
                        // Carriage returns and tabs are dropped and line feeds become spaces, so
                        // multi-line data is saved as one space-separated line.
                        string holder = ActionObj.Data.Replace("\r", "");
                         holder = holder.Replace("\t", "");
                        holder = holder.Replace("\n", " ");                       
                                               

                         // Data goes out as element text, not as a dataVal attribute, so reading
                         // the file back takes ReadString. end, NOOP and pllwait keep neither data
                         // nor an address.
                         switch (ActionObj.Command)
                         {
                             case "end":
                                 break;
                             case "writeXbytes":


                                 Action.SetAttribute("len", ActionObj.ByteLenght.ToString());
                                 Action.SetAttribute("addr", ActionObj.Address.ToString());

                                 Action.AppendChild(doc.CreateTextNode(holder));

                                 break;
                             case "delay":
                                 Action.AppendChild(doc.CreateTextNode(holder));
                                 break;
                             case "NOOP":
                                 break;
                             case "pllwait":
                                 break;
                             case "writeSafeload":

                                 Action.SetAttribute("len", ActionObj.ByteLenght.ToString());
                                 Action.SetAttribute("addr", ActionObj.Address.ToString());
                                 Action.AppendChild(doc.CreateTextNode(holder));
                                 break;
                             // No len is written, so on reading back, writeSingle falls to its
                             // default length of 3.
                             case "writeSingle":
                                 Action.SetAttribute("addr", ActionObj.Address.ToString());
                                 Action.AppendChild(doc.CreateTextNode(holder));
                                 break;
                             case "read":
                                 Action.SetAttribute("len", ActionObj.ByteLenght.ToString());
                                 Action.SetAttribute("addr", ActionObj.Address.ToString());
                                 break;
                         }
                         // Null or empty names are left out; when the attribute is absent,
                         // ReadXmlFile leaves the field null.
                         if (ActionObj.CellName != null && ActionObj.CellName.Length > 0)
                         {
                             Action.SetAttribute("CellName", ActionObj.CellName.ToString());
                         }
                         if (ActionObj.ParamName != null && ActionObj.ParamName.Length > 0)
                         {
                             Action.SetAttribute("ParamName", ActionObj.ParamName.ToString());
                         }
                     }// end For each Action

                }  // end For each Page
                       

                // Save the modified XML file
                doc.Save(xmlfile);

                return true;

            }
            catch   // failed to write xml file
            {
                return false;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
             
        }


        private void ModifyXML_file(String CellName, String address)
        {   

        }

        /// <summary>
        /// Opens a save dialog box for the romfile name associated with the register window switcher.
        /// </summary>
        /// <param name="filvals">The Filevalues collection. Value do not change in collection but carries it forward.</param>
        public void CreateROMtextFile(ArrayList filvals, ArrayList LUT)
        {
            
            // Only LUT.Count is read from LUT; the rows themselves come from Bytes_per_Page and
            // _RomContents, so ReadXmlFile must have run first.
            System.Windows.Forms.SaveFileDialog savefile = new System.Windows.Forms.SaveFileDialog();

           

            // Cancelling writes nothing and leaves ROMFileName unchanged.
            if (savefile.ShowDialog() != DialogResult.Cancel)
            {
                StreamWriter SW = new StreamWriter(savefile.FileName);
                string[] consts = new string[2];
                for (int LUTIndex=0; LUTIndex < LUT.Count; LUTIndex++ )
                {
                    // Row 0 points at row N, the first row after the N table rows; row i points at
                    // Bytes_per_Page[i - 1] / 3 + N, the row where page i begins. For example,
                    // with N = 2 and Bytes_per_Page = {6, 12}, the rows read 00 02 00 and 00 04
                    // 00.
                    if (LUTIndex == 0)
                    {
                        consts = ConvertInttoHexString(LUT.Count);
                    }
                    else
                    {
                        consts = ConvertInttoHexString((Bytes_per_Page[LUTIndex-1]/3) + LUT.Count);
                    }
                    
                    
                    SW.WriteLine(consts[0] + " " + consts[1] + " " + "00" );

                }

                // Steps three entries at a time, which relies on the page-end padding keeping the
                // total a multiple of three.
                for (int ROMIndex = 0; ROMIndex < _RomContents.Count; ROMIndex = ROMIndex + 3)
                {
                    SW.WriteLine(_RomContents[ROMIndex] + " " + _RomContents[ROMIndex + 1] + " " + _RomContents[ROMIndex + 2]);
                }
 
                SW.Close();

                romfilename = savefile.FileName;
                
            }  

        }


        // Create strings based off integer value
        private string[] ConvertInttoHexString(int intval)
        {
            string temp1 = "";
            string temp2 = "";

            // convert bytelenght from int into a hex string
            string entryhexval = intval.ToString("X");
            // Splits the uppercase hex of intval into a high and a low byte padded with zeros: 5
            // gives 00 and 05, 0x1A3 gives 01 and A3, and 0x1234 gives 12 and 34.
            if (entryhexval.Length == 1)
            {
                 temp1 = "00";
                 temp2 = "0" + entryhexval; 
            }
            else if (entryhexval.Length == 2)
            {
                temp1 = "00";
                temp2 = entryhexval;
            }
            else if (entryhexval.Length == 3)
            {
                temp1 = "0" + entryhexval.Substring(0, 1);
                temp2 = entryhexval.Substring(1, 2);
            }
            else if (entryhexval.Length == 4)
            {
                temp1 = entryhexval.Substring(0, 2);
                temp2 = entryhexval.Substring(2, 2);
            }
            else
            {
                // Values above FFFF, and negative ones (which format as eight hex digits), give
                // two empty strings after a message box.
                temp1 = "";
                temp2 = "";
                MessageBox.Show(entryhexval.ToString() + "Invalid Address");
            }

            string[] consts = new string[2];
            consts[0] = temp1;
            consts[1] = temp2;
            return consts;

        }



        /// <summary>
        /// One page: its mode type, its commands in file order, and the ROM byte range computed at
        /// the end of ReadXmlFile.
        /// </summary>
        public class ROMInfo
        {
            public string ModeType;
            public List<CommandInfo> Commands = new List<CommandInfo>();
            public int StartRomAddress;
            public int EndRomAddress;

            // Internal Properties
            public class CommandInfo
            {
                public CommandInfo(string cmdName)
                {
                    this.Command = cmdName;
                }

                public string Command = "";
                /// <summary>
                /// Space-separated hex byte text for writeXbytes and delay, or one byte's hex for
                /// writeSingle; "0" when the XML gave no data.
                /// </summary>
                public string Data = "";
                /// <summary>
                /// Taken from the len attribute, or 3 for a writeSingle without len, otherwise 0;
                /// writeXbytes encodes it as two bytes.
                /// </summary>
                public int ByteLenght;
                /// <summary>
                /// Parsed as decimal and emitted as two hex bytes, so a value above FFFF triggers
                /// the invalid-address message.
                /// </summary>
                public UInt32 Address;
                public int PageBytes;
                public string CellName;
                public string ParamName;
              
            } // end commandinfo

        }// end ROMInfo

    }// end class

}// end namespace
