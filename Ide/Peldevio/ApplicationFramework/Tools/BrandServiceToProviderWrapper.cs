/*
 * Adapts a lazily resolved IBrandService to IBrandProvider. The constructor only asserts that the
 * lazy holder is non-null. The service itself is first resolved when BrandName is read, and every
 * read goes through the service.
 */
using Core.Utilities.Assertion;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools
{
    internal sealed class BrandServiceToProviderWrapper : IBrandProvider
    {
        private readonly ILazy<IBrandService> _brandServiceLazy;

        public BrandServiceToProviderWrapper(ILazy<IBrandService> brandServiceLazy)
        {
            Assert.IsNotNull(brandServiceLazy, "brandServiceLazy");
            _brandServiceLazy = brandServiceLazy;
        }
        
        public string BrandName { get { return _brandServiceLazy.Value.BrandName; } }
    }
}
