/*
 * Sub-item of a global data item, linked to its data items by a binding list and a map of names.
 * It holds initial, internal, trigger and current values with an array index, and it reads and
 * writes in batches. It walks its data items recursively with actions filtered by access, and
 * raises value, quality, setpoint, on/off and access-denied events. GlobalDataItemData and
 * IsInitialized can only be set here.
 */
using Core.Api.DataSource;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IGlobalDataSubItem : INotifyPropertyChanged, IDisposable
  {
    BindingList<IDataItem> DataItems { get; }
    Dictionary<String, String> DataItemNames { get; }
    void AddDataItem(IDataItem dataItem);
    void ReplaceDataItem(IDataItem dataItem);

    VariantValue InternalValue { get;  }
    VariantValue TriggerValue { get; }
    VariantValue InitialValue { get; set; }

    VariantValue Value { get; set; }
    int ArrayIndex { get; set; }
    bool IsArrayTagValid { get; }
    bool ActivatedFromGlobalDataItem { get; set; }
    bool IsQualityChanged { get; set; }
    /// <summary>
    /// This flag is write-only, and nothing in this contract reads it back.
    /// </summary>
    bool IsInitialized { set; }
    bool PreventDuplicateEvents { get; set; }

    void BatchRead();

    void RemoveDataItems();

    bool BatchWrite(object value, bool forceWrite, bool isDataExchange);
    bool BatchWriteForDataExchange(object value);
    void UpdateInternalValueOnBatchWrite(object value);

    void ExchangeValueRecursively(Action<IDataItem> action);
    void RecursiveActionOnReadAccess(Action<IDataItem> action);
    void RecursiveActionOnReadAndNoneAccess(Action<IDataItem> action);

    /// <summary>
    /// The caller passes the action to run on data items recursively, in the same
    /// Action&lt;IDataItem&gt; shape that the three recursive walkers take.
    /// </summary>
    void SetValue(VariantValue value, bool forceValueUpdate, Action<IDataItem> changeValueRecursivelyAction);

    bool UpdateValue(VariantValue value, IDataItem valueSource, bool forceReadOnlyUpdate, bool forceValueUpdate);

    void UpdateInternalValue();

    VariantValue GetDefaultValue();

    IGlobalDataItemData GlobalDataItemData { set; }
    
    event EventHandler AccessDenied;
    event EventHandler ValueOff;
    event EventHandler ValueOn;
    event EventHandler<ValueChangedEventArgs> ValueChange;
    event EventHandler<ValueChangedEventArgs> ValueChangeOrError;
    event EventHandler<ValueChangedEventArgs> QualityChange;
    event EventHandler<ValueChangedEventArgs> SetpointValueChange;
  }
}
