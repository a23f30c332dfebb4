namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// Controller numbers of an older recipe file's addresses.
    /// </summary>
    public static class DataSourceConstant
    {
        /// <summary>
        /// The local (internal) controller's number; its tags belong to the last controller of
        /// the project, as the project import's internal variables controller.
        /// </summary>
        public const int LocalControllerNumber = RecipeConverterConstants.InternalControllerNumber;
    }
}
