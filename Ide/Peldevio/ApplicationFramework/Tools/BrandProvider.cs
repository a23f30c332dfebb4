/*
 * Implements IBrandProvider with a brand name fixed in code.
 */
namespace Peldevio.ApplicationFramework.Tools
{
    sealed internal class BrandProvider : IBrandProvider
    {
        public string BrandName { get { return "Neoplus"; } }
    }
}
