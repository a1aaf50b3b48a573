/*
 * Generates C# source for a driver class named after a given register class, writes it to a file
 * beside a given path, then reads that file back and compiles it in memory. Create_The_Code writes
 * a using-directive header, then builds a CodeDOM class that inherits USBiHWDriver and carries
 * part and address attributes, and emits it into the same writer. The class's three methods are
 * verbatim text snippets: ProtocolInit stores an SPI map that SafeLoad and WriteSafeLoad read,
 * SafeLoad splits a package into pages, and WriteSafeLoad writes one page plus an eight-byte
 * trigger. ConvertToHex is an independent helper, and each Create_The_Code call overwrites both
 * the output file and the stored compile result.
 */
using System;
using System.IO;
using System.Resources;
using Microsoft.CSharp;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using Microsoft.Win32;

namespace RegisterWindowBuilder
{
    [Serializable()]
    public class USBiCodeBuilder
    {
        #region Class Variables

        /// <summary>
        /// Holds the results of compiling the generated source in the latest Create_The_Code call;
        /// each call replaces it.
        /// </summary>
        CompilerResults res;
        /// <summary>
        /// Extension appended to the generated file name, so register class "Amp" yields
        /// "Amp_USBi.cs".
        /// </summary>
        string m_Suffix = ".cs";

        #endregion Class Variables

        #region Constructors
        /// <summary>
        /// USBiCodeBuilder constructor - Used to create USBi version of IC Register Code
        /// </summary>
        public USBiCodeBuilder()
        {
        }
        #endregion Constructors

        #region Class Functions Public
        /// <summary>
        /// USBiCodeBuilder ConvertToHex - Used to convert ascii to hex code
        /// </summary>
        /// <param name="asciiString">  </param>
        /// <returns>string</returns>
        public string ConvertToHex(string asciiString)
        {
            // Grows by appending, so an empty input returns an empty string.
            string hex = "";
            foreach (char c in asciiString)
            {
                int tmp = c;
                // The character code goes through a decimal string and back to an unsigned
                // integer, then is printed as lowercase hex, at least two digits wide: "Az" gives
                // "417a". Codes above 0xFF print more than two digits, so the output is not a
                // fixed width per character.
                hex += String.Format("{0:x2}", (uint)System.Convert.ToUInt32(tmp.ToString()));
            }
            return hex;
        }

