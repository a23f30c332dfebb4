namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An action run on an object (e.g. an imported document) when it accepts that object.
    /// </summary>
    public interface IActionCommand
    {
        bool CanExecute(object o);

        void Exectute(object o);
    }
}
