namespace Peldevio.ApplicationFramework.Common.IO
{
    using System.IO;

    /// <summary>
    /// The file operations of <see cref="System.IO.File"/>, behind an interface so that callers can be given another file system.
    /// </summary>
    public interface IFileWrapper
    {
        void Copy(string sourceFileName, string destFileName, bool overwrite);

        bool Exists(string file);

        void Delete(string file);

        Stream OpenRead(string file);

        StreamReader OpenText(string file);

        Stream OpenWrite(string file);

        string[] ReadAllLines(string path);

        string ReadAllText(string file);

        void WriteAllText(string path, string contents);

        Stream Create(string file);
    }
}
