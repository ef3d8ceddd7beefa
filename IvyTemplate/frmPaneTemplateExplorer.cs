/*
 * Shows a template library as a tree in a dockable pane and lets the user add, delete, reorder,
 * move and copy templates and fields in the shared EditorModel. The tree has one library root.
 * Templates whose Extends equals their own TemplateId sit under that root, and each other template
 * sits under the template its Extends names, alongside that template's fields. Child lists are
 * built lazily by ChildrenGetter and cached per TreeItem, so each edit removes the affected node's
 * cache entry before asking the TreeListView to refresh that node. Edits change
 * model.templateLibrary in place and set model.templateChanged, and the model must be assigned
 * before Load subscribes to its TemplateLibraryChanged event.
 */
using System.Collections.Generic;
using WeifenLuo.WinFormsUI.Docking;
using System;
using BrightIdeasSoftware;
using IvyTemplateLib;
using System.Windows.Forms;
using SytaNix;
using System.Linq;

namespace IvyTemplate
{
    public partial class frmPaneTemplateExplorer : DockContent
    {
        /// <summary>
        /// Child lists already built for expanded nodes, keyed by parent TreeItem. A kept entry
        /// keeps showing the old children, so code that changes a node's templates or fields
        /// removes that node's key first, and ChildrenGetter rebuilds the list on the next refresh.
        /// </summary>
        private Dictionary<TreeItem, List<TreeItem>> cachedTreeItems = new Dictionary<TreeItem, List<TreeItem>>();

        /// <summary>
        /// Shared editor state, read by the getters and every handler, so it must be set before
        /// Load runs.
        /// </summary>
        public EditorModel model;
        /// <summary>
        /// The library root, kept so that adding a root-level template can invalidate, refresh and
        /// expand the library node.
        /// </summary>
        private TreeItem templateLibraryItem;

        public frmPaneTemplateExplorer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on each TemplateLibraryChanged event: it installs a new library item as the only
        /// root, wires the lazy getters, expands every node and selects the first row, which is the
        /// library.
        /// </summary>
        public void OnTemplateLibraryChanged()
        {
            var roots = new List<TreeItem>();
            templateLibraryItem = new TreeItem { ItemType = TreeItemType.Library };
            roots.Add(templateLibraryItem);

            tv1.Roots = roots;
            tv1.CanExpandGetter = CanExpandGetter;
            tv1.ChildrenGetter = ChildrenGetter;
            tv1.ExpandAll();
            tv1.SelectedIndex = 0;
        }


