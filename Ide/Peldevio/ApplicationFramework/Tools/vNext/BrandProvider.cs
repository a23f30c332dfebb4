/*
 * Supplies a fixed brand name through IBrandProvider.
 */
namespace Peldevio.ApplicationFramework.Tools.vNext;

internal sealed class BrandProvider : IBrandProvider
{
    public string BrandName => "Peldevio";
}
