/*
 * Writes two C header files for a chip from a list of registers; the constructor does all the
 * work. Each register object is fetched by reflection from a property object held by the
 * CodeBuilder. The "_REG.h" file gets address, byte-count and value defines per register, then
 * value, mask and shift defines for each named field. The ".h" file includes the "_REG.h" file,
 * adds device name and address defines, and writes each register's default bytes as a C array.
 * Both files are created or overwritten in the directory of the given file name.
 */
using Analog.BaseLib.IC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Analog.FixInt;
using static RegisterWindowBuilder.RegWin;

namespace RegisterWindowBuilder
{
    /// <summary>
    /// Creating an instance writes both header files to disk, and any I/O or lookup error surfaces
    /// from the constructor.
    /// </summary>
    [Serializable()]
    public class Export_uC_Code
    {
        /// <summary>
        /// Read by License_Header and by the device defines, so it must be set before either runs.
        /// </summary>
        private string chipname;

        public Export_uC_Code(string FileName, List<RegisterInfo> Registers, CodeBuilder C_code, string ChipName, string IC_Address)
        {
            // Must come first because License_Header, called below, puts chipname into the
            // description line.
            this.chipname = ChipName;

            // Include guard for the "_REG.h" file, built from the base name given by the caller,
            // e.g. "my-dev.h" gives __MY_DEV_H__.
            string SF_Upper_Case = CFormattedString(Path.GetFileNameWithoutExtension(FileName));

            string main_stream = string.Format("#ifndef __{0}_H__\r\n", SF_Upper_Case);
            main_stream += string.Format("#define __{0}_H__\r\n\r\n", SF_Upper_Case);

            string path_name = Path.GetDirectoryName(FileName);
            string curetn_file_name = Path.GetFileNameWithoutExtension(FileName) + ".h";

            // From here FileName is only the register file name without directory, e.g. "Dev.h"
            // becomes "Dev_REG.h"; it is rejoined with path_name when opened and reused for the
            // #include.
            FileName = Path.GetFileNameWithoutExtension(FileName) + "_REG.h";

            // FileMode.Create truncates an existing file.
            Stream sm = File.Open(Path.Combine(path_name, FileName), FileMode.Create, FileAccess.Write);
            StreamWriter file = new StreamWriter(sm);

            file.Write(License_Header(FileName, "Main") + main_stream);

            // The label written into each register comment is the chip name.
            string ic_address = ChipName;
            SortedDictionary<uint, Register> regs_by_add = new SortedDictionary<uint, Register>();

            for (int i = 0; i < Registers.Count; i++)
            {
                // The property name is the register name with spaces turned into underscores and
                // upper-cased; if no such property exists InvokeMember throws and no file is
                // finished.
                Register reg = (Register)C_code._assembly_properties.GetType().InvokeMember(Registers[i].Name.Replace(' ', '_').ToUpper(), BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, C_code._assembly_properties, null);

                // Sorts registers by address for the field section; a later register with the same
                // address replaces the earlier one there, while the define section above still
                // lists both in list order.
                regs_by_add[reg.Address] = reg;

                file.WriteLine();
                file.WriteLine("/* " + Registers[i].Name + "  - Registers (" + ic_address + ") */");
                writeRegInfo(reg, file);
            }

            file.WriteLine();
            file.WriteLine();
            file.WriteLine("/*\r\n *\r\n * Control register's field descriptions\r\n *\r\n */");
            // Index used in the R{x}_ prefixes; it counts only registers that have a non-reserved
            // field, so it can differ from the list index i used for the defaults file.
            int x = 0;
            foreach (KeyValuePair<uint, Register> reg_pair in regs_by_add)
            {
                Register reg = reg_pair.Value;

                int count = 0;
                foreach (BaseBitsField field in reg.Fields)
                {
                    if (field.Name.ToUpper().Contains("RESERVED") == false)
                    {
                        count++;
                    }
                }
                // Registers whose fields are all reserved get no heading and do not advance x.
                if (count != 0)
                {
                    file.WriteLine();
                    file.WriteLine("/* " + reg.Name + " (" + ic_address + ") */");

                    // All value defines of a register come before all its mask and shift defines;
                    // reserved fields are skipped inside both helpers.
                    foreach (BaseBitsField field in reg.Fields)
                    {
                        writeFieldInfo(field, file, x);
                    }

                    foreach (BaseBitsField field in reg.Fields)
                    {
                        writeFieldMask(field, file, x);
                    }
                    x++;
                }
            }
            file.WriteLine("\r\n#endif");
         
            file.Close();

            // FileName now holds the "_REG.h" name, so this guard is built from "Dev_REG" for an
            // input of "Dev.h".
            String SF_Upper_Case_CF = CFormattedString(Path.GetFileNameWithoutExtension(FileName));

            String current_Frmw_stream = string.Format("#ifndef __{0}_H__\r\n", SF_Upper_Case_CF);
            current_Frmw_stream += string.Format("#define __{0}_H__\r\n\r\n", SF_Upper_Case_CF);

            Stream current_sm = File.Open(Path.Combine(path_name, curetn_file_name), FileMode.Create, FileAccess.Write);
            StreamWriter current_file = new StreamWriter(current_sm);

            current_file.Write(License_Header(curetn_file_name, "Current") + current_Frmw_stream);

            current_file.WriteLine("#include \"SigmaStudioFW.h\"");
            // This WriteLine overload formats, producing #include "Dev_REG.h".
            current_file.WriteLine("#include \"{0}\"", FileName);

            string str_DEVICE_ARCHITECTURE = "#define " + CFormattedString("DEVICE_ARCHITECTURE_" + chipname);
            str_DEVICE_ARCHITECTURE = str_DEVICE_ARCHITECTURE.PadRight(50, ' ');
            str_DEVICE_ARCHITECTURE += "\"" + chipname + "\"";
            current_file.WriteLine(str_DEVICE_ARCHITECTURE);

            string str_DEVICE_ADDR = "#define " + CFormattedString("DEVICE_ADDR_" + chipname);
            str_DEVICE_ADDR = str_DEVICE_ADDR.PadRight(50, ' ');
            // IC_Address is a string, so the X specifier has no effect and the text is written as
            // given after "0x".
            str_DEVICE_ADDR += string.Format("0x{0:X}", IC_Address);
            current_file.WriteLine(str_DEVICE_ADDR);

            current_file.WriteLine();
            current_file.WriteLine();

            // Get Register details
    
            for (int i = 0; i < Registers.Count; i++)
            {
                // Same reflection lookup as the first loop, in list order; here i gives the R{i}_
                // prefix.
                Register reg = (Register)C_code._assembly_properties.GetType().InvokeMember(Registers[i].Name.Replace(' ', '_').ToUpper(), BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, C_code._assembly_properties, null);

                current_file.WriteLine(string.Format("/* Register Default - {0} */", Registers[i].Name));

                string str_reg_name = "";
                str_reg_name = CFormattedString(Registers[i].Name);
                string str_reg_size = "";
                str_reg_size = string.Format("R{0}_{1}_SIZE", i, str_reg_name);
                current_file.WriteLine(string.Format("#define {0} {1}", str_reg_size, reg.BytesCount));

                string str_reg_default = string.Format("R{0}_{1}_Default", i, str_reg_name);
                current_file.WriteLine("RALDAREN_REG_TYPE " + str_reg_default + "[" + str_reg_size + "] = {");

                // Takes the text after the first 'b' and expects its second space-separated token
                // to hold at least 8 binary digits per byte; a shorter token makes Substring
                // throw.
                String[] data_string = reg.DataString.Split('b');
                String[] hex_value = data_string[1].Split(' ');

                List<String> hex_value_parsed = new List<string>();
                // Instead of obtaining hexa value as a continuous string, we parsed the string till we obtain an 8 bit binary value. 
                int string_pointer = 0;
                for (int z = 0; z < reg.BytesCount; z++)
                {
                    // Chunks are taken left to right, e.g. "0000000111111111" with BytesCount 2
                    // gives "00000001" then "11111111", written as 0x01, 0xFF.
                    hex_value_parsed.Add(hex_value[1].Substring(string_pointer, 8));
                    string_pointer += 8;
                }
                for (int j = 0; j < hex_value_parsed.Count; j++)
                {
                    long single_byte = BinToDecimal(hex_value_parsed[j]);
                    if (j > 0)
                    {
                        current_file.Write(", ");
                    }
                    String single_Byte_Hexvalue = single_byte.ToString("X");
                    // Pads each byte to two hex digits, e.g. 10 becomes "A" and is written as
                    // 0x0A.
                    if (single_Byte_Hexvalue.Length == 2)
                    {
                        single_Byte_Hexvalue = "0x" + single_Byte_Hexvalue;
                    }
                    else
                    {
                        single_Byte_Hexvalue = "0x0" + single_Byte_Hexvalue;
                    }
                    current_file.Write(single_Byte_Hexvalue);
                }

                current_file.WriteLine();
                current_file.WriteLine("};");
                current_file.WriteLine();
            }
          
            current_file.WriteLine("\r\n#endif");
            current_file.Close();
        }


