/*
 * Returns the layout adapter for a given layout object.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface ILayoutObjectAdapterFactoryCF
  {
    ILayoutObjectAdapterCF GetLayoutObjectAdapter(object layoutObject);
  }
}
