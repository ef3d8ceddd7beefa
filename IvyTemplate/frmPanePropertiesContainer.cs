/*
 * Keeps a PropertyGrid showing the object behind the explorer's selection. Grid edits and
 * property-change notifications from that object both go through one changed() path. The explorer
 * row is kept so listeners of ItemChanged can refresh it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BrightIdeasSoftware;
using WeifenLuo.WinFormsUI.Docking;

namespace IvyTemplate
{
    /// <summary>
    /// The properties of the library, template or field selected in the template explorer. An
    /// edit marks the library changed and raises ItemChanged with the explorer's row.
    /// </summary>
    public class frmPanePropertiesContainer : DockContent
    {
        public delegate void ItemChangedHandler(OLVListItem item);

        public event ItemChangedHandler ItemChanged;

        public EditorModel model;
        public readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private OLVListItem item;
        /// <summary>
        /// The object whose PropertyChanged handler is attached, kept so the handler can be
        /// detached when the selection moves.
        /// </summary>
        private INotifyPropertyChanged watched;

        public frmPanePropertiesContainer()
        {
            Text = "Properties";
            grid.PropertyValueChanged += (s, e) => changed();
            Controls.Add(grid);
        }

        public void tv1_SelectionChanged(object sender, EventArgs e)
        {
            var tree = (TreeListView)sender;
            var selected = tree.SelectedObject as TreeItem;
            item = selected == null ? null : tree.ModelToItem(selected);
            // Detach from the previous object first, or it would keep marking the model changed
            // after it is no longer shown.
            if (watched != null)
                watched.PropertyChanged -= watched_PropertyChanged;
            object shown = null;
            if (selected != null)
                shown = selected.ItemType == TreeItemType.Library ? model.templateLibrary : selected.ItemType == TreeItemType.Template ? (object)selected.Template : selected.Field;
            watched = shown as INotifyPropertyChanged;
            if (watched != null)
                watched.PropertyChanged += watched_PropertyChanged;
            grid.SelectedObject = shown;
        }

        private void watched_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            changed();
        }

        private void changed()
        {
            model.templateChanged = true;
            if (item != null)
                ItemChanged?.Invoke(item);
        }
    }
}
