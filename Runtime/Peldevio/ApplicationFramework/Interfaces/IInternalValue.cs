/*
 * Exposes one event, InternalValueChanged, which carries value-changed arguments.
 */
using Core.Api.DataSource;
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IInternalValue
  {
    event EventHandler<ValueChangedEventArgs> InternalValueChanged;
  }
}