        /// <summary>
        /// Strips a leading 'b', spaces, "0x", tabs and newlines, then sums digits from the right
        /// with doubling weights, e.g. "00000101" gives 1 + 4 = 5; empty input returns 0 and a
        /// non-digit character makes Convert.ToInt64 throw.
        /// </summary>
        private long BinToDecimal(String binaryNumber)
        {
            long num = 1;
            long def_value = 0;
            char[] charsToTrim = { 'b', ' ' };

            binaryNumber = binaryNumber.TrimStart(charsToTrim);
            binaryNumber = binaryNumber.TrimEnd(' ');
            binaryNumber = binaryNumber.Replace("0x", "");
            binaryNumber = binaryNumber.Replace("\t", "");
            binaryNumber = binaryNumber.Replace("\n", "");
            binaryNumber = binaryNumber.Replace(" ", "");

            for (int i = binaryNumber.Length - 1; i >= 0; i--)
            {
                long temp = Convert.ToInt64(binaryNumber[i].ToString());
                def_value += temp * num;
                num = num * 2;
            }
            return def_value;
        }
        /// <summary>
        /// Turns '.', '-' and spaces into underscores, upper-cases, then keeps only runs of A-Z,
        /// 0-9 and '_', e.g. "Power Ctrl.1(a)" becomes "POWER_CTRL_1A".
        /// </summary>
        public static string CFormattedString(string strName)
        {

            string StrResult = strName.Replace('.', '_');

            StrResult = StrResult.Replace("-", "_");
            StrResult = StrResult.Replace(' ', '_');
            StrResult = StrResult.ToUpper();

            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(StrResult, @"(?m:[_0-9A-Z]+)");
            string strBuilder = "";
            foreach (System.Text.RegularExpressions.Match match in matches)
                strBuilder += match.ToString();
            return strBuilder;
        }

