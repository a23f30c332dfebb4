namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// The product brands a core application can run as; <see cref="CoreApplication.BrandId"/> (desktop) and CoreApplicationCe.BrandId hold one.
    /// </summary>
    public enum ProductBrand
    {
        Proficy,
        ZalveLio_WebStudio
    }
}
