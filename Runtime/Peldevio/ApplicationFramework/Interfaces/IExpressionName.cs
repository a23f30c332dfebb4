/*
 * Any type that carries a settable expression name implements this one property.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IExpressionName
  {
    string ExpressionName { get; set; }
  }
}