        /// <summary>
        /// Tells the tree whether to draw an expander without building the children. The library
        /// needs at least one template; a template needs a non-root template extending it or at
        /// least one field; any other item never expands. The Extends != TemplateId test excludes a
        /// root template, which extends itself and would otherwise count as its own child.
        /// </summary>
        private bool CanExpandGetter(object x)
        {
            var item = x as TreeItem;
            if (item.ItemType == TreeItemType.Library)
            {
                return model.templateLibrary.Templates.Count > 0;
            }
            else if (item.ItemType == TreeItemType.Template)
            {
                foreach (var template in model.templateLibrary.Templates)
                {
                    if (template.Extends == item.Template.TemplateId && template.Extends != template.TemplateId)
                    {
                        return true;
                    }
                }
                return item.Template.Fields.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// Returns a node's children, building them from model.templateLibrary only when the node
        /// has no cache entry. Library children are the root templates. Template children are its
        /// child templates followed by one Field item per field, and each child points back to the
        /// node as Parent so later edits can invalidate that parent's entry.
        /// </summary>
        private System.Collections.IEnumerable ChildrenGetter(object x)
        {
            var item = x as TreeItem;
            List<TreeItem> result;
            if (!cachedTreeItems.TryGetValue(item, out result))
            {
                result = new List<TreeItem>();
                if (item.ItemType == TreeItemType.Library)
                {
                    foreach (var template in model.templateLibrary.Templates)
                    {
                        // A root template extends itself; for example a template with id T1 and
                        // Extends T1 goes directly under the library.
                        if (template.Extends == template.TemplateId)
                        {
                            TreeItem newItem = new TreeItem()
                            {
                                Parent = item,
                                Template = template,
                                ItemType = TreeItemType.Template
                            };
                            result.Add(newItem);
                        }
                    }
                }
                if (item.ItemType == TreeItemType.Template)
                {
                    string extendsId = item.Template.TemplateId;
                    foreach (var template in model.templateLibrary.Templates)
                    {
                        if (template.Extends == extendsId && template.Extends != template.TemplateId)
                        {
                            TreeItem newItem = new TreeItem()
                            {
                                Parent = item,
                                Template = template,
                                Field = null,
                                ItemType = TreeItemType.Template
                            };
                            result.Add(newItem);
                        }
                    }
                    // When Fields is null the list is built from child templates alone.
                    if (item.Template.Fields != null)
                    {
                        foreach (var field in item.Template.Fields)
                        {
                            TreeItem newItem = new TreeItem()
                            {
                                Parent = item,
                                Template = item.Template,
                                Field = field,
                                ItemType = TreeItemType.Field
                            };
                            result.Add(newItem);
                        }
                    }
                }
                // Cached so repeat expansions reuse the same child TreeItem objects, which the
                // handlers later pass as Parent keys to invalidate.
                cachedTreeItems.Add(item, result);
            }
            // Sorting runs on every call, cached or not, so the list's order comes from each
            // item's SortOrder rather than from the order items were added.
            result.Sort((TreeItem a, TreeItem b) => a.SortOrder.CompareTo(b.SortOrder));
            return result;
        }

        /// <summary>
        /// Configures the drop sink so that only drags from this tree are accepted, drops may land
        /// between rows to place a field above or below another, and drops on empty background are
        /// refused.
        /// </summary>
        private void frmPaneTemplateExplorer_Load(object sender, EventArgs e)
        {
            model.TemplateLibraryChanged += OnTemplateLibraryChanged;

            SimpleDropSink dropTarget = (SimpleDropSink)tv1.DropSink;
            dropTarget.AcceptExternal = false;
            dropTarget.CanDropBetween = true;
            dropTarget.CanDropOnBackground = false;
        }

        private void tv1_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Redraws one row without touching cachedTreeItems, so it does not pick up added or
        /// removed children.
        /// </summary>
        public void Refresh(OLVListItem item)
        {
            tv1.RefreshItem(item);
        }

        /// <summary>
        /// Toggles the selected node between expanded and collapsed.
        /// </summary>
        private void tv1_DoubleClick(object sender, EventArgs e)
        {
            if (tv1.IsExpanded(tv1.SelectedObject))
            {
                tv1.Collapse(tv1.SelectedObject);
            }
            else
            {
                tv1.Expand(tv1.SelectedObject);
            }
        }

        /// <summary>
        /// Sets the drop effect while dragging. It starts at None and returns early with an
        /// InfoMessage for the first rule that any dragged item breaks; only when every source
        /// passes does the effect become the key-based standard action, copy or move.
        /// </summary>
        private void tv1_ModelCanDrop(object sender, ModelDropEventArgs e)
        {
            e.Handled = true;
            e.Effect = DragDropEffects.None;

            // No row under the cursor means there is nothing to drop onto, since background drops
            // are disabled.
            if (e.DropTargetItem == null)
            {
                return;
            }
            TreeItem target = e.DropTargetItem.RowObject as TreeItem;
            foreach (TreeItem source in e.SourceModels)
            {
                if (source.ItemType == TreeItemType.Library)
                {
                    e.InfoMessage = "Template Library cannot be moved";
                    return;
                }
                if (source.ItemType == TreeItemType.Field && target.ItemType == TreeItemType.Library)
                {
                    e.InfoMessage = "Cannot have fields in the Template Library - only in the Template";
                    return;
                }
                // Refuses a template when target.IsAncestor(source) holds; moving it there would
                // make the template extend a template beneath it.
                if (source.ItemType == TreeItemType.Template && target.IsAncestor(source))
                {
                    e.InfoMessage = "Cannot drop template on descendant";
                    return;
                }
            }
            e.Effect = e.StandardDropActionFromKeys;
        }

        /// <summary>
        /// Applies a drop that ModelCanDrop allowed. It asks for confirmation unless the drop is a
        /// plain move within the target's own template, moves or copies each dragged field or
        /// template, invalidates the caches of nodes whose children changed, refreshes the tree and
        /// marks the model as changed.
        /// </summary>
        private void tv1_ModelDropped(object sender, ModelDropEventArgs e)
        {
            e.Handled = true;

            TreeItem target = e.DropTargetItem.RowObject as TreeItem;
            string action = "Move";
            if (e.StandardDropActionFromKeys == DragDropEffects.Copy) { action = "Copy"; }
            string source = "";
            // The prompt names a single field or template, or just a count such as '3 items'.
            if (e.SourceModels.Count == 1)
            {
                TreeItem treeItem = (TreeItem)e.SourceModels[0];
                if (treeItem.ItemType == TreeItemType.Field)
                {
                    source = "field " + treeItem.Name;
                }
                if (treeItem.ItemType == TreeItemType.Template)
                {
                    source = "template '" + treeItem.Name + "'";
                }
            }
            else
            {
                source = e.SourceModels.Count.ToString() + " items";
            }
            string targetName = target.Name;
            // A field target stands for its template, so the prompt names the parent node instead.
            if (target.ItemType == TreeItemType.Field) targetName = target.Parent.Name;

            // Only a move whose every source already belongs to the target's template skips the
            // prompt. For example, dragging field B above field A in the same template reorders
            // silently, while a move to another template or onto the library asks first.
            bool skipConfirmation = true;
            if (action == "Copy") skipConfirmation = false;
            else
            {
                foreach (var sourceModel in e.SourceModels)
                {
                    if (target.Template == null || ((TreeItem)sourceModel).Template.TemplateId != target.Template.TemplateId)
                    {
                        skipConfirmation = false;
                        break;
                    }
                }
            }
            if (!skipConfirmation)
            {
                if (MessageBox.Show(action + " " + source + " to " + targetName + "?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }
            }
            foreach (TreeItem sourceItem in e.SourceModels)
            {
                if (sourceItem.ItemType == TreeItemType.Field)
                {
                    if (target.ItemType == TreeItemType.Template || target.ItemType == TreeItemType.Field)
                    {
                        if (e.StandardDropActionFromKeys == DragDropEffects.Copy)
                        {
                            // Copying leaves the source untouched and adds a copy to the target's
                            // template.
                            Field newField = sourceItem.Field.Copy();
                            if (target.ItemType == TreeItemType.Template)
                            {
                                newField.SortOrder = nextFieldSortOrder(target.Template); // add to the end 
                            }
                            if (target.ItemType == TreeItemType.Field)
                            {
                                // Dropping on a field inserts at that field's position: above
                                // takes its sort order, below takes the next one, and every field
                                // at or past that value moves up one to open a gap. With orders
                                // 1000, 1001 and 1002, dropping below 1001 gives 1002 and the old
                                // 1002 becomes 1003.
                                int newSortOrder;
                                if (e.DropTargetLocation == DropTargetLocation.AboveItem)
                                {
                                    newSortOrder = target.Field.SortOrder;
                                }
                                else
                                {
                                    newSortOrder = target.Field.SortOrder + 1;
                                }
                                foreach (Field field in target.Template.Fields)
                                {
                                    if (field.SortOrder >= newSortOrder)
                                    {
                                        field.SortOrder++;
                                    }
                                }
                                newField.SortOrder = newSortOrder;
                            }
                            target.Template.Fields.Add(newField);
                        }
                        else
                        {
                            // delete source
                            sourceItem.Template.Fields.Remove(sourceItem.Field);
                            // Closes the gap left by the removed field: with orders 1000, 1001 and
                            // 1002, removing 1001 turns 1002 into 1001. The target position is
                            // computed after this step, so a move within one template sees the
                            // already shifted numbers.
                            foreach (Field field in sourceItem.Template.Fields)
                            {
                                if (field.SortOrder > sourceItem.Field.SortOrder)
                                {
                                    field.SortOrder--;
                                }
                            }

                            if (target.ItemType == TreeItemType.Template)
                            {
                                sourceItem.Field.SortOrder = nextFieldSortOrder(target.Template); // add to the end 
                            }
                            // Same insert rule as the copy branch, applied to the moved field
                            // itself.
                            if (target.ItemType == TreeItemType.Field)
                            {
                                int newSortOrder;
                                if (e.DropTargetLocation == DropTargetLocation.AboveItem)
                                {
                                    newSortOrder = target.Field.SortOrder;
                                }
                                else
                                {
                                    newSortOrder = target.Field.SortOrder + 1;
                                }
                                foreach (Field field in target.Template.Fields)
                                {
                                    if (field.SortOrder >= newSortOrder)
                                    {
                                        field.SortOrder++;
                                    }
                                }
                                sourceItem.Field.SortOrder = newSortOrder;
                            }

                            // The same Field object that left the source list above joins the
                            // target list here.
                            target.Template.Fields.Add(sourceItem.Field);
                            // The source parent lost a child, so its cache entry goes; the
                            // target's entry is dropped after the loop.
                            cachedTreeItems.Remove(sourceItem.Parent);
                        }
                    }
                }
                // Templates are re-parented by changing Extends. The ancestor test repeats the one
                // in ModelCanDrop but skips the item instead of stopping the drop.
                if (sourceItem.ItemType == TreeItemType.Template && !target.IsAncestor(sourceItem))
                {
                    string newExtends = "";
                    // On the library the source's own id is used. Otherwise the target's template
                    // id is used, so dropping on a field makes the template a child of that
                    // field's template.
                    if (target.ItemType == TreeItemType.Library)
                    {
                        newExtends = sourceItem.Template.TemplateId;
                    }
                    else
                    {
                        newExtends = target.Template.TemplateId;
                    }
                    if (e.StandardDropActionFromKeys == DragDropEffects.Copy)
                    {
                        Template newTemplate = sourceItem.Template.Copy();
                        // A fresh Guid gives the copy its own identity, so templates that extend
                        // the source stay under the source only.
                        newTemplate.TemplateId = Guid.NewGuid().ToString();
                        newTemplate.Extends = newExtends;
                        // A copy that keeps its source's parent gets '_Copy' appended. This holds
                        // for a root template dropped on the library, because newExtends is then
                        // the source's own id and a root extends itself.
                        if (newTemplate.Extends == sourceItem.Template.Extends)
                        {
                            newTemplate.TemplateName = newTemplate.TemplateName + "_Copy";
                        }
                        // On the library the copy extends its own id, so it is a root.
                        if (target.ItemType == TreeItemType.Library)
                        {
                            newTemplate.Extends = newTemplate.TemplateId;
                        }
                        model.templateLibrary.Templates.Add(newTemplate);
                    }
                    else
                    {
                        // A move only rewrites Extends. The template keeps its id and SortOrder,
                        // and templates extending it follow along because they point at its id.
                        sourceItem.Template.Extends = newExtends;
                        cachedTreeItems.Remove(sourceItem.Parent);
                    }
                }
            }
            if (target.ItemType == TreeItemType.Template || target.ItemType == TreeItemType.Library)
            {
                cachedTreeItems.Remove(target); // refrsh the target node
            }
            if (target.ItemType == TreeItemType.Field)
            {
                cachedTreeItems.Remove(target.Parent); // refrsh the target parent nodeset
            }

            // Refreshes the rows involved in the drop, which makes ChildrenGetter rebuild any
            // invalidated lists.
            e.RefreshObjects();
            model.templateChanged = true;
        }

        // deletion
        private void tv1_KeyDown(object sender, KeyEventArgs e)
        {
            // On Delete, removes every selected field and template after one confirmation; a
            // template takes its descendants with it.
            if (e.KeyCode == Keys.Delete)
            {
                string action = "Delete ";
                int count = tv1.SelectedObjects.Count;
                if (MessageBox.Show(action + count.ToString() + " item(s)?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }

                HashSet<string> deletedTemplateIds = new HashSet<string>(); // don't process templates twice - deletes template and descendants
                foreach (var selected in tv1.SelectedObjects)
                {
                    TreeItem item = selected as TreeItem;
                    // If the library is among the selected items, a message is shown and the loop
                    // stops at that item.
                    if (item.ItemType == TreeItemType.Library)
                    {
                        MessageBox.Show("Template Library cannot be deleted");
                        return;
                    }

                    // A field whose template was already deleted earlier in this loop is skipped.
                    if (!deletedTemplateIds.Contains(item.Template.TemplateId))
                    {
                        if (item.ItemType == TreeItemType.Field)
                        {
                            item.Template.Fields.Remove(item.Field);
                            // Closes the gap in the remaining sort orders: orders 1000, 1001 and
                            // 1002 minus 1001 leave 1000 and 1001.
                            foreach (Field field in item.Template.Fields)
                            {
                                if (field.SortOrder > item.Field.SortOrder)
                                {
                                    field.SortOrder--;
                                }
                            }
                            cachedTreeItems.Remove(item.Parent);
                            tv1.RefreshObject(item.Parent); // refrsh the target parent nodeset
                        }
                        if (item.ItemType == TreeItemType.Template)
                        {
                            deleteTemplate(item.Template);
                            // Both the template's own children list and its parent's list are
                            // dropped from the cache.
                            cachedTreeItems.Remove(item);
                            cachedTreeItems.Remove(item.Parent);
                            tv1.RefreshObject(item.Parent); // refrsh the target parent nodeset
                            deletedTemplateIds.Add(item.Template.TemplateId);
                        }
                    }
                }

                model.templateChanged = true;
            }
        }

        /// <summary>
        /// Removes a template and every template reachable through Extends links below it.
        /// Descendants are gathered first by the recursive overload and removed only after the
        /// search, so model.templateLibrary.Templates is not changed while it is being enumerated.
        /// The TemplateId test stops a root, which extends itself, from counting as its own child.
        /// </summary>
        private void deleteTemplate(Template template)
        {
            List<Template> itemsToDelete = new List<Template>();
            itemsToDelete.Add(template);
            foreach (Template t in model.templateLibrary.Templates)
            {
                if (t.Extends == template.TemplateId && t.TemplateId != template.TemplateId)
                {
                    itemsToDelete.Add(t);
                    deleteTemplate(t, ref itemsToDelete);
                }
            }
            foreach (Template t in itemsToDelete)
            {
                model.templateLibrary.Templates.Remove(t);
            }
        }

        /// <summary>
        /// Depth-first helper that appends each child of template, then that child's own children,
        /// to the shared list.
        /// </summary>
        private void deleteTemplate(Template template, ref List<Template> itemsToDelete)
        {
            foreach (Template t in model.templateLibrary.Templates)
            {
                if (t.Extends == template.TemplateId && t.TemplateId != template.TemplateId)
                {
                    itemsToDelete.Add(t);
                    deleteTemplate(t, ref itemsToDelete);
                }
            }
        }

        /// <summary>
        /// Next sort order for a new child of t: one more than its largest child template's order,
        /// or 1 if it has none. For example, children at 1 and 3 give 4.
        /// </summary>
        private int nextTemplateSortOrder(Template t)
        {
            var childTemplates = model.templateLibrary.Templates.Where(a => (a.Extends == t.TemplateId && a.Extends != a.TemplateId));
            if (childTemplates.Count() == 0)
            {
                return 1;
            }

            return childTemplates.Max(x => x.SortOrder) + 1;
        }

        /// <summary>
        /// Next sort order for a field appended to t: 1000 for a template with no fields, otherwise
        /// one past the largest. For example, fields at 1000 and 1005 give 1006.
        /// </summary>
        private int nextFieldSortOrder(Template t)
        {
            if (t.Fields.Count() == 0)
            {
                return 1000; // leave spaces
            }
            return t.Fields.Max(x => x.SortOrder) + 1;
        }

        /// <summary>
        /// Adds a template named NewTemplate under the first selected node: as a child of the
        /// selected template or of the selected field's template, or at the root when nothing or
        /// the library is selected.
        /// </summary>
        private void cmdNewTemplate_Click(object sender, EventArgs e)
        {
            Template newTemplate = new Template
            {
                TemplateName = "NewTemplate"
            };
            bool added = false;
            if (tv1.SelectedObjects.Count > 0)
            {
                TreeItem target = (TreeItem)tv1.SelectedObjects[0];
                if (target.ItemType == TreeItemType.Field)
                {
                    // add new template on the same level as the field
                    newTemplate.Extends = target.Template.TemplateId;
                    // Extends is set to the field's own template id, so the new template becomes a
                    // child of that template next to its fields, and that template's node is the
                    // one refreshed.
                    newTemplate.SortOrder = nextTemplateSortOrder(target.Template);
                    model.templateLibrary.Templates.Add(newTemplate);
                    cachedTreeItems.Remove(target.Parent); // clear the parent cache so the new is used
                    tv1.RefreshObject(target.Parent);
                    tv1.Expand(target.Parent);
                    added = true;
                }
                if (target.ItemType == TreeItemType.Template)
                {
                    // add a sub template
                    newTemplate.Extends = target.Template.TemplateId;
                    newTemplate.SortOrder = nextTemplateSortOrder(target.Template);
                    model.templateLibrary.Templates.Add(newTemplate);
                    cachedTreeItems.Remove(target); // clear the parent cache so the new is used
                    tv1.RefreshObject(target);
                    tv1.Expand(target);
                    added = true;
                }
            }
            if (!added)
            {
                newTemplate.Extends = newTemplate.TemplateId; // self extentds
                // A root sort order is one past the largest among templates that extend
                // themselves; an empty library starts at 1.
                if (model.templateLibrary.Templates.Count > 0)
                {
                    // add to the root level
                    newTemplate.SortOrder = model.templateLibrary.Templates.Where(a => a.Extends == a.TemplateId).Max(x => x.SortOrder) + 1;
                }
                else
                {
                    newTemplate.SortOrder = 1;
                }
                model.templateLibrary.Templates.Add(newTemplate);
                cachedTreeItems.Remove(templateLibraryItem); // clear the parent cache so the new is used
                tv1.RefreshObject(templateLibraryItem); // refrsh the library node
                tv1.Expand(templateLibraryItem);
            }
            model.templateChanged = true;
        }

        /// <summary>
        /// Adds one or more fields to the selected node's template, using the names typed into
        /// frmNewField. The library item has no Template and is refused.
        /// </summary>
        private void cmdNewField_Click(object sender, EventArgs e)
        {
            if (tv1.SelectedObjects.Count > 0)
            {
                TreeItem target = (TreeItem)tv1.SelectedObjects[0];
                if (target.Template == null)
                {
                    MessageBox.Show("Please select a template to add fields to");
                    return;
                }

                string templateName = target.Template.TemplateName;
                string fieldName = "";
                using (frmNewField newField = new frmNewField())
                {
                    newField.lblTemplateName.Text = "Add field(s) to template " + templateName;
                    newField.ShowDialog();
                    if (newField.DialogResult != DialogResult.OK)
                    {
                        return;
                    }
                    fieldName = newField.txtFieldName.Text;
                }
                // Names may be separated by commas, spaces, semicolons, pipes or newlines; Trim
                // also strips a trailing carriage return, and empty pieces are dropped. Each
                // field's order is computed after the previous one is added, so 'a, b' on an empty
                // template gives a at 1000 and b at 1001.
                string[] fieldNameParts = fieldName.Split(new char[] { ',', ' ', ';', '|', '\n' });
                foreach (string fieldNamePart in fieldNameParts)
                {
                    string trimmedName = fieldNamePart.Trim();
                    if (!string.IsNullOrWhiteSpace(trimmedName))
                    {
                        Field field = new Field
                        {
                            Name = trimmedName,
                            SortOrder = nextFieldSortOrder(target.Template)
                        };
                        target.Template.Fields.Add(field);
                    }
                }
                // A field target's list lives in its parent template's cache entry, so that entry
                // is cleared.
                if (target.ItemType == TreeItemType.Field)
                {
                    cachedTreeItems.Remove(target.Parent);  // clear the parent cache so the new is used
                    tv1.RefreshObject(target.Parent); // refrsh the target node
                    tv1.Expand(target);
                }
                if (target.ItemType == TreeItemType.Template)
                {
                    cachedTreeItems.Remove(target);  // clear the parent cache so the new is used
                    tv1.RefreshObject(target); // refrsh the target node
                    tv1.Expand(target);
                }

            }
            else
            {
                MessageBox.Show("Please select a template to add fields to");
                return;
            }
            // Reached only after the dialog was accepted; a cancelled dialog or an empty selection
            // returns earlier.
            model.templateChanged = true;
        }
    }
}
