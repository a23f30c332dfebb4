/// <summary>
/// Fixed record of one removable volume: its name, volume label and file-system type, each stored
/// as given.
/// </summary>
internal sealed class RemovableDrive
{
    private readonly string _name;
    private readonly string _label;
    private readonly string _filesystem;

    public RemovableDrive(string name, string label, string filesystem)
    {
        _name = name;
        _label = label;
        _filesystem = filesystem;
    }

    public string Name => _name;

    public string Label => _label;

    public string FileSystem => _filesystem;
}
