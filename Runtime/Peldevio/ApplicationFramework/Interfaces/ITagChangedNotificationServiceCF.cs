/*
 * Events report tag property changes, tag adds, deleting and deleted steps, and changes to the
 * flat and structured tag sets. FireStructuredTagsChanged lets a caller raise the structured one.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// EXTERNAL ACCESS IMPLEMENTED BY
    /// OEMTagSettingsCF.TagChangedNotificationServiceCF
    /// </summary>
    public interface ITagChangedNotificationServiceCF
    {
        event EventHandler<TagPropertyChangedEventArgs> TagPropertyChanged;

        event EventHandler<TagChangedEventArgs> TagAdded;

        event EventHandler<TagChangedEventArgs> TagDeleting;

        event EventHandler<TagChangedEventArgs> TagDeleted;

        event EventHandler FlatTagsChanged;

        event EventHandler StructuredTagsChanged;

        void FireStructuredTagsChanged();
    }
}
