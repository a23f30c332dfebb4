namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Collects texts for one output device and writes them to it when full or flushed.
    /// </summary>
    public interface IOutputBuffer
    {
        void WriteToBuffer(string text);

        void Flush();
    }
}
