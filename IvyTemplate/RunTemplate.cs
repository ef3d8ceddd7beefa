/*
 * Collects a template choice and a file list, runs the template once per file and opens a results
 * form. Template names are filled in OnLoad, so templateLibrary must be set before the form is
 * shown, and the combo index doubles as the index into Templates. Run turns each file into a
 * parser chosen by its extension, runs the template through the library, and folds its fields into
 * one FieldResult per file. An error becomes that file's result instead of stopping the batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IvyTemplateLib;
using SytaNix;

namespace IvyTemplate
{
    /// <summary>
    /// Bulk file processing: runs one template of the library on each chosen file, with the
    /// parser made as the command line makes it, and shows a result tab a file.
    /// </summary>
    public class RunTemplate : Form
    {
        public TemplateLibrary templateLibrary;
        public readonly ComboBox cboTemplate = new ComboBox { Left = 12, Top = 12, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        public readonly ListBox lstFiles = new ListBox { Left = 12, Top = 44, Width = 460, Height = 200, HorizontalScrollbar = true };

        public RunTemplate()
        {
            Text = "Bulk file processing";
            ClientSize = new Size(484, 290);
            var cmdAdd = new Button { Text = "Add files...", Left = 12, Top = 254, Width = 100 };
            var cmdClear = new Button { Text = "Clear", Left = 118, Top = 254, Width = 80 };
            var cmdRun = new Button { Text = "Run", Left = 392, Top = 254, Width = 80 };
            cmdAdd.Click += (s, e) =>
            {
                // The dialog is disposed after use. Picked files are appended, so the same file
                // can be listed, and run, twice.
                using (var dialog = new OpenFileDialog { Multiselect = true, Filter = "Documents|*.pdf;*.ipb;*.xls;*.xlsx;*.xlsb;*.xlsm;*.csv;*.txt;*.htm;*.html;*.xml;*.json|All files|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        lstFiles.Items.AddRange(dialog.FileNames);
            };
            cmdClear.Click += (s, e) => lstFiles.Items.Clear();
            cmdRun.Click += (s, e) => ShowResults();
            Controls.AddRange(new Control[] { cboTemplate, lstFiles, cmdAdd, cmdClear, cmdRun });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Names are added in library order, which keeps the combo index equal to the
            // template's index.
            cboTemplate.Items.AddRange(templateLibrary.Templates.Select(t => (object)t.TemplateName).ToArray());
            if (cboTemplate.Items.Count > 0)
                cboTemplate.SelectedIndex = 0;
        }

        public frmResults ShowResults()
        {
            if (cboTemplate.SelectedIndex < 0 || lstFiles.Items.Count == 0)
            {
                MessageBox.Show("Please choose a template and the files to process");
                return null;
            }
            // The list is copied before the run, so the results form keeps its own list of files.
            List<string> files = lstFiles.Items.Cast<string>().ToList();
            Cursor = Cursors.WaitCursor;
            var results = new frmResults() { files = files, resultList = Run(templateLibrary.Templates[cboTemplate.SelectedIndex], files) };
            Cursor = Cursors.Default;
            results.Show(this);
            return results;
        }

        /// <summary>
        /// One result a file: a table of its fields (name, result, data type, validity), or the
        /// error that stopped it.
        /// </summary>
        public List<FieldResult> Run(Template template, List<string> files)
        {
            var resultList = new List<FieldResult>();
            foreach (string file in files)
            {
                var fileResult = new FieldResult() { FieldName = Path.GetFileName(file) };
                try
                {
                    List<FieldResult> fields;
                    // The template gets the file path, its parser and an empty argument array. The
                    // fields come back through the out parameter, and the returned flag feeds the
                    // file's validity.
                    bool compiled = templateLibrary.RunTemplate(template, new object[] { file, parser(file, template), new string[0] }, null, out fields, false);
                    var table = new DataTable();
                    table.Columns.Add("Field");
                    table.Columns.Add("Result");
                    table.Columns.Add("Data Type");
                    table.Columns.Add("Valid", typeof(bool));
                    foreach (FieldResult field in fields)
                        table.Rows.Add(field.FieldName, field.Result is DataTable ? ((DataTable)field.Result).Rows.Count + " rows" : Convert.ToString(field.Result), field.DataType, field.Valid);
                    fileResult.Result = table;
                    fileResult.DataType = "DataTable";
                    // Valid only when RunTemplate returned true and every field is valid. All is
                    // true when there are no fields.
                    fileResult.Valid = compiled && fields.All(f => f.Valid);
                }
                catch (Exception ex)
                {
                    // An exception from reading the file or running the template makes its message
                    // the file's result; Valid is not set here.
                    fileResult.Result = ex.Message;
                    fileResult.DataType = "String";
                }
                resultList.Add(fileResult);
            }
            return resultList;
        }

        private static object parser(string file, Template template)
        {
            // The extension is checked on the lower-cased name, so the check ignores case. The
            // template's own read options take priority over defaults.
            string name = file.ToLower();
            PdfReadOptions options = template.PdfReadOptions ?? new PdfReadOptions();
            if (name.EndsWith(".pdf") || name.EndsWith(".ipb"))
            {
                new PdfParser();
                PdfParser.Version = StdUtils.GetStopExecCryptoValue();
                // PDF files go through IvyDocumentReader.ReadPdf, while IPB files use
                // IvyDocument.LoadIpb.
                return new PdfParser(name.EndsWith(".pdf") ? IvyDocumentReader.ReadPdf(file, options) : IvyDocument.LoadIpb(file, options));
            }
            // Spreadsheets and CSV files use the editor's DataSet reader. Any other extension is
            // read as plain text.
            if (name.EndsWith(".xls") || name.EndsWith(".xlsx") || name.EndsWith(".xlsb") || name.EndsWith(".xlsm") || name.EndsWith(".csv"))
                return new DataSetParser(EditorModel.ReadDataSet(file));
            return File.ReadAllText(file);
        }
    }
}
