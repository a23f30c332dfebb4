namespace Peldevio.ApplicationFramework.Tools.Commands
{
    public partial class BuildCommands
    {
        /// <summary>
        /// Hands the build kind chosen by the test/production build command to the project builder:
        /// the production build sets isBuildTest, and that build publishes the package.
        /// </summary>
        private void UpdatePublishPackageState()
        {
            projectBuilderLazy.Value.PublishPackage = isBuildTest;
        }
    }
}
