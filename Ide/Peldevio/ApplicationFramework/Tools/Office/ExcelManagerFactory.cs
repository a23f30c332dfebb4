namespace Peldevio.ApplicationFramework.Tools.Office
{
    using Interfaces;

    /// <summary>
    /// Factory class to return a <see cref="IExcelManager"/>
    /// </summary>
    public class ExcelManagerFactory
    {
        #region Methods

        /// <summary>
        /// Creates the <see cref="IExcelManager"/>.
        /// </summary>
        /// <returns>
        /// The <see cref="IExcelManager"/>.
        /// </returns>
        public static IExcelManager CreateExcelManager()
        {
            // Returns a new manager on every call; callers own the instance and nothing is cached
            // or shared.
            return new ExcelManager();
        }

        #endregion
    }
}
