/*
 * Builds C# source from a library of templates, compiles it, and runs each template field against
 * a parser object, giving one FieldResult per field. The library is read from and written to XML
 * with XmlSerializer, and a TemplateBase code module is added on every load. GenerateTemplateCode
 * turns each template into a class whose fields become memoized properties, then appends the
 * shared and external code modules. RunTemplate compiles that text through Evaluator and evaluates
 * each selected field and its optional unit test. The static helpers write a result list as Excel,
 * JSON or XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using ClosedXML.Excel;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using SytaNix;
using System.Runtime.Loader;

namespace IvyTemplateLib
{
    public class TemplateLibrary
    {
        /// <summary>
        /// Each template becomes one generated class; a template whose Extends equals its own
        /// TemplateId is a root and derives from TemplateBase.
        /// </summary>
        ObservableCollection<Template> _Templates = new ObservableCollection<Template>();

        /// <summary>
        /// Default assembly references, one per CRLF-separated line; RunTemplate trims this text
        /// and splits it on '\n' before adding its own fixed references.
        /// </summary>
        String _ReferencesList = "System.dll\r\nSystem.Data.dll\r\nSystem.Data.DataSetExtensions.dll\r\nSystem.Xml.dll\r\nSystem.Core.dll\r\nSystem.Linq.dll\r\nMicrosoft.CSharp.dll\r\nSytaNix.dll\r\n";
        /// <summary>
        /// Default namespaces, one per line; GenerateTemplateCode emits each distinct entry as a
        /// using directive.
        /// </summary>
        String _UsingList = "System\r\nSystem.Data\r\nSystem.Collections.Generic\r\nSystem.Text.RegularExpressions\r\nSystem.Linq\r\nSytaNix";

        List<CodeModule> _CodeModules = new List<CodeModule>();
        List<ExternalCodeModule> _ExternalCodeModules = new List<ExternalCodeModule>();

        public string TemplateLibraryFileName;
        /// <summary>
        /// Holds the compiled code between runs; it is replaced on every RunTemplate call unless
        /// StaticCodeMode is set and a compiled Evaluator already exists.
        /// </summary>
        private Evaluator eval;
        public bool StaticCodeMode = false; // if true, the code is only compiled once and code changes are not picked up
        public string DefaultAssemblyLocation;
        public bool LoadAssemblyContext = true;
        Regex everythingExceptNewLines = new Regex(@"[^\r\n|\r|\n]");

        /// <summary>
        /// The parameterless constructor is the one XmlSerializer uses, so it adds no TemplateBase
        /// module; the load methods add it after deserializing.
        /// </summary>
        public TemplateLibrary()
        {
            
        }

        public TemplateLibrary(bool addDefaultCodeModule)
        {
            if (addDefaultCodeModule)
                this.addDefaultCodeModule();
        }

        // Load template library
        static public TemplateLibrary LoadTemplateLibrary(string templateLibraryFile)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TemplateLibrary));
                using (TextReader reader = new StreamReader(templateLibraryFile))
                {
                    // XmlSerializer fills the public read/write properties and public fields,
                    // including TemplateLibraryFileName, which is overwritten on the next line
                    // with the path actually read.
                    var tl = (TemplateLibrary)serializer.Deserialize(reader);
                    // Ensures the TemplateBase class that every root template derives from is
                    // present, even if the saved XML did not contain it.
                    tl.addDefaultCodeModule();
                    tl.TemplateLibraryFileName = templateLibraryFile;
                    return tl;
                }
            }
            catch (Exception err)
            {
                throw new Exception("Error reading template library: " + err.Message);
            }
        }

        // Load template library
        static public TemplateLibrary LoadTemplateLibrary(byte[] templateLibraryFile)
        {            
            try
            {                
                XmlSerializer serializer = new XmlSerializer(typeof(TemplateLibrary));
                using (MemoryStream ms = new MemoryStream(templateLibraryFile))
                {
                    // Unlike the file overload, this one leaves TemplateLibraryFileName at
                    // whatever the XML held, which affects how relative external module paths are
                    // resolved.
                    var tl = (TemplateLibrary)serializer.Deserialize(ms);
                    tl.addDefaultCodeModule();
                    return tl;
                }
            }
            catch (Exception err)
            {
                throw new Exception("Error reading template library: " + err.Message);
            }
        }


        void addDefaultCodeModule()
        {
            // Matching on the module name keeps a TemplateBase already stored in the library, so a
            // load after a save does not produce two classes with the same name.
            if (!CodeModules.Any(m => m.ModuleName == "TemplateBase"))
            {
                // Generated template classes inherit these members: _Init stores the parser in p,
                // d or s according to its runtime type, keeps filename and args, and then calls
                // the overridable Init hook.
                CodeModule cm = new CodeModule() { ModuleName = "TemplateBase", ModuleCode = @"public class TemplateBase
{
    public PdfParser p = new PdfParser();
    public DataSetParser d = new DataSetParser();
    public string s = """";

    public string filename;
    public string[] args;

    protected virtual void Init()
    {
    }

    public void _Init(object parser, string filename, string[] args)
    {            
        if (parser is PdfParser)
        {
            this.p = (PdfParser)parser;
        }

        if (parser is DataSetParser)
        {
            this.d = (DataSetParser)parser;
        }

        if (parser is string)
        {
            this.s = (string)parser;
        }

        this.filename = filename;
        this.args = args;

        Init();
    }

}
"
                };
                this.CodeModules.Add(cm);
            }
        }



        // Save template library
        static public void SaveTemplateLibrary(TemplateLibrary templateLibrary, string templateLibraryFile)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TemplateLibrary));
                using (TextWriter tx = new StreamWriter(templateLibraryFile))
                {
                    serializer.Serialize(tx, templateLibrary);
                }
                // The name is recorded only after the write succeeds, so relative external module
                // paths resolve against the folder saved to.
                templateLibrary.TemplateLibraryFileName = templateLibraryFile;
            }
            catch (Exception err)
            {
                throw new Exception("Error saving template library: " + err.Message);
            }
        }


        /// <summary>
        /// Produces one compilation unit: using directives, then a namespace named by
        /// Evaluator.NamespaceName holding the template classes, the code modules and the external
        /// module files, in that order.
        /// </summary>
        public string GenerateTemplateCode()
        {
            StringBuilder sb = new StringBuilder();

            
            // Generate using statements
            HashSet<string> usingSet = new HashSet<string>();
            if(!string.IsNullOrEmpty(this.UsingList))
            {
                foreach(var u in this.UsingList.Trim().Split('\n'))
                {
                    // Splitting on '\n' and stripping '\r' accepts both CRLF and LF lists; the
                    // HashSet collapses duplicate namespaces, which would otherwise repeat the
                    // using directive.
                    usingSet.Add(u.Replace("\r", ""));
                }
            }
            foreach (var u in usingSet)
            {
                sb.AppendLine(string.Format("using {0};", u));
            }



            // Add namespace
            var namespaceName = Evaluator.NamespaceName;
            sb.Append("namespace "); sb.AppendLine(namespaceName);
            sb.AppendLine("{");
            sb.AppendLine();

            // Create templates
            foreach (Template template in this.Templates)
            {
                sb.Append("public class " + template.TemplateName);
                // A template whose Extends differs from its own id inherits from the class
                // generated for the template with that id; if no template has that id, generation
                // stops with an exception.
                if (template.Extends != template.TemplateId)
                {
                    var superTemplateName = "";
                    foreach(var st in this.Templates)
                    {                        
                        if(st.TemplateId == template.Extends)
                        {
                            superTemplateName = st.TemplateName;
                            break;
                        }
                    }
                    if(superTemplateName == "")
                        throw new Exception("Cannot find template id = " + template.Extends);

                    sb.Append(":" + superTemplateName);
                }
                else
                {
                    sb.Append(":TemplateBase");
                }            
                sb.AppendLine(" {");
                for (int i=0;i<template.Fields.Count;i++)
                {
                    var field = template.Fields[i];
                    // Comments are removed before CR and LF become spaces, because a // comment
                    // would otherwise swallow the rest of the flattened one-line getter.
                    var fieldCode = RemoveComments(field.Code ?? "", false, false).Replace("\r", " ").Replace("\n", " ").Trim();
                    var dataType = field.DataType;
                    // With no data type the field is typed dynamic, and an empty body becomes
                    // "return null;" so the getter still compiles.
                    if(string.IsNullOrEmpty(dataType))
                        dataType = "dynamic";
                    if (string.IsNullOrEmpty(fieldCode))
                        fieldCode = "return null";
                    if (!fieldCode.EndsWith(";"))
                        fieldCode += ";";
                    string overrideKeyword = "virtual";


                    // When any field in the ancestor chain has the same name, the __code getter is
                    // marked override, so the base class's memoizing getter also runs the
                    // subclass's code.
                    if (template.Extends != template.TemplateId)
                    {   
                        var superTemplate = this.Templates.Single(t => t.TemplateId == template.Extends);
                        var superFields = GetAllFields(superTemplate); 
                        foreach(var f in superFields)
                        {
                            if(f.Name == field.Name)
                            {
                                overrideKeyword = "override";
                                break;
                            }
                        }
                    }

                    // Support memoization
                    sb.AppendLine("protected " + dataType + " __" + field.Name + "__value;");
                    sb.AppendLine("protected bool __" + field.Name + "__flag = false;");
                    sb.Append("/*" + field.Name + "*/ protected " + overrideKeyword + " " + dataType + " __" + field.Name + "__code{ get { ");
                    // Code that already contains return is taken as a full statement body;
                    // anything else is taken as an expression and given a leading return.
                    if (fieldCode.Contains("return"))            
                        sb.Append(fieldCode);
                    else
                        sb.Append("return " + fieldCode);
                    sb.AppendLine(" } }");
                    sb.Append("public " + dataType + " " + field.Name + "{ get { ");
                    sb.Append("if (__" + field.Name + "__flag) return __" + field.Name + "__value; else {__" + field.Name + "__flag=true; __" + field.Name + "__value=__" + field.Name + "__code; return __" + field.Name + "__value;}");
                    sb.AppendLine(" } }");

                    sb.AppendLine();

                    // Add test case if required
                    var fieldTest = RemoveComments(field.UnitTest ?? "", false, false).Replace("\r", " ").Replace("\n", " ").Trim().Replace("value", field.Name);
                    if(!string.IsNullOrEmpty(fieldTest))
                    {
                        if (!fieldTest.EndsWith(";"))
                            fieldTest += ";";

                        if (fieldTest.Contains("return"))
                            sb.AppendLine("/*" + field.Name + " Test*/ public dynamic " + field.Name + "Valid { get { " + fieldTest + " ; return true; } }");
                        else
                            sb.AppendLine("/*" + field.Name + " Test*/ public dynamic " + field.Name + "Valid { get { return " + fieldTest + " ; return true; } }");

                    }
                }

                // Insert custom code
                if (!string.IsNullOrEmpty(template.CustomCode.Trim()))
                {
                    sb.AppendLine("//----- Custom code ------");
                    // Custom code is pasted as-is inside the class body, after the generated field
                    // members.
                    sb.AppendLine(template.CustomCode.Trim());
                    sb.AppendLine("//------------------------");
                }

                sb.AppendLine("}");
                sb.AppendLine();
            }

            // Add code modules
            foreach (CodeModule m in this.CodeModules)
            {
                sb.AppendLine();
                // Code modules, TemplateBase among them, are placed inside the same namespace as
                // the template classes so the classes can refer to them directly.
                sb.Append(m.ModuleCode.Trim());
                sb.AppendLine();
            }

            foreach (ExternalCodeModule m in this.ExternalCodeModules)
            {
                sb.AppendLine();
                string codeText = "";
                string externalCodePath = m.FilePath;
                if(!string.IsNullOrWhiteSpace(externalCodePath))
                {
                    // A path with no backslash is taken as relative to the folder of the library
                    // file, but only when that file name is known; otherwise it is checked as
                    // given.
                    if(!externalCodePath.Contains(@"\") && !string.IsNullOrEmpty(this.TemplateLibraryFileName))
                    {
                        externalCodePath = Path.Combine(Path.GetDirectoryName(this.TemplateLibraryFileName), externalCodePath);
                    }
                    if (File.Exists(externalCodePath))
                    {
                        codeText = File.ReadAllText(externalCodePath);
                    }
                    else
                    {
                        // A missing file stops generation, so nothing is compiled until the module
                        // is found.
                        throw new Exception("Cannot find external code module '" + m.FilePath + "'");
                    }
                
                    sb.Append(codeText.Trim());
                    sb.AppendLine();
                    sb.AppendLine();
                }
            }


            // End namespace
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Expects parameters laid out as filename at index 0, parser at index 1 and a string array
        /// of arguments at index 2.
        /// </summary>
        public bool RunTemplate(Template templateToRun, object[] parameters, Field fieldToRun, out List<FieldResult> result, bool includeAll = false)
        {
            return RunTemplate(templateToRun, parameters[1], (string)parameters[0], (string[])parameters[2], fieldToRun, out result, includeAll);
        }

        public bool RunTemplate(Template templateToRun, object parser, Field fieldToRun, out List<FieldResult> result, bool includeAll = false)
        {
            return RunTemplate(templateToRun, parser, null, null, fieldToRun, out result, includeAll);
        }

        public bool RunTemplate(Template templateToRun, object parser, out List<FieldResult> result, bool includeAll = false)
        {
            // The cast to List<Field> picks the list overload; a null list means every field of
            // the template, inherited fields included.
            return RunTemplate(templateToRun, parser, null, null, (List<Field>)null, out result, includeAll);
        }

        public bool RunTemplate(Template templateToRun, object parser, string filename, string[] args, Field fieldToRun, out List<FieldResult> result, bool includeAll = false)
        {
            List<Field> fields = null;
            if(fieldToRun != null)
            {
                fields = new List<Field>();
                fields.Add(fieldToRun);
            }
            return RunTemplate(templateToRun, parser, filename, args, fields, out result, includeAll);
        }

        /// <summary>
        /// Returns false only when compilation fails, with a single "Compilation Failed" result;
        /// field errors are reported in their own results and the method still returns true.
        /// </summary>
        public bool RunTemplate(Template templateToRun, object parser, string filename, string[] args, List<Field> fieldsToRun, out List<FieldResult> result, bool includeAll = false)
        {
            result = new List<FieldResult>();

            if (eval == null || !StaticCodeMode)
            {
                eval = new Evaluator();
                var code = GenerateTemplateCode();
                // The trailing newline lets the fixed framework references below be appended as
                // further lines before the whole text is split into one entry per line.
                var references = ReferenceList.Trim() + "\n";

                try
                {
                    references += "System.Data.Common.dll\n";
                    references += "System.ComponentModel.TypeConverter.dll\n";
                    references += "System.ComponentModel.dll\n";
                    references += "System.Collections.dll\n";
                    references += "System.Text.RegularExpressions.dll\n";
                    references += "System.ComponentModel.Primitives.dll\n";
                    references += "System.Xml.ReaderWriter.dll\n";
                    references += "System.Private.Xml.dll\n";
                    references += "netstandard.dll\n";
                    references += "System.Runtime.dll\n";
                    references += "mscorlib.dll\n";

                    // Passing the library's own load-context flag and default assembly location
                    // lets the host choose how the compiled assembly is loaded.
                    eval.Compile(code, references.Trim().Split('\n'), LoadAssemblyContext, this.DefaultAssemblyLocation);
                }
                catch (Exception err)
                {
                    var errorMessage = "";
                    try
                    {
                        // See if we can pull out a more friendly compile error
                        foreach (var m in err.Message.Split('\n'))
                        {
                            // The mapping expects error lines shaped as "lineNumber|message", with
                            // the number used as a zero-based index into the generated code split
                            // on '\n'.
                            if (m.Contains("|"))
                            {
                                var parts = m.Split('|');
                                var lineNo = int.Parse(parts[0]);
                                var lines = code.Split('\n');
                                if(lineNo <= lines.Length-1)
                                {
                                    var line = lines[lineNo];
                                    if (line.StartsWith("/*"))
                                    {
                                        var fieldName = line.Substring(2, line.IndexOf("*/") - 2);
                                        errorMessage += "Error in field '" + fieldName + "': " + parts[1].Trim();
                                        errorMessage += "\r\n";                                        
                                    }
                            
                                }
                            }
                        }

                    } catch(Exception){
                        // Any failure while parsing the message, such as a non-numeric line
                        // number, falls back to the raw compiler message.
                        errorMessage = "Compile error: " + err.Message;
                    }
                    if(string.IsNullOrEmpty(errorMessage))
                        errorMessage = "Compile error: " + err.Message;
                    // Removing the generated namespace prefix leaves type names as the user wrote
                    // them.
                    errorMessage = errorMessage.Replace(Evaluator.NamespaceName + ".", "");
                    var fr = new FieldResult() { FieldName="Compilation Failed", Result=errorMessage.Trim(), Valid=false };
                    result.Add(fr);
                    return false;
                }
            }

            List<Field> fieldCollection;
            if (fieldsToRun == null)
            {
                // GetAllFields returns the root template's own Fields list itself, not a copy,
                // which is why the list is copied before sorting.
                fieldCollection = GetAllFields(templateToRun);
            }
            else
            {
                fieldCollection = fieldsToRun;
            }

            // Order by sortorder, in a copy, so neither the template's list nor the caller's changes
            fieldCollection = new List<Field>(fieldCollection);
            // List.Sort is not stable, so fields with equal SortOrder can come out in any relative
            // order.
            fieldCollection.Sort((a, b) => a.SortOrder.CompareTo(b.SortOrder));

            // Run it
            for(int i=0;i<fieldCollection.Count;i++)
            {
                // Fields named explicitly by the caller always run; otherwise a field runs only if
                // it is marked for output or includeAll is set.
                if(fieldCollection[i].IncludeInOutput || includeAll || fieldsToRun != null)
                {
                    FieldResult fr = new FieldResult() { FieldName = fieldCollection[i].Name, FieldDescription = fieldCollection[i].Description };
                    try
                    {
                        var code = (fieldCollection[i].Code ?? "").Trim();

                        // Evaluates the public memoizing property of the named field on the
                        // template's generated class, with the parser, filename and arguments
                        // handed over.
                        fr.Result = eval.Run(templateToRun.TemplateName, fieldCollection[i].Name, parser, filename, args, this.MaxExecutionTime).Copy();
                        if(fr.Result == null)
                        {
                            fr.DataType = "Null";                            
                        }
                        else
                        {
                            // A nullable result is reported by its underlying type name with a
                            // question mark, for example "Int32?"; other results report their type
                            // name as is.
                            var nullableType = Nullable.GetUnderlyingType(fr.Result.GetRealType());
                            if(nullableType != null)
                            {
                                fr.DataType = nullableType.Name + "?";
                            }
                            else
                            {
                                fr.DataType = fr.Result.GetRealType().Name;
                            }
                        }
                        // A field that ran without error counts as valid unless its unit test
                        // below says otherwise.
                        fr.Valid = true;

                        // Ok should we test it?
                        if (!string.IsNullOrEmpty((fieldCollection[i].UnitTest ?? "").Trim()))
                        {
                            try
                            {
                                // Runs the generated NameValid property; its value is cast to
                                // bool, so a test that yields anything else fails and lands in the
                                // catch.
                                var valid = eval.Run(templateToRun.TemplateName, fieldCollection[i].Name + "Valid", parser, filename, args, this.MaxExecutionTime).Copy();
                                fr.Valid = (bool)valid;
                                
                            }catch(Exception err)
                            {
                                // The message is taken from the innermost exception, looking down
                                // at most two InnerException levels, so the report shows the error
                                // raised in the template code rather than its wrappers.
                                if(err.InnerException != null)
                                {
                                    if(err.InnerException.InnerException != null)
                                    {
                                        fr.ValidationResult = err.InnerException.InnerException.Message;
                                    }
                                    else
                                    {
                                        fr.ValidationResult = err.InnerException.Message;
                                    }
                                }                                    
                                else
                                {
                                    
                                    fr.ValidationResult = err.Message;
                                }
                                    
                                fr.Valid = false;
                            }
                        }

                        
                    }
                    catch(Exception err)
                    {
                        // A failing field stores the error message as its result and is marked
                        // invalid, while the loop carries on with the remaining fields.
                        if (err.InnerException != null)
                        {
                            if (err.InnerException.InnerException != null)
                            {
                                fr.Result = err.InnerException.InnerException.Message;
                            }
                            else
                            {
                                fr.Result = err.InnerException.Message;
                            }
                        }
                        else
                        {

                            fr.Result = err.Message;
                        }
                        

                        fr.Valid = false;
                    }
                    result.Add(fr);
                }
            }
            return true;       


        }

        // Helper, old style
        public bool RunTemplate(string templateName, object parser, out List<FieldResult> result, object[] arguments = null, string fieldToRun=null)
        {
            return RunTemplate(templateName, parser, "", arguments, out result, fieldToRun);
        }

        

        /// <summary>
        /// Looks up the template, and the optional field, by name and hands off to the object-array
        /// overload with filename, parser and string arguments in the order it expects.
        /// </summary>
        public bool RunTemplate(string templateName, object parser, string filename, object[] arguments, out List<FieldResult> result, string fieldToRun = null)
        {
            Template template;

            // Find template
            try
            {
                // First throws when no template matches, which is replaced by an exception naming
                // the missing template.
                template = Templates.First(r => r.TemplateName == templateName);
            }
            catch (Exception)
            {
                throw new Exception("Cannot find template '" + templateName + "'");
            }

            // Find field
            Field field = null;
            if(fieldToRun != null)
            {
                try
                {
                    // Only the template's own Fields are searched, so a field defined only in a
                    // parent template is reported as not found here.
                    field = template.Fields.First(r => r.Name == fieldToRun);
                }
                catch (Exception)
                {
                    throw new Exception("Cannot find field '" + fieldToRun + "'");
                }
            }

            // Call
            // The run takes its arguments as strings.
            return RunTemplate(template, new object[]{filename,parser, arguments?.Select(a => a?.ToString()).ToArray()}, field, out result);
        }


        /// <summary>
        /// Collects a template's own fields followed by each ancestor field whose name it does not
        /// already define, so a redefined field appears once and in the subclass's form.
        /// </summary>
        private List<Field> GetAllFields(Template template)
        {
            List<Field> fieldCollection;
            if (template.TemplateId == template.Extends)
            {
                return template.Fields;
            }

            fieldCollection = new List<Field>();
            foreach (var f in template.Fields)
            {
                fieldCollection.Add(f);
            }
            // Single throws if no template, or more than one, has the parent id.
            var superTemplate = this.Templates.Single(t => t.TemplateId == template.Extends);
            foreach (var f in GetAllFields(superTemplate))
            {
                bool found = false;
                foreach (var f2 in fieldCollection)
                {
                    if (f2.Name == f.Name)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    fieldCollection.Add(f);                        
            }

            return fieldCollection;
        }

        /// <summary>
        /// Starts Evaluator's warm-up on a separate thread and returns at once.
        /// </summary>
        public static void Warmup()
        {
            new System.Threading.Thread(() =>
            {
                // Marking the thread as background means it does not keep the process alive if the
                // application exits while warm-up is still running.
                System.Threading.Thread.CurrentThread.IsBackground = true;
                Evaluator.Warmup();
            }).Start();
        }

        /// <summary>
        /// Writes one summary row per result on the Results sheet, starting at row 2 below the
        /// headers; a result holding a table or list gets a sheet of its own instead of a Result
        /// cell.
        /// </summary>
        public static void SaveExcel(List<FieldResult> result, string filename)
        {
            // Create Excel file from results
            using var wb = new XLWorkbook();

            var ws = wb.Worksheets.Add("Results");


            // Write headers
            ws.Cell("A1").Value = "Field Name";
            ws.Cell("B1").Value = "Result";
            ws.Cell("C1").Value = "Data Type";
            ws.Cell("D1").Value = "Valid";


            var headerRow = ws.Range("A1:D1");

            headerRow.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            headerRow.Style.Font.Bold = true;
            headerRow.Style.Font.FontColor = XLColor.DarkBlue;
            headerRow.Style.Fill.BackgroundColor = XLColor.Aqua;

            for (int i = 0; i < result.Count; i++)
            {
                var row = result[i];
                ws.Cell(i + 2, 1).Value = row.FieldName;
                if(row.ContainsDataTableOrList)
                {
                    DataTable dt = row.GetResultAsDataTable();
                    // The new sheet takes the field's name, which is also what the hyperlink below
                    // points to.
                    var ws2 = wb.Worksheets.Add(row.FieldName);
                    try
                    {
                        // InsertTable builds a styled Excel table from the rows; if it throws, the
                        // catch writes the column names and each cell's string form by hand and
                        // then turns that range into a table.
                        ws2.Cell(1, 1).InsertTable(dt.AsEnumerable());
                    }
                    catch
                    {
                        // Fallback if we can't insert the table on the sheet
                        for (int x = 0; x < dt.Columns.Count; x++)
                        {
                            ws2.Cell(1, x + 1).Value = dt.Columns[x].ColumnName;
                        }
                        for (int y = 0; y < dt.Rows.Count; y++)
                        {
                            for (int x = 0; x < dt.Columns.Count; x++)
                            {
                                ws2.Cell(y+2, x + 1).Value = dt.Rows[y][x].ToString();
                            }
                        }

                        // The range spans the header row plus one row per data row, and as many
                        // columns as the DataTable has.
                        ws2.Range(1, 1, dt.Rows.Count + 1, dt.Columns.Count).CreateTable().Theme = XLTableTheme.TableStyleMedium2;
                    }
                    ws2.Columns().AdjustToContents();
                    // The quotes around the sheet name keep the link target working when the field
                    // name contains spaces.
                    ws.Cell(i + 2, 1).Hyperlink = new XLHyperlink("'" + row.FieldName + "'!A1");
                }
                else
                {
                    ws.Cell(i + 2, 2).Value = row.Result;
                }
                ws.Cell(i + 2, 3).Value = row.DataType;
                ws.Cell(i + 2, 4).Value = row.Valid;
            }
            ws.Columns().AdjustToContents();
            wb.SaveAs(filename);
        }


        public static void SaveJson(List<FieldResult> result, string filename)
        {
            // Writes the same indented JSON that GetJson returns.
            File.WriteAllText(filename, GetJson(result));
        }

        public static string GetJson(List<FieldResult> result)
        {
            return JsonConvert.SerializeObject(result, Formatting.Indented);
        }


        public static void SaveXml(List<FieldResult> result, string filename)
        {
            File.WriteAllText(filename, GetXml(result));
        }

        public static string GetXml(List<FieldResult> result)
        {
            // Fix the JSON for array elements
            string json = JsonConvert.SerializeObject(result, Formatting.Indented, new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            // DeserializeXNode needs a single root object, so the result array is wrapped in a
            // Field property; each result then becomes one <Field> element under <Root>.
            return JsonConvert.DeserializeXNode("{\"Field\":" + json + "}", "Root").ToString();            
        }



        string RemoveComments(String input, bool preservePositions, bool removeLiterals)
        {
            var blockComments = @"/\*(.*?)\*/";
            var lineComments = @"//(.*?)\r?\n";
            var lineCommentsNewLines = @"//(.*?)$";
            // Regular and verbatim strings are matched as alternatives so that comment markers
            // inside a literal are consumed as part of the string and kept.
            var strings = @"""((\\[^\n]|[^""\n])*)""";
            var verbatimStrings = @"@(""[^""]*"")+";

            // In Singleline mode a block comment may span lines, and a line comment takes its
            // newline with it; the $ alternative catches a final comment with no newline after it.
            return Regex.Replace(input,
                blockComments + "|" + lineComments + "|" + lineCommentsNewLines + "|" + strings + "|" + verbatimStrings,
                (me) =>
                {
                    // Only comment matches are removed; string matches are returned unchanged.
                    if (me.Value.StartsWith("/*") || me.Value.StartsWith("//"))
                        return "";
                    // Do not remove strings
                    return me.Value;
                }, RegexOptions.Singleline);
        }
        

        public ObservableCollection<Template> Templates
        {
            get
            {
                return _Templates;
            }
            set
            {
                _Templates = value;
            }
        }

        public String ReferenceList
        {
            get
            {
                return _ReferencesList;
            }
            set
            {
                _ReferencesList = value;
            }
        }

        public String UsingList
        {
            get
            {
                return _UsingList;
            }
            set
            {
                _UsingList = value;
            }
        }

        /// <summary>
        /// Passed unchanged to every Evaluator.Run call, for field values and unit tests alike; it
        /// is 0 unless set.
        /// </summary>
        public int MaxExecutionTime
        {
            get;set;
        }

        public List<CodeModule> CodeModules
        {
            get
            {
                return _CodeModules;
            }
            set
            {
                _CodeModules = value;
            }
        }

        public List<ExternalCodeModule> ExternalCodeModules
        {
            get
            {
                return _ExternalCodeModules;
            }
            set
            {
                _ExternalCodeModules = value;
            }
        }


        // Extra info that can be set at runtime
        public object Tag
        {
            get;
            set;
        }
    }


}
