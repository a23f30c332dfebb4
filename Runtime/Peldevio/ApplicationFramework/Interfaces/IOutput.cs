namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Enables a value to be given a value and to be written.
    /// </summary>
    public interface IOutput : IValue
    {
        /// <summary>
        /// Handles a value-change notice and writes the value in e.
        /// </summary>
        void OnOutput(object sender, Core.Api.DataSource.ValueChangedEventArgs e);
    }
}
