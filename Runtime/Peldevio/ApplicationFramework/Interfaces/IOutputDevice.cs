namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A device that text is sent to, known by its name; BufferSize is the number of texts an
    /// output buffer collects before it writes them to the device.
    /// </summary>
    public interface IOutputDevice
    {
        string Name { get; set; }

        int BufferSize { get; set; }

        void WriteText(string text);
    }
}
