/// <summary>
/// Pairs a file's full path with the text shown for it.
/// </summary>
class FileEntry
{
    public string FullName { get; set; }
    public string PrettyName { get; set; }
}
