namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// What is taken over from a previous installation of the product.
    /// </summary>
    public enum ImportProductItem
    {
        RecentProject,
        RecentProjects,
        ComponentLibrary,
        ComponentLibraries,
        UserPalettes,
        Plugins,
        Mqtt
    }
}
