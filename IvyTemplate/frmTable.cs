/*
 * Read-only preview window. The two static factories each add only one of its two controls, the
 * grid or the text box, so the other is never shown. PreviewTable always shows the form with an
 * owner; PreviewResult shows it only on request and returns it either way.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IvyTemplateLib;

namespace IvyTemplate
{
    /// <summary>
    /// Shows a table read by the toolbox, or one field result: tables and lists in a grid, other
    /// values as text.
    /// </summary>
    public class frmTable : Form
    {
        public readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        public readonly TextBox txtValue = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };

        public frmTable()
        {
            Size = new Size(800, 500);
            StartPosition = FormStartPosition.CenterParent;
            // KeyPreview lets the form see Escape before the focused grid or text box does, so
            // Escape closes it from either.
            KeyPreview = true;
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Close(); };
        }

        public static frmTable PreviewTable(DataTable table, IWin32Window owner)
        {
            var form = new frmTable { Text = "Table: " + table.Rows.Count + " rows" };
            form.grid.DataSource = table;
            form.Controls.Add(form.grid);
            form.Show(owner);
            return form;
        }

        public static frmTable PreviewResult(FieldResult result, bool show)
        {
            var form = new frmTable { Text = result.FieldName };
            if (result.ContainsDataTableOrList)
            {
                form.grid.DataSource = result.GetResultAsDataTable();
                form.Controls.Add(form.grid);
            }
            else
            {
                // A null result shows an empty box instead of throwing.
                form.txtValue.Text = result.Result == null ? "" : result.Result.ToString();
                form.Controls.Add(form.txtValue);
            }
            if (show)
                form.Show();
            return form;
        }
    }
}
