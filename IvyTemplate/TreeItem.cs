/*
 * Wraps a library root, a Field or a Template as one tree node, answering name, description, sort
 * order and icon queries by branching on ItemType. IsAncestor climbs the Parent links to test
 * placement in the tree.
 */
using IvyTemplateLib;

namespace IvyTemplate
{
    public class TreeItem
    {
        public Field Field { get; set; }        
        public Template Template { get; set; }
        public TreeItem Parent { get; set; }
        /// <summary>
        /// Selects which wrapped object the properties read, so Field must be set for field nodes
        /// and Template for template nodes.
        /// </summary>
        public TreeItemType ItemType;
        
        public string Name
        {
            get
            {
                if (ItemType == TreeItemType.Library) 
                    return "Template Library";
                if (ItemType == TreeItemType.Field)
                    return Field.Name;
                if (ItemType == TreeItemType.Template)
                    return Template.TemplateName;
                return null;
            }
        }

        public string Description
        {
            get
            {
                if (ItemType == TreeItemType.Field)
                    return Field.Description;
                if (ItemType == TreeItemType.Template)
                    return Template.Description;
                return null;
            }
        }

        public int SortOrder
        {
            get
            {
                if (ItemType == TreeItemType.Field)
                    return Field.SortOrder;
                if (ItemType == TreeItemType.Template)
                    return Template.SortOrder;
                return 0;
            }
        }

        /// <summary>
        /// Nullable so only field nodes yield a value; every other node type gives null.
        /// </summary>
        public int? IncludeInOutput
        {
            get
            {
                if(ItemType == TreeItemType.Field)
                    return Field.IncludeInOutput ? 4 : 3;
                return null;
            }
        }

        public int ImageNumber
        {
            // Shifts the enum value down by one, so a type whose underlying value is 1 maps to
            // index 0.
            get { return (int)ItemType-1; }
        }

        /// <summary>
        /// Counts the node itself as its own ancestor, then recurses upward until a match or a node
        /// with no Parent.
        /// </summary>
        public bool IsAncestor(TreeItem item)
        {
            if (this == item)
                return true;

            if (this.Parent == null)
                return false;

            return this.Parent.IsAncestor(item);
        }
    }
}
