/*
 * Runs the fixed macro executable inside a parent control through a ProcessEmbedder, which it
 * builds in the constructor. Embed, Resize, RenameDocument and Dispose each forward to that
 * embedder. Embed must run before Resize, and a renamed path takes effect only at the next Embed.
 */
using System.Windows.Forms;

internal class ExternalAppHost : HostBase
{
    private readonly ProcessEmbedder embedder;

    public ExternalAppHost(Control parent) : this(parent, string.Empty, 0)
    {
    }

    public ExternalAppHost(Control parent, string documentPath) : this(parent, documentPath, 0)
    {
    }

    public ExternalAppHost(Control parent, string documentPath, int showMode)
    {
        DocumentPath = documentPath;
        ShowMode = showMode;
        ExecutableName = "Macro_1.4.0.exe";
        // An empty path picks the embedder that starts the executable with no arguments; any other
        // path is quoted into its command line.
        if (DocumentPath == string.Empty)
        {
            embedder = new ProcessEmbedder(parent, ExecutableName);
        }
        else
        {
            embedder = new ProcessEmbedder(parent, ExecutableName, DocumentPath);
        }
    }

    public int ShowMode { get; set; }

    public string DocumentPath { get; set; }

    public string ExecutableName { get; set; }

    public void Embed()
    {
        embedder.Embed();
    }

    public void Dispose()
    {
        embedder.Dispose();
    }

    public void RenameDocument(string newPath, string oldPath)
    {
        embedder.SetDocumentPath(newPath, oldPath);
    }

    public void Resize()
    {
        embedder.Resize();
    }
}
