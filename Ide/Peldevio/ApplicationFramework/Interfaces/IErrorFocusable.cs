namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A project item or view that can bring the place of a reported error into view.
    /// </summary>
    public interface IErrorFocusable
    {
        void Focus(string key);
    }
}
