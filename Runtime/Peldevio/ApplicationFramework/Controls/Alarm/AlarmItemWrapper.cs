/*
 * Wraps an alarm item for display. Most properties read straight through to the wrapped item, but
 * Text is kept as its own copy. Only changes to Text, IsAlarmActive and IsAlarmUnacknowledged are
 * passed on as this wrapper's PropertyChanged events. The constructor subscribes to the item and
 * Dispose unsubscribes, so each wrapper must be disposed to release the item's reference to it.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    public class AlarmItemWrapper : INotifyPropertyChanged, IDisposable
    {
        #region Members
        private readonly IAlarmItem _itemToWrap;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Constructors
        public AlarmItemWrapper(IAlarmItem itemToWrap)
        {
            _itemToWrap = itemToWrap;
            // From here on, the wrapped item holds a reference to this wrapper until Dispose
            // removes the handler.
            _itemToWrap.PropertyChanged += ItemToWrapPropertyChanged;
            // Text is copied once, here, and is not read from the wrapped item on each get.
            Text = itemToWrap.Text;
        }


        #endregion

        #region Event handling
        private void ItemToWrapPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Text" && //if this is not our property
               e.PropertyName != "IsAlarmActive" && 
               e.PropertyName != "IsAlarmUnacknowledged")
               return;

            // The original event args are passed on unchanged, with this wrapper as the sender.
            PropertyChanged.Fire(this, e);
        }
        #endregion

        #region Properties

       
            public string DisplayName
            {
                get { return _itemToWrap.DisplayName; }
            }

            public string GroupName
            {
                get { return _itemToWrap.GroupName; }
            }

            public IAlarmGroup AlarmGroup
            {
                get { return _itemToWrap.AlarmGroup; }
            }

            public string Name
            {
                get { return _itemToWrap.Name; }
            }

            public bool IsEnabledItem
            {
                get { return _itemToWrap.IsEnabledItem; }
                // The value is written straight to the wrapped item; its IsEnabledItem change is
                // not one of the relayed names.
                set { _itemToWrap.IsEnabledItem = value; }
            }

            public string Text { get; private set; }

            public DateTime? ItemEnabledTime
            {
                get { return _itemToWrap.ItemEnabledTime; }
            }

            public DateTime? ItemDisabledTime
            {
                get { return _itemToWrap.ItemDisabledTime; }
            }
            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                // Only the handler is detached; the wrapped item itself is not disposed.
                _itemToWrap.PropertyChanged -= ItemToWrapPropertyChanged;
            }

            #endregion

        }
    }
