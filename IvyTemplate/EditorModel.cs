/*
 * Holds the editor's shared state and turns files into preview panes. Each Open method reads a
 * file by its kind, wraps it in a parser or plain text, and passes it to a Show overload; that
 * overload builds the matching panel, raises the matching added event and makes the panel current.
 * The Select overloads record the current parser kind and switch EnableToolbox, which raises both
 * change events so bound controls follow under .NET and Mono. Only PDF previews are listed in
 * previewPanels and handled by Close; spreadsheet and text previews are known only through their
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using ExcelDataReader;
using IvyTemplateLib;
using SytaNix;

namespace IvyTemplate
{
    /// <summary>
    /// Which kind of preview is current; each Select overload sets it.
    /// </summary>
    public enum ParserType
    {
        Pdf,
        DataSet,
        String
    }

    /// <summary>
    /// What the editor's panes share: the template library and its file, the open documents with
    /// their parsers, and the current preview, parser and token. Opening a document reads it and
    /// makes its parser (which checks the licence); Show hands a parser to a new preview. A
    /// preview that is shown, as by a click on its tab, becomes current (Mono raises no Enter for
    /// that click).
    /// </summary>
    public class EditorModel : INotifyPropertyChanged
    {
        public delegate void DocumentAddedHandler(PreviewPanel previewPanel);
        public delegate void DocumentAddedHandlerDs(PreviewPanelDs previewPanel);
        public delegate void DocumentAddedHandlerString(PreviewPanelString previewPanel);
        public delegate void TokenEventHandler(Token token);

        public event DocumentAddedHandler DocumentAdded;
        public event DocumentAddedHandlerDs DocumentAddedDs;
        public event DocumentAddedHandlerString DocumentAddedString;
        public event Action<PreviewPanel> PreviewPanelSelected;
        public event Action<PreviewPanelDs> PreviewPanelDsSelected;
        public event Action<PreviewPanelString> PreviewPanelStringSelected;
        public event TokenEventHandler TokenSelected;
        public event Action TemplateLibraryChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>Mono's Binding follows this event of a plain object, not PropertyChanged.</summary>
        public event EventHandler EnableToolboxChanged;

        private TemplateLibrary _templateLibrary;
        private bool _EnableToolbox;
        /// <summary>
        /// Numbers PDF previews from 1 up. Only the PDF Show takes it and advances it, so an ID is
        /// never reused within one model, even after its preview closes.
        /// </summary>
        private int nextID = 1;

        public string Filename = "noname.tl";
        public bool templateChanged;
        public PdfReadOptions PdfReadOptions = new PdfReadOptions();
        public ParserType currentParserType;
        /// <summary>
        /// parser and previewPanel are set together by Select(PreviewPanel) and cleared together by
        /// Close. Spreadsheet and text selections leave both pointing at the last PDF preview.
        /// </summary>
        public PdfParser parser;
        public PreviewPanel previewPanel;
        public List<PreviewPanel> previewPanels = new List<PreviewPanel>();
        public Token selectedToken;

        /// <summary>Setting a library tells the panes to show it.</summary>
        public TemplateLibrary templateLibrary
        {
            get { return _templateLibrary; }
            set
            {
                // There is no equality check, so setting the same library again still raises
                // TemplateLibraryChanged.
                _templateLibrary = value;
                TemplateLibraryChanged?.Invoke();
            }
        }

        /// <summary>True while a PDF preview is the current document; the toolbox binds to it.</summary>
        public bool EnableToolbox
        {
            get { return _EnableToolbox; }
            set
            {
                // Both events fire on every set, even when the value is unchanged. The string
                // passed must match the property name for data binding to find it.
                _EnableToolbox = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EnableToolbox"));
                EnableToolboxChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void OpenPdfFile(string filename)
        {
            // Uses the model's shared PdfReadOptions, so a change to them affects only files
            // opened afterwards.
            Show(new PdfParser(IvyDocumentReader.ReadPdf(filename, PdfReadOptions)), filename);
        }

        public void OpenIpbFile(string filename)
        {
            Show(new PdfParser(IvyDocumentReader.ReadIpb(filename, PdfReadOptions)), filename);
        }

        public void OpenXlFile(string filename)
        {
            Show(new DataSetParser(ReadDataSet(filename)), filename);
        }

        /// <summary>Each sheet of the workbook (or the CSV file) becomes a table of strings.</summary>
        public static DataSet ReadDataSet(string filename)
        {
            var dataSet = new DataSet();
            // The reader is chosen by extension alone, compared in lower case: .csv gets the CSV
            // reader, and anything else gets the general reader, which works out the workbook
            // format from the stream.
            using (var stream = File.Open(filename, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = filename.ToLower().EndsWith(".csv") ? ExcelReaderFactory.CreateCsvReader(stream) : ExcelReaderFactory.CreateReader(stream))
            {
                // A do-while, because the reader starts on the first result set. Each pass copies
                // one sheet, and NextResult moves to the next sheet until none remain.
                do
                {
                    // An empty or already used sheet name falls back to "Sheet" plus the table's
                    // position. For example, with two tables already added, a repeated name
                    // becomes Sheet3.
                    DataTable table = dataSet.Tables.Add(string.IsNullOrEmpty(reader.Name) || dataSet.Tables.Contains(reader.Name) ? "Sheet" + (dataSet.Tables.Count + 1) : reader.Name);
                    // Columns get positional names Column0, Column1 and so on, and all hold
                    // strings. There is no header handling, so a header row is read as an ordinary
                    // data row.
                    for (int c = 0; c < reader.FieldCount; c++)
                        table.Columns.Add("Column" + c, typeof(string));
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        for (int c = 0; c < values.Length; c++)
                            values[c] = Convert.ToString(reader.GetValue(c));
                        table.Rows.Add(values);
                    }
                } while (reader.NextResult());
            }
            return dataSet;
        }

        public void OpenTextFile(string filename)
        {
            // The whole file is read as one string, with File.ReadAllText's encoding detection;
            // that string is all a text preview gets.
            Show(File.ReadAllText(filename), filename);
        }

        public PreviewPanel Show(PdfParser pdfParser, string filename)
        {
            // The ID is read before it is incremented, so the first PDF preview gets 1.
            var panel = new PreviewPanel(this, pdfParser, filename, nextID++);
            previewPanels.Add(panel);
            // The handler captures this panel, so each preview makes itself current again whenever
            // it becomes visible.
            panel.VisibleChanged += (s, e) => { if (panel.Visible) Select(panel); };
            DocumentAdded?.Invoke(panel);
            // Select is called directly after the event, so the new panel is current even if
            // showing it raised no visibility change.
            Select(panel);
            return panel;
        }

        public PreviewPanelDs Show(DataSetParser dataSetParser, string filename)
        {
            // Spreadsheet previews are not added to previewPanels and get no ID.
            var panel = new PreviewPanelDs(this, dataSetParser, filename);
            panel.VisibleChanged += (s, e) => { if (panel.Visible) Select(panel); };
            DocumentAddedDs?.Invoke(panel);
            Select(panel);
            return panel;
        }

        public PreviewPanelString Show(string text, string filename)
        {
            var panel = new PreviewPanelString(this, text, filename);
            panel.VisibleChanged += (s, e) => { if (panel.Visible) Select(panel); };
            DocumentAddedString?.Invoke(panel);
            Select(panel);
            return panel;
        }

        /// <summary>Makes a PDF preview and its parser current.</summary>
        public void Select(PreviewPanel panel)
        {
            // The fields are set before EnableToolbox and the event are raised, so handlers of
            // either see the new panel and parser.
            previewPanel = panel;
            parser = panel.PdfParser;
            currentParserType = ParserType.Pdf;
            EnableToolbox = true;
            PreviewPanelSelected?.Invoke(panel);
        }

        public void Select(PreviewPanelDs panel)
        {
            // Unlike the PDF overload, this leaves previewPanel and parser at their old values.
            currentParserType = ParserType.DataSet;
            EnableToolbox = false;
            PreviewPanelDsSelected?.Invoke(panel);
        }

        public void Select(PreviewPanelString panel)
        {
            currentParserType = ParserType.String;
            EnableToolbox = false;
            PreviewPanelStringSelected?.Invoke(panel);
        }

        public void SelectToken(Token token)
        {
            // The token is stored before the event is raised. A null token, as passed when a click
            // misses, clears the selection and reaches listeners as null.
            selectedToken = token;
            TokenSelected?.Invoke(token);
        }

        /// <summary>Forgets a closed PDF preview.</summary>
        public void Close(PreviewPanel panel)
        {
            // Remove does nothing for a panel not in the list. The current fields are cleared only
            // if the closed panel was current, so closing a background tab leaves the current
            // preview alone.
            previewPanels.Remove(panel);
            if (previewPanel == panel)
            {
                previewPanel = null;
                parser = null;
                EnableToolbox = false;
            }
        }
    }
}
