/*
 * Named, change-notifying component linked to a data connection and an expression name. It has
 * connect and disconnect calls, a value-changed event for its data source, and a data type used in
 * design mode.
 */
using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;

using Peldevio.ApplicationFramework.Interop.DataSource;

using System.ComponentModel;
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface ILogItem : IComponent, INotifyPropertyChanged, IValue
  {
    string FullName { get; }

    string Name { get; set; }

    string DataConnection { get; set; }

    string ExpressionName { get; set; }

    event EventHandler<ValueChangedEventArgs> DataSourceValueChanged;

    void ConnectDataSource();

    void DisconnectDataSource();

    Type DesignModeDataType { get; }
  }
}
