/*
 * Writes a C# source file for one IC class and then compiles that same text in memory.
 * Create_The_Code derives the output path from a file path and a class stem, and writes a block of
 * using directives as a raw snippet. It then builds a CodeDOM namespace holding one class, and the
 * IsDSP flag decides that class's base types, constructor bodies and most of its members. The
 * generator writes the namespace to the same stream, and the file is closed and read back whole.
 * The text goes to the C# compiler, and the results land in the field ex. Most member bodies are
 * raw text snippets, so the generator does not check them; any mistakes in them show up only in
 * those compile results.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace RegisterWindowBuilder
{
    /// <summary>
    /// Holds only the output suffix and the results of the latest compile, which each
    /// Create_The_Code call overwrites.
    /// </summary>
    [Serializable()]
    public class IC_CodeBuilder
    {
        /// <summary>
        /// Results of the most recent in-memory compile of the generated file; assigned as the last
        /// step of Create_The_Code.
        /// </summary>
        CompilerResults ex;
        /// <summary>
        /// Extension added to the generated file name, both when the file is created and when it is
        /// read back, so both paths stay identical.
        /// </summary>
        private string m_Suffix = ".cs";
        public IC_CodeBuilder()
        {
        }

        /// <summary>
        /// Generates and compiles one IC class from a stem. For stem "Foo" the file is
        /// "&lt;folder&gt;Foo_IC.cs" and the class is Foo_IC. Its snippets refer to types named
        /// IFoo, FooRegisters and WinFooReg, which must exist wherever the output is compiled.
        /// currentDir is a file path whose folder receives the output.
        /// </summary>
        public void Create_The_Code(string currentDir, string register_class, bool IsDSP)
        {
            // Keeps everything up to and including the last separator, so a file path becomes its
            // folder. For example, "C:\proj\board.dsp" gives "C:\proj\". With no separator the
            // index is -1, the prefix is empty, and the file goes into the working directory.
            int index = currentDir.LastIndexOfAny(new[] { '\\', '/' });

            currentDir = currentDir.Substring(0, index + 1);

            // FileMode.Create replaces any existing file of that name, so running again for the
            // same stem overwrites earlier output, hand edits included.
            Stream s = File.Open(currentDir + register_class + "_IC" + m_Suffix, FileMode.Create);
            // The writer stays open across both generator calls below, so the using block and the
            // namespace end up in one file, in that order.
            StreamWriter sw = new StreamWriter(s);
            // One provider supplies both the generator that writes the text and the compiler that
            // builds it, so both follow the same C# rules.
            Microsoft.CSharp.CSharpCodeProvider cscp = new Microsoft.CSharp.CSharpCodeProvider();
            ICodeGenerator ic = cscp.CreateGenerator();
            System.CodeDom.Compiler.CodeGeneratorOptions cgo = new CodeGeneratorOptions();
            CompilerParameters cp = new CompilerParameters();
            ICodeCompiler comp = cscp.CreateCompiler();
            // The compile produces a library rather than an executable, and the assembly is loaded
            // into memory instead of being kept at an output path.
            cp.GenerateInMemory = true;
            cp.GenerateExecutable = false;

            // These directives are written verbatim ahead of the namespace. The snippets below use
            // short type names such as Register, Package, MenuItem, Form and SerializationInfo,
            // and those names resolve only through these lines.
            string using_text = "using System;\r\nusing System.Runtime.Serialization;\r\nusing System.IO;\r\nusing System.Collections;\r\nusing System.Collections.Specialized;\r\nusing System.Collections.Generic;\r\nusing System.Threading;\r\nusing System.Diagnostics;\r\nusing System.Windows.Forms;\r\nusing System.ComponentModel;\r\nusing System.Text.RegularExpressions;\r\nusing System.Text;\r\nusing RALDARENCtrls;\r\nusing LinkLib;\r\nusing Analog.FixInt;\r\nusing Analog.Data;\r\nusing Analog.BaseLib.Algorithm;\r\nusing Analog.BaseLib.Pin;\r\nusing Analog.BaseLib.IC;\r\nusing Analog.BaseLib;\r\nusing Analog.BaseLib.Channel;\r\nusing Analog.BaseLib.HWCommsCallback;\r\nusing Northwoods.Go;\r\n            ";

            // A snippet unit passes its text through unchanged, so the directives come out exactly
            // as written, not reformatted by the generator.
            CodeSnippetCompileUnit usingString = new CodeSnippetCompileUnit(using_text);

            // Written first so the directives come before the namespace in the file, as C#
            // requires.
            ic.GenerateCodeFromCompileUnit(usingString, sw, cgo);

            // All generated classes go into this one fixed namespace, whatever the stem is.
            CodeNamespace cn = new CodeNamespace("RegisterWindowBuilderIC");

            CodeTypeDeclaration ctd = new CodeTypeDeclaration();

            ctd.IsClass = true;

            // PartNumber and Description both get the stem as a quoted string literal, and
            // Category gets the literal "IC".
            ctd.CustomAttributes.Add(new CodeAttributeDeclaration("PartNumber", new CodeAttributeArgument(new CodePrimitiveExpression(register_class))));
            ctd.CustomAttributes.Add(new CodeAttributeDeclaration("Category", new CodeAttributeArgument(new CodePrimitiveExpression("IC"))));
            ctd.CustomAttributes.Add(new CodeAttributeDeclaration("Description", new CodeAttributeArgument(new CodePrimitiveExpression(register_class))));
            // Snippet arguments are emitted unquoted, so they appear as code: a KnownColor member,
            // a typeof of "I" plus the stem, and two integer literals. The primitive expressions
            // used elsewhere become quoted strings instead.
            ctd.CustomAttributes.Add(new CodeAttributeDeclaration("ICSupport",
                                                                new CodeAttributeArgument(new CodeSnippetExpression("System.Drawing.KnownColor.Bisque")),
                                                                new CodeAttributeArgument(new CodeSnippetExpression("typeof(I" + register_class + ")")),
                                                                new CodeAttributeArgument(new CodeSnippetExpression("8")),
                                                                new CodeAttributeArgument(new CodeSnippetExpression("8"))));
            // The bitmap attribute points at the generated class itself and at a resource named
            // stem plus ".ico". For stem Foo, that is typeof(Foo_IC) and "Foo.ico".
            ctd.CustomAttributes.Add(new CodeAttributeDeclaration("System.Drawing.ToolboxBitmap",
                                                                    new CodeAttributeArgument(new CodeSnippetExpression("typeof(" + register_class + "_IC)")),
                                                                    new CodeAttributeArgument(new CodePrimitiveExpression(register_class + ".ico"))));
            ctd.CustomAttributes.Add(new CodeAttributeDeclaration("Serializable"));
            // DSP parts derive from SigmaIC and also list two interfaces, while other parts derive
            // from BaseIC alone. SigmaIC is added first because C# needs the base class before any
            // interfaces.
            if (IsDSP)
            {
                ctd.BaseTypes.Add("SigmaIC");
                ctd.BaseTypes.Add("IReadCallback");
                ctd.BaseTypes.Add("ISafeLoad");
            }
            else
                ctd.BaseTypes.Add("BaseIC");

            // This name must match the typeof in the ToolboxBitmap snippet above, since both use
            // the stem plus "_IC".
            ctd.Name = register_class + "_IC";
            ctd.TypeAttributes = TypeAttributes.Public;

            CodeConstructor constructor = new CodeConstructor();
            constructor.Attributes = MemberAttributes.Public;
            constructor.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression());

            // The public parameterless constructor ends by calling Init for DSP parts or
            // DefineRegisters for the rest. The serialization constructor below makes the same
            // choice, so setup runs for new objects and for deserialized ones alike.
            if (IsDSP)
            {
                constructor.Statements.Add(new CodeSnippetStatement("Init();"));
            }
            else
                constructor.Statements.Add(new CodeSnippetStatement("DefineRegisters();"));

            // Deserialization constructor: it forwards info and context to the base constructor,
            // then runs the same setup call as the default constructor.
            CodeConstructor serocon = new CodeConstructor();
            serocon.Attributes = MemberAttributes.Public;
            serocon.Parameters.Add(new CodeParameterDeclarationExpression("SerializationInfo", "info"));
            serocon.Parameters.Add(new CodeParameterDeclarationExpression("StreamingContext", "context"));
            serocon.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression("info"));
            serocon.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression("context"));

            if (IsDSP)
            {
                serocon.Statements.Add(new CodeSnippetStatement("Init();"));
            }
            else
                serocon.Statements.Add(new CodeSnippetStatement("DefineRegisters();"));

            // This GetObjectData override only delegates to the base, so a field added by hand to
            // the generated class is not written out unless this body is extended.
            CodeMemberMethod objectdata = new CodeMemberMethod();
            objectdata.Name = "GetObjectData";
            objectdata.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            objectdata.Parameters.Add(new CodeParameterDeclarationExpression("SerializationInfo", "info"));
            objectdata.Parameters.Add(new CodeParameterDeclarationExpression("StreamingContext", "context"));
            objectdata.Statements.Add(new CodeSnippetStatement("base.GetObjectData(info, context);"));

            #region DSPMethods
            if (IsDSP)
            {
                // DSP parts get an Init override that just calls the base Init; both constructors
                // call Init, so this runs on every construction.
                CodeMemberMethod Init = new CodeMemberMethod();
                Init.Name = "Init";
                Init.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                Init.Statements.Add(new CodeSnippetStatement("base.Init();"));
                ctd.Members.Add(Init);
            }
            else
            {

                // Non-DSP parts get a context menu built from a disabled title item naming the
                // type, the base settings menus, and items wired to ReadAddressMap and
                // ShowReadWriteWnd. It is shown at the click point and the method returns true.
                CodeMemberMethod OnContextClick = new CodeMemberMethod();
                OnContextClick.Name = "OnContextClick";
                OnContextClick.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                OnContextClick.ReturnType = new CodeTypeReference("System.Boolean");
                OnContextClick.Parameters.Add(new CodeParameterDeclarationExpression("GoInputEventArgs", "evt"));
                OnContextClick.Parameters.Add(new CodeParameterDeclarationExpression("GoView", "view"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("GoContextMenu cm = new GoContextMenu(view);"));
                // The '"' characters put quote marks into the emitted code, so the menu text
                // becomes a string literal such as "Type Foo".
                OnContextClick.Statements.Add(new CodeSnippetStatement("MenuItem t = new MenuItem(" + '"' + "Type " + register_class + '"' + ");"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("t.Enabled = false;"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("cm.MenuItems.Add(t);"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("AddSettingsMenus(cm.MenuItems);"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("cm.MenuItems.Add(new MenuItem(" + '"' + "Registers Window" + '"' + ", new EventHandler(this.ReadAddressMap)));"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("cm.MenuItems.Add(new MenuItem(" + '"' + "Read/Write Window" + '"' + ", new EventHandler(this.ShowReadWriteWnd)));"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("cm.Show(view, evt.ViewPoint);"));
                OnContextClick.Statements.Add(new CodeSnippetStatement("return true;"));
                ctd.Members.Add(OnContextClick);

                // Takes the event-handler signature so the menu can wrap it in an EventHandler,
                // and just forwards to ShowParticularICRegisters.
                CodeMemberMethod ReadAddressMap = new CodeMemberMethod();
                ReadAddressMap.Name = "ReadAddressMap";
                ReadAddressMap.Attributes = MemberAttributes.Public;
                ReadAddressMap.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
                ReadAddressMap.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));
                ReadAddressMap.Statements.Add(new CodeSnippetStatement("ShowParticularICRegisters();"));
                ctd.Members.Add(ReadAddressMap);
            }
            if (IsDSP)
            {
                // DSP-only overrides Compile and ReceiveICAlgorithmArray are emitted with bodies
                // that throw NotImplementedException, so calling either on a generated DSP part
                // throws until its body is replaced.
                CodeMemberMethod compile = new CodeMemberMethod();
                compile.Name = "Compile";
                compile.ReturnType = new CodeTypeReference("System.Boolean");
                compile.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                compile.Parameters.Add(new CodeParameterDeclarationExpression("ArrayList", "algorithmarray"));
                compile.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                CodeMemberMethod algorithmarray = new CodeMemberMethod();
                algorithmarray.Name = "ReceiveICAlgorithmArray";
                algorithmarray.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                algorithmarray.Parameters.Add(new CodeParameterDeclarationExpression("ArrayList", "algorithmarray"));
                algorithmarray.Parameters.Add(new CodeParameterDeclarationExpression("System.String", "path"));
                algorithmarray.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));


                ctd.Members.Add(compile);
                ctd.Members.Add(algorithmarray);

            }
            #endregion

            // Access depends on the part kind: protected override for DSP parts, private
            // otherwise. The non-DSP context menu builds its delegate from inside the class, which
            // private access allows.
            CodeMemberMethod ShowReadWriteWnd = new CodeMemberMethod();
            ShowReadWriteWnd.Name = "ShowReadWriteWnd";
            if (IsDSP)
                ShowReadWriteWnd.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            else
                ShowReadWriteWnd.Attributes = MemberAttributes.Private;
            ShowReadWriteWnd.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
            ShowReadWriteWnd.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));
            ShowReadWriteWnd.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

            // Hooked to the register window's Closed event in ShowParticularICRegisters. Clearing
            // regwin makes the next call create a fresh window instead of touching the closed one.
            CodeMemberMethod CloseWindow = new CodeMemberMethod();
            CloseWindow.Name = "CloseWindow";
            CloseWindow.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            CloseWindow.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
            CloseWindow.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "evt"));
            CloseWindow.Statements.Add(new CodeSnippetStatement("regwin = null;"));

            // DefineRegisters creates the register set from the stem, for example new
            // FooRegisters(this, this.Name), and subscribes registers_DataChanged and
            // registers_ReadBack to its two events. Those handlers are emitted below only for
            // non-DSP parts, so for DSP parts the names must resolve through the base class.
            CodeMemberMethod Define_registers = new CodeMemberMethod();

            Define_registers.Name = "DefineRegisters";
            Define_registers.Statements.Add(new CodeSnippetStatement("_registers = new " + register_class + "Registers(this, this.Name);"));
            Define_registers.Statements.Add(new CodeSnippetStatement("_registers.DataChanged += new EventHandler(registers_DataChanged);"));
            Define_registers.Statements.Add(new CodeSnippetStatement("_registers.ReadBack += new EventHandler(registers_ReadBack);"));
            if (IsDSP)
                Define_registers.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            else
                Define_registers.Attributes = MemberAttributes.Private;


            // Both handler objects are created for every part, but they are named, filled and
            // added to the class only when IsDSP is false.
            CodeMemberMethod registers_DataChanged = new CodeMemberMethod();
            CodeMemberMethod registers_ReadBack = new CodeMemberMethod();


            if (!IsDSP)
            {
                registers_DataChanged.Name = "registers_DataChanged";
                registers_DataChanged.Attributes = MemberAttributes.Family;
                registers_DataChanged.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
                registers_DataChanged.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));
                // Each snippet becomes one emitted line, so the if and its return come out on
                // consecutive lines and the return is the if's body. The handler exits unless the
                // sender is a Register and register communication is allowed.
                registers_DataChanged.Statements.Add(new CodeSnippetStatement("if (!(sender is Register) | !_allowRegCommunication)"));
                registers_DataChanged.Statements.Add(new CodeSnippetStatement("return;"));
                registers_DataChanged.Statements.Add(new CodeSnippetStatement("Register reg = (Register)sender;"));
                // Only writable fields cause a write. A package is built from the register under
                // this part's name and passed to Write.
                registers_DataChanged.Statements.Add(new CodeSnippetStatement("if (!(reg.MemField.IsWritable))"));
                registers_DataChanged.Statements.Add(new CodeSnippetStatement("return;"));
                // The read-back handler below mirrors this one. The only differences are
                // IsReadable instead of IsWritable, false instead of true for CreatePack, and Read
                // instead of Write.
                registers_DataChanged.Statements.Add(new CodeSnippetStatement("Package pack = reg.CreatePack(this.Name, true);"));
                registers_DataChanged.Statements.Add(new CodeSnippetStatement("Write(pack, true);"));
                ctd.Members.Add(registers_DataChanged);

                registers_ReadBack.Name = "registers_ReadBack";
                registers_ReadBack.Attributes = MemberAttributes.Family;
                registers_ReadBack.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
                registers_ReadBack.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));
                // Same guard as the data-changed handler, so reads also stop when communication is
                // disabled or the sender is not a Register.
                registers_ReadBack.Statements.Add(new CodeSnippetStatement("if (!(sender is Register) | !_allowRegCommunication)"));
                registers_ReadBack.Statements.Add(new CodeSnippetStatement("return;"));
                registers_ReadBack.Statements.Add(new CodeSnippetStatement("Register reg = (Register)sender;"));
                registers_ReadBack.Statements.Add(new CodeSnippetStatement("if (!(reg.MemField.IsReadable))"));
                registers_ReadBack.Statements.Add(new CodeSnippetStatement("return;"));
                registers_ReadBack.Statements.Add(new CodeSnippetStatement("Package pack = reg.CreatePack(this.Name, false);"));
                registers_ReadBack.Statements.Add(new CodeSnippetStatement("Read(pack, true);"));

                ctd.Members.Add(registers_ReadBack);
            }

            // Emitted as ShowParticularICRegisters, the method ReadAddressMap calls. The braces
            // and else are separate snippet lines, so these statements must stay in this order to
            // form valid blocks.
            CodeMemberMethod ShowICWindow = new CodeMemberMethod();
            ShowICWindow.Name = "ShowParticularICRegisters";
            ShowICWindow.Attributes = MemberAttributes.Public | MemberAttributes.Override;


            ShowICWindow.Statements.Add(new CodeSnippetStatement("if (regwin == null)"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("{"));
            // On the first call it builds a WinFooReg-style window over the registers cast to
            // SigmaRegisters. It shows the window owned by the form containing panelCtrl and hooks
            // CloseWindow so regwin is cleared on close. While regwin is set, later calls only
            // call Show.
            ShowICWindow.Statements.Add(new CodeSnippetStatement("regwin = new Win" + register_class + "Reg((_registers as SigmaRegisters), this);"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("regwin.Activate();"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("Form parentForm = this.panelCtrl.FindForm();"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("regwin.Show(parentForm);"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("regwin.Owner = parentForm;"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("regwin.Closed += new System.EventHandler(CloseWindow);"));
            // Emits regwin.Text = "Register window for " + this.Name;, so the title is joined at
            // run time from the part's name, not here.
            ShowICWindow.Statements.Add(new CodeSnippetStatement("regwin.Text = " + '"' + "Register window for " + '"' + " + this.Name;"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("}"));
            ShowICWindow.Statements.Add(new CodeSnippetStatement("else regwin.Show();"));

            // GetICForms builds a second, separate register window with TopLevel false, so it can
            // be placed inside another control. It stores that window in a new one-element forms
            // array and returns the array, creating a new window on every call.
            CodeMemberMethod GetForms = new CodeMemberMethod();
            GetForms.Name = "GetICForms";
            GetForms.ReturnType = new CodeTypeReference("Form[]");
            GetForms.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            GetForms.Statements.Add(new CodeSnippetStatement("forms = new Form[1];"));
            GetForms.Statements.Add(new CodeSnippetStatement(" Win" + register_class + "Reg registertab = new Win" + register_class + "Reg((_registers as SigmaRegisters), this);"));
            GetForms.Statements.Add(new CodeSnippetStatement("registertab.TopLevel = false;"));
            GetForms.Statements.Add(new CodeSnippetStatement("forms[0] = registertab;"));
            GetForms.Statements.Add(new CodeSnippetStatement("return forms;"));

            // MutePart and UnmutePart are emitted for both part kinds as overrides that throw
            // NotImplementedException when called.
            CodeMemberMethod MutePart = new CodeMemberMethod();
            MutePart.Name = "MutePart";
            MutePart.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            MutePart.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

            CodeMemberMethod UnmutePart = new CodeMemberMethod();
            UnmutePart.Name = "UnmutePart";
            UnmutePart.Attributes = MemberAttributes.Public | MemberAttributes.Override;
            UnmutePart.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

            // Every one of these objects is created for every part, but only the set matching
            // IsDSP gets names and is added to the class. The others never reach the output.
            CodeMemberMethod DataReady = new CodeMemberMethod();
            CodeMemberMethod UpdateMaxSafeLoadSize = new CodeMemberMethod();

            CodeMemberMethod SetAddr = new CodeMemberMethod();
            CodeMemberMethod ReadMemoryAddresses = new CodeMemberMethod();
            CodeMemberProperty ParamWordLengthInBytes = new CodeMemberProperty();
            CodeMemberProperty OtherPackWordLengthInBytes = new CodeMemberProperty();
            CodeMemberProperty OtherPackMaxLength = new CodeMemberProperty();
            CodeMemberMethod GetPackWordLengthForAddress = new CodeMemberMethod();

            if (IsDSP)
            {
                // DataReady and UpdateMaxSafeLoadSize are emitted as plain public methods without
                // override, unlike most members here, and both throw NotImplementedException.
                DataReady.Name = "DataReady";
                DataReady.Attributes = MemberAttributes.Public;
                DataReady.Parameters.Add(new CodeParameterDeclarationExpression("PackageReturn", "packs"));
                DataReady.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                UpdateMaxSafeLoadSize.Name = "UpdateMaxSafeLoadSize";
                UpdateMaxSafeLoadSize.Attributes = MemberAttributes.Public;
                UpdateMaxSafeLoadSize.Parameters.Add(new CodeParameterDeclarationExpression("System.Int32", "nextMinSafeLoad"));
                UpdateMaxSafeLoadSize.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                ctd.Members.Add(DataReady);
                ctd.Members.Add(UpdateMaxSafeLoadSize);
            }
            else
            {
                // SetAddress is a protected override returning bool. The three Int32 properties
                // get only GetStatements, so they come out as read-only overrides. Every body here
                // throws NotImplementedException.
                SetAddr.Name = "SetAddress";
                SetAddr.Attributes = MemberAttributes.Family | MemberAttributes.Override;
                SetAddr.ReturnType = new CodeTypeReference("System.Boolean");
                SetAddr.Parameters.Add(new CodeParameterDeclarationExpression("Package", "pack"));
                SetAddr.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                ReadMemoryAddresses.Name = "ReadMemoryAddresses";
                ReadMemoryAddresses.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                ReadMemoryAddresses.Parameters.Add(new CodeParameterDeclarationExpression("System.String", "filename"));
                ReadMemoryAddresses.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                ParamWordLengthInBytes.Name = "ParamWordLengthInBytes";
                ParamWordLengthInBytes.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                ParamWordLengthInBytes.Type = new CodeTypeReference("System.Int32");
                ParamWordLengthInBytes.GetStatements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                OtherPackWordLengthInBytes.Name = "OtherPackWordLengthInBytes";
                OtherPackWordLengthInBytes.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                OtherPackWordLengthInBytes.Type = new CodeTypeReference("System.Int32");
                OtherPackWordLengthInBytes.GetStatements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                OtherPackMaxLength.Name = "OtherPackMaxLength";
                OtherPackMaxLength.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                OtherPackMaxLength.Type = new CodeTypeReference("System.Int32");
                OtherPackMaxLength.GetStatements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                GetPackWordLengthForAddress.Name = "GetPackWordLengthForAddress";
                GetPackWordLengthForAddress.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                GetPackWordLengthForAddress.ReturnType = new CodeTypeReference("System.Int32");
                GetPackWordLengthForAddress.Parameters.Add(new CodeParameterDeclarationExpression("System.Int32", "address"));
                GetPackWordLengthForAddress.Statements.Add(new CodeSnippetStatement("throw new NotImplementedException();"));

                ctd.Members.Add(SetAddr);
                ctd.Members.Add(ReadMemoryAddresses);
                ctd.Members.Add(ParamWordLengthInBytes);
                ctd.Members.Add(OtherPackWordLengthInBytes);
                ctd.Members.Add(OtherPackMaxLength);
                ctd.Members.Add(GetPackWordLengthForAddress);
            }
            // The constructors and the remaining members are shared by both part kinds and are
            // added after the kind-specific ones.
            ctd.Members.Add(constructor);
            ctd.Members.Add(serocon);

            ctd.Members.Add(objectdata);
            ctd.Members.Add(ShowReadWriteWnd);
            ctd.Members.Add(CloseWindow);
            ctd.Members.Add(Define_registers);

            ctd.Members.Add(ShowICWindow);
            ctd.Members.Add(GetForms);
            ctd.Members.Add(MutePart);
            ctd.Members.Add(UnmutePart);



            cn.Types.Add(ctd);

            // Writes the namespace after the using snippet on the same writer, so the file holds
            // directives first and the class after.
            ic.GenerateCodeFromNamespace(cn, sw, cgo);
            // The writer is flushed and the file closed before reading back, so the reader sees
            // the complete text; the read uses the same path expression as the open.
            sw.Flush();
            sw.Close();
            s.Close();
            StreamReader sr = new StreamReader(currentDir + register_class + "_IC" + m_Suffix);
            string submittickmethod;
            submittickmethod = sr.ReadToEnd();
            sr.Close();
            // Compiles the whole file text, directives included. Compile errors do not throw; they
            // are reported in the returned results, which are stored in ex.
            ex = comp.CompileAssemblyFromSource(cp, submittickmethod);
        }
    }
}
