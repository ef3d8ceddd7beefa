/*
 * Drives the template editor through library work: creating, editing, renaming, deleting, saving
 * and reopening templates, a failed open, a cancelled save, a Ctrl-drag copy, the options dialog
 * and bulk processing, each inside Ui.WithEditor, which hands over the main form and its model.
 * Private handlers are reached by name through Ui.Click or by reflection, and each dialog or
 * message box an action raises gets its answer set up before that action. The command-line tests
 * instead run the built program under mono, or call its Main, and check output, exit code and
 * opened forms. The shared "Windows" collection keeps them from running in parallel with its other
 * tests.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrightIdeasSoftware;
using IvyTemplate;
using IvyTemplateLib;
using SytaNix;
using Xunit;

namespace IvyTests
{
    [Collection("Windows")]
    public class EditorLibraryTests
    {
        /// <summary>
        /// The editor's assembly: exe() runs its file under mono, and the open-option test finds
        /// Program.Main in it.
        /// </summary>
        static readonly Assembly Exe = typeof(frmMain).Assembly;
        /// <summary>
        /// Folder of the test assembly, from which the Invoice.tl example library is read.
        /// </summary>
        static readonly string Examples = Path.GetDirectoryName(typeof(EditorLibraryTests).Assembly.Location);



        /// <summary>
        /// Searches only the rows the tree shows now, so children of collapsed nodes are missed;
        /// with no match FindIndex gives -1, which is set as the selection and returned, so a
        /// caller can test the result, as the reopen check does with "&gt; 0".
        /// </summary>
        static int select(TreeListView tree, string name)
        {
            // Each row's RowObject is cast to TreeItem, so every shown row has to hold one.
            int i = tree.Items.Cast<OLVListItem>().ToList().FindIndex(item => ((TreeItem)item.RowObject).Name == name);
            tree.SelectedIndex = i;
            return i;
        }

        [Fact]
        public void EditsALibraryAndSavesAndOpensIt()
        {
            Ui.WithEditor((main, model) =>
            {
                TreeListView tree = main.templateTree.tv1;
                Ui.Click(main, "newLibraryToolStripMenuItem_Click");
                // A new library starts with one template, Template1, so the new one is second, as
                // the assertion below shows.
                select(tree, "Template Library");
                Ui.Click(main.templateTree, "cmdNewTemplate_Click");
                Assert.Equal(new[] { "Template1", "NewTemplate" }, model.templateLibrary.Templates.Select(t => t.TemplateName));

                select(tree, "NewTemplate");
                // The answer is set before the click that opens the dialog; the name "Total,
                // Items" yields two fields, split at the comma with the space dropped.
                Ui.Answer<frmNewField>(f => { f.txtFieldName.Text = "Total, Items"; f.DialogResult = DialogResult.OK; });
                Ui.Click(main.templateTree, "cmdNewField_Click");
                Template template = model.templateLibrary.Templates[1];
                Assert.Equal(new[] { "Total", "Items" }, template.Fields.Select(f => f.Name));

                int row = select(tree, "NewTemplate");
                Assert.Same(template, main.templateProperties.grid.SelectedObject);
                // Goes through the property descriptor, the path a property grid edit takes,
                // rather than plain assignment; the tree row's text then picks up the new name.
                TypeDescriptor.GetProperties(template)["TemplateName"].SetValue(template, "Invoice");
                Assert.Contains("Invoice", tree.Items[row].Text);

                select(tree, "Total");
                Assert.True(main.templatePropertiesCode.Enabled);
                // Text typed in the code and validation panes lands in the field's Code and
                // UnitTest, checked once the library is saved and reloaded; the edits mark the
                // library changed.
                main.templatePropertiesCode.txtCode.Text = "p.Reset().Find(\"Total\").Right().ToNumber()";
                main.templatePropertiesValidation.txtCode.Text = "value > 0";
                Assert.True(model.templateChanged);

                select(tree, "Items");
                Ui.AnswerMessageBox(DialogResult.Yes);
                // tv1_KeyDown is private, so it is invoked directly with a Delete key; the Yes set
                // just before confirms the prompt, leaving only Total.
                main.templateTree.GetType().GetMethod("tv1_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main.templateTree, new object[] { tree, new KeyEventArgs(Keys.Delete) });
                Assert.Equal(new[] { "Total" }, template.Fields.Select(f => f.Name));

                // Saving to a temp file clears templateChanged, and reloading it from disk shows
                // the renamed template and the field code surviving the round trip.
                model.Filename = Ui.Temp("edited.tl");
                Ui.Click(main, "saveToolStripMenuItem_Click");
                Assert.False(model.templateChanged);
                Template saved = TemplateLibrary.LoadTemplateLibrary(model.Filename).Templates.Single(t => t.TemplateName == "Invoice");
                Assert.Equal("p.Reset().Find(\"Total\").Right().ToNumber()", saved.Fields.Single().Code);
                Assert.Equal("value > 0", saved.Fields.Single().UnitTest);

                model.Filename = Ui.Temp("saved as.tl");
                // The file is deleted first so that its existence afterwards shows the Save As
                // dialog's Save wrote it; the dialog's InitialDirectory is pointed at the folder
                // of that name.
                File.Delete(model.Filename);
                Ui.Get<SaveFileDialog>(main, "saveLibraryDialog").InitialDirectory = Path.GetDirectoryName(model.Filename);
                Ui.AnswerFileDialog("Save");
                Ui.Click(main, "saveAsToolStripMenuItem_Click");
                // The title is the file name followed by " - Ivy Template Editor".
                Assert.Equal("saved as.tl - Ivy Template Editor", main.Text);
                Assert.True(File.Exists(model.Filename));
                File.Delete(model.Filename);

                // Opening the example replaces the library; "Items" found past row 0 shows it sits
                // below the root.
                main.OpenLibrary(Path.Combine(Examples, "Invoice.tl"));
                Assert.Equal("Invoice.tl - Ivy Template Editor", main.Text);
                Assert.Equal(new[] { "Document", "Invoice" }, model.templateLibrary.Templates.Select(t => t.TemplateName));
                Assert.True(select(tree, "Items") > 0);
            });
        }

        [Fact]
        public void AFailedOpenOrACancelledSaveKeepsTheLibrary()
        {
            Ui.WithEditor((main, model) =>
            {
                string invoice = Path.Combine(Examples, "Invoice.tl");
                main.OpenLibrary(invoice);
                // A file holding "not a library" has to throw, and the open library's file name
                // and title stay as before.
                Assert.ThrowsAny<Exception>(() => main.OpenLibrary(Ui.Temp("broken.tl", "not a library")));
                Assert.Equal(invoice, model.Filename);
                Assert.Equal("Invoice.tl - Ivy Template Editor", main.Text);

                TemplateLibrary library = model.templateLibrary;
                // Marking the library changed makes New ask to save first; answering Yes, then
                // cancelling the save dialog, abandons New, leaving the same library object still
                // marked changed.
                model.Filename = "noname.tl";
                model.templateChanged = true;
                Ui.AnswerMessageBox(DialogResult.Yes);
                Ui.AnswerFileDialog("Cancel");
                Ui.Click(main, "newLibraryToolStripMenuItem_Click");
                Assert.Same(library, model.templateLibrary);
                Assert.True(model.templateChanged);
            });
        }

        [Fact]
        public void CtrlDraggingATemplateOntoTheLibraryCopiesItUnderANewId()
        {
            Ui.WithEditor((main, model) =>
            {
                main.OpenLibrary(Path.Combine(Examples, "Invoice.tl"));
                TreeListView tree = main.templateTree.tv1;
                OLVListItem library = (OLVListItem)tree.Items[select(tree, "Template Library")];
                select(tree, "Document");
                // A point 5 pixels inside the root row's left edge at half its height, in screen
                // coordinates, as DragEventArgs carries them.
                Point p = tree.PointToScreen(new Point(library.Bounds.Left + 5, library.Bounds.Top + library.Bounds.Height / 2));
                // KeyState 8 is the Ctrl key flag of DragEventArgs, making the drop a copy; the
                // data is the selected objects under TreeListView's full type name.
                var drag = new DragEventArgs(new DataObject(typeof(TreeListView).FullName, tree.SelectedObjects), 8, p.X, p.Y, DragDropEffects.All, DragDropEffects.None);
                Ui.AnswerMessageBox(DialogResult.Yes);
                // The protected handlers are raised by reflection in the order a real drag raises
                // them, hover before drop; the Yes set above answers the prompt the drop brings.
                foreach (string step in new[] { "OnDragOver", "OnDragDrop" })
                    typeof(TreeListView).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { drag });

                // The copy is named Document_Copy with an id other than "document", and its
                // Extends is its own new id; Invoice still appears once in the fully expanded tree
                // and still runs.
                Template copy = model.templateLibrary.Templates.Single(t => t.TemplateName == "Document_Copy");
                Assert.NotEqual("document", copy.TemplateId);
                Assert.Equal(copy.TemplateId, copy.Extends);
                tree.ExpandAll();
                Assert.Single(tree.Items.Cast<OLVListItem>(), item => ((TreeItem)item.RowObject).Name == "Invoice");
                Template invoice = model.templateLibrary.Templates.Single(t => t.TemplateName == "Invoice");
                // Invoice is run against the test invoice parser with an empty string array; only
                // the success flag is checked.
                Assert.True(model.templateLibrary.RunTemplate(invoice, new object[] { "invoice.pdf", TestDocuments.InvoiceParser(), new string[0] }, null, out var results, false));

                select(tree, "Document_Copy");
                Ui.AnswerMessageBox(DialogResult.Yes);
                // This Delete goes through Control.OnKeyDown, raising the tree's KeyDown event as
                // a key press would, and Yes confirms removing the copy.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.Equal(new[] { "Document", "Invoice" }, model.templateLibrary.Templates.Select(t => t.TemplateName));
            });
        }

        [Fact]
        public void OptionsDialogChangesTheReadOptions()
        {
            Ui.WithEditor((main, model) =>
            {
                // Sets reading options in the dialog; with OK they come back through
                // model.PdfReadOptions.
                Ui.Answer<frmOptions>(f =>
                {
                    f.chkReadImages.Checked = true;
                    f.radioIgnoreWhitespace.Checked = true;
                    f.nuTokenMergeTolerance.Value = 2.5m;
                    f.chkRunOcr.Checked = true;
                    f.radioAlways.Checked = true;
                    f.DialogResult = DialogResult.OK;
                });
                Ui.Click(main, "optionsToolStripMenuItem_Click");

                PdfReadOptions options = model.PdfReadOptions;
                // ReadLines is expected on although the answer does not touch it.
                Assert.True(options.ReadImages && options.OCR && options.ReadLines);
                Assert.Equal(TokenLayoutType.IgnoreWhitespaceTokens, options.TokenLayoutType);
                Assert.Equal(2.5m, options.TokenMergeTolerance);
                Assert.Equal(OcrMode.Always, options.OcrMode);
            });
        }

        [Fact]
        public void BulkProcessingShowsOneTabAFile()
        {
            Ui.WithEditor((main, model) =>
            {
                // The added field counts a string document's lines by splitting at '\n'.
                model.templateLibrary.Templates[0].Fields.Add(new Field() { Name = "Lines", Code = "s.Split('\\n').Length" });
                Ui.Click(main, "bulkFileProcessingToolStripMenuItem_Click");
                // The menu item opens a RunTemplate form, which has to be the only one open.
                RunTemplate run = Application.OpenForms.OfType<RunTemplate>().Single();
                run.lstFiles.Items.Add(Ui.Temp("one.txt", "a\nb"));
                run.lstFiles.Items.Add(Ui.Temp("two.txt", "a\nb\nc"));

                // One result tab a file, in the order added; the second file, "a\nb\nc", splits
                // into 3 parts, so resultList[1] holds "3" as text.
                frmResults results = run.ShowResults();
                TabControl tabs = Ui.Get<TabControl>(results, "tabControl1");
                Assert.Equal(new[] { "one.txt", "two.txt" }, tabs.TabPages.Cast<TabPage>().Select(p => Path.GetFileName(p.Text)));
                Assert.Equal("3", ((System.Data.DataTable)results.resultList[1].Result).Rows[0]["Result"]);
                // Both forms are closed so later tests in the collection find none in
                // Application.OpenForms.
                results.Close();
                run.Close();
            });
        }

        static string exe(string arguments, out int exitCode)
        {
            // Only standard output is redirected; it is read to the end before WaitForExit, so a
            // full pipe cannot stall the child while the test waits.
            var psi = new ProcessStartInfo("mono", "\"" + Exe.Location + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                exitCode = p.ExitCode;
                return output;
            }
        }

        [Fact]
        public void CommandLineStopsAtTheLicenceForPdfAndIpb()
        {
            string pdf = Ui.Temp("cli.pdf");
            // A PDF and an Ipb file of the test invoice are written to temp for the three
            // command-line modes below.
            File.WriteAllBytes(pdf, TestDocuments.InvoicePdf());
            string ipb = Ui.Temp("cli.ipb");
            TestDocuments.Invoice().SaveIpb(ipb);
            string library = Path.Combine(Examples, "Invoice.tl");
            int code;

            // Each mode words the licence error its own way, and each exits with 1.
            Assert.Contains("Error: License expired!", exe("-inw \"" + pdf + "\" \"" + Ui.Temp("out.ipb") + "\"", out code));
            Assert.Equal(1, code);
            Assert.Contains("Error reading PDF: License expired!", exe("-e \"" + pdf + "\" \"" + Ui.Temp("out.json") + "\" \"" + library + "\" Auto", out code));
            Assert.Equal(1, code);
            Assert.Contains("Error reading Ipb: License expired!", exe("-v \"" + ipb + "\" \"" + library + "\" Invoice", out code));
            Assert.Equal(1, code);
        }

        [Fact]
        public void CommandLineRefusesBadArguments()
        {
            int code;
            // An unknown switch prints the switch list, too few arguments for -e print its usage
            // line, and an output name outside .xlsx, .xml and .json is refused; each exits with
            // 1.
            Assert.Contains("-o     Open for preview", exe("-x", out code));
            Assert.Equal(1, code);
            Assert.Contains("Usage: IvyTemplate.exe -e[nw] InputFile OutputFile TemplateLibrary TemplateName", exe("-e a.pdf", out code));
            Assert.Equal(1, code);
            Assert.Contains("Error: output file should have extension .xlsx, .xml or .json", exe("-e a.pdf out.csv lib.tl T", out code));
            Assert.Equal(1, code);
        }

        [Fact]
        public void OpenOptionShowsTheLibraryTemplateAndDocuments()
        {
            string notes = Ui.Temp("notes.txt", "Total 42");
            string library = Path.Combine(Examples, "Invoice.tl");
            // Main is static and non-public, so it is fetched by reflection and invoked inside
            // Ui.Run.
            MethodInfo main = Exe.GetType("IvyTemplate.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Ui.Run(() =>
            {
                Ui.TakeUpPendingQuit();
                string selected = null, document = null;
                // The answer acts on the main form once its title starts with Invoice.tl and a
                // text preview is open; it records the selected tree item and the previewed text,
                // and ExitThread in finally ends Main's message loop even when reading them
                // throws.
                Ui.Answer<frmMain>(form =>
                {
                    try
                    {
                        selected = ((TreeItem)form.templateTree.tv1.SelectedObject).Name;
                        document = Application.OpenForms.OfType<PreviewPanelString>().Last().Parser;
                    }
                    finally
                    {
                        Application.ExitThread();
                    }
                }, form => form.Text.StartsWith("Invoice.tl") && Application.OpenForms.OfType<PreviewPanelString>().Any());
                // With -o, a text file, a library and a template name, Main returns 0 after
                // showing that template selected and the text previewed.
                Assert.Equal(0, main.Invoke(null, new object[] { new[] { "-o", notes, library, "Invoice" } }));
                Assert.Equal("Invoice", selected);
                Assert.Equal("Total 42", document);

                string pdf = Ui.Temp("open.pdf");
                File.WriteAllBytes(pdf, TestDocuments.InvoicePdf());
                // A '|'-joined list that includes a PDF makes Main return 1; main forms left over
                // are disposed so none stay open.
                Assert.Equal(1, main.Invoke(null, new object[] { new[] { "-o", pdf + "|" + notes, library, "Invoice" } }));
                foreach (Form form in Application.OpenForms.OfType<frmMain>().ToList())
                    form.Dispose();
            });
        }
    }
}
