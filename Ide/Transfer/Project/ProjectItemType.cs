namespace Transfer.Project
{
    /// <summary>
    /// The kind of an item the user confirms before a transfer.
    /// </summary>
    public enum ProjectItemType
    {
        File,
        Folder,
        Project
    }
}
