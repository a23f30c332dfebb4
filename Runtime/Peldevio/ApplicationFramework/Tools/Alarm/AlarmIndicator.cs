/*
 * Holds an alarm indicator's settings: which icon it shows, where it starts and whether the icon
 * can be dragged. It also exposes mouse up and mouse down events. Both the public events and the
 * explicit interface events store handlers in the same private delegate fields. In this class
 * those handlers are invoked only when a caller goes through IAlarmIndicator.OnMouseUp or
 * OnMouseDown. The explicit interface members forward to the public ones, and IsDarkMode is
 * derived from a flag bit of AlarmIcon.
 */
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class AlarmIndicator : RootComponent, IAlarmIndicator
    {
        private const string defaultAlarmIndicatorComponentName = "AlarmIndicator";
        /// <summary>
        /// Backing delegates shared by the public and interface events; null until a handler is
        /// added.
        /// </summary>
        private EventHandler mouseUp;
        private EventHandler mouseDown;

		/// <summary>
		/// AlarmIcon starts at the enum default. Only when that default equals None does the icon
		/// become BottomWarning and dragging get enabled; otherwise IsIconDraggable keeps its false
		/// initializer.
		/// </summary>
		public AlarmIndicator()
        {
            if(AlarmIcon == AlarmIconType.None)
            {
                AlarmIcon = AlarmIconType.BottomWarning;
                IsIconDraggable = true;
            }
        }

		[PeldevioMappedCFEvent("MouseUp")]
        public event EventHandler MouseUpEvent
        {
            add { mouseUp += value; }
            remove { mouseUp -= value; }
        }

		[PeldevioMappedCFEvent("MouseDown")]
        public event EventHandler MouseDownEvent
        {
            add { mouseDown += value; }
            remove { mouseDown -= value; }
        }

        /// <summary>
        /// string.Equals compares ordinally, so assigning the current name again never reaches the
        /// base setter.
        /// </summary>
        public override string Name
        {
            get => base.Name;
            set 
            { 
                if(!string.Equals(base.Name, value))
                {
                    base.Name = value;
                }
            }
        }

        private AlarmIconType _alarmIcon;
        public AlarmIconType AlarmIcon
        {
            get => _alarmIcon;
            set => _alarmIcon = value;
        }

        private bool _isIconDraggable = false;
        public bool IsIconDraggable
        {
            get => _isIconDraggable;
            set => _isIconDraggable = value;
        }

        private AlarmIconPosition _startPosition;
        public AlarmIconPosition StartPosition
        {
            get => _startPosition;
            set => _startPosition = value;
        }

        bool IAlarmIndicator.IsIconDraggable
        {
            get => IsIconDraggable;
            set => IsIconDraggable = value;
        }

        AlarmIconPosition IAlarmIndicator.StartPosition
        {
            get => StartPosition;
            set => StartPosition = value;
        }

        AlarmIconType IAlarmIndicator.AlarmIcon
        {
            get => AlarmIcon;
            set => AlarmIcon = value;
        }

        /// <summary>
        /// True when the DarkTheme bit is set, so AlarmIcon is treated as a flags value; for
        /// example BottomWarning combined with DarkTheme reports dark mode.
        /// </summary>
        bool IAlarmIndicator.IsDarkMode => (AlarmIcon & AlarmIconType.DarkTheme) != 0;

        string IAlarmIndicator.Name
        {
            get => Name;
            set => Name = value;
        }

        event EventHandler IAlarmIndicator.MouseUpEvent
        {
            add => MouseUpEvent += value;
            remove => MouseUpEvent -= value;
        }

        event EventHandler IAlarmIndicator.MouseDownEvent
        {
            add => MouseDownEvent += value;
            remove => MouseDownEvent -= value;
        }

        /// <summary>
        /// Passes the caller's sender and args through unchanged. With no handlers, the
        /// null-conditional call does nothing.
        /// </summary>
        void IAlarmIndicator.OnMouseUp(object sender, EventArgs e)
        {
            mouseUp?.Invoke(sender, e);
        }

        void IAlarmIndicator.OnMouseDown(object sender, EventArgs e)
        {
            mouseDown?.Invoke(sender, e);
        }

        /// <summary>
        /// Goes through the Name setter, so if the name already equals the default constant, the
        /// base is not reassigned.
        /// </summary>
        void IAlarmIndicator.UpdateName()
        {
            Name = defaultAlarmIndicatorComponentName;
        }
    }
}
