/*
 * Pairs an expression name with the value converter it supplies.
 */
using Core.Controls.Api.Bindings.PropertyBinders;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IExpressionConverter : IExpressionName
  {
    IValueConverterCF Converter { get; }
  }
}
