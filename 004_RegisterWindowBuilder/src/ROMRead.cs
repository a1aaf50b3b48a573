/*
 * ROMRead loads a text dump of hex byte tokens, cuts out one page of tokens by address range, and
 * decodes a page into a list of InstructionAction steps. ReadROM fills the page that PageBytes
 * returns, choosing the range from the ROMInfo entries by the clicked button's name.
 * CreateActionListfromPage then walks a token array such as that page, reading one opcode and its
 * operands at a time. Start and end addresses are token indexes into the split file, not byte
 * offsets.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace RegisterWindowBuilder
{
    class ROMRead
    {
        private string[] pagebytes;

        /************constructor***************/
        public ROMRead()
        { 
        }
        /***************************************/
        public string[] PageBytes
        {
            get
            {
                return pagebytes;
            }
        }

        public void ReadROM(string romfile, object thesender, ArrayList TheModes)
        {
            StreamReader sr = new StreamReader(romfile);
            string textheader = sr.ReadToEnd();
            sr.Close();

            // StringSplitOptions.None keeps empty tokens, so a doubled space or trailing newline
            // still takes an index and shifts every later address.
            string[] array = textheader.Split(new string[] {" ", "\r\n" }, StringSplitOptions.None);

            int i = 0;
            string strProj = ((Button)thesender).Text;
            string strName = ((Button)thesender).Name;

            //if we use the "Load page" button
            if (strName == "load")
            {
                // The "load" button uses the first mode's range, inclusive at both ends: start 16
                // and end 31 give 16 tokens.
                pagebytes = new string[((ROMGenerate.ROMInfo)TheModes[0]).EndRomAddress - ((ROMGenerate.ROMInfo)TheModes[0]).StartRomAddress + 1];

                for (int j = ((ROMGenerate.ROMInfo)TheModes[0]).StartRomAddress; j <= ((ROMGenerate.ROMInfo)TheModes[0]).EndRomAddress; j++)
                {
                    pagebytes[i] = array[j];
                    i++;
                }
            }

            //if we use the specific mode buttons
            string stype = "";
            // The mode type is the name's prefix before the last "btn", so "lowbtn" gives "low";
            // without a prefix, stype stays "".
            int simportind = strName.LastIndexOf("btn");
            if (simportind > 0)
            {
                stype = strName.Substring(0, simportind);
            }
            
            foreach (ROMGenerate.ROMInfo tmpinfo in TheModes)
            {
               // A mode whose type equals the prefix replaces pagebytes with its own inclusive
               // range.
               if (tmpinfo.ModeType == stype)
               {
                    pagebytes = new string[tmpinfo.EndRomAddress - tmpinfo.StartRomAddress + 1];
                    for (int j = tmpinfo.StartRomAddress; j <= tmpinfo.EndRomAddress; j++)
                    {
                        pagebytes[i] = array[j];
                        i++;
                    }
               }
             }

          }

        public List<InstructionAction> CreateActionListfromPage(string[] bytevals)
        {
            int i = 0;
            int num_of_values = 0;
            byte[] values, regs;
            long delayvalue;
            int MasterDelayClock = 12000000;

            

            List<InstructionAction> pageactions = new List<InstructionAction>();

            // Each case moves i past its whole instruction, so the next token read is the next
            // opcode.
            while (i < bytevals.Length)
            {
                
                switch (bytevals[i])
                {
                    case "00":      //end
                        pageactions.Add(new InstructionAction("end"));
                        // Opcode "00" stops decoding by pushing i past the end.
                        i = bytevals.Length;                      
                        break;
                    case "01":      //writealottoreg

                        // Two tokens join into one 16-bit hex length that counts the two register
                        // bytes, so "00","05" gives 3 values.
                        num_of_values = int.Parse(bytevals[i + 1] + bytevals[i + 2], System.Globalization.NumberStyles.AllowHexSpecifier) - 2;
                        regs = new byte[2];
                        values = new byte[num_of_values];
                        regs[0] = (byte)byte.Parse(bytevals[i + 3], System.Globalization.NumberStyles.HexNumber);
                        regs[1] = (byte)byte.Parse(bytevals[i + 4], System.Globalization.NumberStyles.HexNumber);
                        for (int j = 0; j < num_of_values; j++)
                        {
                            values[j] = (byte)byte.Parse(bytevals[i + 5 + j], System.Globalization.NumberStyles.HexNumber);

                        }
                        // The index advances by opcode, two length tokens, two register tokens and
                        // the values: 8 tokens for 3 values.
                        i = i + num_of_values + 2 + 2 + 1;

                        pageactions.Add(new InstructionAction("writeX", values, regs, num_of_values));
                        break;


                        case "02":  //delay 000ms
                        num_of_values = int.Parse(bytevals[i + 1] + bytevals[i + 2], System.Globalization.NumberStyles.AllowHexSpecifier);
                        
                        // The count is in units of 64 ticks of a 12 MHz clock, turned into whole
                        // milliseconds: 0x0BB8 is 3000, and 3000*64000/12000000 is 16 ms, with any
                        // remainder dropped.
                        delayvalue = num_of_values * 1000L * 64L / MasterDelayClock;

                        i = i + 3;

                        pageactions.Add(new InstructionAction("delay",(int)delayvalue));
                        
                        break;
                        
                        case "03":      //nop
                        pageactions.Add(new InstructionAction("nop"));

                        i = i + 1;
                        
                        break;

                        case "04":      //PLLwait
                        pageactions.Add(new InstructionAction("pllwait"));

                        i = i + 1;
                        
                        break;

                        case "05":  //write one register
                                    
                        regs = new byte[2];
                        values = new byte[1];
                        regs[0] = (byte)byte.Parse(bytevals[i + 1], System.Globalization.NumberStyles.HexNumber);
                        regs[1] = (byte)byte.Parse(bytevals[i + 2], System.Globalization.NumberStyles.HexNumber);
                        values[0] = (byte)byte.Parse(bytevals[i + 3], System.Globalization.NumberStyles.HexNumber);

                        num_of_values = 1;

                        // One opcode, two register tokens and one value token.
                        i = i + 4;

                        pageactions.Add(new InstructionAction("writeSingle", values, regs, num_of_values));
                        
                        break;

                        default:
                        // An unknown opcode ends decoding, and the actions read so far are still
                        // returned.
                        MessageBox.Show("Invalid Instruction");
                        i = bytevals.Length;
                           
                        break;
                        
                }
            }
            return pageactions;
        }
      }
}
