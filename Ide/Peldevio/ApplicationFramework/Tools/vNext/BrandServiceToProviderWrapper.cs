/*
 * Adapts the brand service to IBrandProvider and resolves the service lazily on the first
 * BrandName read; the constructor asserts that the lazy wrapper itself is not null.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.vNext;

internal sealed class BrandServiceToProviderWrapper : IBrandProvider
{
    private readonly ILazy<IBrandService> brandService;

    public string BrandName => this.brandService.Value.BrandName;

    public BrandServiceToProviderWrapper(ILazy<IBrandService> brandServiceProvider)
    {
        Assert.IsNotNull(brandServiceProvider, "brandServiceProvider");
        this.brandService = brandServiceProvider;
    }
}
