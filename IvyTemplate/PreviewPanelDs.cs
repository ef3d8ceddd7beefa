/*
 * Shows a spreadsheet parser's DataSet as one read-only grid per table, each on its own tab. Tabs
 * are added in table order, so a tab's index equals its sheet index. Hovering a cell reports its
 * sheet, row and column. Redraw moves the tab and the selection to the parser's Sheet, Y and X,
 * and it runs each time a grid finishes binding. Entering the panel makes it the model's current
 * document.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SytaNix;
using WeifenLuo.WinFormsUI.Docking;

namespace IvyTemplate
{
    /// <summary>
    /// A spreadsheet document with its parser: a tab a sheet, each in a grid, with the parser's
    /// current cell marked.
    /// </summary>
    public class PreviewPanelDs : DockContent
    {
        public delegate void CursorLocationEventHandler(float X, float Y, string message);

        public event CursorLocationEventHandler CursorLocationChanged;

        readonly EditorModel model;
        public readonly TabControl tabSheets = new TabControl { Dock = DockStyle.Fill };
        public ContextMenuStrip contextMenuStripToken;

        public string FileName { get; private set; }
        public DataSetParser Parser { get; private set; }

        public PreviewPanelDs(EditorModel model, DataSetParser parser, string fileName)
        {
            this.model = model;
            Parser = parser;
            FileName = fileName;
            Text = fileName;
            TabText = System.IO.Path.GetFileName(fileName);
            for (int s = 0; s < parser.DataSet.Tables.Count; s++)
            {
                // Copied into a local, because the for variable is shared across iterations; each
                // hover handler then keeps its own sheet.
                int sheet = s;
                // With AllowUserToAddRows off, Rows.Count equals the table's row count, and no
                // blank new-row line appears.
                var grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = parser.DataSet.Tables[s], RowHeadersWidth = 60 };
                // The column is reported as X and the row as Y. Header cells give -1.
                grid.CellMouseEnter += (o, e) => CursorLocationChanged?.Invoke(e.ColumnIndex, e.RowIndex, "Sheet " + parser.DataSet.Tables[sheet].TableName + "  Row: " + e.RowIndex + "  Column: " + e.ColumnIndex);
                grid.DataBindingComplete += (o, e) => Redraw();
                var page = new TabPage(parser.DataSet.Tables[s].TableName);
                page.Controls.Add(grid);
                tabSheets.TabPages.Add(page);
            }
            Controls.Add(tabSheets);
        }

        /// <summary>Shows the parser's sheet with its current cell selected.</summary>
        public void Redraw()
        {
            // A sheet index past the last tab is ignored.
            if (Parser.Sheet >= tabSheets.TabPages.Count)
                return;
            tabSheets.SelectedIndex = Parser.Sheet;
            // The grid is the tab page's only control, added in the constructor.
            var grid = (DataGridView)tabSheets.TabPages[Parser.Sheet].Controls[0];
            // Y is the row and X the column, both counted from 0; a cell out of range is skipped.
            // The yellow back colour is not reset later, so cells the parser has visited stay
            // marked.
            if (Parser.Y < grid.Rows.Count && Parser.X < grid.Columns.Count)
            {
                grid.ClearSelection();
                grid.Rows[Parser.Y].Cells[Parser.X].Selected = true;
                grid.Rows[Parser.Y].Cells[Parser.X].Style.BackColor = Color.LightYellow;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            model.Select(this);
        }
    }
}