        /// <summary>
        /// Builds the C comment block put at the top of each file, using the current local date and
        /// time for the created line and chipname in the description.
        /// </summary>
        private System.Text.StringBuilder License_Header(string projectName, string output_type)
        {
            // Get the base file name of the project file
            String prefix = Path.GetFileNameWithoutExtension(projectName);
            String cpYear = DateTime.Now.Year.ToString(), cpString = "";
            String strNow;

            strNow = String.Format("{0} {1}", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());

            // Print header comment
            cpString = "/*\r\n";
            cpString += string.Format(" * File:           {0}\r\n *\r\n", projectName);
            cpString += string.Format(" * Created:        {0}\r\n", strNow);
            // Any output_type other than "Main" or "Current" leaves out the description line.
            switch (output_type)
            {
                case "Main":
                    cpString += string.Format(" * Description:    {0} " + chipname + " control register definitions.\r\n", projectName);
                    break;

                case "Current":
                    cpString += string.Format(" * Description:    {0} " + chipname + " register default download data.\r\n", projectName);
                    break;
            }

            // Create string builder and write strings to file
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append(cpString);
            str.AppendLine(" *");
            str.AppendLine(" * This software is distributed in the hope that it will be useful,");
            str.AppendLine(" * but is distributed on an \"AS IS\" BASIS, WITHOUT WARRANTIES OR");
            str.AppendLine(" * CONDITIONS OF ANY KIND, without even the implied warranty of");
            str.AppendLine(" * MERCHANTABILITY or FITNESS FOR A PARTICULAR PURPOSE.");
            str.AppendLine(" *");
            str.AppendLine(" * This software may only be used to program products purchased from");
            str.AppendLine(" * Example Chip Company for incorporation by you into audio products that");
            str.AppendLine(" * are intended for resale to audio product end users. This software");
            str.AppendLine(" * may not be distributed whole or in any part to third parties.");
            str.AppendLine(" *");
            str.AppendLine(" * Copyright © " + cpYear + " Example Chip Company, Inc. All rights reserved.");
            str.AppendLine(" */");

            return str;
        }