        /// <summary>
        /// USBiCodeBuilder Create_The_Code - Used to create USBi version of IC Register Code
        /// </summary>
        /// <param name="currentDir">  </param>
        public void Create_The_Code(string currentDir, string register_class, string IC_Address, int RegAddressSize)
        {
            // set up all the compiling and generating code
            int tempPos = currentDir.LastIndexOfAny(new[] { '\\', '/' });
            // Keeps the trailing separator so the file name can be appended directly; with no
            // separator, tempPos is -1 and the file lands in the working directory.
            currentDir = currentDir.Substring(0, tempPos + 1);

            // The name is the trimmed directory plus register_class plus "_USBi" and the suffix,
            // so "dir/regs.xml" with class "Amp" gives "dir/Amp_USBi.cs". FileMode.Create
            // overwrites any existing file.
            Stream OutStream = File.Open(currentDir + register_class + "_USBi" + m_Suffix, FileMode.Create);
            // The header and the namespace are both written through this one writer, so the file
            // holds them in that order.
            StreamWriter streamWriter = new StreamWriter(OutStream);

            CSharpCodeProvider cs = new CSharpCodeProvider();
            ICodeGenerator cg = cs.CreateGenerator(); ;
            CodeGeneratorOptions opts = new CodeGeneratorOptions();
            CompilerParameters cp = new CompilerParameters();
            ICodeCompiler ic = cs.CreateCompiler();
            // The assembly is built in memory as a library, not an executable, so compiling writes
            // no output assembly beside the source file.
            cp.GenerateInMemory = true;
            cp.GenerateExecutable = false;

            // Emitted as a raw snippet compile unit so these using directives appear at the top of
            // the file, ahead of the namespace. The generated code's types, such as BitVector32
            // from System.Collections.Specialized, resolve through them.
            string text1 = "using System;\r\n" +
                           "using System.Collections.Specialized;\r\n" +
                           "using System.Diagnostics;\r\n" +
                           "using System.Timers;\r\n" +
                           "using System.Collections;\r\n" +
                           "using System.Collections.Generic;\r\n" +
                           "using System.Runtime.InteropServices;\r\n" +
                           "using System.Runtime.Serialization;\r\n" +
                           "using System.ComponentModel;\r\n" +
                           "using System.Windows.Forms;\r\n" +
                           "using System.Threading;\r\n" +
                           "using Analog.BaseLib.IC;\r\n" +
                           "using Analog.BaseLib.Channel;\r\n" +
                           "using Analog.FixInt;\r\n" +
                           "using Analog.Data;\r\n" +
                           "using EvviNex;\r\n" +
                           "using Analog.BaseLib;\r\n" +
                           "            ";

            CodeSnippetCompileUnit csu = new CodeSnippetCompileUnit(text1);
            // Must run before the namespace is generated, because both go through the same writer
            // and the using directives have to precede the namespace in the compiled text.
            cg.GenerateCodeFromCompileUnit(csu, streamWriter, opts);

            CodeNamespace nmspace = new CodeNamespace("RegisterWindowBuilderIC");

            CodeTypeDeclaration classdef = new CodeTypeDeclaration();
            classdef.IsClass = true;
            classdef.Name = register_class + "_USBi";
            // Added by name, so the base type is only resolved at compile time. The snippet code
            // uses spiSpecMap, WriteData, GetAddresses and SetPackPartProtocol without declaring
            // them in the generated class.
            classdef.BaseTypes.Add("USBiHWDriver");

            //CustomAttribute
            classdef.CustomAttributes.Add(new CodeAttributeDeclaration(
                "PartNumber",
                new CodeAttributeArgument(new CodePrimitiveExpression(
                register_class))));
            // A snippet expression is emitted verbatim as a member reference, whereas the
            // PartNumber argument above uses a primitive expression and so becomes a quoted string
            // literal.
            classdef.CustomAttributes.Add(new CodeAttributeDeclaration(
                "PCprotocol",
                new CodeAttributeArgument(new CodeSnippetExpression(
                "PCprotocol.USBi"))));
            classdef.CustomAttributes.Add(new CodeAttributeDeclaration(
                "PartProtocol",
                new CodeAttributeArgument(new CodeSnippetExpression(
                "PartProtocol.All"))));

            //Ex. [PartAddresses(0x94, 0x96, 0x90, 0x92)]
            
            int Address1, Address2, Address3, Address4;

            // IC_Address must be plain hex digits; NumberStyles.HexNumber accepts no "0x" prefix,
            // and a bad value throws FormatException.
            Address1 = (int.Parse(IC_Address, System.Globalization.NumberStyles.HexNumber));
            // The four addresses step by two from the parsed base: "68" gives 0x68, 0x6A, 0x6C and
            // 0x6E, in the order the comments below assign.
            Address2 = Address1 + 0x2;
            Address3 = Address2 + 0x2;
            Address4 = Address3 + 0x2;

            // Each value is written as "0x" plus uppercase hex through a snippet, so the attribute
            // receives integer literals rather than strings.
            CodeAttributeArgument[] CodeAttributeArgumentList = new CodeAttributeArgument[]{
            new CodeAttributeArgument(new CodeSnippetExpression("0x" + Address1.ToString("X"))),     //The hardcoded parameter write address.
            new CodeAttributeArgument(new CodeSnippetExpression("0x" + Address2.ToString("X"))),     //The hardcoded parameter read address.
            new CodeAttributeArgument(new CodeSnippetExpression("0x" + Address3.ToString("X"))),    //The safeload write address.
            new CodeAttributeArgument(new CodeSnippetExpression("0x" + Address4.ToString("X")) )    //The safeload read address.
            };

            classdef.CustomAttributes.Add((new CodeAttributeDeclaration("PartAddresses", CodeAttributeArgumentList)));      

            
            // The attribute is emitted only when the size differs from 2, so a size of 2 leaves it
            // out. RegAddressSize 1 produces [AddressByteLength(1)].
            if (RegAddressSize != 2)
             classdef.CustomAttributes.Add(new CodeAttributeDeclaration(
              "AddressByteLength",
              new CodeAttributeArgument(new CodeSnippetExpression(
              RegAddressSize.ToString()))));

            #region Methods
            CodeMemberMethod method1 = new CodeMemberMethod();
            method1.Name = "ProtocolInit";
            method1.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            method1.Parameters.Add(new CodeParameterDeclarationExpression("RegisterGroup", "reg"));
            // Casts the group to SigmaRegisters and keeps its SpiMap in spiSpecMap, which the
            // generated SafeLoad and WriteSafeLoad both read. They therefore depend on this having
            // run first.
            method1.Statements.Add(new CodeSnippetStatement("spiSpecMap = ((SigmaRegisters)reg).SpiMap;"));

            CodeMemberMethod method2 = new CodeMemberMethod();
            method2.Name = "SafeLoad";
            // Family emits the method as protected; together with Override it must match a member
            // in the base type for the compile to succeed.
            method2.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            method2.ReturnType = new CodeTypeReference(typeof(System.Boolean));
            method2.Parameters.Add(new CodeParameterDeclarationExpression("Analog.BaseLib.IC.Package", "pack"));
            method2.Statements.Add(new CodeSnippetStatement("MemoryField safeLoadDataMemField = ((SigmaSpiSpecMap)spiSpecMap).SafeLoadDataRegs;"));
            method2.Statements.Add(new CodeSnippetStatement("int numSafeLoad = (int)safeLoadDataMemField.Size;"));
            method2.Statements.Add(new CodeSnippetStatement("SetPackPartProtocol(pack);"));
            method2.Statements.Add(new CodeSnippetStatement("MemoryField field = spiSpecMap.GetMemoryField(pack.address);"));
            method2.Statements.Add(new CodeSnippetStatement("int bytesPerWord = spiSpecMap.ParameterRam.BytesWrite;"));
            // zeroPadding is how many bytes each safeload data register holds beyond one word.
            // With 5-byte registers and 4-byte words it is 1.
            method2.Statements.Add(new CodeSnippetStatement("int zeroPadding = safeLoadDataMemField.BytesWrite - spiSpecMap.ParameterRam.BytesWrite;"));
            // Picks the word width from the memory region that holds pack.address: parameter RAM
            // first, then target RAM, which is checked only when the map is a SpiSpecMap1940. Any
            // other address returns false without writing.
            method2.Statements.Add(new CodeSnippetStatement("if (spiSpecMap.ParameterRam.Contain(pack.address))"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            method2.Statements.Add(new CodeSnippetStatement("bytesPerWord = spiSpecMap.ParameterRam.BytesWrite;"));
            method2.Statements.Add(new CodeSnippetStatement("zeroPadding = safeLoadDataMemField.BytesWrite - spiSpecMap.ParameterRam.BytesWrite;"));
            method2.Statements.Add(new CodeSnippetStatement("}"));
            method2.Statements.Add(new CodeSnippetStatement("else if (spiSpecMap is SpiSpecMap1940)"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            method2.Statements.Add(new CodeSnippetStatement("MemoryField targetRam = ((SpiSpecMap1940)spiSpecMap).TargetRam;"));
            method2.Statements.Add(new CodeSnippetStatement("if (targetRam.Contain(pack.address))"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            method2.Statements.Add(new CodeSnippetStatement("bytesPerWord = targetRam.BytesWrite;"));
            method2.Statements.Add(new CodeSnippetStatement("zeroPadding = safeLoadDataMemField.BytesWrite - targetRam.BytesWrite;"));
            method2.Statements.Add(new CodeSnippetStatement("}"));
            method2.Statements.Add(new CodeSnippetStatement("else"));
            method2.Statements.Add(new CodeSnippetStatement("return false;"));
            method2.Statements.Add(new CodeSnippetStatement("}"));
            method2.Statements.Add(new CodeSnippetStatement("else"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            method2.Statements.Add(new CodeSnippetStatement("return false;"));
            method2.Statements.Add(new CodeSnippetStatement("}"));
            method2.Statements.Add(new CodeSnippetStatement(" "));
            // blength is the byte count of one full page, one word per safeload register.
            method2.Statements.Add(new CodeSnippetStatement("int blength = numSafeLoad * bytesPerWord;"));
            method2.Statements.Add(new CodeSnippetStatement("int numOfFullPage = pack.values.Length / blength; // break up value array into Pages of five"));
            method2.Statements.Add(new CodeSnippetStatement("byte[] addresses;"));
            // With fewer bytes than one page, everything goes out as page 0. Integer division
            // drops trailing bytes that do not make a whole word.
            method2.Statements.Add(new CodeSnippetStatement("if (numOfFullPage < 1)"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            method2.Statements.Add(new CodeSnippetStatement("int pages = pack.values.Length / bytesPerWord;"));
            method2.Statements.Add(new CodeSnippetStatement("addresses = GetAddresses(pack, pages, true);"));
            method2.Statements.Add(new CodeSnippetStatement("return WriteSafeLoad(0, pages, zeroPadding, addresses, pack);"));
            method2.Statements.Add(new CodeSnippetStatement("}"));
            method2.Statements.Add(new CodeSnippetStatement("else"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            // Worked case: 5 safeload registers with 4-byte words give blength 20. Then 48 value
            // bytes give 2 full pages and a remainder of 8, so 3 address pairs are fetched and
            // pages 0, 1 and 2 carry 5, 5 and 2 words.
            method2.Statements.Add(new CodeSnippetStatement("int remainder = pack.values.Length % blength;  // leftover"));
            method2.Statements.Add(new CodeSnippetStatement("addresses = GetAddresses(pack, numOfFullPage + ((remainder == 0) ? 0 : 1), true);"));
            method2.Statements.Add(new CodeSnippetStatement("bool bWriteError = false;"));
            method2.Statements.Add(new CodeSnippetStatement(" "));
            // A failed page does not stop the loop; every page is still attempted, and the failure
            // only shows in the final return value.
            method2.Statements.Add(new CodeSnippetStatement("for (int z = 0; z < numOfFullPage; z++)"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            method2.Statements.Add(new CodeSnippetStatement("if (!WriteSafeLoad(z, numSafeLoad, zeroPadding, addresses, pack))"));
            method2.Statements.Add(new CodeSnippetStatement("bWriteError = true;"));
            method2.Statements.Add(new CodeSnippetStatement("}"));
            method2.Statements.Add(new CodeSnippetStatement(" "));
            method2.Statements.Add(new CodeSnippetStatement("if (remainder > 0)"));
            method2.Statements.Add(new CodeSnippetStatement("{"));
            // The partial page follows the full pages, and its word count is the leftover bytes
            // divided by the word width.
            method2.Statements.Add(new CodeSnippetStatement("if (!WriteSafeLoad(numOfFullPage, remainder / bytesPerWord, zeroPadding, addresses, pack))"));
            method2.Statements.Add(new CodeSnippetStatement("bWriteError = true;"));
            method2.Statements.Add(new CodeSnippetStatement("}"));
            method2.Statements.Add(new CodeSnippetStatement(" "));
            method2.Statements.Add(new CodeSnippetStatement("return !bWriteError;"));
            method2.Statements.Add(new CodeSnippetStatement("}"));

            CodeMemberMethod method3 = new CodeMemberMethod();
            method3.Name = "WriteSafeLoad";
            method3.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            method3.ReturnType = new CodeTypeReference(typeof(System.Boolean));
            method3.Parameters.Add(new CodeParameterDeclarationExpression("System.Int32", "pageNum"));
            method3.Parameters.Add(new CodeParameterDeclarationExpression("System.Int32", "numWordinPage"));
            method3.Parameters.Add(new CodeParameterDeclarationExpression("System.Int32", "zeroPading"));
            method3.Parameters.Add(new CodeParameterDeclarationExpression("System.Byte[]", "addresses"));
            // With one pack, all words come from that pack; with several, each pack supplies one
            // word, indexed by page and position.
            method3.Parameters.Add(new CodeParameterDeclarationExpression("params Analog.BaseLib.IC.Package[]", "packs"));
            method3.Statements.Add(new CodeSnippetStatement("MemoryField safeLoadDataMemField = ((SigmaSpiSpecMap)spiSpecMap).SafeLoadDataRegs;"));
            method3.Statements.Add(new CodeSnippetStatement("MemoryField safeLoadAddressMemField = ((SigmaSpiSpecMap)spiSpecMap).SafeLoadAddressRegs;"));
            method3.Statements.Add(new CodeSnippetStatement("int numSafeLoad = (int)safeLoadDataMemField.Size;"));
            // Sized for one full register width per word, zero padding included: 5 words with
            // 5-byte registers give 25 bytes, and k ends equal to this length.
            method3.Statements.Add(new CodeSnippetStatement("byte[] safeLoadData = new byte[(numWordinPage * safeLoadDataMemField.BytesWrite)];"));
            method3.Statements.Add(new CodeSnippetStatement("int k = 0;"));
            method3.Statements.Add(new CodeSnippetStatement("for (int i = 0; i < numWordinPage; i++)"));
            method3.Statements.Add(new CodeSnippetStatement("{"));
            method3.Statements.Add(new CodeSnippetStatement("for (int z = 0; z < safeLoadDataMemField.BytesWrite; z++)"));
            method3.Statements.Add(new CodeSnippetStatement("{"));
            // Each register gets zeroPading zero bytes, then one word. With one pack, words are read
            // in sequence from its values at word-width steps; with several packs, each pack
            // supplies exactly one word from its first bytes.
            method3.Statements.Add(new CodeSnippetStatement("safeLoadData[k] = (z < zeroPading) ? (byte)0 : (packs.Length == 1) ?"));
            // Single-pack index example: 5 registers, BytesWrite 5 and zeroPading 1 give 4-byte
            // words. Page 1, word 2, byte z 3 then reads values[((1*5+2)*4)+3-1] = values[30].
            method3.Statements.Add(new CodeSnippetStatement("packs[0].values[((pageNum * numSafeLoad + i) * (safeLoadDataMemField.BytesWrite - zeroPading)) + z - zeroPading]"));
            method3.Statements.Add(new CodeSnippetStatement(": packs[pageNum * numSafeLoad + i].values[z - zeroPading];"));
            method3.Statements.Add(new CodeSnippetStatement("k++;"));
            method3.Statements.Add(new CodeSnippetStatement("}"));
            method3.Statements.Add(new CodeSnippetStatement("}"));
            method3.Statements.Add(new CodeSnippetStatement(" "));
            method3.Statements.Add(new CodeSnippetStatement("bool bWriteError = false;"));
            // The data registers are written before the trigger block. A failed data write still
            // lets the trigger be written, and the failure is reported only through the return
            // value.
            method3.Statements.Add(new CodeSnippetStatement("if (!WriteData(safeLoadDataMemField.Start, 0, safeLoadData, k))"));
            method3.Statements.Add(new CodeSnippetStatement("bWriteError = true;"));
            method3.Statements.Add(new CodeSnippetStatement(" "));
            // The trigger is 8 bytes: bytes 0, 1, 4 and 5 are zero, bytes 2 and 3 are this page's
            // address pair, and bytes 6 and 7 come from the word count through the BitVector32
            // indexer keyed by byte1 and byte0.
            method3.Statements.Add(new CodeSnippetStatement("byte[] safeLoadTriger = new byte[8];"));
            method3.Statements.Add(new CodeSnippetStatement("BitVector32 safeloadsize = new BitVector32(numWordinPage);"));
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[0] = 0x00;"));
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[1] = 0x00;"));
            // The address array holds two bytes per page, so page 2 reads entries 4 and 5.
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[2] = addresses[((pageNum /** numSafeLoad*/) * 2)];"));
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[3] = addresses[((pageNum /** numSafeLoad*/) * 2) + 1]; //address"));
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[4] = 0x00;"));
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[5] = 0x00;"));
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[6] = (byte)safeloadsize[byte1];"));
            method3.Statements.Add(new CodeSnippetStatement("safeLoadTriger[7] = (byte)safeloadsize[byte0]; // number of words per page"));
            method3.Statements.Add(new CodeSnippetStatement(" "));
            // Goes to the start of the safeload address registers, a different region from the
            // data written above.
            method3.Statements.Add(new CodeSnippetStatement("if (!WriteData(safeLoadAddressMemField.Start, 0, safeLoadTriger, 8))"));
            method3.Statements.Add(new CodeSnippetStatement("bWriteError = true;"));
            method3.Statements.Add(new CodeSnippetStatement("return !bWriteError;"));
            method3.Statements.Add(new CodeSnippetStatement(" "));

            // The order members are added sets their order in the generated file.
            classdef.Members.Add(method1);
            classdef.Members.Add(method2);
            classdef.Members.Add(method3);
            #endregion

            nmspace.Types.Add(classdef);

            // Appends the namespace and class after the header already in the writer.
            cg.GenerateCodeFromNamespace(nmspace, streamWriter, opts);

            streamWriter.Flush();

            // Closing releases the exclusive handle File.Open took, so the reader below can open
            // the file and see all the flushed text.
            streamWriter.Close();
            OutStream.Close();

            // The compiler gets the file's full text, header and namespace together, as one source
            // string.
            StreamReader sr = new StreamReader(currentDir + register_class + "_USBi" + m_Suffix);
            string strFile = sr.ReadToEnd();
            sr.Close();

            // Compile errors are collected in the returned CompilerResults, stored in res, rather
            // than thrown, so callers have to inspect res to learn whether the build succeeded.
            res = ic.CompileAssemblyFromSource(cp, strFile);
        }
        #endregion Class Functions Public

    }
}
