/*
 * Runs a Windows Forms editor when started with no arguments; otherwise it dispatches on the first
 * argument to a command-line mode. -i converts a PDF into an Ipb file. -e extracts data with a
 * named or auto-selected template from a library and saves it as xlsx, json or xml, and -v runs
 * the same extraction without saving. -o, or a first argument containing ".tl", opens the editor
 * with files, a library and a template preselected. Console modes attach to the parent console or
 * allocate one unless an "nw" variant is used, and the exit code is 0 for success, 1 for errors
 * and 2 when extraction ran but a field failed validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IvyTemplate
{
    static class Program
    {
        /// <summary>
        /// True only when Main receives no arguments; it is cleared before any command is parsed,
        /// including -o, which still opens the editor.
        /// </summary>
        public static bool InteractiveMode = true;

        /// <summary>
        /// Used as the fallback after AttachConsole, so Console.WriteLine output has a console to
        /// appear in when the process starts without one.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool AllocConsole();
        /// <summary>
        /// AttachConsole(-1) attaches to the parent process's console; it returns false when the
        /// parent has none, and every caller then falls back to AllocConsole.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool AttachConsole(Int32 pid);
        
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // With no arguments the plain editor runs. SetCompatibleTextRenderingDefault must be
            // called before any window is created, so the visual-style setup comes first.
            if (args.Length == 0)           //run editor
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmMain());
                return 0;
            }

            // Exceptions not handled by an inner catch, including argument errors in the -o
            // branch, end in the outer catch with exit code 1.
            try
            {

                InteractiveMode = false;
                // Only the command is lowercased here; the -o test below also checks args[0] for
                // ".tl" as written, which is case-sensitive.
                string command = args[0].ToLower();
                string inputFile = "";
                string outputFile = "";
                string templateLibrary = "";
                string templateName = "";
                bool noWindows = false;

                // A missing argument makes args[1] or args[2] throw, and the catch prints usage
                // and returns 1, for example for "-i in.pdf" alone.
                if (command == "-i" || command == "-inw")
                {
                    try
                    {
                        inputFile = args[1];
                        outputFile = args[2];
                        if (command == "-inw")
                        {
                            noWindows = true;
                        }
                    }
                    catch
                    {
                        if (!AttachConsole(-1)) { AllocConsole(); }
                        Console.WriteLine("Usage: IvyTemplate.exe -i[nw] InputFile OutputFile");
                        return 1;
                    }
                    // The "nw" variant skips console setup, so later Console output goes wherever
                    // the process's standard output already points.
                    if (!noWindows) { if (!AttachConsole(-1)) { AllocConsole(); } }
                    Console.WriteLine("Converting Pdf to Ipb");
                    try
                    {
                        SytaNix.PdfParser obj = new SytaNix.PdfParser();      //ensures license is evaluated
                        // The -e and -v branch runs the same two steps before it reads any input.
                        SytaNix.PdfParser.Version = SytaNix.StdUtils.GetStopExecCryptoValue();
                        
                        // Reads the PDF with null read options, wraps it in a parser and saves its
                        // document in Ipb Version2 format, the same format the -e and -v branch
                        // uses to load .ipb inputs.
                        new SytaNix.PdfParser(SytaNix.IvyDocumentReader.ReadPdf(inputFile, null)).IvyDocument.SaveIpb(outputFile, SytaNix.IvyDocument.IpbType.Version2);
                        Console.WriteLine("Ipb saved successfully");
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        // Any failure in reading or saving is reported by its message only, with
                        // exit code 1.
                        Console.WriteLine("Error: " + ex.Message);
                        return 1;
                    }
                }
                // -e and -v share one path: -e needs an output file and saves the results, while
                // -v only runs the template and reports the validation outcome.
                if (command == "-e" || command == "-enw" || command == "-v" || command == "-vnw")
                {
                    // hasOutput separates -e from -v, both for the offset of the trailing
                    // parameters and for whether results are saved.
                    bool hasOutput = false;
                    if (command == "-e" || command == "-enw")
                    {
                        try
                        {
                            inputFile = args[1];
                            outputFile = args[2];
                            templateLibrary = args[3];
                            templateName = args[4];
                            hasOutput = true;
                        }
                        catch
                        {
                            if (!AttachConsole(-1)) { AllocConsole(); }
                            Console.WriteLine("Usage: IvyTemplate.exe -e[nw] InputFile OutputFile TemplateLibrary TemplateName [Parameters]");
                            return 1;
                        }
                    }
                    if (command == "-v" || command == "-vnw")
                    {
                        try
                        {
                            // -v takes no output file, so the library and template name sit one
                            // position earlier than in -e.
                            inputFile = args[1];
                            templateLibrary = args[2];
                            templateName = args[3];
                        }
                        catch
                        {
                            if (!AttachConsole(-1)) { AllocConsole(); }
                            Console.WriteLine("Usage: IvyTemplate.exe -v[nw] InputFile TemplateLibrary TemplateName [Parameters]");
                            return 1;
                        }
                    }
                    if (command == "-enw" || command == "-vnw")
                    {
                        noWindows = true;
                    }
                    if (!noWindows) { if (!AttachConsole(-1)) { AllocConsole(); } }
                    // Only -e sets outputFile, so -v skips this check. The name is lowercased
                    // first, so for example "r.XLSX" passes.
                    if (!string.IsNullOrEmpty(outputFile))
                    {
                        if (! outputFile.ToLower().EndsWith(".xlsx") && ! outputFile.ToLower().EndsWith(".json") && !outputFile.ToLower().EndsWith(".xml"))
                        {
                            Console.WriteLine("Error: output file should have extension .xlsx, .xml or .json");
                            return 1;

                        }
                    }
                    // PP is replaced once the input file has been read, so this instance is kept
                    // only for its constructor's effect.
                    SytaNix.PdfParser PP = new SytaNix.PdfParser();      //ensures license is evaluated
                    SytaNix.PdfParser.Version = SytaNix.StdUtils.GetStopExecCryptoValue();
                    
                    IvyTemplateLib.TemplateLibrary library;
                    try
                    {
                        // If the library fails to load, only the exception message is printed and
                        // the exit code is 1.
                        library = IvyTemplateLib.TemplateLibrary.LoadTemplateLibrary(templateLibrary);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        return 1;
                    }
                    // Trailing parameters start after the fixed arguments: 5 for -e (command,
                    // input, output, library, name), 4 for -v. For example, "-e a.pdf r.json
                    // lib.tl Auto x y" gives parameters = {"x","y"}. The usage checks above guarantee
                    // args.Length >= firstParam, so parameters can be empty but never has negative length.
                    int firstParam = 4;
                    if (hasOutput)
                    {
                        firstParam = 5;
                    }
                    string[] parameters = new string[args.Length - firstParam];

                    for (int i = firstParam; i < args.Length; i++)
                    {
                        parameters[i - firstParam] = args[i];
                    }
                    // When the name is "auto", template stays null until auto-selection picks one
                    // after the input has been read.
                    IvyTemplateLib.Template template = null;

                    // The defaults are used unless a named template carries its own
                    // PdfReadOptions. Auto mode always reads with the defaults, because it picks
                    // the template only after reading.
                    SytaNix.PdfReadOptions readOptions = new SytaNix.PdfReadOptions();
                    // "auto" is compared ignoring case, but template names must match exactly, and
                    // the first match in library order wins.
                    if (templateName.ToLower() != "auto")
                    {
                        foreach (IvyTemplateLib.Template t in library.Templates)
                        {
                            if (t.TemplateName == templateName)
                            {
                                template = t;
                                // A matching template without PdfReadOptions keeps the default
                                // options.
                                if (t.PdfReadOptions == null)
                                {
                                    break;                  //we assume that if a template is specified as the fast running template (with auto-selection criteria as afirst field), it has PdfReadOptions tag embedded
                                }
                                readOptions = t.PdfReadOptions;
                                break;
                            }
                        }
                        if (template == null)
                        {
                            Console.WriteLine("Error: cannot find template '" + templateName + "'");
                            return 1;
                        }
                    }
                    // The input type is chosen by extension, ignoring case: for example,
                    // "Scan.PDF" is read as a PDF, and any other extension ends with exit code 1.
                    if (inputFile.ToLower().EndsWith(".pdf"))         //load PDF
                    {
                        try
                        {
                            PP = new SytaNix.PdfParser(SytaNix.IvyDocumentReader.ReadPdf(inputFile, readOptions));
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error reading PDF: " + ex.Message);
                            return 1;
                        }
                    }
                    else if (inputFile.ToLower().EndsWith(".ipb"))         //load IPB
                    {
                        try
                        {
                            // Loads the Ipb with the chosen read options and the Version2 type
                            // that -i writes.
                            PP = new SytaNix.PdfParser(SytaNix.IvyDocument.LoadIpb(inputFile, readOptions, SytaNix.IvyDocument.IpbType.Version2));
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error reading Ipb: " + ex.Message);
                            return 1;
                        }
                    }
                    else
                    {
                        Console.WriteLine("Error: input file should be .pdf or .ipb");
                        return 1;
                    }

                    // Templates are tried in library order, and the first whose criteria field
                    // yields "true" is chosen. Templates without the field are skipped, and a
                    // criteria failure or exception is printed before the loop moves on to the
                    // next template.
                    if (templateName.ToLower() == "auto")
                    {
                        Console.WriteLine("Running auto template selection");
                        foreach (IvyTemplateLib.Template t in library.Templates)
                        {
                            Console.WriteLine("Checking template: " + t.TemplateName);
                            // The criteria field is found by its name, ignoring case, among the
                            // template's fields.
                            IvyTemplateLib.Field autoCriteria = t.Fields.Find(x => x.Name.ToLower() == "autotemplateselectioncriteria");
                            if (autoCriteria != null)
                            {
                                try
                                {
                                    // PP is reset before every run, criteria check or full
                                    // extraction, because the same parser instance is reused
                                    // across them.
                                    PP.Reset();
                                    List<IvyTemplateLib.FieldResult> criteriaResults;

                                    // Only criteriaResults[0] is inspected. On success its Result text
                                    // decides the match; on failure it holds the error text.
                                    if (library.RunTemplate(t, new object[] { inputFile, PP, parameters }, autoCriteria, out criteriaResults, false))
                                    {
                                        IvyTemplateLib.FieldResult fr = criteriaResults[0];
                                        // The match compares the result's text, ignoring case: a
                                        // bool true gives "True", which lowercases to "true" and
                                        // selects the template.
                                        if (fr.Result.ToString().ToLower() == "true")
                                        {
                                            Console.WriteLine("Found template: " + t.TemplateName);
                                            template = t;
                                            break;
                                        }
                                        else
                                        {
                                            Console.WriteLine("Result: " + fr.Result.ToString());
                                        }
                                    }
                                    else
                                    {
                                        string csExceptionMsg = criteriaResults[0].Result.ToString();
                                        Console.WriteLine("Error: " + csExceptionMsg);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("Error: " + ex.Message);
                                }
                            }
                            else
                            {
                                Console.WriteLine("Auto selection criteria not found");
                                //do not extract
                            }

                        }
                        // Still null when no criteria returned true, including when no template in
                        // the library has a criteria field.
                        if (template == null)
                        {
                            Console.WriteLine("Error: cannot find template using auto-selection");
                            return 1;
                        }

                    }

                    List<IvyTemplateLib.FieldResult> results;
                    try
                    {
                        // Reset again because auto-selection may already have run criteria checks
                        // on PP.
                        PP.Reset();
                        // When RunTemplate returns false, results[0].Result carries the error text, and
                        // the run ends with exit code 1.
                        if (!library.RunTemplate(template, new object[] { inputFile, PP, parameters }, null, out results, false))
                        {
                            string csExceptionMsg = results[0].Result.ToString();
                            Console.WriteLine("Error running template: " + csExceptionMsg);
                            return 1;
                        }

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error running template: " + ex.Message);
                        return 1;
                    }

                    //returns 0 if success (we are not raising any exceptions within validation
                    bool valid = true;
                    // Stops at the first field whose Valid is false; an empty results list leaves
                    // valid true.
                    foreach (IvyTemplateLib.FieldResult fr in results)
                    {
                        if (fr.Valid == false)
                        {
                            valid = false;
                            break;
                        }
                    }



                    // Only -e saves results; -v goes straight to the summary.
                    if (hasOutput)              //save output file
                    {
                        // Checked only when saving, so -v never reaches it; a false result returns
                        // 1 before any file is written.
                        if (! SytaNix.License.LicenseValidateAndIncrement())
                        {
                            Console.WriteLine("License expired!");
                            return 1;
                        }
                        
                        // These are independent checks, but the earlier extension test admits
                        // exactly one of the three suffixes, so exactly one save runs.
                        if (outputFile.ToLower().EndsWith(".xlsx"))
                        {
                            try
                            {
                                IvyTemplateLib.TemplateLibrary.SaveExcel(results, outputFile);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Error saving results to Excel: " + ex.Message);
                                return 1;
                            }

                        }
                        if (outputFile.ToLower().EndsWith(".json"))
                        {
                            try
                            {
                                IvyTemplateLib.TemplateLibrary.SaveJson(results, outputFile);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Error saving results to JSON: " + ex.Message);
                                return 1;
                            }
                        }
                        if (outputFile.ToLower().EndsWith(".xml"))
                        {
                            try
                            {
                                IvyTemplateLib.TemplateLibrary.SaveXml(results, outputFile);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Error saving results to XML: " + ex.Message);
                                return 1;

                            }
                        }
                    }

                    {
                        // Printed for both -e and -v once extraction and any save have succeeded.
                        Console.WriteLine("File processing completed");
                        Console.WriteLine("Validation Result: " + (valid ? "Success" : "Failed"));
                    }
                    // Exit code 0 is returned only when every field passed validation.
                    if (valid)
                    {
                        return 0;
                    }
                    else
                    {
                        return 2;       //different error level from 1 (general error)
                    }
                }
                // Reached for -o or for any first argument containing ".tl", for example
                // "IvyTemplate.exe lib.tl", which opens that library in the editor.
                if (command == "-o" || args[0].Contains(".tl"))
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // When more arguments follow, their positions are fixed whatever the first
                    // argument is: args[1] holds the input files, args[2] the library and args[3]
                    // the template name.
                    if (args.Length > 1)
                    {
                        inputFile = args[1];
                        if (args.Length > 2)
                        {
                            templateLibrary = args[2];
                        }
                    }
                    else
                    {
                        inputFile = "";
                        // With a single argument other than -o, that argument is the library path
                        // and no input file is opened.
                        templateLibrary = command == "-o" ? "" : args[0];
                    }
                    // A template name is read only when a library argument is also present, since
                    // args[3] follows args[2].
                    if (args.Length > 3)
                    {
                        templateName = args[3];
                    }
                    frmMain mainForm = new frmMain();
                    // The form is shown here instead of being passed to Application.Run, so the
                    // library and files can be opened in it before the message loop starts.
                    mainForm.Show();
                    if (! string.IsNullOrEmpty(templateLibrary))
                    {
                        mainForm.OpenLibrary(templateLibrary);
                        if (! string.IsNullOrEmpty(templateName))
                        {
                            // Moves bsTemplates.Position to the first template whose name matches
                            // exactly; with no match the position stays where OpenLibrary left it.
                            for (int i = 0; i < mainForm.bsTemplates.Count; i++)
                            {
                                if (((IvyTemplateLib.Template)(mainForm.bsTemplates[i])).TemplateName == templateName)
                                {
                                    mainForm.bsTemplates.Position = i;
                                    break;
                                }
                                
                            }
                        }
                    }
                    if (inputFile.Length > 0)
                    {
                        // Several inputs are separated by '|': for example, "a.pdf|b.xlsx" opens a
                        // PDF and a workbook, each routed by its extension ignoring case.
                        string[] paramFiles = inputFile.Split(new char[] { '|' });
                        foreach (string f in paramFiles)
                        {
                            if (f.ToLower().EndsWith(".pdf"))
                            {
                                mainForm.OpenPdfFile(f);
                            }
                            else if (f.ToLower().EndsWith(".ipb"))
                            {
                                mainForm.OpenIpbFile(f);
                            }
                            else if (f.ToLower().EndsWith(".xls") || f.ToLower().EndsWith(".xlsx") || f.ToLower().EndsWith(".xlsb")
                                || f.ToLower().EndsWith(".xlsm") || f.ToLower().EndsWith(".csv"))
                            {
                                mainForm.OpenXlFile(f);

                            }
                            else if (f.ToLower().EndsWith(".txt") || f.ToLower().EndsWith(".htm") || f.ToLower().EndsWith(".html")
                                || f.ToLower().EndsWith(".xml") || f.ToLower().EndsWith(".json"))
                            {
                                mainForm.OpenTextFile(f);

                            }
                            else
                            {
                                // An unrecognized file only prints an error; the remaining files
                                // are still opened and the editor stays up.
                                Console.WriteLine("Error: Unrecognized input file format");
                            }
                        }
                    }

                    // Runs the message loop without a main form. It ends only through
                    // Application.Exit or ExitThread, not by itself when mainForm closes.
                    Application.Run();
                    return 0;
                }
                else
                {
                        // Reached for any unknown command: it prints usage and the exit codes,
                        // then returns 1.
                        if (!AttachConsole(-1)) { AllocConsole(); }
                        Console.WriteLine("IvyTemplateEditor.exe [-e] [-v] [-i] [-o]");
                        Console.WriteLine("");
                        Console.WriteLine("-e     Extract data:");
                        Console.WriteLine("       IvyTemplateEditor.exe -e[nw] InputFile OutputFile TemplateLibrary TemplateName|Auto [Parameters]");
                        Console.WriteLine("       -enw    No Window will be created");
                        Console.WriteLine("");
                        Console.WriteLine("-v     Validate extraction:");
                        Console.WriteLine("       IvyTemplateEditor.exe -v[nw] InputFile TemplateLibrary TemplateName [Parameters]");
                        Console.WriteLine("       -vnw    No Window will be created");
                        Console.WriteLine("");
                        Console.WriteLine("-i     Convert to Ipb");
                        Console.WriteLine("       IvyTemplateEditor.exe -i[nw] InputFile OutputFile");
                        Console.WriteLine("       -inw    No Window will be created");
                        Console.WriteLine("");
                        Console.WriteLine("-o     Open for preview");
                        Console.WriteLine("       IvyTemplateEditor.exe -o InputFile1|InputFile2|... [TemplateLibrary] [TemplateName]");
                        Console.WriteLine("");
                        Console.WriteLine("ERRORLEVEL:");
                        Console.WriteLine("0 - success");
                        Console.WriteLine("1 - error");
                        Console.WriteLine("2 - template validation failed");
                    return 1;
                }
                
            } catch(Exception ex)
            {
                // Output from the outer catch always goes to a console, attached or newly
                // allocated, even for "nw" commands.
                if (!AttachConsole(-1)) { AllocConsole(); }
                Console.WriteLine("ERROR: " + ex.Message);
                return 1;
            }
        }
    }
}
