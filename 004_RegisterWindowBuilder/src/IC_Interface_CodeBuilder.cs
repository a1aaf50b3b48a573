using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.CodeDom.Compiler;
using System.CodeDom;
using Microsoft.CSharp;
using Analog.BaseLib.IC;
using Analog.BaseLib;


namespace RegisterWindowBuilder
{
    [Serializable()]

    public class IC_Interface_CodeBuilder
    {
        private System.CodeDom.Compiler.CompilerResults results;
        private string m_Suffix = ".cs";
        // Class declaration
        public IC_Interface_CodeBuilder()
        {
        }

        // These functions define the type of file to create
        public void Create_The_Code(string currentDir, string register_class)
        {
            // Strip off the last part of the directory path comprised of the executable name
            int idx = currentDir.LastIndexOfAny(new[] { '\\', '/' });
            // Keeps everything up to and including the last separator, so the generated file goes
            // in the same folder; with no separator idx is -1 and the path becomes empty, which
            // writes to the working directory.
            currentDir = currentDir.Substring(0, idx + 1);

            // Create/overwrite new code file for the control interface
            Stream sm = File.Open(currentDir + "I" + register_class + m_Suffix, FileMode.Create);
            StreamWriter t = new StreamWriter(sm);

            // Create an instance of the compiler generator (i.e., .CS file)
            CSharpCodeProvider p = new CSharpCodeProvider();
            ICodeGenerator c = p.CreateGenerator();

            //Set Parameters of generator
            CodeGeneratorOptions opts = new CodeGeneratorOptions();

            // Set parameters for the compiler to create a .DLL
            CompilerParameters opts_p = new System.CodeDom.Compiler.CompilerParameters();

            // Instantiate the code compiler
            ICodeCompiler compiler = p.CreateCompiler();

            // Define compiler parameters
            opts_p.GenerateInMemory = true;
            opts_p.GenerateExecutable = false;

            // Add the using statements for the generated code
            string usingstatements =
"using RALDARENCtrls;" + "\r\n" +
"using LinkLib;" + "\r\n" +
"using Analog.FixInt;" + "\r\n" +
"using Analog.Data;" + "\r\n" +
"using Analog.BaseLib.Algorithm;" + "\r\n" +
"using Analog.BaseLib.Pin;" + "\r\n" +
"using Analog.BaseLib.IC;" + "\r\n" +
"using Analog.BaseLib;" + "\r\n" +
"using Analog.BaseLib.Channel;" + "\r\n" +
"using Analog.BaseLib.HWCommsCallback;" + "\r\n" +
"            ";

            // The using lines are written as a raw snippet before the namespace, so they land at
            // the top of the file outside it.
            CodeSnippetCompileUnit sn = new CodeSnippetCompileUnit(usingstatements);
            c.GenerateCodeFromCompileUnit(sn, t, opts);

            // Declare a new namespace to be used by objectives
            CodeNamespace ns = new CodeNamespace("RALDARENCtrls");
            CodeTypeDeclaration type_declaration = new CodeTypeDeclaration();

            // The type is an empty interface named "I" plus the register class, in namespace
            // RALDARENCtrls.
            type_declaration.IsInterface = true;

            type_declaration.Name = "I" + register_class;
            ns.Types.Add(type_declaration);

            c.GenerateCodeFromNamespace(ns, t, opts);

            // The writer must be flushed and closed before the file is read back, or the compiler
            // would see partial text.
            t.Flush();
            t.Close();
            sm.Close(); 

            // Create the DLL
            StreamReader re = new StreamReader(currentDir + "I" + register_class + m_Suffix);
            string sf = re.ReadToEnd(); 
            re.Close();
            // The assembly is built in memory only; compile errors are kept in results and never
            // thrown.
            results = 
                compiler.CompileAssemblyFromSource(opts_p, sf);
        }
    }
}
