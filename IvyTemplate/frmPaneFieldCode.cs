using System;
using System.Windows.Forms;
using BrightIdeasSoftware;
using FastColoredTextBoxNS;
using IvyTemplateLib;
using WeifenLuo.WinFormsUI.Docking;

namespace IvyTemplate
{
    /// <summary>
    /// The code of the field selected in the template explorer; edits go straight into the field
    /// and mark the library changed. Disabled when no field is selected.
    /// </summary>
    public class frmPaneFieldCode : DockContent
    {
        public EditorModel model;
        public readonly FastColoredTextBox txtCode = new FastColoredTextBox { Dock = DockStyle.Fill, Language = Language.CSharp, Font = new System.Drawing.Font("Consolas", 11.25F) };
        protected Field selectedField;
        private bool loading;

        public frmPaneFieldCode()
        {
            Text = "Field Code";
            Enabled = false;
            txtCode.TextChanged += txtCode_TextChanged;
            Controls.Add(txtCode);
        }

        /// <summary>The field's text this pane edits.</summary>
        protected virtual string FieldText
        {
            get { return selectedField.Code; }
            set { selectedField.Code = value; }
        }

        public void tv1_SelectionChanged(object sender, EventArgs e)
        {
            var selected = ((TreeListView)sender).SelectedObject as TreeItem;
            selectedField = selected != null && selected.ItemType == TreeItemType.Field ? selected.Field : null;
            loading = true;
            txtCode.Text = selectedField == null ? "" : FieldText ?? "";
            loading = false;
            Enabled = selectedField != null;
        }

        private void txtCode_TextChanged(object sender, EventArgs e)
        {
            if (loading || selectedField == null)
                return;
            FieldText = txtCode.Text;
            model.templateChanged = true;
        }

        /// <summary>Puts the toolbox's definition into the code at the caret.</summary>
        public void InsertDefinition(string definition)
        {
            if (selectedField == null)
            {
                MessageBox.Show("Please select a field to insert the definition into");
                return;
            }
            txtCode.SelectedText = definition;
        }
    }
}
