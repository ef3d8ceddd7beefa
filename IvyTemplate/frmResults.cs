/*
 * Shows one tab per entry in files, each holding an embedded preview form built from the
 * resultList entry at the same index. The caller fills both lists before the form loads, and the
 * Close button and Escape both close the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IvyTemplateLib;

namespace IvyTemplate
{
    public partial class frmResults : Form
    {
        /// <summary>
        /// Paired with files by index, so it needs at least as many entries as files or Load throws
        /// at resultList[i].
        /// </summary>
        public List<FieldResult> resultList = new List<FieldResult>(); 
        public List<string> files = new List<string>();
      

        public frmResults()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds a tab with a result preview for each file
        /// </summary>
        private void frmResults_Load(object sender, EventArgs e)
        { 
            for (int i = 0; i < files.Count; i++)
            {
                Form preview = frmTable.PreviewResult(resultList[i], false);

                TabPage tab = new TabPage(files[i].ToString());              
                // A form must stop being top-level before it can sit inside a tab page as a child
                // control.
                preview.TopLevel = false;
                preview.Parent = this;
                preview.Visible = true;
                preview.FormBorderStyle = FormBorderStyle.None;
                preview.WindowState = FormWindowState.Maximized;
                preview.Dock = DockStyle.Fill;
                tab.Controls.Add(preview);
                tabControl1.TabPages.Add(tab);           
            }          
        }

          

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// KeyPreview is on, so the form sees Escape even when a child control has focus.
        /// </summary>
        private void frmResults_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                 Close();
            }
        }
    }
}
