namespace IvyTemplate
{
    /// <summary>
    /// Kinds of rows in the template explorer. TreeItem.ImageNumber is the value minus one, the
    /// index of the row's bullet in the explorer's image list.
    /// </summary>
    public enum TreeItemType
    {
        Library = 1,
        Template = 2,
        Field = 3
    }
}
