/*
 * Generates C# source for a register map from a list of register modules, compiles it in memory,
 * and keeps an instance of the compiled registers class. The constructor does all the work in one
 * pass. It builds two CodeDOM classes: a memory-field map, and a registers class whose
 * CreateRegisters method declares one field object per bit field and one Register per register. It
 * writes them after a using block to a .cs file, then reads that file back and compiles it. While
 * emitting fields it records which UI control binds to each field and counts sliders; that data
 * goes to RegWinCode and the other builders only after a successful compile, and GetTheRWAssembly
 * hands back the instance made at the very end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Runtime.InteropServices;


namespace RegisterWindowBuilder
{
    /// <summary>
    /// All work happens in the constructor. Once it returns normally, _assembly_properties holds
    /// the compiled registers object and the four builder fields hold the objects that wrote the
    /// extra outputs. The per-register metadata is kept in the plain nested structs below rather
    /// than in the input types.
    /// </summary>
    [Serializable]
    public class CodeBuilder
    {
        /// <summary>
        /// Chosen per emitted field: BindDataBool for single-bit CheckBox and CheckBoxRO fields,
        /// BindDataName for every ComboBox (single-bit BoolField or multi-bit IntListField), and
        /// BindDataString for Slider and NumericTxbx fields of any length.
        /// </summary>
        public enum BindingType{BindDataBool, BindDataName, BindDataString};

        /// <summary>
        /// Set only at the end of a successful constructor run. It stays null when compilation
        /// reports errors, and it is also null if CreateInstance cannot find the type by the name
        /// built from the class prefix.
        /// </summary>
        public object _assembly_properties = null;

        /// <summary>
        /// Holds the result of compiling the generated source; its Errors collection decides
        /// whether the rest of the constructor runs and its CompiledAssembly supplies the instance.
        /// </summary>
        private CompilerResults results;
        private CompilerResults cr;
        
        /// <summary>
        /// The generated registers class name, the possibly "A"-prefixed base name plus
        /// "Registers"; RegWinCode receives it so its output can refer to the compiled type.
        /// </summary>
        public String _register_Class_Name;

        /// <summary>
        /// The four builders are created first in the constructor but are only asked to write their
        /// code after the register source compiles; on a compile error they stay unused.
        /// </summary>
        public RegWinCodeBuilder RegWinCode;
        public IC_CodeBuilder IC_Code;
        public IC_Interface_CodeBuilder IC_Interface;
        public USBiCodeBuilder USBi_Code;

        /// <summary>
        /// Incremented once for every Slider field in every register and module, whatever its
        /// length, and handed to RegWinCode.SliderCount before that builder runs.
        /// </summary>
        private int _slider_count = 0;
        private int _knob_count = 0;
        /// <summary>
        /// Filled with one RegWinRegisters entry per module, in module order, including modules
        /// with no registers, and passed whole to RegWinCode.Create_The_Code.
        /// </summary>
        private  List<RegWinRegisters> AllElements = new List<RegWinRegisters>();
        /// <summary>
        /// Used for the three paths of the generated file: the write, the read back and the delete,
        /// which must all name the same file.
        /// </summary>
        private String m_Suffix = ".cs";

        /// <summary>
        /// One module's worth of UI metadata: the module name and one RegisterElements per
        /// register, in the order the module lists them.
        /// </summary>
        public struct RegWinRegisters
        {
            public List<RegisterElements> Register;
            public String ModuleMember;

        }

        /// <summary>
        /// Per-register UI metadata held as lists, one entry per field that gets a control. The
        /// lists do not all line up by index. Setting gets two tags per single-bit settings field.
        /// UIMaxValue, UIMinValue, UIIncrementValue and Length are filled only for sliders when the
        /// register has max values. UIDescription, UINote, UIScale, UIOffset and UIPolarity are not
        /// allocated by the constructor, so they stay null.
        /// </summary>
        public struct RegisterElements 
        {
            /// <summary>
            /// Register name with spaces turned into underscores, the same form used for the map
            /// member and the property name.
            /// </summary>
            public String RegisterName;
            /// <summary>
            /// Raw field name with spaces kept, as it appears in the generated field constructor's
            /// display string.
            /// </summary>
            public List<String> GetFieldParameter; 
            /// <summary>
            /// Name of the generated field class for this entry: IntField, BoolField or
            /// IntListField.
            /// </summary>
            public List<String> _Type; 
            public List<BindingType> BindingType;
            /// <summary>
            /// Field name with underscores plus a control suffix: "_sldr", "_nmtxbx", "_cmbx", or
            /// "_ckbx" or "_btsw" depending on the CellFrame checkbox flag.
            /// </summary>
            public List<String> CtrlName; 
            /// <summary>
            /// Field bit length as text, added only together with a slider's max, min and increment
            /// values.
            /// </summary>
            public List<String> Length; 
            public List<String> Description; 
            public List<String> ToolTip; 
            public List<String> UIDescription; 
            public List<String> UINote; 
            public List<String> UIUnits; 
            public List<String> UIScale; 
            public List<String> UIOffset; 
            public List<String> UIMaxValue; 
            public List<String> UIMinValue; 
            public List<String> UIIncrementValue; 
            public List<String> UIPolarity;
            /// <summary>
            /// Setting tags for single-bit BoolFields, two per field in the order low index then
            /// next index.
            /// </summary>
            public List<String> Setting; 
        }

        /// <summary>
        /// Reused working copies: a fresh RegWinRegisters is made per module and a fresh
        /// RegisterElements per module. Because RegisterElements is a struct, adding it to a list
        /// stores a copy that still shares the list objects, which is why each register allocates
        /// new lists before filling them.
        /// </summary>
        private RegWinRegisters _the_registers;
        private RegisterElements _register_elements;

        /// <summary>
        /// name[1] is the base name for the generated classes and files, and name[0] is the file
        /// name joined to the directory for the export step. currentdir is a file path whose
        /// directory part is used. IC_Address goes to the USBi and export builders, and cf supplies
        /// the checkbox style, IsDsp and the register address size. name[1] must not be empty,
        /// because Substring(0, 1) below throws on an empty string.
        /// </summary>
        public CodeBuilder(String[] name, String currentdir, String IC_Address, List<RegWin.RegisterModule> Modules, CellFrame cf)
        {

            RegWinCode = new RegWinCodeBuilder();
            RegWinCode.Reg_Class_Name = name[1];
            IC_Code = new IC_CodeBuilder();
            IC_Interface = new IC_Interface_CodeBuilder();
            USBi_Code = new USBiCodeBuilder();

            // This keeps the directory part including its trailing separator. With no separator,
            // LastIndexOfAny returns -1 and the directory becomes empty, so the current directory is
            // used.
            int code_here = currentdir.LastIndexOfAny(new[] { '\\', '/' });
            // For example, "C:\work\chip.xml" gives code_here 7 and currentdir "C:\work\".
            currentdir = currentdir.Substring(0, (code_here + 1));
            // Create a place to save our code
            String ffile = Path.Combine(currentdir, name[0]);
            // FileMode.Create replaces any existing file. With currentdir "C:\work\" and name[1]
            // "Chip", the file is "C:\work\ChipRegisters.cs".
            Stream streamIn = File.Open(currentdir + name[1] + "Registers" + m_Suffix, FileMode.Create);
            StreamWriter writer = new StreamWriter(streamIn);

            // Set up the code generator and the compiler
            CSharpCodeProvider codeProvider = new CSharpCodeProvider();
            ICodeGenerator provider = codeProvider.CreateGenerator();
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            CompilerParameters cp = new CompilerParameters();
            ICodeCompiler codecompiler = codeProvider.CreateCompiler();
            // The assembly is built in memory rather than written to disk;
            // results.CompiledAssembly is used directly below.
            cp.GenerateInMemory = true;
            cp.GenerateExecutable = false;
            // The generated code uses types from these assemblies, including three non-framework
            // libraries resolved by file name. If any cannot be found, compilation reports errors
            // and the constructor stops at the error branch.
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            cp.ReferencedAssemblies.Add("DataLib.dll");
            cp.ReferencedAssemblies.Add("FixIntLib.dll");
            cp.ReferencedAssemblies.Add("System.Drawing.dll");
            cp.ReferencedAssemblies.Add("BaseLib.dll");

            // Write the using directives at the top of the file
            String usings = "using System;\r\n" +
                            "using System.Collections.Generic;\r\n" +
                            "using System.ComponentModel;\r\n" +
                            "using System.Drawing;\r\n" +
                            "using System.Text;\r\n" +
                            "using Analog.Data;\r\n" +
                            "using System.Windows.Forms;\r\n" +
                            "using Analog.FixInt;\r\n" +
                            "using Analog.BaseLib.IC;\r\n" +
                            "using Analog.BaseLib;\r\n" +
                            "using System.Collections.Specialized;\r\n" +
                            "            ";
            // A snippet compile unit is written out verbatim. Generating it to the writer before
            // the namespace puts the using block at the top of the file.
            CodeSnippetCompileUnit header = new CodeSnippetCompileUnit(usings);
            provider.GenerateCodeFromCompileUnit(header, writer, options);

            //   Create namespace object
            CodeNamespace mynamespace = new CodeNamespace("RegisterWindowBuilderIC");
            // The memory-field map class: one public MemoryField member per register, all assigned
            // in its constructor from each register's address range, read/write values and alias.
            CodeTypeDeclaration reg_specmap = new CodeTypeDeclaration();
            reg_specmap.IsClass = true;
            reg_specmap.BaseTypes.Add("SigmaSpiSpecMap");
            String first = "";

            // A C# identifier cannot start with a digit, so a base name beginning with one gets an
            // "A" prefix. For example, "3Chip" becomes "A3Chip", giving the classes A3ChipSpecMap
            // and A3ChipRegisters, while "Chip" stays as it is.
            switch ((name[1].Substring(0,1)))
            {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                    first = "A" + name[1];
                    break;
                default:
                    first = name[1];
                    break;
            }

            reg_specmap.Name = first + "SpecMap";
            reg_specmap.TypeAttributes = System.Reflection.TypeAttributes.Public;

            CodeConstructor SpefMap_con = new CodeConstructor();
            SpefMap_con.Attributes = MemberAttributes.Public;
            SpefMap_con.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression());
            
            // j counts modules so that the first field of the first module opens the outer "Memory
            // Field Declarations" region. Each module opens its own region on its first register
            // and closes it on its last, and the last module's last register also closes the outer
            // region. A module with no registers emits no region at all.
            int j = 0;
            for (int i = 0; i < Modules.Count; i++)
            {
                String reg_comment = ("Memory Field declarations for: " + Modules[i].Name);
                String Cbegin = "start";
                int k = 0;
                foreach (RegWin.RegisterInfo m in Modules[i].Register)
                {
                    CodeMemberField ct2;
                    // Only spaces are replaced, so the register name must otherwise already be a
                    // valid identifier for the generated code to compile.
                    ct2 = new CodeMemberField("MemoryField", m.Name.Replace(' ', '_'));
                    if (Cbegin == "start")
                    {
                        if (j == 0)
                        {
                            ct2.StartDirectives.Add(new CodeRegionDirective(CodeRegionMode.Start, "Memory Field Declarations"));
                        }

                        ct2.StartDirectives.Add(new CodeRegionDirective(CodeRegionMode.Start, reg_comment));
                    }
                    Cbegin = "in_progress";
                    ct2.Attributes = MemberAttributes.Public;

                    reg_specmap.Members.Add(ct2);
                    
                    if (k == Modules[i].Register.Count-1)
                    {
                        ct2.EndDirectives.Add(new CodeRegionDirective(CodeRegionMode.End, ""));

                        if (j == Modules.Count - 1)
                        {
                            ct2.EndDirectives.Add(new CodeRegionDirective(CodeRegionMode.End, ""));
                        }
                    }
                    k++;
                }
                j++;
            }

            // Snippet statements are emitted as raw lines, so #region and #endregion directives
            // can be placed inside the constructor body this way.
            SpefMap_con.Statements.Add(new CodeSnippetStatement("#region Memory Field assignments"));
            for (int i = 0; i < Modules.Count; i++)
            {
                String reg_comment = ("#region Memory Field assignments for: " + Modules[i].Name);
                String reg_comment2 = "#endregion";
                String Cbegin = "start";

                int k = 0;
                foreach (RegWin.RegisterInfo m in Modules[i].Register)
                {
                    if (Cbegin == "start")
                    {
                        SpefMap_con.Statements.Add(new CodeSnippetStatement(reg_comment));
                    }
                    Cbegin = "in_progress";
                    // Every value is joined by string conversion, so each must already read as
                    // valid C# source text. Only the alias is wrapped in quotes, and a quote
                    // inside it would end the string literal early.
                    SpefMap_con.Statements.Add(new CodeSnippetStatement(m.Name.Replace(' ', '_') + " = new MemoryField(" + m.Address_Start + ", " + m.Address_Stop + ", " + m.Write + ", " + m.Read + ", " + '"' + m.Alias + '"' + ");"));
                    if (k == Modules[i].Register.Count - 1)
                    {
                        SpefMap_con.Statements.Add(new CodeSnippetStatement(reg_comment2));
                    }
                    k++;
                }
            }
            SpefMap_con.Statements.Add(new CodeSnippetStatement("#endregion"));
            reg_specmap.Members.Add(SpefMap_con);
            //----------------------------------------------------------------------------------------------
            // This is where the register_Class_one starts
            //----------------------------------------------------------------------------------------------
            // Create Type, Classs, attributes, and name
            CodeTypeDeclaration settings = new CodeTypeDeclaration();
            settings.IsClass = true;
            settings.BaseTypes.Add("SigmaRegisters");

            settings.Name = first + "Registers";
            _register_Class_Name = (first + "Registers");

            
            settings.TypeAttributes = System.Reflection.TypeAttributes.Public;

            // constructor
            CodeConstructor con = new CodeConstructor();

            // The two-argument constructor forwards owner and name to the base class, then calls
            // CreateRegisters and only after that assigns the inherited _spiMap to a new map.
            // CreateRegisters builds its own local map rather than using _spiMap.
            con.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "owner"));
            con.Parameters.Add(new CodeParameterDeclarationExpression("System.String", "name"));
            con.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression("owner"));
            con.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression("name"));
            con.Attributes = MemberAttributes.Public;

            // A public parameterless constructor is needed because Assembly.CreateInstance(string)
            // below calls the default constructor. This one runs CreateRegisters but does not
            // assign _spiMap.
            CodeConstructor base2 = new CodeConstructor();
            base2.Statements.Add(new CodeSnippetStatement("CreateRegisters();"));
            base2.Attributes = MemberAttributes.Public;

            con.Statements.Add(new CodeSnippetStatement("CreateRegisters();"));
            con.Statements.Add(new CodeSnippetStatement("_spiMap = new " + reg_specmap.Name + "();"));

            // Create CreateRegisters Method
            CodeMemberMethod CreateRegisters = new CodeMemberMethod();
            CreateRegisters.Name = "CreateRegisters";
            CreateRegisters.Attributes = MemberAttributes.Public;

            // Type names used when composing generated statements: the local map variable, the
            // integer, integer-list and boolean field classes, and the name/value pair class.
            String map = "map";
            String intf = "IntField";
            String intlf = "IntListField";
            String boolf = "BoolField";
            String ni = "NameInt";

            // A local map instance inside CreateRegisters; each generated Register statement reads
            // its memory field as map.<register name with underscores>.
            CreateRegisters.Statements.Add(new CodeSnippetStatement(reg_specmap.Name+" "+map+" = new "+reg_specmap.Name+"();"));

            int i2 = 0;
            // A public string field in the generated class that the generated code does not
            // assign.
            CodeMemberField me = new CodeMemberField("System.String", "IC_Type");
            settings.Members.Add(me);

            CreateRegisters.Statements.Add(new CodeSnippetStatement("#region Register Definition"));
            // i2 plays the role j played above for the field, property and CreateRegisters
            // regions. The same Cbegin flag drives all three region openings, so it must change
            // only after the property region check further down.
            for (int i = 0; i < Modules.Count; i++)
            {
                String reg_comment = ("Register Declaration for: "+Modules[i].Name);
                String Cbegin = "start";

                // To help with serialization issues, let copy the list into an identical structure
                _the_registers = new RegWinRegisters();
                _the_registers.ModuleMember = Modules[i].Name;
                _the_registers.Register = new List<RegisterElements>();
                _register_elements = new RegisterElements();
                int k = 0;
                foreach (RegWin.RegisterInfo m in Modules[i].Register)
                {
                    // Each register gets new lists before they are filled. UIDescription, UINote,
                    // UIScale, UIOffset and UIPolarity are not set here, so they keep whatever the
                    // module-level new RegisterElements left in them, which is null.
                    _register_elements.RegisterName = m.Name.Replace(' ', '_');
                    _register_elements.GetFieldParameter = new List<String>();
                    _register_elements._Type = new List<String>();
                    _register_elements.BindingType = new List<BindingType>();
                    _register_elements.CtrlName = new List<String>();
                    _register_elements.Description = new List<String>();
                    _register_elements.ToolTip = new List<String>();
                    _register_elements.Setting = new List<String>();
                    _register_elements.Length = new List<String>();
                    _register_elements.UIIncrementValue = new List<String>();
                    _register_elements.UIMaxValue = new List<String>();
                    _register_elements.UIMinValue = new List<String>();
                    _register_elements.UIUnits = new List<String>();

                    // Let's make the fields
                    CodeMemberField ct2;
                    // The generated Register field is named "_" plus the alias. The upper-cased
                    // property added below returns this field, and the group assignments at the
                    // end refer to it.
                    ct2 = new CodeMemberField("Register", ("_" + m.Alias));
                    if (Cbegin == "start")
                    {
                        if (i2 == 0)
                        {
                            ct2.StartDirectives.Add(new CodeRegionDirective(CodeRegionMode.Start, "Register Declarations"));
                        }

                        ct2.StartDirectives.Add(new CodeRegionDirective(CodeRegionMode.Start, reg_comment));

                        CreateRegisters.Statements.Add(new CodeSnippetStatement("#region Register Definition for: "+Modules[i].Name));
                    }

                    settings.Members.Add(ct2);

                    if (k == Modules[i].Register.Count - 1)
                        {
                            ct2.EndDirectives.Add(new CodeRegionDirective(CodeRegionMode.End, ""));

                            if (i2 == Modules.Count - 1)
                            {
                                ct2.EndDirectives.Add(new CodeRegionDirective(CodeRegionMode.End, ""));
                            }
                        }

                    // j indexes m.SettingsTags and m.SettingsValues and is reset per register. A
                    // "null" field moves it by one, and fields that take settings move it by
                    // 2^Length. Slider and NumericTxbx fields do not move it. For example, a
                    // reserved 1-bit field, then a 1-bit CheckBox, then a 2-bit ComboBox take j
                    // from 0 to 1, then use settings 1 and 2 and go to 3, then use 3 to 6 and go
                    // to 7.
                    j = 0;
                    // m.Length, m.FieldNames, m.FieldType, m.Value, m.Description and m.ToolTip
                    // are read by the same index ab, so each must have at least as many entries as
                    // m.Length.
                    for (int ab = 0; ab < m.Length.Count; ab++)
                    {
                        // The switch works on the length text, not a number: exactly "1" and "2"
                        // have their own cases, and every other string, such as "3", "8" or "01",
                        // goes to the default branch.
                        switch(m.Length[ab])
                        {
                            case "1":
                                {
                                    // The whole single-bit path is inside this try. Any exception,
                                    // such as a settings index past the list or a Value that
                                    // Int32.Parse rejects, shows a message and moves on to the
                                    // next field. Statements already added for this field stay in
                                    // CreateRegisters, and j is not advanced.
                                    try
                                    {


                                        // These characters would break the generated identifier or
                                        // the string concatenation. The field is skipped with a
                                        // message, but its name is still listed in the field order
                                        // built after this loop. Spaces are allowed because they
                                        // are replaced with underscores.
                                        if (m.FieldNames[ab].Contains(")") | m.FieldNames[ab].Contains("\\") | m.FieldNames[ab].Contains("/") | m.FieldNames[ab].Contains(".") | m.FieldNames[ab].Contains(",") | m.FieldNames[ab].Contains("(") | m.FieldNames[ab].Contains("]") | m.FieldNames[ab].Contains("[") | m.FieldNames[ab].Contains("{") | m.FieldNames[ab].Contains("}"))
                                        {
                                            MessageBox.Show("Error on Register: " + m.Name + "\nAlias: " + m.Alias + "\nField Name: " + m.FieldNames[ab].ToString() + " has an illegal character.\nCheck for '), \\, / ', periods, commas, etc.", "Register Window Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            continue;
                                        }
                                        else
                                        {
                                            // A field typed "null" becomes a reserved IntField
                                            // with " Reserved" added to its display name and true
                                            // as its second argument. For example, name "Unused"
                                            // and length "1" give: IntField Unused = new
                                            // IntField("Unused Reserved", true, 1);. It gets no UI
                                            // entry and uses one settings slot.
                                            if (m.FieldType[ab] == "null")
                                            {
                                                CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + " Reserved" + '"' + ", true, " + m.Length[ab] + ");"));
                                                j++;
                                                continue;
                                            }

                                            // A slider becomes an IntField plus a generated
                                            // initial Data assignment. Its UI entry binds as a
                                            // string to the control named with "_sldr".
                                            if (m.FieldType[ab] == "Slider")
                                            {
                                                CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ");"));

                                                // Value is parsed here at generation time and
                                                // written back as a plain decimal, so "007" becomes
                                                // ".Data = 7;". A hex string such as "0x10" throws a
                                                // FormatException, which the try above reports.
                                                CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                                _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                                _register_elements._Type.Add(intf);
                                                _register_elements.BindingType.Add(BindingType.BindDataString);
                                                _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_sldr");
                                                _register_elements.Description.Add(m.Description[ab]);

                                                if (m.ToolTip.Count == m.Description.Count)
                                                {
                                                    _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                                }
                                                else
                                                {
                                                    // When the ToolTip and Description counts differ,
                                                    // the input's own ToolTip list is replaced by the
                                                    // descriptions. For example, with 0 tooltips and 3
                                                    // descriptions, index ab then reads the description,
                                                    // and later fields find the counts equal.
                                                    m.ToolTip = new List<string>(m.Description);
                                                    _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                                }
                                                // Only the register's whole UIMaxValue list is
                                                // checked. When it has any entries, index ab must
                                                // also exist in UIMinValue and UIIncrementValue for
                                                // every slider field of that register.
                                                if (m.UIMaxValue.Count > 0) //This only happens if the slider has a max value
                                                {
                                                    _register_elements.UIMaxValue.Add(m.UIMaxValue[ab]);
                                                    _register_elements.UIMinValue.Add(m.UIMinValue[ab]);
                                                    _register_elements.UIIncrementValue.Add(m.UIIncrementValue[ab]);
                                                    _register_elements.Length.Add(m.Length[ab]);
                                                }
                                                _slider_count++;
                                                continue;
                                            }

                                            //This case handles Numerictxbx on the register tab
                                            if (m.FieldType[ab] == "NumericTxbx")
                                            {
                                                CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ");"));

                                                CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                                _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                                _register_elements._Type.Add(intf);
                                                _register_elements.BindingType.Add(BindingType.BindDataString);
                                                _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_nmtxbx");
                                                _register_elements.Description.Add(m.Description[ab]);

                                                if (m.ToolTip.Count == m.Description.Count)
                                                {
                                                    _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                                }
                                                else
                                                {
                                                    m.ToolTip = new List<string>(m.Description);
                                                    _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                                }

                                                continue;
                                            }

                                            // Any other single-bit type is treated as a
                                            // two-setting field using settings j and j+1. If the
                                            // two values are equal, the input's FieldType is
                                            // overwritten with "RegisterError" and a reserved
                                            // IntField is emitted with no UI entry. Either way the
                                            // Data assignment and the advance of j by 2 below
                                            // still happen.
                                            if (m.SettingsValues[j] == m.SettingsValues[(j + 1)])
                                            {
                                                m.FieldType[ab] = "RegisterError";
                                                CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + " Reserved" + '"' + ", true, " + m.Length[ab] + ");"));
                                            }
                                            else
                                            {

                                                // For example, tags "Off" and "On" with values 0 and
                                                // 1 at j generate a BoolField named after the field
                                                // with new NameInt("Off", 0) and new NameInt("On",
                                                // 1). The values are inserted as raw text, not
                                                // quoted.
                                                CreateRegisters.Statements.Add(new CodeSnippetStatement(
                                                        boolf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + boolf + "(" + '"' + m.FieldNames[ab] + '"' + ", \n new " + ni + "(" + '"' + m.SettingsTags[j] + '"' + ", " + m.SettingsValues[j] + ")," +
                                                        "\n new " + ni + "(" + '"' + m.SettingsTags[(j + 1)] + '"' + ", " + m.SettingsValues[(j + 1)] + "));"));
                                                _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                                _register_elements._Type.Add(boolf);

                                                // Only CheckBox, CheckBoxRO and ComboBox add
                                                // BindingType and CtrlName entries here.
                                                // cf.use_checbox chooses between the "_ckbx" and
                                                // "_btsw" control suffixes.
                                                if (m.FieldType[ab] == "CheckBox" | m.FieldType[ab] == "CheckBoxRO")
                                                {
                                                    _register_elements.BindingType.Add(BindingType.BindDataBool);
                                                    if (cf.use_checbox){
                                                        _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_ckbx");
                                                    }
                                                    else{
                                                        _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_btsw");
                                                    }
                                                }			

                                                if (m.FieldType[ab] == "ComboBox")
                                                {
                                                    _register_elements.BindingType.Add(BindingType.BindDataName);
                                                    _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_cmbx");
                                                }
                                                _register_elements.Description.Add(m.Description[ab]);

                                                if (m.ToolTip.Count == m.Description.Count)
                                                {
                                                    _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                                }
                                                else
                                                {
                                                    m.ToolTip = new List<string>(m.Description);
                                                    _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                                }
                                                // Both tags are stored, so the Setting list holds
                                                // two entries for each BoolField recorded in this
                                                // branch.
                                                _register_elements.Setting.Add(m.SettingsTags[j]);
                                                _register_elements.Setting.Add(m.SettingsTags[(j + 1)]);
                                            }

                                            CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));
                                            // For a one-bit field, 2^1 moves j by two, past the
                                            // pair of settings just used.
                                            j = j + (int)Math.Pow(2, Int32.Parse(m.Length[ab]));

                                            continue;
                                        }//This ends the if statement that handles illegal chars
                                    }
                                    catch
                                    {
                                        // Building the message reads m.FieldNames[ab] and
                                        // m.FieldType[ab]. If the exception came from those lists
                                        // being too short, this line throws again from inside the
                                        // catch, and that exception leaves the constructor.
                                        MessageBox.Show("Error on Register: " + m.Name + "\nAlias: "+m.Alias+"\nField Name: " + m.FieldNames[ab].ToString() + ".\n" + m.FieldType[ab].ToString() + " Widget index was out of range.\n" +					                                                   
                                                        " Must be non-negative and less than the size of the collection." +
                                                        "\nPlease verify XML file. Verify that the " + m.FieldType[ab].ToString() +
                                                        " is declared accordingly.", "Register Window Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        continue;
                                    }
                                    
                                }//This is the case for single bits
                            // In the two-bit case only the ComboBox branch is inside a try. A bad
                            // Value or Length in the other branches throws out of the constructor.
                            case "2":
                                {
                                    if (m.FieldNames[ab].Contains(")") | m.FieldNames[ab].Contains("\\") | m.FieldNames[ab].Contains("/") | m.FieldNames[ab].Contains(".") | m.FieldNames[ab].Contains(",") | m.FieldNames[ab].Contains("(") | m.FieldNames[ab].Contains("]") | m.FieldNames[ab].Contains("[") | m.FieldNames[ab].Contains("{") | m.FieldNames[ab].Contains("}"))
                                    {
                                        MessageBox.Show("Error on Register: " + m.Name + "\nAlias: " + m.Alias + "\nField Name: " + m.FieldNames[ab].ToString() + " has an illegal character.\nCheck for '), \\, / ', periods, commas, etc.", "Register Window Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        continue;                                        
                                    }

                                    if (m.FieldType[ab] == "null")
                                    {
                                        CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + " Reserved" + '"' + ", true, " + m.Length[ab] + ");"));
                                        j++;
                                        continue;
                                    }

                                    if (m.FieldType[ab] == "Slider")
                                    {
                                        CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ");"));

                                        CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                        _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                        _register_elements._Type.Add(intf);
                                        _register_elements.BindingType.Add(BindingType.BindDataString);
                                        _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_sldr");
                                        _register_elements.Description.Add(m.Description[ab]);

                                        if (m.ToolTip.Count == m.Description.Count)
                                        {
                                            _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                        }
                                        else
                                        {
                                            m.ToolTip = new List<string>(m.Description);
                                            _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                        }
                                        if (m.UIMaxValue.Count > 0) //This only happens if the slider has a max value
                                        {
                                            _register_elements.UIMaxValue.Add(m.UIMaxValue[ab]);
                                            _register_elements.UIMinValue.Add(m.UIMinValue[ab]);
                                            _register_elements.UIIncrementValue.Add(m.UIIncrementValue[ab]);
                                            _register_elements.Length.Add(m.Length[ab]);
                                        }
                                        _slider_count++;
                                        continue;
                                    }

                                    //This case handles Numerictxbx on the register tab
                                    if (m.FieldType[ab] == "NumericTxbx")
                                    {
                                        CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ");"));

                                        CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                        _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                        _register_elements._Type.Add(intf);
                                        _register_elements.BindingType.Add(BindingType.BindDataString);
                                        _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_nmtxbx");
                                        _register_elements.Description.Add(m.Description[ab]);

                                        if (m.ToolTip.Count == m.Description.Count)
                                        {
                                            _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                        }
                                        else
                                        {
                                            m.ToolTip = new List<string>(m.Description);
                                            _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                        }
                                        continue;
                                    }

                                    // A two-bit ComboBox becomes an IntListField with 2^2 = 4
                                    // NameInt entries read from settings j to j+3, in order. The
                                    // last entry ends with "));", which closes both the list and
                                    // the statement.
                                    if (m.FieldType[ab] == "ComboBox")
                                    {
                                        try
                                        {
                                            string cmb = "";

                                            // For example, length "2" gives o = 4. With tags Low,
                                            // Mid, High, Max and values 0 to 3 starting at j, cmb
                                            // holds four NameInt entries separated by ",\n",
                                            // ending with new NameInt("Max", 3));.
                                            int o = (int)Math.Pow(2, double.Parse(m.Length[ab]));
                                            int op = j;
                                            for (int op2 = o; op2 > 0; op2--)
                                            {
                                                if (op2 != 1)
                                                {
                                                    cmb = cmb + "new " + ni + "(" + '"' + m.SettingsTags[op] + '"' + ", " + m.SettingsValues[op] + "),\n";
                                                }
                                                else
                                                {
                                                    cmb = cmb + "new " + ni + "(" + '"' + m.SettingsTags[op] + '"' + ", " + m.SettingsValues[op] + "));";
                                                }
                                                op++;
                                            }

                                            // The prefix ends with ",\n" so the entries in cmb
                                            // follow as the rest of the IntListField constructor
                                            // arguments.
                                            CreateRegisters.Statements.Add(new CodeSnippetStatement(intlf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intlf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ",\n" + cmb));
                                            CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                            _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                            _register_elements._Type.Add(intlf);
                                            _register_elements.BindingType.Add(BindingType.BindDataName);
                                            _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_cmbx");
                                            _register_elements.Description.Add(m.Description[ab]);

                                            if (m.ToolTip.Count == m.Description.Count)
                                            {
                                                _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                            }
                                            else
                                            {
                                                m.ToolTip = new List<string>(m.Description);
                                                _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                            }
                                        }
                                        catch
                                        {
                                            MessageBox.Show("Error on Register: " + m.Name + "\nAlias: " + m.Alias + "\nField Name: " + m.FieldNames[ab].ToString() + ".\nComboBox Widget index was out of range.\n" +
                                                                               "Must be non-negative and less than the size of the collection." +
                                                                               "\nPlease verify XML file. Verify that the ComboBox is declared accordingly. Verify that ComboBox has the right number of elements.", "Register Window Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                        }
                                    }                        
                                    // Reached by ComboBox fields and by any two-bit type other
                                    // than null, Slider and NumericTxbx. Those other types emit no
                                    // declaration here, yet j still moves by 2^2 = 4.
                                    j = j + (int)Math.Pow(2, Int32.Parse(m.Length[ab]));
                                    continue;

                                }//Double bit case
                            // Covers every other length text. Unlike the two cases above it uses
                            // an else-if chain and falls out to break, and no try covers the
                            // non-ComboBox branches. A name with an illegal character only shows
                            // the message: nothing is emitted and j does not move.
                            default:
                                if (m.FieldNames[ab].Contains(")") | m.FieldNames[ab].Contains("\\") | m.FieldNames[ab].Contains("/") | m.FieldNames[ab].Contains(".") | m.FieldNames[ab].Contains(",") | m.FieldNames[ab].Contains("(") | m.FieldNames[ab].Contains("]") | m.FieldNames[ab].Contains("[") | m.FieldNames[ab].Contains("{") | m.FieldNames[ab].Contains("}"))
                                {                                    
                                    MessageBox.Show("Error on Register: " + m.Name + "\nAlias: " + m.Alias + "\nField Name: " + m.FieldNames[ab].ToString() + " has an illegal character.\nCheck for '), \\, / ', periods, commas, etc.", "Register Window Error", MessageBoxButtons.OK, MessageBoxIcon.Error);                                    

                                }
                                else if (m.FieldType[ab] == "null")
                                {
                                    CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + " Reserved" + '"' + ", true, " + m.Length[ab] + ");"));
                                    j++;
                                }
                                else if (m.FieldType[ab] == "NumericTxbx")
                                {
                                    CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ");"));

                                    CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                    _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                    _register_elements._Type.Add(intf);
                                    _register_elements.BindingType.Add(BindingType.BindDataString);
                                    _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_nmtxbx");
                                    _register_elements.Description.Add(m.Description[ab]);

                                    if (m.ToolTip.Count == m.Description.Count)
                                    {
                                        _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                    }
                                    else
                                    {
                                        m.ToolTip = new List<string>(m.Description);
                                        _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                    }
                                }
                                else if (m.FieldType[ab] == "Slider")
                                {
                                    CreateRegisters.Statements.Add(new CodeSnippetStatement(intf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ");"));

                                    CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                    _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                    _register_elements._Type.Add(intf);
                                    _register_elements.BindingType.Add(BindingType.BindDataString);
                                    _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_sldr");
                                    _register_elements.Description.Add(m.Description[ab]);

                                    if (m.ToolTip.Count == m.Description.Count)
                                    {
                                        _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                    }
                                    else
                                    {
                                        m.ToolTip = new List<string>(m.Description);
                                        _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                    }
                                    if (m.UIMaxValue.Count > 0) //This only happens if the slider has a max value
                                    {
                                        _register_elements.UIMaxValue.Add(m.UIMaxValue[ab]);
                                        _register_elements.UIMinValue.Add(m.UIMinValue[ab]);
                                        _register_elements.UIIncrementValue.Add(m.UIIncrementValue[ab]);
                                        _register_elements.Length.Add(m.Length[ab]);
                                    }
                                    _slider_count++;

                                }
                                else
                                {
                                    if (m.FieldType[ab] == "ComboBox")
                                    {
                                        try
                                        {
                                            string cmb = "";

                                            // The number of setting slots is 2^Length, so length
                                            // "3" gives eight slots, starting at index j in the
                                            // settings lists.
                                            int o = (int)Math.Pow(2, double.Parse(m.Length[ab]));
                                            int op = j;
                                            // op++ sits in the loop header so that the continue
                                            // for a NO_VALUE tag still moves to the next slot.
                                            for (int op2 = o; op2 > 0; op2--, op++)
                                            {
                                                if (op2 != 1)
                                                {
                                                    // Once op passes the last settings index, the
                                                    // trailing ",\n" is removed and ");" closes the list
                                                    // instead of adding another entry.
                                                    if (op < m.SettingsTags.Count)
                                                    {
                                                        // Slots tagged NO_VALUE are left out, so the
                                                        // generated list can be shorter than 2^Length. For
                                                        // example, with eight slots where slots 5 and 6 hold
                                                        // NO_VALUE, entries 0 to 4 and 7 are written.
                                                        if (m.SettingsTags[op].Contains("NO_VALUE"))
                                                        {
                                                            continue;
                                                        }

                                                        cmb = cmb + "new " + ni + "(" + '"' + m.SettingsTags[op] + '"' + ", " + m.SettingsValues[op] + "),\n";
                                                    }
                                                    else
                                                    {
                                                        // For example, a three-bit field at j = 0 with only
                                                        // five tags writes entries 0 to 4. At op 5 with op2
                                                        // = 3, the trailing ",\n" is removed, ");" is
                                                        // appended and the loop stops. If nothing was
                                                        // written yet, Remove gets a negative index and
                                                        // throws, and the catch below reports it.
                                                        int ff = cmb.Length;
                                                        cmb = cmb.Remove(ff - 2);
                                                        ff = cmb.Length;
                                                        cmb = cmb.Insert(ff, ");");
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    if (op < m.SettingsTags.Count && !m.SettingsTags[op].Contains("NO_VALUE"))
                                                    {
                                                        cmb = cmb + "new " + ni + "(" + '"' + m.SettingsTags[op] + '"' + ", " + m.SettingsValues[op] + "));";
                                                    }
                                                    else {
                                                        // When the final slot is NO_VALUE or past the list, the dangling
                                                        // ",\n" from the previous entry is removed and the
                                                        // call is closed.
                                                        cmb = cmb.Remove(cmb.Length - 2);
                                                        cmb += ");";
                                                    }
                                                }
                                            }

                                            // The finished cmb closes the IntListField call, so
                                            // the statement is complete only when the loop above
                                            // has added the final ");".
                                            CreateRegisters.Statements.Add(new CodeSnippetStatement(intlf + " " + m.FieldNames[ab].Replace(' ', '_') + " = new " + intlf + "(" + '"' + m.FieldNames[ab] + '"' + ", false, " + m.Length[ab] + ",\n" + cmb));
                                            CreateRegisters.Statements.Add(new CodeSnippetStatement(m.FieldNames[ab].Replace(' ', '_') + ".Data = " + Int32.Parse(m.Value[ab]) + ";"));

                                            _register_elements.GetFieldParameter.Add(m.FieldNames[ab]);
                                            _register_elements._Type.Add(intlf);
                                            _register_elements.BindingType.Add(BindingType.BindDataName);
                                            _register_elements.CtrlName.Add(m.FieldNames[ab].Replace(' ', '_') + "_cmbx");
                                            _register_elements.Description.Add(m.Description[ab]);

                                            if (m.ToolTip.Count == m.Description.Count)
                                            {
                                                _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                            }
                                            else
                                            {
                                                m.ToolTip = new List<string>(m.Description);
                                                _register_elements.ToolTip.Add(m.ToolTip[ab]);
                                            }
                                        }
                                        catch
                                        {
                                            MessageBox.Show("Error on Register: " + m.Name + "\nAlias: " + m.Alias + "\nField Name: " + m.FieldNames[ab].ToString() + ".\nComboBox Widget index was out of range.\n" +
                                                                               "Must be non-negative and less than the size of the collection." +
                                                                               "\nPlease verify XML file. Verify that the ComboBox is declared accordingly. Verify that ComboBox has the right number of elements.", "Register Window Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                        }
                                    }
                                    // j moves by the full 2^Length, for example 8 for "3", however
                                    // many slots were skipped as NO_VALUE, so the next field's
                                    // settings start at a fixed offset. Int32.Parse here is
                                    // outside any try, so a non-numeric length throws out of the
                                    // constructor.
                                    j = j + (int)Math.Pow(2, Int32.Parse(m.Length[ab]));
                                }
                                break;
                        }                       
                    }

                    // Create Register Statement
                    string field_order = "";
                    // The names are listed from last to first. For example, FieldNames A, B, C
                    // give "C,\nB,\nA", which becomes the argument list that follows the map
                    // member.
                    for (int k2 = m.FieldNames.Count; k2 > 0; k2--)
                    {
                        if (k2 != 1)
                        {
                            field_order = field_order + m.FieldNames[k2-1].Replace(' ', '_') + ",\n";
                        }
                        else
                        {
                            field_order += m.FieldNames[k2-1].Replace(' ', '_');
                        }
                    }
                    // For example, a register "Clock Ctrl" with alias R0 and those fields
                    // generates: _R0 = new Register(this, "Clock Ctrl", map.Clock_Ctrl, C, B, A);.
                    // The display name keeps its spaces, while the map member uses underscores.
                    CreateRegisters.Statements.Add(new CodeSnippetStatement("_"+m.Alias+" = new Register(this, "+'"'+m.Name+'"'+", "+map+"."+m.Name.Replace(' ', '_')+",\n" + field_order + ");"));

                    CreateRegisters.Statements.Add(new CodeSnippetStatement("\n\n"));

                    // This section of code handles the properties
                    CodeMemberProperty D_prop = new CodeMemberProperty();
                    // The property name is the underscored register name upper-cased, for example
                    // "Clock Ctrl" becomes CLOCK_CTRL, and its getter returns this._R0. Two
                    // register names that differ only in case give the same property name, and
                    // compilation fails.
                    D_prop.Name = m.Name.Replace(' ','_').ToUpper();
                    D_prop.Type = new CodeTypeReference("Register");
                    D_prop.Attributes = MemberAttributes.Public;
                    D_prop.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_" + m.Alias)));

                    
                    String pcomment = ("Property Declarations for: " + Modules[i].Name);

                    // Cbegin is still "start" here for a module's first register because it is
                    // changed only just below, which lets the field region and the property region
                    // open on the same register.
                    if (Cbegin == "start")
                    {
                        if (i2 == 0)
                        {
                            D_prop.StartDirectives.Add(new CodeRegionDirective(CodeRegionMode.Start, "Property Declarations"));
                        }

                        D_prop.StartDirectives.Add(new CodeRegionDirective(CodeRegionMode.Start, pcomment));

                        
                    }

                    settings.Members.Add(D_prop);

                    Cbegin = "in_progress";

                    // On the module's last register, the property region and the module's
                    // CreateRegisters region both close. The last module also closes the outer
                    // "Property Declarations" and "Register Definition" regions.
                    if (k == Modules[i].Register.Count - 1)
                    {
                        D_prop.EndDirectives.Add(new CodeRegionDirective(CodeRegionMode.End, ""));

                            CreateRegisters.Statements.Add(new CodeSnippetStatement("#endregion"));
                        
                        {
                            if (i2 == Modules.Count-1)
                            {
                                D_prop.EndDirectives.Add(new CodeRegionDirective(CodeRegionMode.End, ""));
                                CreateRegisters.Statements.Add(new CodeSnippetStatement("#endregion"));
                            }
                        }
                    }
                    k++;

                    // This stores a copy of the struct whose lists were just filled. The next
                    // register replaces those lists rather than clearing them, so this copy keeps
                    // its data.
                    _the_registers.Register.Add(_register_elements);
                }
                AllElements.Add(_the_registers);
                i2++;
            }
            // Every register also gets a local group named "_" + alias + "_" with the display name
            // plus " Register", in the same module and register order. A second pass below adds
            // each Register field to its group.
            CreateRegisters.Statements.Add(new CodeSnippetStatement("#region IRegisterGroup Definitions"));
            for (int i = 0; i < Modules.Count; i++)
            {
                foreach (RegWin.RegisterInfo m in Modules[i].Register)
                {
                    CreateRegisters.Statements.Add(new CodeSnippetStatement("IRegisterGroup _" + m.Alias + "_ = new RegisterLooseGroup(" + '"' + m.Name + " Register" + '"' + ");"));
                }
            }
            CreateRegisters.Statements.Add(new CodeSnippetStatement("#endregion"));
            CreateRegisters.Statements.Add(new CodeSnippetStatement("\n"));
            CreateRegisters.Statements.Add(new CodeSnippetStatement("#region IRegisterGroup Assignments"));
            for (int i = 0; i < Modules.Count; i++)
            {
                foreach (RegWin.RegisterInfo m in Modules[i].Register)
                {
                    CreateRegisters.Statements.Add(new CodeSnippetStatement(" _" + m.Alias + "_.Add(_" + m.Alias + ");"));
                }
            }
            CreateRegisters.Statements.Add(new CodeSnippetStatement("#endregion"));
            // Member order in the generated class is fixed here: the IC_Type field, the Register
            // fields and properties as they were added, then CreateRegisters, the two-argument
            // constructor and the parameterless one.
            settings.Members.Add(CreateRegisters);

            settings.Members.Add(con);
            settings.Members.Add(base2);
            mynamespace.Types.Add(reg_specmap);
            mynamespace.Types.Add(settings);
            //--------------------------------------------------------------------------------
            // This is the end of the register_Class_one section
            //---------------------------------------------------------------------------------

            provider.GenerateCodeFromNamespace(mynamespace, writer, options);
            // The writer is flushed and the stream closed before the file is read back, so the
            // reader sees the complete generated source.
            writer.Flush();
            writer.Close();
            streamIn.Close();


            // Load the file as set it as the source
            StreamReader sr = new StreamReader(currentdir + name[1] + "Registers" + m_Suffix);
            // The compiler gets the file's text rather than the CodeDOM tree, so the raw snippet
            // lines and region directives are compiled exactly as written.
            String registersSource = sr.ReadToEnd();
            sr.Close();

            results = codecompiler.CompileAssemblyFromSource(cp, registersSource);

            cp.OutputAssembly = (currentdir);
            // All entries in the error collection, warnings included, are joined with newlines
            // into one message. After it, the active MDI child closes if there is one, and the
            // constructor returns with _assembly_properties null. The generated .cs file is left
            // on disk, and none of the other builders run.
            if (results.Errors.HasErrors)
            {
                string[] compile_errors = new string[results.Errors.Count];
                for (int j2 = 0; j2 < results.Errors.Count; j2++)
                {
                    compile_errors[j2] = results.Errors[j2].ErrorText + '\n';
                }
                String com_er = String.Join("", compile_errors);
                MessageBox.Show(com_er, "Compilation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Form.ActiveForm?.ActiveMdiChild?.Close();
                return;
            }

            // Create an instance of the class to use with the properties            
            Object _my_instance = results.CompiledAssembly.CreateInstance("RegisterWindowBuilderIC.ADAU1761SpecMap");
            
            // The type name must match settings.Name, including any "A" prefix. The instance is
            // created through the parameterless constructor, so CreateRegisters has run but
            // _spiMap is not set.
            _assembly_properties = results.CompiledAssembly.CreateInstance("RegisterWindowBuilderIC." + first + "Registers");


            // This path matches the write path at the top and the read above.
            File.Delete(currentdir + name[1] + "Registers" + m_Suffix);

            // With the register model compiled, the plug-in sources and the microcontroller
            // headers are written beside the map.
            RegWinCode.SliderCount = _slider_count;
            // SliderCount must be set before Create_The_Code runs. RegWinCode gets the generated
            // class name and all UI metadata, while the IC, interface and USBi builders get the
            // unprefixed name[1] along with their own settings from cf.
            RegWinCode.Create_The_Code(currentdir, _register_Class_Name, AllElements);
            IC_Code.Create_The_Code(currentdir, name[1], cf.IsDsp);
            IC_Interface.Create_The_Code(currentdir, name[1]);
            USBi_Code.Create_The_Code(currentdir, name[1], IC_Address, cf.RegAddress_Size);
            // All modules' registers are flattened into one list in module order for the export
            // step, which also receives this builder and the path formed from the directory and
            // name[0].
            List<RegWin.RegisterInfo> registers = new List<RegWin.RegisterInfo>();
            foreach (RegWin.RegisterModule module in Modules)
                registers.AddRange(module.Register);
            new Export_uC_Code(Path.Combine(currentdir, name[0]), registers, this, name[1], IC_Address);
        }

        /// <summary>
        /// The argument's value is ignored and replaced. The method returns the compiled registers
        /// instance, or null when the constructor stopped at compile errors.
        /// </summary>
        public Object GetTheRWAssembly(Object _the_assembly)
        {
            _the_assembly = _assembly_properties;
            return _the_assembly;
        }
    }
}
