namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ILocalizationService
    {
        /// <summary>
        /// Representing the current runtime culture of the project.
        /// </summary>
        string CultureName { get; }
    }
}
