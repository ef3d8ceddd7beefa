/*
 * Tests the IvyTemplateLib template library against the example Invoice.tl stored beside the test
 * assembly. The facts load templates, compile and run their fields over the invoice parser, and
 * report compile errors and failed unit tests. They also export results as JSON, XML and Excel and
 * save a changed library. The run helper picks a template by name, passes the file name, parser
 * and an empty string array as arguments, asserts that compilation succeeded, and returns the
 * results per field.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ClosedXML.Excel;
using IvyTemplateLib;
using Newtonsoft.Json.Linq;
using SytaNix;
using Xunit;

namespace IvyTests
{
    public class TemplateLibraryTests
    {
        /// <summary>
        /// The path is built from the assembly's own location, so the library file must sit in the
        /// build output.
        /// </summary>
        static readonly string ExampleLibrary = Path.Combine(Path.GetDirectoryName(typeof(TemplateLibraryTests).Assembly.Location), "Invoice.tl");

        static List<FieldResult> run(TemplateLibrary tl, string templateName, Field field = null)
        {
            List<FieldResult> results;
            Template template = tl.Templates.Single(t => t.TemplateName == templateName);
            bool compiled = tl.RunTemplate(template, new object[] { "invoice.pdf", TestDocuments.InvoiceParser(), new string[0] }, field, out results, false);
            Assert.True(compiled, compiled ? "" : results[0].Result.ToString());
            return results;
        }

        [Fact]
        public void RunsOwnAndInheritedFieldsOverAPdf()
        {
            List<FieldResult> results = run(TemplateLibrary.LoadTemplateLibrary(ExampleLibrary), "Invoice");

            Assert.Equal(new[] { "Items", "Total" }, results.Select(r => r.FieldName));
            // A table-valued field returns a DataTable, and DataType holds the CLR type name.
            var items = (DataTable)results[0].Result;
            Assert.Equal("DataTable", results[0].DataType);
            Assert.Equal(new object[] { "Pear", "5", "0.75" }, items.Rows[1].ItemArray);
            // Total comes back as a double, like ToNumber in the parser tests.
            Assert.Equal(123.45, results[1].Result);
            Assert.Equal("Double", results[1].DataType);
            Assert.True(results.All(r => r.Valid));

            TemplateLibrary tl = TemplateLibrary.LoadTemplateLibrary(ExampleLibrary);
            // A field added to the first template reads args[0]. The overload taking a template
            // name runs with the argument array { 7 }.
            tl.Templates[0].Fields.Add(new Field() { Name = "Argument", Code = "args[0]" });
            Assert.True(tl.RunTemplate("Document", TestDocuments.InvoiceParser(), out results, new object[] { 7 }));
            // The int argument is returned as the string "7".
            Assert.Equal("7", results.Single(r => r.FieldName == "Argument").Result);
        }

        [Fact]
        public void AutoSelectionCriteriaYieldsTrue()
        {
            TemplateLibrary tl = TemplateLibrary.LoadTemplateLibrary(ExampleLibrary);
            Template invoice = tl.Templates.Single(t => t.TemplateName == "Invoice");
            // The field is matched in lower case, so the name's capitalisation in the library does
            // not matter.
            Field criteria = invoice.Fields.Find(x => x.Name.ToLower() == "autotemplateselectioncriteria");

            // Lowercasing accepts either "true" or the "True" of a boolean's ToString().
            Assert.Equal("true", run(tl, "Invoice", criteria)[0].Result.ToString().ToLower());
        }

        [Fact]
        public void ReportsCompileErrorsAndFailedUnitTests()
        {
            TemplateLibrary tl = TemplateLibrary.LoadTemplateLibrary(ExampleLibrary);
            Template invoice = tl.Templates.Single(t => t.TemplateName == "Invoice");
            // The value 123.45 fails the unit test "value < 100", so the field is marked invalid.
            invoice.Fields.Add(new Field() { Name = "Small", Code = "p.Reset().Find(\"Total\").Right().ToNumber()", UnitTest = "value < 100", SortOrder = 5 });
            // A field whose Find throws is marked invalid, its message becomes the Result, and the
            // other fields still run.
            invoice.Fields.Add(new Field() { Name = "Missing", Code = "p.Reset().Find(\"Nowhere\").Text", SortOrder = 6 });

            List<FieldResult> results = run(tl, "Invoice");
            Assert.False(results.Single(r => r.FieldName == "Small").Valid);
            FieldResult missing = results.Single(r => r.FieldName == "Missing");
            Assert.False(missing.Valid);
            Assert.Equal("Cannot find 'Nowhere'", missing.Result);

            // "Fnd" does not compile, which fails the whole run instead of one field.
            invoice.Fields.Add(new Field() { Name = "Broken", Code = "p.Reset().Fnd(\"Total\")" });
            List<FieldResult> failed;
            Assert.False(tl.RunTemplate(invoice, new object[] { "invoice.pdf", TestDocuments.InvoiceParser(), new string[0] }, null, out failed, false));
            Assert.Equal("Compilation Failed", failed.Single().FieldName);
            // The single result names the field that failed to compile.
            Assert.StartsWith("Error in field 'Broken'", (string)failed.Single().Result);
        }

        [Fact]
        public void SavesResultsAsJsonXmlAndExcel()
        {
            List<FieldResult> results = run(TemplateLibrary.LoadTemplateLibrary(ExampleLibrary), "Invoice");
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);

            TemplateLibrary.SaveJson(results, Path.Combine(dir, "r.json"));
            JArray json = JArray.Parse(File.ReadAllText(Path.Combine(dir, "r.json")));
            // Each field is a JSON element, and table rows become objects keyed by column name.
            Assert.Equal("Pear", (string)json[0]["Result"][1]["Item"]);
            Assert.Equal(123.45, (double)json[1]["Result"]);

            TemplateLibrary.SaveXml(results, Path.Combine(dir, "r.xml"));
            XDocument xml = XDocument.Load(Path.Combine(dir, "r.xml"));
            Assert.Equal(new[] { "Items", "Total" }, xml.Root.Elements("Field").Select(f => f.Element("FieldName").Value));

            TemplateLibrary.SaveExcel(results, Path.Combine(dir, "r.xlsx"));
            using (var wb = new XLWorkbook(Path.Combine(dir, "r.xlsx")))
            {
                // In the Results sheet, row 1 is a header and the fields start at row 2, with
                // their values in column 2.
                Assert.Equal("Items", wb.Worksheet("Results").Cell(2, 1).GetString());
                Assert.Equal(123.45, wb.Worksheet("Results").Cell(3, 2).GetDouble());
                // Each table result gets its own sheet named after the field. With the header in
                // row 1, Pear, the second item, is in row 3.
                Assert.Equal("Pear", wb.Worksheet("Items").Cell(3, 1).GetString());
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LibraryChangesSurviveSaveAndLoad()
        {
            TemplateLibrary tl = TemplateLibrary.LoadTemplateLibrary(ExampleLibrary);
            tl.Templates.Single(t => t.TemplateName == "Invoice").Fields.Add(new Field() { Name = "Heading", Code = "p.Reset().Find(\"Invoice\").Text" });
            string file = Path.GetTempFileName();

            TemplateLibrary.SaveTemplateLibrary(tl, file);
            TemplateLibrary loaded = TemplateLibrary.LoadTemplateLibrary(file);
            File.Delete(file);
            Assert.Contains(loaded.Templates.Single(t => t.TemplateName == "Invoice").Fields, f => f.Name == "Heading" && f.Code == "p.Reset().Find(\"Invoice\").Text");
            // The saved library still holds exactly one TemplateBase code module.
            Assert.Single(loaded.CodeModules, m => m.ModuleName == "TemplateBase");
        }
    }
}
