/*
 * Shows one token's properties as name/value rows in a dockable pane's two-column grid. Callers
 * pass a token to RefreshProperties, which empties the grid and adds rows in a fixed order from
 * Text to Index. The constructor builds the grid and its columns in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using SytaNix;

namespace IvyTemplate
{
    public class frmPaneTokenInfo : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        private IContainer components;
        /// <summary>
        /// Column 0 holds the property name and column 1 its value, following the order the columns
        /// are added.
        /// </summary>
        public DataGridView gvProp;
        private DataGridViewTextBoxColumn PropName;
        private DataGridViewTextBoxColumn PropValue;



        public frmPaneTokenInfo()
        {
            InitializeComponent();
        }

        private void frmPaneTokenInfo_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each Rows.Add returns the new row's index, which the next lines use to fill that row's
        /// name and value cells.
        /// </summary>
        public void RefreshProperties(SytaNix.Token t)
        {
            // Clearing before the null check means passing null leaves an empty grid, not the
            // previous token's rows.
            gvProp.Rows.Clear();

            if (t == null)
            {
                return;
            }

            int r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Text";
            gvProp.Rows[r].Cells[1].Value = t.Text;

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "X";
            gvProp.Rows[r].Cells[1].Value = t.X;
            // N1 shows a numeric value with one decimal place, so 12.345 displays as 12.3.
            gvProp.Rows[r].Cells[1].Style.Format = "N1";

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Y";
            gvProp.Rows[r].Cells[1].Value = t.Y;
            gvProp.Rows[r].Cells[1].Style.Format = "N1";

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Width";
            gvProp.Rows[r].Cells[1].Value = t.Width;
            gvProp.Rows[r].Cells[1].Style.Format = "N1";

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Height";
            gvProp.Rows[r].Cells[1].Value = t.Height;
            gvProp.Rows[r].Cells[1].Style.Format = "N1";

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Font";
            gvProp.Rows[r].Cells[1].Value = t.Font;

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Bold";
            gvProp.Rows[r].Cells[1].Value = t.Bold;

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Italic";
            gvProp.Rows[r].Cells[1].Value = t.Italic;

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Color";
            // A null Color leaves this row with an empty value cell.
            if (t.Color != null)
            {
                // Checks Black, then Grey, then White, so only the first set flag is named, e.g.
                // "(0,0,0) - Black".
                gvProp.Rows[r].Cells[1].Value = "(" + t.Color.R.ToString() + "," + t.Color.G.ToString() + "," + t.Color.B.ToString() + ")" + (t.Color.Black ? " - Black" : (t.Color.Grey ? " - Grey" : (t.Color.White ? " - White" : "")));
            }

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Page";
            gvProp.Rows[r].Cells[1].Value = t.Page;

            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Data Type";
            // The checks are independent, so any other data type leaves the value cell blank.
            if (t.DataType == SytaNix.TokenDataType.String)
            {
                gvProp.Rows[r].Cells[1].Value = "String";
            }
            if (t.DataType == SytaNix.TokenDataType.Number)
            {
                gvProp.Rows[r].Cells[1].Value = "Number";
            }
            if (t.DataType == SytaNix.TokenDataType.DateTime)
            {
                gvProp.Rows[r].Cells[1].Value = "DateTime";
            }



            r = gvProp.Rows.Add();
            gvProp.Rows[r].Cells[0].Value = "Index";
            gvProp.Rows[r].Cells[1].Value = t.Index;
        }

        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            gvProp = new DataGridView();
            PropName = new DataGridViewTextBoxColumn();
            PropValue = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)gvProp).BeginInit();
            SuspendLayout();
            // 
            // gvProp
            // 
            gvProp.AllowUserToAddRows = false;
            gvProp.AllowUserToDeleteRows = false;
            gvProp.AllowUserToResizeRows = false;
            gvProp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            gvProp.BackgroundColor = Color.Snow;
            gvProp.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle13.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle13.BackColor = Color.Azure;
            dataGridViewCellStyle13.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle13.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle13.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = DataGridViewTriState.True;
            gvProp.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle13;
            gvProp.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            gvProp.Columns.AddRange(new DataGridViewColumn[] { PropName, PropValue });
            gvProp.Dock = DockStyle.Fill;
            gvProp.EnableHeadersVisualStyles = false;
            gvProp.Location = new Point(0, 0);
            gvProp.Margin = new Padding(3, 4, 3, 4);
            gvProp.MultiSelect = false;
            gvProp.Name = "gvProp";
            gvProp.RowHeadersVisible = false;
            gvProp.Size = new Size(252, 269);
            gvProp.TabIndex = 40;
            // 
            // PropName
            // 
            PropName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PropName.FillWeight = 71.06599F;
            PropName.HeaderText = "Name";
            PropName.Name = "PropName";
            PropName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // PropValue
            // 
            PropValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PropValue.FillWeight = 128.934F;
            PropValue.HeaderText = "Value";
            PropValue.Name = "PropValue";
            PropValue.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // frmTokenProperties
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(252, 269);
            Controls.Add(gvProp);
            Name = "frmTokenProperties";
            Text = "Token Info";
            Load += frmPaneTokenInfo_Load;
            ((ISupportInitialize)gvProp).EndInit();
            ResumeLayout(false);
        }

    }
}
