/*
 * Storable, change-notifying record of an alarm item's enabled state, its enable and disable
 * times, and an unsaved-changes flag.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmItemEntry : IStorableItem, INotifyPropertyChanged
    {
        bool IsEnabled { get; set;  }
        DateTime? DisabledTime { get; }
        DateTime? EnabledTime { get; }
        bool IsDirty { get; set; }
    }
}
