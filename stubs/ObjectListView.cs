// Stand-in for ObjectListView's TreeListView (BrightIdeasSoftware), which no registry here serves.
// Only what the editor calls: a WinForms ListView in details view that shows a tree of model
// objects, one row a visible model, the first column indented, with the text of each column's
// AspectName property and the image of its ImageAspectName property; expand and collapse,
// selection, refresh, and dragging models onto other rows through ModelCanDrop/ModelDropped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public enum DropTargetLocation
    {
        None,
        Background,
        Item,
        AboveItem,
        BelowItem
    }

    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public string ImageAspectName { get; set; }
        public bool IsEditable { get; set; }
        public int MinimumWidth { get; set; }
        public bool Sortable { get; set; }

        internal static object GetAspect(object model, string name)
        {
            if (model == null || string.IsNullOrEmpty(name))
                return null;
            var property = model.GetType().GetProperty(name);
            if (property != null)
                return property.GetValue(model, null);
            var field = model.GetType().GetField(name);
            return field == null ? null : field.GetValue(model);
        }
    }

    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; private set; }
    }

    public class SimpleDropSink
    {
        public bool AcceptExternal { get; set; }
        public bool CanDropBetween { get; set; }
        public bool CanDropOnBackground { get; set; }
    }

    public class ModelDropEventArgs : EventArgs
    {
        internal TreeListView ListView;

        public IList SourceModels { get; internal set; }
        public OLVListItem DropTargetItem { get; internal set; }
        public DropTargetLocation DropTargetLocation { get; internal set; }
        public DragDropEffects StandardDropActionFromKeys { get; internal set; }
        public DragDropEffects Effect { get; set; }
        public bool Handled { get; set; }
        public string InfoMessage { get; set; }

        /// <summary>Rebuilds the rows of the tree, so moved models show in their new places.</summary>
        public void RefreshObjects()
        {
            ListView.RebuildRows();
        }
    }

    public class TreeListView : ListView, ISupportInitialize
    {
        public delegate bool CanExpandGetterDelegate(object model);
        public delegate IEnumerable ChildrenGetterDelegate(object model);

        private IEnumerable roots = new object[0];
        private readonly HashSet<object> expanded = new HashSet<object>();
        private readonly List<object> rows = new List<object>();
        private readonly Dictionary<object, int> levels = new Dictionary<object, int>();

        public TreeListView()
        {
            View = View.Details;
            DropSink = new SimpleDropSink();
        }

        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();
        public bool CellEditUseWholeCell { get; set; }
        public new bool VirtualMode { get; set; }
        public bool IsSimpleDragSource { get; set; }
        public bool IsSimpleDropSink { get { return AllowDrop; } set { AllowDrop = value; } }
        public SimpleDropSink DropSink { get; set; }
        public CanExpandGetterDelegate CanExpandGetter { get; set; }
        public ChildrenGetterDelegate ChildrenGetter { get; set; }

        public event EventHandler SelectionChanged;
        public event EventHandler<ModelDropEventArgs> ModelCanDrop;
        public event EventHandler<ModelDropEventArgs> ModelDropped;

        public IEnumerable Roots
        {
            get { return roots; }
            set
            {
                roots = value ?? new object[0];
                expanded.Clear();
                RebuildRows();
            }
        }

        public void Expand(object model)
        {
            if (model != null && canExpand(model) && expanded.Add(model))
                RebuildRows();
        }

        public void Collapse(object model)
        {
            if (model != null && expanded.Remove(model))
                RebuildRows();
        }

        public bool IsExpanded(object model)
        {
            return model != null && expanded.Contains(model);
        }

        public void ExpandAll()
        {
            var pending = new Stack<object>(roots.Cast<object>());
            while (pending.Count > 0)
            {
                object model = pending.Pop();
                if (!canExpand(model))
                    continue;
                expanded.Add(model);
                foreach (object child in ChildrenGetter(model))
                    pending.Push(child);
            }
            RebuildRows();
        }

        public object SelectedObject
        {
            get { return SelectedIndices.Count == 0 ? null : rows[SelectedIndices[0]]; }
        }

        public IList SelectedObjects
        {
            get { return SelectedIndices.Cast<int>().Select(i => rows[i]).ToList(); }
        }

        public int SelectedIndex
        {
            get { return SelectedIndices.Count == 0 ? -1 : SelectedIndices[0]; }
            set
            {
                SelectedIndices.Clear();
                if (value >= 0 && value < Items.Count)
                    Items[value].Selected = true;
            }
        }

        /// <summary>Shows the model's children anew, as the getters give them now.</summary>
        public void RefreshObject(object model)
        {
            RebuildRows();
        }

        public void RefreshItem(OLVListItem item)
        {
            if (item != null)
                fill(item);
        }

        public OLVListItem ModelToItem(object model)
        {
            int i = rows.IndexOf(model);
            return i < 0 ? null : (OLVListItem)Items[i];
        }

        private bool canExpand(object model)
        {
            return CanExpandGetter != null && ChildrenGetter != null && CanExpandGetter(model);
        }

        internal void RebuildRows()
        {
            var selected = SelectedObjects;
            rows.Clear();
            levels.Clear();
            var pending = new Stack<KeyValuePair<object, int>>(roots.Cast<object>().Reverse().Select(r => new KeyValuePair<object, int>(r, 0)));
            while (pending.Count > 0)
            {
                var next = pending.Pop();
                rows.Add(next.Key);
                levels[next.Key] = next.Value;
                if (expanded.Contains(next.Key) && canExpand(next.Key))
                    foreach (object child in ChildrenGetter(next.Key).Cast<object>().Reverse())
                        pending.Push(new KeyValuePair<object, int>(child, next.Value + 1));
            }
            BeginUpdate();
            Items.Clear();
            foreach (object model in rows)
            {
                var item = new OLVListItem(model);
                fill(item);
                Items.Add(item);
                if (selected.Contains(model))
                    item.Selected = true;
            }
            EndUpdate();
        }

        private void fill(OLVListItem item)
        {
            item.SubItems.Clear();
            var columns = Columns.OfType<OLVColumn>().ToList();
            for (int c = 0; c < columns.Count; c++)
            {
                string text = Convert.ToString(OLVColumn.GetAspect(item.RowObject, columns[c].AspectName)) ?? "";
                if (c == 0)
                {
                    string marker = canExpand(item.RowObject) ? (IsExpanded(item.RowObject) ? "- " : "+ ") : "  ";
                    int level;
                    levels.TryGetValue(item.RowObject, out level);
                    text = new string(' ', level * 4) + marker + text;
                    item.Text = text;
                    object image = OLVColumn.GetAspect(item.RowObject, columns[c].ImageAspectName);
                    if (image is int)
                        item.ImageIndex = (int)image;
                }
                else
                    item.SubItems.Add(text);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectionChanged?.Invoke(this, e);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (IsSimpleDragSource)
                DoDragDrop(new DataObject(typeof(TreeListView).FullName, SelectedObjects), DragDropEffects.Move | DragDropEffects.Copy);
        }

        /// <summary>
        /// The drop target is the row under the pointer: its upper quarter means above it and its
        /// lower quarter below it when the sink can drop between rows. Ctrl asks for a copy (Mono
        /// leaves KeyState at 0, so the keyboard's own state is read too).
        /// </summary>
        private ModelDropEventArgs dropArgs(DragEventArgs e)
        {
            var sources = e.Data.GetData(typeof(TreeListView).FullName) as IList;
            if (sources == null)
                return null;
            Point p = PointToClient(new Point(e.X, e.Y));
            var target = GetItemAt(p.X, p.Y) as OLVListItem;
            var location = target == null ? DropTargetLocation.Background : DropTargetLocation.Item;
            if (target != null && DropSink.CanDropBetween)
            {
                if (p.Y < target.Bounds.Top + target.Bounds.Height / 4)
                    location = DropTargetLocation.AboveItem;
                else if (p.Y > target.Bounds.Bottom - target.Bounds.Height / 4)
                    location = DropTargetLocation.BelowItem;
            }
            return new ModelDropEventArgs()
            {
                ListView = this,
                SourceModels = sources,
                DropTargetItem = target,
                DropTargetLocation = location,
                StandardDropActionFromKeys = (e.KeyState & 8) != 0 || (ModifierKeys & Keys.Control) != 0 ? DragDropEffects.Copy : DragDropEffects.Move,
                Effect = DragDropEffects.Move
            };
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            ModelDropEventArgs args = dropArgs(e);
            if (args == null || (args.DropTargetItem == null && !DropSink.CanDropOnBackground))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            ModelCanDrop?.Invoke(this, args);
            e.Effect = args.Effect;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            ModelDropEventArgs args = dropArgs(e);
            if (args == null || (args.DropTargetItem == null && !DropSink.CanDropOnBackground))
                return;
            ModelCanDrop?.Invoke(this, args);
            if (args.Effect != DragDropEffects.None)
                ModelDropped?.Invoke(this, args);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
