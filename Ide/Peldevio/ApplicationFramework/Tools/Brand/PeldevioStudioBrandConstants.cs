namespace Peldevio.ApplicationFramework.Tools.Brand
{
    using Peldevio.ApplicationFramework.Common.Brand;

    /// <summary>
    /// The IDE brand's product values; where BrandConstants holds the same value, it is read from there.
    /// </summary>
    public static class PeldevioStudioBrandConstants
    {
        public const string ProductFeatureId = BrandConstants.ProductFeatureId;
        public const string DetailedProductName = BrandConstants.DetailedProductName;
        public const string ProductFolderName = BrandConstants.ProductFolderName;
        public const string DefaultProjectFolderName = "DefaultProjectFolderName";
        public const string ExtendedDetailedProductName = "ExtendedDetailedProductName";
    }

    /// <summary>
    /// Names of the brand's manifest resources in the entry assembly.
    /// </summary>
    public static class BrandResource
    {
        public const string IconFile = "IconFile";
        public const string StartButtonImageFile = "StartButtonImageFile";
    }

    /// <summary>
    /// The IDE brand tool's texts, looked up in the IDE's text table.
    /// </summary>
    internal static class BrandToolIdeResource
    {
        internal static string ToolsIdeBrandToolName
        {
            get { return Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ResourceManager.GetString("ToolsIdeBrandToolName", Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Culture); }
        }
    }
}