        /// <summary>
        /// Writes ADDR, BYTE and VALUE defines for one register, each value starting at column 50
        /// unless the define name is longer.
        /// </summary>
        private static void writeRegInfo(Register reg, StreamWriter file)
        {
            string reg_fullname = CFormattedString(reg.Name);

            // Write headers for the writers
            string str_1 = "#define REG_" + reg_fullname + "_ADDR ";
            str_1 = str_1.PadRight(50, ' ');
            str_1 += string.Format("0x{0:X}", reg.Address);
            file.WriteLine(str_1);

            string str_2 = "#define REG_" + reg_fullname + "_BYTE ";
            str_2 = str_2.PadRight(50, ' ');
            str_2 += reg.MemField.BytesWrite;
            file.WriteLine(str_2);

            string str_3 = "";
            // Up to 32 bits the value comes from DataInt; wider registers use the register's own
            // hex text with leading 'x' and spaces trimmed, written after "0x" as text.
            if (reg.BitCount <= 32)
            {
                str_3 = string.Format("#define REG_" + reg_fullname + "_VALUE ");
                str_3 = str_3.PadRight(50, ' ');
                str_3 += string.Format("0x{0:X}", reg.DataInt);
            }
            else
            {
                string sData = reg.ToString("X", null);
                string sVal = sData.TrimStart('x', ' ');
                str_3 = string.Format("#define REG_" + reg_fullname + "_VALUE ");
                str_3 = str_3.PadRight(50, ' ');
                str_3 += string.Format("0x{0:X}", sVal);
            }

            file.WriteLine(str_3);
        }
        
        /// <summary>
        /// Writes one field's value define named R{reg_ix}_FIELD, skipping null arguments and names
        /// containing RESERVED.
        /// </summary>
        private static void writeFieldInfo(BaseBitsField field, System.IO.StreamWriter file, int reg_ix)
        {
            if (field == null || file == null)
                return;

            // Get the name of the field
            string field_name = CFormattedString(field.Name);

            if (field_name.Contains("RESERVED"))
                return;

            field_name = string.Format("R{0}_{1}", reg_ix, field_name);

            // Print field
            string str_1 = string.Format("#define {0} ", field_name);
            str_1 = str_1.PadRight(50, ' ');
            // Create a formatting control based upon the full set of numbers we wish to displace (say FF for a whole register)
            //  That number of F's will be reduced to the number of nibbles /4 used for the fields data
            //  e.g. if the nibble length of the data field is 8(bits) then 8/4 = 2 so 2 times 4bit num = 255
            //  Second = Hexform: X U for upper, X u for lower
            str_1 += string.Format("0x{0:X" +  (int)field.BitCount/4 + "}", field.Data);
            str_1 = str_1.PadRight(56, ' ');
            // If building the binary comment throws, the exception is dropped and the define is
            // still written without a comment.
            try{
                    string comment = "";
                    comment = Convert.ToString((int)(field.Data), 2);
                    comment = comment.PadLeft((int)field.BitCount, '0');

                    if (field.BitCount > 1){
                         str_1 += string.Format(" /* {2}b\t[{0}:{1}] */", field.BitPosRange.Max, field.BitPosRange.Min, comment);
                    }else{
                         str_1 += string.Format(" /* {1}b\t[{0}] */", field.BitPosRange.Min, comment);
                    }
                
            }
            catch
            {
            
            }
             file.WriteLine(str_1);
        }

        /// <summary>
        /// Writes MASK and SHIFT defines for one non-reserved field, using the same R{reg_ix}_
        /// prefix as writeFieldInfo so the names match.
        /// </summary>
        private static void writeFieldMask(BaseBitsField field, StreamWriter file, int reg_ix)
        {
            string field_name = CFormattedString(field.Name);

            if (field_name.Contains("RESERVED"))
                return;

            field_name = string.Format("R{0}_{1}", reg_ix, field_name);
            string str_1 = string.Format("#define {0}_MASK ", field_name);
            str_1 = str_1.PadRight(50, ' ');
            // Sets BitCount low bits and moves them up to the lowest bit position, e.g. 3 bits at
            // position 4 gives 7 << 4 = 0x70.
            long mask = ((long)Math.Pow(2, (int)field.BitCount) - 1) << (int)field.BitPosRange.Min;
            str_1 += string.Format("0x{0:X}", mask);
            file.WriteLine(str_1);

            str_1 = string.Format("#define {0}_SHIFT " , field_name);
            str_1 = str_1.PadRight(50, ' ');
            // The shift is the field's lowest bit position, the amount to move a value right after
            // masking.
            long shift = field.BitPosRange.Min;
            str_1 += string.Format("{0}", shift);
            file.WriteLine(str_1);
        }
    }
}
