/*
 * Shows the sections as a tree and filters the preview to the rows the user selects. The caller
 * sets Sections and model before the form loads. A section whose ID equals its ParentID is a root,
 * and every other section hangs under the section whose ID matches its ParentID. On a selection
 * change, the first selected section's parser is filtered to the selection and the model's preview
 * panel is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SytaNix;
using System.Linq;
using IvyTemplateLib;
using BrightIdeasSoftware;


namespace IvyTemplate
{
    /// <summary>
    /// Shows the document sections as a tree
    /// </summary>
    public partial class frmSections : Form
    {
        public List<Section> Sections = new List<Section>();
        public EditorModel model; 
        public frmSections()
        {        
            InitializeComponent();         
        }

        private void frmSections_Load(object sender, EventArgs e)
        {
            List<Section> roots = new List<Section>();
            // Example: a section with ID 1 and ParentID 1 becomes a root, and a section with ID 2
            // and ParentID 1 becomes its child.
            roots.AddRange(Sections.Where(x=>x.ID == x.ParentID).ToList());          
            tv1.Roots = roots;
            tv1.CanExpandGetter = this.CanExpandGetter;
            tv1.ChildrenGetter = this.ChildrenGetter;
            // Expanding uses the getters, so they must be assigned first.
            tv1.ExpandAll();
            tv1.SelectedIndex = 0;
        }

        private IEnumerable<Section> ChildrenGetter(object item)
        {
            List<Section> children = new List<Section>();
            Section section = (Section) item;
            for (int i = 0; i < Sections.Count; i++)
            {
                // Skipping self-parented sections keeps a root from listing itself as its own
                // child, which would recurse without end.
                if (Sections[i].ParentID == section.ID && Sections[i].ID != Sections[i].ParentID)
                    children.Add(Sections[i]);
            }
            return (children);
        }

        /// <summary>
        /// Uses the same test as ChildrenGetter, so a node shows an expander exactly when it has
        /// children.
        /// </summary>
        private bool CanExpandGetter(object item)
        {
            Section section = (Section)item;
            for (int i = 0; i < Sections.Count; i++)
                if (Sections[i].ParentID == section.ID && Sections[i].ID != Sections[i].ParentID)
                    return (true);
            return (false);
        }

        private void tv1_Click(object sender, EventArgs e)
        {
        
        }

        private void tv1_SelectedIndexChanged(object sender, EventArgs e)
        {
         
        }

        private void tv1_SelectionChanged(object sender, EventArgs e)
        {
            if (tv1.SelectedObjects == null)
                return;
            List<Section> selected = new List<Section>();
            foreach (Section section in tv1.SelectedObjects)
                selected.Add(section);
            if (selected.Count == 0)
                return;
           
            Section s = selected[0];
            // The filter is cleared before the new selection is applied, so rows from an earlier
            // selection do not remain.
            s.BaseParser.FilterClear();
            s.BaseParser.FilterSections(selected);
            s.BaseParser.Token = s.Token;
            // Redraws only after the parser's filter and token are set.
            model.previewPanel.Redraw();
                
        }
    }
}
