/// <summary>
/// A host that embeds the macro editor in a form: the editor forms drive it through these members.
/// </summary>
internal interface HostBase
{
    void Embed();

    void Resize();

    void RenameDocument(string newPath, string oldPath);

    void Dispose();
}
