namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// The product brands a desktop core application can run as; <see cref="CoreApplication.BrandId"/> holds one.
    /// </summary>
    public enum ProductBrand
    {
        Proficy
    }
}
