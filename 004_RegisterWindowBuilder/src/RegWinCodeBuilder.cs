/*
 * Generates the C# source of a Windows Forms register window for one register class, writes it as
 * two partial-class files (a main file and a designer file) in the folder of the given path, then
 * compiles the main file in memory. Create_The_Code builds two CodeDom declarations with the same
 * name in the same namespace. The main part gets the constructor, the binding code, the
 * data-change handlers and the combo box resize handler. The designer part gets the control fields
 * and InitializeComponent. Each module in RegisterInfo becomes a tab page, each register becomes a
 * group box, and each register element becomes a control chosen by the suffix of its control name.
 * Reg_Class_Name and SliderCount should be set before the call, and the slider and button-switch
 * counters are instance fields that carry over into any later call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analog.BaseLib;
using System.IO;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using WeldeLin;
using System.Windows.Forms;
using System.Drawing;

namespace RegisterWindowBuilder
{
    /// <summary>
    /// This class is used to build a register window from code and bind the UI to the system tool register data as part of a model layer implementation.  
    /// </summary>
    [Serializable]
    public class RegWinCodeBuilder
    {
        /// <summary>
        /// Holds the results of the in-memory compile done at the end of Create_The_Code; each call
        /// replaces the previous results.
        /// </summary>
        CompilerResults ex;
        // This counter is used to map UI sliders to the entries in the slidersData array
        int slider_couter = 0;
        /// <summary>
        /// Numbers the aux_Field_N locals that the generated constructor declares for button
        /// switches. It counts across every module and register of the form, so those local names
        /// stay unique within the one constructor body, and it is never reset.
        /// </summary>
        int aux_bool_index = 0
           ;
        /// <summary>
        /// Extension appended to both generated file names.
        /// </summary>
        string m_Suffix = ".cs";
        /// <summary>
        /// Backing field for Reg_Class_Name. The InitializeComponent trailer reads it directly,
        /// while file names and the class name go through the property, which returns the same
        /// value.
        /// </summary>
        string _reg_class_name;
        /// <summary>
        /// Backing field for SliderCount, which sizes the generated slidersData array.
        /// </summary>
        int _slider_count = 0;
        /// <summary>
        /// Backing field for KnobCount; Create_The_Code does not read it.
        /// </summary>
        int _knob_count = 0;

        /// <summary>
        /// This class is used to generate C# code for a register window control containing the register controls of the appropriate type for each register and register field.  The arguments this method requires are the current directory path, the name you wish to give to the register window subclass, the register class for which the window is to be built, and the register window information that was originally given to the builder in the form of an XML file.  
        /// </summary>
        /// <param name="currentDir"></param>
        /// <param name="register_class"></param>
        /// <param name="RegisterInfo"></param>
        public void Create_The_Code(string currentDir, string register_class,
            List<CodeBuilder.RegWinRegisters> RegisterInfo)
        {
            // Keeps everything up to and including the last separator, so a file path becomes its
            // folder. For example "C:\tools\app.exe" becomes "C:\tools\". With no separator,
            // LastIndexOfAny gives -1, the result is empty and the files are written to the working
            // directory.
            int tmp = currentDir.LastIndexOfAny(new[] { '\\', '/' });
            currentDir = currentDir.Substring(0, tmp + 1);

            // FileMode.Create overwrites any existing file of the same name. With Reg_Class_Name
            // "Amp" and folder "C:\tools\", the main part goes to "C:\tools\AmpRegWinFrm.cs", and
            // this is the file read back and compiled at the end.
            Stream fs = File.Open(currentDir + Reg_Class_Name + "RegWinFrm" + m_Suffix, FileMode.Create);
            StreamWriter outputFile = new StreamWriter(fs);

            // The designer part goes beside it, which for the example above is
            // "C:\tools\AmpRegWinFrm.Designer.cs". Both streams stay open until both namespaces
            // have been generated, and they are closed only near the end of the method.
            Stream fss = File.Open(currentDir + "" + Reg_Class_Name + "RegWinFrm.Designer" + m_Suffix,
                FileMode.Create);
            StreamWriter outputFile_Designer = new StreamWriter(fss);

            //Create the classes
            CSharpCodeProvider CSProvider = new CSharpCodeProvider();
            // Each output file gets its own provider and generator: icg writes the main part and
            // icg2 writes the designer part, both with the default options in cop.
            ICodeGenerator icg = CSProvider.CreateGenerator();

            CSharpCodeProvider CSProvider2 = new CSharpCodeProvider();
            ICodeGenerator icg2 = CSProvider2.CreateGenerator();

            CodeGeneratorOptions cop = new CodeGeneratorOptions();
            // Compiler settings for the check at the end, which compiles the main file into an
            // in-memory library rather than an executable. No referenced assemblies are added in
            // this method.
            CompilerParameters cp = new CompilerParameters();
            ICodeCompiler ics = CSProvider.CreateCompiler();
            cp.GenerateInMemory = true;
            cp.GenerateExecutable = false;

            // Written verbatim at the top of both files. The generated snippets use unqualified
            // type names such as Form, Color, ComboBox, UIData, MySliderSimple and NumericTextBox,
            // and these names resolve through these imports.
            string sNamespaceImports = @"using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RALDARENCtrls;
using Analog.FixInt;
using Analog.BaseLib;
using Analog.Data.UI;
using Analog.Data;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;
using WeldeLin;
            ";

            // A snippet compile unit is emitted as raw text, so the same unit can be written to
            // both writers before any namespace is generated.
            CodeSnippetCompileUnit cscu = new CodeSnippetCompileUnit(sNamespaceImports);

            icg.GenerateCodeFromCompileUnit(cscu, outputFile, cop);
            icg2.GenerateCodeFromCompileUnit(cscu, outputFile_Designer, cop);

            // Both parts go into namespaces of the same name, so the compiler merges the two
            // partial declarations of Win<Name>Reg into one class.
            CodeNamespace nName = new System.CodeDom.CodeNamespace("RegisterWindowBuilderIC");
            CodeNamespace nName2 = new System.CodeDom.CodeNamespace("RegisterWindowBuilderIC");

            // Main part of the form class: it carries the attributes, the Form base type, the
            // shared fields, the constructor and every handler except the checkbox ones.
            CodeTypeDeclaration myClass = new CodeTypeDeclaration();
            myClass.IsClass = true;

            // The three attributes are emitted by name only and resolve through the imports
            // written above.
            myClass.CustomAttributes.Add(new CodeAttributeDeclaration("UIable"));
            myClass.CustomAttributes.Add(new CodeAttributeDeclaration("UISerializable"));
            myClass.CustomAttributes.Add(new CodeAttributeDeclaration("Serializable"));

            // Only this part names the base type; the designer part leaves it out, which partial
            // declarations allow.
            myClass.BaseTypes.Add("Form");

            // For Reg_Class_Name "Amp" the class is WinAmpReg; myClass2 below uses the exact same
            // name so the two parts merge.
            myClass.Name = "Win" + Reg_Class_Name + "Reg";
            myClass.TypeAttributes = System.Reflection.TypeAttributes.Public;

            myClass.IsPartial = true;

            // Designer part: it holds the control fields, the components field, Dispose,
            // InitializeComponent and the checkbox CheckedChanged handlers.
            CodeTypeDeclaration myClass2 = new CodeTypeDeclaration();
            myClass2.IsClass = true;
            myClass2.Name = "Win" + Reg_Class_Name + "Reg";
            myClass2.TypeAttributes = System.Reflection.TypeAttributes.Public;
            myClass2.IsPartial = true;

            // Generated constructor taking the register group and the IC object. All per-control
            // binding code from the main loop is appended to its statements.
            CodeConstructor myConst = new CodeConstructor();
            myConst.Attributes = MemberAttributes.Public;
            myConst.Parameters.Add(new CodeParameterDeclarationExpression("IRegisterGroup", "regs_"));
            myConst.Parameters.Add(new CodeParameterDeclarationExpression("BaseIC", "IC"));
            myConst.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression());

            // _regs keeps the group as it was passed in. regs, declared below, holds the same
            // object cast to the concrete class named by register_class, so generated code can
            // reach registers as regs.NAME.
            CodeMemberField regmem = new CodeMemberField("IRegisterGroup", "_regs");
            myClass.Members.Add(regmem);

            CodeMemberField regmem2 = new CodeMemberField(register_class, "regs");
            myClass.Members.Add(regmem2);

            // Stores the IC argument passed to the generated constructor.
            CodeMemberField regmem3 = new CodeMemberField("BaseIC", "_current_IC");
            myClass.Members.Add(regmem3);

            CodeMemberField regmem4 = new CodeMemberField("System.Windows.Forms.ToolTip", "ToolTip");
            myClass.Members.Add(regmem4);

            // One UIData per slider, indexed by the form-wide slider number from slider_couter.
            // The constructor code, the register handlers and the slider handlers all share this
            // array.
            CodeMemberField sliders_data = new CodeMemberField("UIData[]", "slidersData");
            myClass.Members.Add(sliders_data);

            CodeMemberField regmem5 = new CodeMemberField("System.Windows.Forms.TabControl", "tabControl1");
            myClass.Members.Add(regmem5);

            // No InitExpression is set here; the initializer text is part of the name string, so
            // the declaration comes out as components = null.
            CodeMemberField regmem6 = new CodeMemberField("System.ComponentModel.IContainer", "components = null");

            // Dispose override in the designer part, following the usual Windows Forms pattern:
            // when disposing, it disposes components if that is set, and it always calls
            // base.Dispose. The body is built from raw snippets, so each brace is a separate
            // statement.
            CodeMemberMethod cmmDispose = new CodeMemberMethod();
            cmmDispose.Name = "Dispose";
            cmmDispose.Parameters.Add(new CodeParameterDeclarationExpression("System.Boolean", "disposing"));
            cmmDispose.Attributes = (MemberAttributes.Family | MemberAttributes.Override);

            cmmDispose.Statements.Add(new CodeSnippetStatement("if (disposing && (components != null))"));
            cmmDispose.Statements.Add(new CodeSnippetStatement("{"));
            cmmDispose.Statements.Add(new CodeSnippetStatement("components.Dispose();"));
            cmmDispose.Statements.Add(new CodeSnippetStatement("}"));
            cmmDispose.Statements.Add(new CodeSnippetStatement("base.Dispose(disposing);"));

            myClass2.Members.Add(regmem6);
            myClass2.Members.Add(cmmDispose);

            // InitializeComponent has to run first. The constructor statements added later
            // reference the controls it creates, and the slider ranges they set replace the
            // defaults that InitializeComponent gave those sliders.
            myConst.Statements.Add(new CodeSnippetStatement("InitializeComponent();"));
            // The ToolTip is created after InitializeComponent, before the SetToolTip calls that
            // the main loop appends to the constructor.
            myConst.Statements.Add(new CodeSnippetStatement("ToolTip = new System.Windows.Forms.ToolTip();"));

            // Order matters here: regs is cast from _regs, so _regs has to be assigned first. If
            // the group is not of the register_class type, the generated cast throws at runtime.
            myConst.Statements.Add(new CodeSnippetStatement("_regs = regs_;"));
            myConst.Statements.Add(new CodeSnippetStatement("regs = (" + register_class + ")_regs;"));
            myConst.Statements.Add(new CodeSnippetStatement("_current_IC = IC;"));
            // The array is only created when SliderCount is nonzero. The slider code below writes
            // slidersData[n], where n counts every _sldr control on the form, so SliderCount needs
            // to be at least that count for those writes to find an array slot.
            if (SliderCount != 0)
            {
                myConst.Statements.Add(new CodeSnippetStatement("slidersData = new UIData[" + SliderCount + "];"));
            }

            // InitializeComponent is assembled in cmmInit in the order that controls are created,
            // configured and laid out. It is added to the designer part near the end, after all of
            // its statements are in.
            CodeMemberMethod cmmInit = new CodeMemberMethod();
            cmmInit.Name = "InitializeComponent";
            cmmInit.Attributes = MemberAttributes.Private;

            cmmInit.Statements.Add(new CodeSnippetStatement("this.tabControl1 = new System.Windows.Forms.TabControl();"));

            // One tab page per module, numbered from 1, so RegisterInfo[0] becomes tabPage1.
            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage" + (i + 1).ToString() +
                    " = new System.Windows.Forms.TabPage();"));
            }

            // Layout of every tab page is suspended before controls are added and is resumed in
            // the trailer, after the form itself is set up.
            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage" + (i + 1).ToString()
                    + ".SuspendLayout();"));
            }

            // Group boxes are numbered across the whole form, one per register, in module order.
            // For modules with 3 and 2 registers, tabPage1 gets groupBox1 to groupBox3 and
            // tabPage2 gets groupBox4 and groupBox5. This loop, the one below, group_box_count3 in
            // the main loop and group_box_count5 in the trailer all walk the same order, so their
            // numbers match.
            int group_box_count = 1;

            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                for (int k = 0; k < RegisterInfo[i].Register.Count; k++)
                {
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count
                        + " = new System.Windows.Forms.GroupBox();"));

                    group_box_count++;
                }
            }

            // A second pass over the same registers suspends each box's layout and declares the
            // box's field in the designer part, once per box.
            int group_box_count2 = 1;

            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                for (int k = 0; k < RegisterInfo[i].Register.Count; k++)
                {
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count2
                        + ".SuspendLayout();"));

                    CodeMemberField regmemGB = new CodeMemberField("GroupBox",
                        "groupBox" + group_box_count2);

                    myClass2.Members.Add(regmemGB);

                    group_box_count2++;
                }
            }

            // The form's own layout is suspended after all the containers, and it is resumed last
            // in the trailer.
            cmmInit.Statements.Add(new CodeSnippetStatement("this.SuspendLayout();"));

            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
            cmmInit.Statements.Add(new CodeSnippetStatement("//tabControl1"));
            cmmInit.Statements.Add(new CodeSnippetStatement("//"));

            // Declares each tab page field and adds the page to tabControl1 in module order, so
            // the page order follows RegisterInfo.
            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                CodeMemberField regmemTP = new CodeMemberField("TabPage",
                    "tabPage" + (i + 1).ToString());

                myClass2.Members.Add(regmemTP);

                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabControl1.Controls.Add(this.tabPage"
                    + (i + 1).ToString() + ");"));
            }

            // Fixed position and size, so the tab control fills most of the 781 by 631 client area
            // set in the trailer.
            cmmInit.Statements.Add(new CodeSnippetStatement("this.tabControl1.Location = new System.Drawing.Point(2, 2);"));
            cmmInit.Statements.Add(new CodeSnippetStatement("this.tabControl1.Name = " +
                '"' + "tabControl1" + '"' + ";"));
            cmmInit.Statements.Add(new CodeSnippetStatement("this.tabControl1.SelectedIndex = 0;"));
            cmmInit.Statements.Add(new CodeSnippetStatement("this.tabControl1.Size = new System.Drawing.Size(779, 628);"));

            // Current group box number in the main loop. It starts at 1 to match the numbering
            // used when the boxes were declared.
            int group_box_count3 = 1;

            // Outer region around all binding statements; the #endregion after the main loop
            // closes it.
            myConst.Statements.Add(new CodeSnippetStatement("#region Register assignments"));

            // label_count names labels label0, label1 and so on across the whole form, and
            // region_count numbers the Region locals from region1. Neither is reset between
            // modules, which keeps these names unique inside InitializeComponent.
            int label_count = 0;
            int region_count = 1;
            // Loop through each module in RegisterInfo
            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                // Region text for this module's binding statements in the constructor: the fixed
                // prefix followed by the module's ModuleMember string.
                string reg_name_start = "#region Register assignments for: " + RegisterInfo[i].ModuleMember;
                string reg_name_end = "#endregion";

                // Switches to "in_progress" after the first register, so the module's region start
                // is written only once, ahead of its first register. A module with no registers
                // writes neither a start nor an end.
                string start_or_stop = "start";

                // count_for_start_end counts the registers in this module to find the last one,
                // where the region is closed. label_top and label_left reset for each module and
                // give the group box position, with label_top used as x and label_left used as y.
                int count_for_start_end = 0;
                int label_top = 2;
                int label_left = 2;

                // Each tab page sits at (4, 22) inside the tab control and is named after its
                // number.
                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage"
                    + (i + 1).ToString() + ".Location = new System.Drawing.Point(4, 22);"));
                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage"
                    + (i + 1).ToString() + ".Name = " + '"' + "tabPage" + (i + 1).ToString() +
                    '"' + ";"));
                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage"
                    + (i + 1).ToString() + @".Size = new System.Drawing.Size(771, 602);"));

                // The tab caption is the module's ModuleMember text, inserted between quotes.
                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage"
                    + (i + 1).ToString() + ".Text = " + '"' + RegisterInfo[i].ModuleMember
                    + '"' + ";"));

                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage"
                    + (i + 1).ToString() + ".UseVisualStyleBackColor = true;"));

                // Each register becomes one group box that holds the controls for its elements.
                foreach (CodeBuilder.RegisterElements re in RegisterInfo[i].Register)
                {
                    // Buffer for the Controls.Add statements of this register's box. They are held
                    // back and emitted only after all of the box's controls are created and
                    // configured. Each branch stores at most two statements per element, so three
                    // slots per _Type entry leaves room; unused slots stay null and are skipped
                    // when emitted.
                    CodeStatement[] cs = new CodeStatement[re._Type.Count * 3];
                    int cs_counter = 0;
                    if (start_or_stop == "start")
                    {
                        myConst.Statements.Add(new CodeSnippetStatement(reg_name_start));
                    }

                    start_or_stop = "in_progress";

                    //these two counters are the button and checkbox counters used to index 
                    int element_counter = 0;
                    // Both counters advance together, and only for controls that take a caption
                    // pair, so their sum is twice the number of pairs used so far. The first
                    // checkbox or button switch in a register reads Setting[0] and Setting[1], and
                    // the next one reads Setting[2] and Setting[3]. Both counters reset for each
                    // register.
                    int element_counter2 = 0;
                    // The UI limits and lengths are listed for sliders only, so they are indexed
                    // by the register's slider count.
                    int sl = 0;

                    // Per-register layout: labels start at x 6 and controls start at x 56, both at
                    // y 15. Each checkbox, button switch, combo box or numeric box moves both down
                    // 25 pixels. Sliders use fixed positions and do not move these counters.
                    int label_x = 6;
                    int top_left = 15;
                    int button_left = 56;
                    int button_top = 15;

                    //Loop through each element of each register
                    for (int j = 0; j < re.BindingType.Count; j++)
                    {
                        // ToolTip, CtrlName, GetFieldParameter, BindingType and _Type are all read
                        // at the same index j, so they act as parallel per-element lists. The
                        // SetToolTip call goes into the constructor, after InitializeComponent has
                        // created the control.
                        if (re.ToolTip[j] != null)
                        {
                            myConst.Statements.Add(new CodeSnippetStatement("ToolTip.SetToolTip(this." +
                                re.CtrlName[j] + ", " + '"' + re.ToolTip[j] + '"' + ");"));
                        }

                        // The control type is chosen by the CtrlName suffix. A name that matches
                        // none of the five suffixes gets no control and no binding, only the tool
                        // tip call above.
                        if (re.CtrlName[j].EndsWith("_sldr"))
                        {
                            // Each slider gets two generated handlers: one copies the register
                            // field into the slider's UIData, and the other copies the UIData back
                            // into the register field.
                            CodeMemberMethod cmmSlider = new CodeMemberMethod();
                            CodeMemberMethod cmmSliderOnDataChange = new CodeMemberMethod();

                            // If UIMaxValue has any entries, this register's slider limits come
                            // from UIMaxValue[sl], UIMinValue[sl] and Length[sl]. Otherwise the fixed
                            // range -57 to 6 is used. These strings are parsed with the current
                            // culture, and the doubles are written back into code with the current
                            // culture as well.
                            if (re.UIMaxValue.Count > 0)
                            {
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MaximumY = " + Double.Parse(re.UIMaxValue[sl]) + ";"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MaxMax = " + Double.Parse(re.UIMaxValue[sl]) + ";"));
                                // The horizontal lower bounds are fixed at -12 in both branches;
                                // only the vertical range comes from the register data.
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinimumX = -12.0;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinimumY = " + Double.Parse(re.UIMinValue[sl]) + ";"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinMin = -12.0;"));
                                // Resolution is the largest value that a field of Length bits can
                                // hold. For Length "6" it is 2^6 - 1 = 63, the same step count as
                                // the fallback range of -57 to 6; for Length "8" it is 255.
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".Resolution = " + (Math.Pow(2, Double.Parse(re.Length[sl])) - 1) + ";"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinorTickDivisions = 4;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".ShowLabels = true;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinorTicks = true;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MajorTicks = true;"));
                                // The numeric text box is named here from GetFieldParameter with
                                // spaces turned into underscores, but the designer field is named
                                // from CtrlName with _sldr replaced by _numtx. The two names match
                                // only when CtrlName is that field name plus _sldr, so a field
                                // "Gain Left" needs CtrlName "Gain_Left_sldr".
                                myConst.Statements.Add(new CodeSnippetStatement("this."
                                    + re.GetFieldParameter[j].Replace(' ', '_') + "_numtx.Maximum = "
                                    + Double.Parse(re.UIMaxValue[sl]) + ";"));
                                myConst.Statements.Add(new CodeSnippetStatement("this."
                                    + re.GetFieldParameter[j].Replace(' ', '_') + "_numtx.Minimum = "
                                    + Double.Parse(re.UIMinValue[sl]) + ";"));

                                // Creates the UIData for this slider at its slider number, named
                                // after it (for example slidersData0 for the first slider on the
                                // form), with a start value of 0.
                                myConst.Statements.Add(new CodeSnippetStatement("slidersData[" + this.slider_couter
                                    + "] = new UIData(this, " + '"' + "slidersData" + this.slider_couter + '"' + ", 0.0);"));
                                // Local aliases used by the bindings. The text box local is
                                // lower-cased and carries the slider number, so for field "Gain
                                // Left" and slider 2 it is gain_left2_numtx, which differs from
                                // the field name and from other sliders' locals.
                                myConst.Statements.Add(new CodeSnippetStatement("MySliderSimple slider" + this.slider_couter
                                    + " = this." + re.CtrlName[j] + ";"));
                                myConst.Statements.Add(new CodeSnippetStatement("NumericTextBox "
                                    + re.GetFieldParameter[j].Replace(' ', '_').ToLower() + this.slider_couter
                                    + "_numtx = this." + re.GetFieldParameter[j].Replace(' ', '_') + "_numtx;"));
                                // Subscribes the register's DataChanged event to the generated
                                // NAME_DataChanged handler, so changes to the register reach the
                                // slider's UIData.
                                myConst.Statements.Add(new CodeSnippetStatement("regs." + re.RegisterName.ToUpper()
                                    + ".DataChanged += new EventHandler(" + re.RegisterName.ToUpper() + "_DataChanged);"));

                                // The handler that BindData returns is attached to the slider's
                                // YValueChanged event, and the text box statement below does the
                                // same for ValueChanged. Both controls are tied to the same UIData
                                // under the "Value" name.
                                myConst.Statements.Add(new CodeSnippetStatement("slider" + this.slider_couter
                                    + ".YValueChanged += slidersData[" + this.slider_couter + "].BindData(slider"
                                      + this.slider_couter + ", " + '"' + "Value" + '"' + ");"));

                                myConst.Statements.Add(new CodeSnippetStatement(
                                    re.GetFieldParameter[j].Replace(' ', '_').ToLower() + this.slider_couter
                                    + "_numtx.ValueChanged += slidersData[" + this.slider_couter + "].BindData("
                                    + re.GetFieldParameter[j].Replace(' ', '_').ToLower() + this.slider_couter
                                    + "_numtx, " + '"' + "Value" + '"' + ");"));
                                
                                // When the UIData changes, slidern_DataChanged writes the value
                                // back into the register field.
                                myConst.Statements.Add(new CodeSnippetStatement("slidersData[" + this.slider_couter
                                    + "].DataChanged += new EventHandler(slider" + this.slider_couter + "_DataChanged);"));

                                // Calls the register handler once during construction, so the
                                // slider and text box start from the register's current value
                                // instead of 0.
                                myConst.Statements.Add(new CodeSnippetStatement("" + re.RegisterName.ToUpper()
                                    + "_DataChanged(regs." + re.RegisterName.ToUpper() + ", new EventArgs());"));
                                myConst.Statements.Add(new CodeSnippetStatement("\n"));

                                // The handler name is the register name in upper case, and one
                                // such method is generated for each slider that the register has.
                                cmmSliderOnDataChange.Name = re.RegisterName.ToUpper() + "_DataChanged";
                                cmmSliderOnDataChange.Attributes = MemberAttributes.Private;
                                cmmSliderOnDataChange.Parameters.Add(new CodeParameterDeclarationExpression("System.Object",
                                    "sender"));
                                cmmSliderOnDataChange.Parameters.Add(new CodeParameterDeclarationExpression("System.EventArgs",
                                    "e"));
                                cmmSliderOnDataChange.Statements.Add(new CodeSnippetStatement("Register vol = (_regs as "
                                    + register_class + ")." + re.RegisterName.ToUpper() + ";"));

                                // Register to slider: the field's integer is shifted down by the
                                // absolute minimum. With UIMinValue "-57" and a field value of 40,
                                // the slider value becomes -57 + 40 = -17, and a field value of 0
                                // shows the minimum.
                                cmmSliderOnDataChange.Statements.Add(new CodeSnippetStatement("(slidersData[" +
                                         this.slider_couter + "].Data) = (double)(-"
                                    + Math.Abs(Double.Parse(re.UIMinValue[sl])) + " + " + "(vol.GetField("
                                    + '"' + re.GetFieldParameter[j] + '"' + ") as IntField).Data);"));

                                // Slider to register: this handler is the inverse of the one
                                // above, named after the form-wide slider number.
                                cmmSlider.Name = "slider" + slider_couter + "_DataChanged";
                                cmmSlider.Attributes = MemberAttributes.Private;
                                cmmSlider.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
                                cmmSlider.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));
                                cmmSlider.Statements.Add(new CodeSnippetStatement("Register vol = (_regs as "
                                    + register_class + ")." + re.RegisterName.ToUpper() + ";"));

                                // Adds the absolute minimum back and casts to int, which truncates
                                // toward zero. A value of -17 writes 40, and -17.4 gives 39.6,
                                // which is written as 39. Because of Math.Abs, UIMinValue "12" and
                                // "-12" produce the same offset.
                                cmmSlider.Statements.Add(new CodeSnippetStatement("(vol.GetField(" + '"' +
                                    re.GetFieldParameter[j] + '"' + ") as IntField).Data = " +
                                    "(int)(((double)(slidersData[" + this.slider_couter + "].Data)) + "
                                    + Math.Abs(Double.Parse(re.UIMinValue[sl])) + ");"));
                            }
                            else
                            {
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MaximumY = 6.0;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MaxMax = 6.0;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinimumX = -12.0;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinimumY = -57.0;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinMin = -12.0;"));
                                // A resolution of 63 matches the 63 steps between -57 and 6.
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".Resolution = 63;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinorTickDivisions = 4;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".ShowLabels = true;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MinorTicks = true;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                    + ".MajorTicks = true;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this."
                                    + re.GetFieldParameter[j].Replace(' ', '_') + "_numtx.Maximum = 6.0;"));
                                myConst.Statements.Add(new CodeSnippetStatement("this."
                                    + re.GetFieldParameter[j].Replace(' ', '_') + "_numtx.Minimum = -57.0;"));

                                myConst.Statements.Add(new CodeSnippetStatement("slidersData[" + this.slider_couter
                                    + "] = new UIData(this, " + '"' + "slidersData" + this.slider_couter + '"' + ", 0.0);"));
                                myConst.Statements.Add(new CodeSnippetStatement("MySliderSimple slider" + this.slider_couter
                                    + " = this." + re.CtrlName[j] + ";"));
                                myConst.Statements.Add(new CodeSnippetStatement("NumericTextBox "
                                    + re.GetFieldParameter[j].Replace(' ', '_').ToLower() + this.slider_couter
                                    + "_numtx = this." + re.GetFieldParameter[j].Replace(' ', '_') + "_numtx;"));
                                myConst.Statements.Add(new CodeSnippetStatement("regs." + re.RegisterName.ToUpper()
                                    + ".DataChanged += new EventHandler(" + re.RegisterName.ToUpper() + "_DataChanged);"));

                                myConst.Statements.Add(new CodeSnippetStatement("slider" + this.slider_couter
                                    + ".YValueChanged += slidersData[" + this.slider_couter + "].BindData(slider"
                                      + this.slider_couter + ", " + '"' + "Value" + '"' + ");"));

                                myConst.Statements.Add(new CodeSnippetStatement(
                                    re.GetFieldParameter[j].Replace(' ', '_').ToLower() + this.slider_couter
                                    + "_numtx.ValueChanged += slidersData[" + this.slider_couter + "].BindData("
                                    + re.GetFieldParameter[j].Replace(' ', '_').ToLower() + this.slider_couter
                                    + "_numtx, " + '"' + "Value" + '"' + ");"));

                                myConst.Statements.Add(new CodeSnippetStatement("slidersData[" + this.slider_couter
                                    + "].DataChanged += new EventHandler(slider" + this.slider_couter + "_DataChanged);"));

                                myConst.Statements.Add(new CodeSnippetStatement("" + re.RegisterName.ToUpper()
                                    + "_DataChanged(regs." + re.RegisterName.ToUpper() + ", new EventArgs());"));
                                myConst.Statements.Add(new CodeSnippetStatement("\n"));

                                cmmSliderOnDataChange.Name = re.RegisterName.ToUpper() + "_DataChanged";
                                cmmSliderOnDataChange.Attributes = MemberAttributes.Private;
                                cmmSliderOnDataChange.Parameters.Add(new CodeParameterDeclarationExpression("System.Object",
                                    "sender"));
                                cmmSliderOnDataChange.Parameters.Add(new CodeParameterDeclarationExpression("System.EventArgs",
                                    "e"));
                                cmmSliderOnDataChange.Statements.Add(new CodeSnippetStatement("Register vol = (_regs as "
                                    + register_class + ")." + re.RegisterName.ToUpper() + ";"));

                                // Same mapping with the fixed offset of 57: a field value of 0
                                // shows -57, and 63 shows 6.
                                cmmSliderOnDataChange.Statements.Add(new CodeSnippetStatement("(slidersData[" +
                                         this.slider_couter + "].Data) = (double)(-57 + " + "(vol.GetField("
                                    + '"' + re.GetFieldParameter[j] + '"' + ") as IntField).Data);"));

                                cmmSlider.Name = "slider" + slider_couter + "_DataChanged";
                                cmmSlider.Attributes = MemberAttributes.Private;
                                cmmSlider.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
                                cmmSlider.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));
                                cmmSlider.Statements.Add(new CodeSnippetStatement("Register vol = (_regs as "
                                    + register_class + ")." + re.RegisterName.ToUpper() + ";"));

                                // Inverse with the same offset: a slider value of 6 writes 63, and
                                // -57 writes 0.
                                cmmSlider.Statements.Add(new CodeSnippetStatement("(vol.GetField(" + '"' +
                                    re.GetFieldParameter[j] + '"' + ") as IntField).Data = " +
                                    "(int)(((double)(slidersData[" + this.slider_couter + "].Data)) + 57);"));
                            }

                            // Both handlers go into the main part once their slider's constructor
                            // code has been written.
                            myClass.Members.Add(cmmSliderOnDataChange);

                            myClass.Members.Add(cmmSlider);

                            // slider_couter numbers sliders across the whole form and is never
                            // reset. sl numbers them within this register only, to index
                            // UIMaxValue, UIMinValue and Length.
                            slider_couter++;
                            sl++;

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//" + re.CtrlName[j]));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));

                            // The slider field is declared in the designer part and named exactly
                            // CtrlName.
                            CodeMemberField regmemMyVolumeSlider = new CodeMemberField("MySliderSimple", re.CtrlName[j]);

                            myClass2.Members.Add(regmemMyVolumeSlider);

                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + " = new WeldeLin.MySliderSimple();"));


                            // Each slider declares three Region locals, for All, CenterRegion and
                            // SideRegion, and region_count advances after each one. The first
                            // slider uses region1 to region3 and the second uses region4 to
                            // region6, which keeps local names unique across InitializeComponent.
                            cmmInit.Statements.Add(new CodeSnippetStatement("System.Drawing.Region region" + region_count.ToString()
                                + " = new System.Drawing.Region();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".All = region" + region_count.ToString() + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".CanEdit = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".CanEditMax = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".CanEditMin = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".CanEditRes = true;"));
                            region_count++;

                            cmmInit.Statements.Add(new CodeSnippetStatement("System.Drawing.Region region" + region_count.ToString()
                                + " = new System.Drawing.Region();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".CenterRegion = region" + region_count.ToString() + ";"));
                            // From here on the designer settings are fixed defaults: range 0 to
                            // 100, resolution 100, no labels and no ticks. The constructor runs
                            // after InitializeComponent and replaces the vertical range,
                            // resolution, ticks and labels with the register-based values.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Font = new System.Drawing.Font(" + '"' + "Microsoft Sans Serif" + '"' +
                                ", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".FreqLock = false;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".HorizontalIncrement = 1D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".InitialXValue = 1000D;"));
                            // Every slider is placed at the same point in its group box; the
                            // layout counters are not used here.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Location = new System.Drawing.Point(6, 19);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MajorTickFrequency = 10D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MajorTickPositions = null;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MajorTicks = false;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MajorTickValues = null;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MaximumX = 20000D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MaximumY = 100D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MaxMax = 100D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MinimumX = 20D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MinimumY = 0D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MinMin = -100D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MinorTickDivisions = 1;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MinorTickPositions = null;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".MinorTicks = false;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Name = " + '"' + re.CtrlName[j] + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Resolution = 100;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".ShowLabels = false;"));
                            region_count++;

                            cmmInit.Statements.Add(new CodeSnippetStatement("System.Drawing.Region region" + region_count.ToString()
                                + " = new System.Drawing.Region();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".SideRegion = region" + region_count.ToString() + ";"));

                            // The slider is 177 pixels tall starting at y 19, so it ends at 196,
                            // just above the text box placed at y 198.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Size = new System.Drawing.Size(86, 177);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".TickStyle1 = WeldeLin.ticks.linear;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".TickStyle2 = WeldeLin.ticks2.left;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Value = 0D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".XPosition = 1000D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".YPosition = 0;"));
                            // Buffered rather than emitted: this adds the slider to the current
                            // register's group box once all of the box's controls are built.
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this." + re.CtrlName[j] + ");");
                            cs_counter++;
                            region_count++;

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            // The text box paired with the slider takes its name from the slider
                            // name, with _sldr replaced by _numtx.
                            string numtx_name_tmp = re.CtrlName[j].Replace("_sldr", "_numtx");
                            cmmInit.Statements.Add(new CodeSnippetStatement("//" + numtx_name_tmp));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));

                            CodeMemberField regmemMyVolumeSliderNum = new CodeMemberField("NumericTextBox", numtx_name_tmp);

                            myClass2.Members.Add(regmemMyVolumeSliderNum);

                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + " = new WeldeLin.NumericTextBox();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".BackColor = System.Drawing.SystemColors.Window;"));
                            // Designer range of 0 to 100 with three decimals; the constructor
                            // narrows Maximum and Minimum to the slider's range.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Decimals = 3;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Location = new System.Drawing.Point(23, 198);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Maximum = 100D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Minimum = 0D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Name = " + '"' + numtx_name_tmp + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".ShowAsRatio = false;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Size = new System.Drawing.Size(52, 20);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Suffix = null;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Text = " + '"' + "0" + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + numtx_name_tmp
                                + ".Value = 0D;"));
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this." + numtx_name_tmp + ");");
                            cs_counter++;
                        }
                        else if (re.CtrlName[j].EndsWith("_ckbx"))
                        {
                            //Get register field name
                            string field_reg_name;

                            // First caption of the pair, shown while the checkbox is unchecked.
                            // The next entry is the checked caption.
                            field_reg_name = re.Setting[element_counter + element_counter2];

                            string field_reg_name2 = re.Setting[element_counter + element_counter2 + 1];

                            // The constructor starts the checkbox in its unchecked look, with the
                            // first caption on a red background.
                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Text = " + '"' + field_reg_name + '"' + ";"));
                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".BackColor = Color.IndianRed;"));

                            element_counter2++;
                            element_counter++;

                            // Binding statement: the field is fetched by its GetFieldParameter
                            // name from regs.NAME, cast to the _Type type name, and then the
                            // BindingType method is called with the control. All three strings are
                            // written into the code exactly as given.
                            myConst.Statements.Add(new CodeSnippetStatement("(regs." + re.RegisterName.ToUpper()
                                + ".GetField(" + '"' + re.GetFieldParameter[j] + '"' + ") as " + re._Type[j] + ")."
                                + re.BindingType[j] + "(this." + re.CtrlName[j] + ");"));

                            // create an OnCheckedChanged function for the checkbox
                            CodeMemberMethod cmmCheckBox = new CodeMemberMethod();
                            // The CheckedChanged handler swaps the caption and colour: checked
                            // shows the second caption on green, and unchecked shows the first
                            // caption on red.
                            cmmCheckBox.Name = re.CtrlName[j] + "_CheckedChanged";
                            cmmCheckBox.Attributes = MemberAttributes.Private;
                            cmmCheckBox.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
                            cmmCheckBox.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));
                            cmmCheckBox.Statements.Add(
                                new CodeSnippetStatement("if (" + re.CtrlName[j] + ".Checked)"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement("{"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement(re.CtrlName[j] + ".Text = " + '"'
                                + field_reg_name2 + '"' + ";"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement(re.CtrlName[j]
                                + ".BackColor = Color.YellowGreen;"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement("}"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement("else"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement("{"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement(re.CtrlName[j] + ".Text = " + '"'
                                + field_reg_name + '"' + ";"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement(re.CtrlName[j]
                                + ".BackColor = Color.IndianRed;"));
                            cmmCheckBox.Statements.Add(new CodeSnippetStatement("}"));

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//" + re.CtrlName[j]));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));

                            CodeMemberField regmemCB = new CodeMemberField("CheckBox", re.CtrlName[j]);

                            myClass2.Members.Add(regmemCB);

                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + " = new System.Windows.Forms.CheckBox();"));
                            // Button appearance makes the checkbox draw as a toggle button.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Appearance = System.Windows.Forms.Appearance.Button;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".AutoSize = true;"));
                            // Controls stack down the column at x 56, and button_top grows by 25
                            // after each one, so the first control sits at y 15 and the second at
                            // y 40.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Location = new System.Drawing.Point(" + button_left.ToString()
                                + "," + button_top.ToString() + ");"));
                            button_top = button_top + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Name = " + '"' + re.CtrlName[j] + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Size = new System.Drawing.Size(71, 23);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Text = " + '"' + field_reg_name + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".UseVisualStyleBackColor = true;"));
                            // Hooks the generated handler so that the caption and colour follow
                            // the checked state.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".CheckedChanged += new System.EventHandler(this." + re.CtrlName[j]
                                + "_CheckedChanged);"));


                            // Each non-slider control gets a label with the field name at x 6,
                            // level with the control, and both step 25 pixels down. label_count
                            // keeps the label field names unique across the form.
                            CodeMemberField regmemLabel1 = new CodeMemberField("System.Windows.Forms.Label",
                                "label" + label_count);
                            myClass2.Members.Add(regmemLabel1);

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//label" + label_count));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + " = new System.Windows.Forms.Label();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".AutoSize = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".Location = new System.Drawing.Point(" + label_x.ToString()
                                + "," + top_left.ToString() + ");"));
                            top_left = top_left + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Name = " + '"' + "label" + label_count + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Size = new System.Drawing.Size(56, 13);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Text = " + '"' + re.GetFieldParameter[j] + '"' + ";"));
                            // The control and its label are both buffered for adding to the
                            // register's group box.
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this." + re.CtrlName[j] + ");");
                            cs_counter++;
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this.label" + label_count + ");");
                            cs_counter++;

                            label_count++;

                            // Unlike the slider handlers, the checkbox handler is placed in the
                            // designer part.
                            myClass2.Members.Add(cmmCheckBox);
                        }
                        else if (re.CtrlName[j].EndsWith("_btsw"))
                        {
                            string field_reg_name;

                            // Same caption-pair rule as the checkbox: the unpressed text comes
                            // first and the pressed text second.
                            field_reg_name = re.Setting[element_counter + element_counter2];

                            string field_reg_name2 = re.Setting[element_counter + element_counter2 + 1];

                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".BTextUnpressed = " + '"' + field_reg_name + '"' + ";"));
                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".BTextPressed = " + '"' + field_reg_name2 + '"' + ";"));
                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".ButtonColorPressed = Color.ForestGreen;"));
                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".ButtonColorUnpressed = Color.DarkRed;"));

                            element_counter2++;
                            element_counter++;

                            // The field is fetched into a numbered local, aux_Field_N, so the Bind
                            // call below can reach it. The as-cast to the _Type name gives null
                            // when the field is not of that type.
                            myConst.Statements.Add(new CodeSnippetStatement("BoolField aux_Field_" + this.aux_bool_index.ToString() +
                                " = regs." + re.RegisterName.ToUpper() + ".GetField(" + '"' + re.GetFieldParameter[j] + '"' + ") as "
                                + re._Type[j] + ";"));
                            // The handler that Bind returns is attached to Click, tying the
                            // switch's Pressed property to the field's DataBool by name.
                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Click += aux_Field_" + this.aux_bool_index.ToString() +
                                ".Bind(this." + re.CtrlName[j] + ", " +
                                '"' + "Pressed" + '"' + ", " + '"' + "DataBool" + '"' + ");"));
                            // Advanced after both statements that use it. It is never reset, so
                            // these locals stay unique across all registers.
                            this.aux_bool_index++;

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//" + re.CtrlName[j]));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));

                            CodeMemberField regmemBTSW = new CodeMemberField("ButtonSwitch", re.CtrlName[j]);

                            myClass2.Members.Add(regmemBTSW);

                            // The designer sets only the unpressed caption and starts the switch
                            // unpressed; the pressed caption and the colours come from the
                            // constructor.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + " = new ButtonSwitch();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".AutoSize = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Location = new System.Drawing.Point(" + button_left.ToString()
                                + "," + button_top.ToString() + ");"));
                            button_top = button_top + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Name = " + '"' + re.CtrlName[j] + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Size = new System.Drawing.Size(71, 23);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".BTextUnpressed = " + '"' + field_reg_name + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".ShowText = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Pressed = false;"));

                            CodeMemberField regmemLabel1 = new CodeMemberField("System.Windows.Forms.Label",
                                "label" + label_count);
                            myClass2.Members.Add(regmemLabel1);

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//label" + label_count));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + " = new System.Windows.Forms.Label();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".AutoSize = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".Location = new System.Drawing.Point(" + label_x.ToString()
                                + "," + top_left.ToString() + ");"));
                            top_left = top_left + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Name = " + '"' + "label" + label_count + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Size = new System.Drawing.Size(56, 13);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Text = " + '"' + re.GetFieldParameter[j] + '"' + ";"));
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this." + re.CtrlName[j] + ");");
                            cs_counter++;
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this.label" + label_count + ");");
                            cs_counter++;

                            label_count++;
                        }
                        else if (re.CtrlName[j].EndsWith("_cmbx"))
                        {
                            // A one-bit combo box is a BoolField and has its two captions in
                            // Setting too.
                            if (re._Type[j] == "BoolField")
                            {
                                element_counter2++;
                                element_counter++;
                            }
                            // Combo boxes are bound the same way as checkboxes, through the _Type
                            // cast and the BindingType call.
                            myConst.Statements.Add(new CodeSnippetStatement("(regs." + re.RegisterName.ToUpper()
                                + ".GetField(" + '"' + re.GetFieldParameter[j] + '"' + ") as " + re._Type[j] + ")."
                                + re.BindingType[j] + "(this." + re.CtrlName[j] + ");"));
                            // Every combo box shares the single cmbx_DropDownResize handler that
                            // is generated after the main loop.
                            myConst.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j] +
                                ".DropDown += new System.EventHandler(cmbx_DropDownResize);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//" + re.CtrlName[j]));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));

                            CodeMemberField regmemCMBX = new CodeMemberField("ComboBox", re.CtrlName[j]);

                            myClass2.Members.Add(regmemCMBX);

                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + " = new System.Windows.Forms.ComboBox();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".FormattingEnabled = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Location = new System.Drawing.Point(" + button_left.ToString()
                                + "," + button_top.ToString() + ");"));
                            button_top = button_top + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Name = " + '"' + re.CtrlName[j] + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Size = new System.Drawing.Size(98, 21);"));

                            CodeMemberField regmemLabel1 = new CodeMemberField("System.Windows.Forms.Label",
                                "label" + label_count);
                            myClass2.Members.Add(regmemLabel1);

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//label" + label_count));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + " = new System.Windows.Forms.Label();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".AutoSize = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".Location = new System.Drawing.Point(" + label_x.ToString()
                                + "," + top_left.ToString() + ");"));
                            top_left = top_left + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Name = " + '"' + "label" + label_count + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Size = new System.Drawing.Size(56, 13);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Text = " + '"' + re.GetFieldParameter[j] + '"' + ";"));
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this." + re.CtrlName[j] + ");");
                            cs_counter++;
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this.label" + label_count + ");");
                            cs_counter++;

                            label_count++;
                        }
                        else if (re.CtrlName[j].EndsWith("_nmtxbx"))
                        {
                            // Numeric boxes bind the same way and take no caption pair.
                            myConst.Statements.Add(new CodeSnippetStatement("(regs." + re.RegisterName.ToUpper()
                                + ".GetField(" + '"' + re.GetFieldParameter[j] + '"' + ") as " + re._Type[j] + ")."
                                + re.BindingType[j] + "(this." + re.CtrlName[j] + ");"));

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//" + re.CtrlName[j]));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));

                            CodeMemberField regmemMyNumUpDwn = new CodeMemberField("MyNumericUpDown", re.CtrlName[j]);

                            myClass2.Members.Add(regmemMyNumUpDwn);

                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + " = new WeldeLin.MyNumericUpDown();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".BackColor = System.Drawing.SystemColors.Window;"));
                            // Designer range of 0 to 100 with three decimals; unlike sliders, the
                            // constructor does not change this range.
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Decimals = 3;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Location = new System.Drawing.Point(" + button_left.ToString()
                                + "," + button_top.ToString() + ");"));
                            button_top = button_top + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                               + ".Maximum = 100D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                               + ".Minimum = 0D;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Name = " + '"' + re.CtrlName[j] + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".ShowAsRatio = false;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Size = new System.Drawing.Size(52, 20);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Suffix = null;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Text = " + '"' + "0" + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this." + re.CtrlName[j]
                                + ".Value = 0D;"));

                            CodeMemberField regmemLabel1 = new CodeMemberField("System.Windows.Forms.Label",
                                "label" + label_count);
                            myClass2.Members.Add(regmemLabel1);

                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//label" + label_count));
                            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + " = new System.Windows.Forms.Label();"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".AutoSize = true;"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label"
                                + label_count + ".Location = new System.Drawing.Point(" + label_x.ToString()
                                + "," + top_left.ToString() + ");"));
                            top_left = top_left + 25;
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Name = " + '"' + "label" + label_count + '"' + ";"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Size = new System.Drawing.Size(56, 13);"));
                            cmmInit.Statements.Add(new CodeSnippetStatement("this.label" + label_count
                                + ".Text = " + '"' + re.GetFieldParameter[j] + '"' + ";"));
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this." + re.CtrlName[j] + ");");
                            cs_counter++;
                            cs[cs_counter] = new CodeSnippetStatement("this.groupBox" + group_box_count3
                                + ".Controls.Add(this.label" + label_count + ");");
                            cs_counter++;

                            label_count++;
                        }
                    }
                    // Group box section: the buffered Controls.Add statements come first, followed
                    // by position, name and size.
                    cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                    cmmInit.Statements.Add(new CodeSnippetStatement("//groupBox" + group_box_count3));
                    cmmInit.Statements.Add(new CodeSnippetStatement("//"));
                    // Buffered statements are emitted in the order the controls were handled, and
                    // null slots are skipped.
                    for (int k = 0; k < cs.Length; k++)
                    {
                        if (cs[k] != null)
                        {
                            cmmInit.Statements.Add(cs[k]);
                        }

                    }
                    // Group boxes step 150 pixels along x within a tab, their own width.
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count3
                        + ".Location = new System.Drawing.Point(" + label_top + ","
                        + label_left + ");"));
                    // Each box is 150 by 200 pixels.
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count3
                        + ".Name = " + '"' + "groupBox" + group_box_count3 + '"' + ";"));
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count3
                       + ".Size = new System.Drawing.Size(150, 200);"));

                    label_top += 150;
                    // After boxes 11, 21, 31 and so on, x returns to 2 and y moves down 200. The
                    // test uses the form-wide box number, while the position restarts with each
                    // module. For example, in the first module, box 11 is at (1502, 2) and box 12
                    // is at (2, 202).
                    if (((group_box_count3 - 1) % 10) == 0 && group_box_count3 != 1)
                    {
                        label_left += 200;
                        label_top = 2;
                    }

                    // The box title is the register name with underscores shown as spaces.
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count3
                        + ".Text = " + '"' + re.RegisterName.Replace('_', ' ') + '"' + ";"));

                    // The box is added to the tab page of its own module.
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage" + (i + 1).ToString()
                        + ".Controls.Add(this.groupBox" + group_box_count3 + ");"));

                    group_box_count3++;

                    // Blank line in the constructor between registers.
                    myConst.Statements.Add(new CodeSnippetStatement("\n"));

                    // Closes the module's region after its last register, so each module's binding
                    // code sits in its own region.
                    if (count_for_start_end == RegisterInfo[i].Register.Count - 1)
                    {
                        myConst.Statements.Add(new CodeSnippetStatement(reg_name_end));
                    }

                    count_for_start_end++;
                }
            }//The end of the outer loop allowing the builder to iterate through RegisterInfo

            // Closes the outer region opened before the main loop.
            myConst.Statements.Add(new CodeSnippetStatement("#endregion"));

            // Generated combo box helper: it measures the text of each item and widens the
            // drop-down list to fit the widest one.
            CodeMemberMethod cmmcmbxDropDownHandler = new System.CodeDom.CodeMemberMethod();
            cmmcmbxDropDownHandler.Name = "cmbx_DropDownResize";

            cmmcmbxDropDownHandler.Attributes = (System.CodeDom.MemberAttributes.Private);

            cmmcmbxDropDownHandler.Parameters.Add(new CodeParameterDeclarationExpression("System.Object", "sender"));
            cmmcmbxDropDownHandler.Parameters.Add(new CodeParameterDeclarationExpression("EventArgs", "e"));

            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("ComboBox comboBox = (ComboBox)sender;"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("int width = comboBox.DropDownWidth;"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("Graphics g = comboBox.CreateGraphics();"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("Font font = comboBox.Font;"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("int vertScrollBarWidth = 0;"));
            // A scroll bar appears only when there are more items than MaxDropDownItems, so its
            // width is added only in that case.
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("if (comboBox.Items.Count > comboBox.MaxDropDownItems)"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("{"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("vertScrollBarWidth = SystemInformation.VerticalScrollBarWidth;"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("}"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("int newWidth;"));
            // The width only grows. With a drop-down width of 98, a widest item of 140 pixels and
            // a 17-pixel scroll bar, the list becomes 157 pixels wide, while narrower items leave
            // it unchanged.
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("foreach (object item in ((ComboBox)sender).Items)"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("{"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("string s = comboBox.GetItemText(item);"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("newWidth = (int)g.MeasureString(s, font).Width + vertScrollBarWidth;"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("if (width < newWidth)"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("{"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("width = newWidth;"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("}"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("}"));
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("comboBox.DropDownWidth = width;"));
            // Releases the Graphics object created for measuring.
            cmmcmbxDropDownHandler.Statements.Add(new CodeSnippetStatement("g.Dispose();"));

            // Added to the main part whether or not the form has any combo boxes.
            myClass.Members.Add(cmmcmbxDropDownHandler);

            //Add in the parts of the auto-generated window form file up here...
            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
            // Form-level settings written after all tab pages and group boxes are built;
            // AutoScroll lets the fixed-size layout scroll when the window is smaller.
            cmmInit.Statements.Add(new CodeSnippetStatement("//Win" + _reg_class_name + "Reg"));
            cmmInit.Statements.Add(new CodeSnippetStatement("//"));
            cmmInit.Statements.Add(new CodeSnippetStatement("this.AutoScroll = true;"));
            cmmInit.Statements.Add(new CodeSnippetStatement("this.ClientSize = new System.Drawing.Size(781, 631);"));
            cmmInit.Statements.Add(new CodeSnippetStatement("this.Controls.Add(this.tabControl1);"));
            cmmInit.Statements.Add(new CodeSnippetStatement("this.Name = " + '"' + "Win" + _reg_class_name +
                "Reg" + '"' + ";"));
            // Layout resumes in this order: tab control, tab pages, group boxes, then the form
            // itself.
            cmmInit.Statements.Add(new CodeSnippetStatement("this.tabControl1.ResumeLayout(false);"));

            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                cmmInit.Statements.Add(new CodeSnippetStatement("this.tabPage"
                    + (i + 1).ToString() + ".ResumeLayout(false);"));
            }

            // Same form-wide numbering as when the boxes were declared.
            int group_box_count5 = 1;

            for (int i = 0; i < RegisterInfo.Count; i++)
            {
                for (int k = 0; k < RegisterInfo[i].Register.Count; k++)
                {
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count5
                        + ".ResumeLayout(false);"));
                    cmmInit.Statements.Add(new CodeSnippetStatement("this.groupBox" + group_box_count5
                        + ".PerformLayout();"));

                    group_box_count5++;
                }
            }
            cmmInit.Statements.Add(new CodeSnippetStatement("this.ResumeLayout(false);"));

            // The constructor goes into the main part, and InitializeComponent goes into the
            // designer part.
            myClass.Members.Add(myConst);

            myClass2.Members.Add(cmmInit);

            nName.Types.Add(myClass);
            nName2.Types.Add(myClass2);

            // Each namespace is written after the imports already in its file.
            icg.GenerateCodeFromNamespace(nName, outputFile, cop);
            icg2.GenerateCodeFromNamespace(nName2, outputFile_Designer, cop);

            // Both files are flushed and closed before the main file is read back.
            outputFile.Flush();
            outputFile.Close();
            fs.Close();

            outputFile_Designer.Flush();
            outputFile_Designer.Close();
            fss.Close();

            //This code is compiled at runtime for testing this library
            StreamReader oFile = new StreamReader(currentDir + Reg_Class_Name + "RegWinFrm" + m_Suffix);
            // Reads the whole generated main file.
            String esultFile = oFile.ReadToEnd();
            oFile.Close();

            // Only the main file's text is compiled; the designer file is not passed in. The
            // result is stored in ex.
            ex = ics.CompileAssemblyFromSource(cp, esultFile);
        }

        /// <summary>
        /// This is the name of the register class you want to create a user interface window for in the form of <class name>.  
        /// The resulting register window class will be called like Win<RegisterClassName>Reg.
        /// </summary>
        public string Reg_Class_Name
        {
            get { return _reg_class_name; }
            // Used in both file names, in the class name and in the form's Name.
            set { _reg_class_name = value; }
        }

        /// <summary>
        /// This counts the number of slider controls to claim a data entry within the RegWinFormControl sliders array.
        /// </summary>
        public int SliderCount
        {
            // Read by Create_The_Code to size slidersData. The method does not count sliders
            // itself, so the caller sets this value.
            get { return _slider_count; }
            set { _slider_count = value; }
        }

        /// <summary>
        /// This counts the number of knob controls to claim a data entry within the RegWinFormControl knob array.
        /// </summary>
        public int KnobCount
        {
            get { return _knob_count; }
            set { _knob_count = value; }
        }
    }//End of class definition
}
