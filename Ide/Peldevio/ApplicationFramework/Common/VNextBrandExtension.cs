namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Tells whether the brand built is a vNext brand; the brand of BrandConstants is not one.
    /// </summary>
    public static class VNextBrandExtension
    {
        public static bool IsVNextBrand
        {
            get { return false; }
        }
    }
}
