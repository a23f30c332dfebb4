using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Used for serializing information about an <see cref="Alarm"/> object.
    /// </summary>
    [Serializable, SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Classes are object data transfer. Low coupling is not relevant.")]
    public class TransferAlarmEvent : ITransferAlarmEvent
    {
        #region Private fields

        private Guid m_UniqueId;

        private Guid m_Id;
        private AlarmState m_State;
        private string m_Text;
        private string m_AlarmGroupName;
        private string m_AlarmGroupText;
        private string m_AlarmItemDisplayName;
        private int m_AlarmCount;
        private DateTime? m_AcknowledgeTime;
        private DateTime? m_ActiveTime;
        private DateTime? m_InActiveTime;
        private DateTime? m_NormalTime;

        #endregion Private fields

        #region Construction

        /// <summary>
        /// Creates a <see cref="TransferAlarmEvent"/> object.
        /// </summary>
        public TransferAlarmEvent()
        {
        }

        #endregion Construction

        #region ITransferAlarmEvent members

        /// <summary>
        /// Gets or sets the unique name of the specific Gui AlarmControl object
        /// </summary>
        public Guid GuiId
        {
            get
            {
                return m_UniqueId;
            }
            set
            {
                m_UniqueId = value;
            }
        }

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public Guid Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="AlarmState"/>.
        /// </summary>
        public AlarmState State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
            }
        }

        /// <summary>
        /// Gets or sets the alarm text.
        /// </summary>
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the <see cref="AlarmGroup"/> object that this <see cref="AlarmGroupItem"/> belongs to.
        /// </summary>
        public string AlarmGroupName
        {
            get
            {
                return m_AlarmGroupName;
            }
            set
            {
                m_AlarmGroupName = value;
            }
        }

        /// <summary>
        /// Gets or sets the text of the alarm group.
        /// </summary>
        public string AlarmGroupText
        {
            get
            {
                return m_AlarmGroupText;
            }
            set
            {
                m_AlarmGroupText = value;
            }
        }

        /// <summary>
        /// Gets or sets the alarm item display name.
        /// </summary>
        public string AlarmItemDisplayName
        {
            get
            {
                return m_AlarmItemDisplayName;
            }
            set
            {
                m_AlarmItemDisplayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the time when the alarm was acknowledged.
        /// </summary>
        public DateTime? AcknowledgeTime
        {
            get
            {
                return m_AcknowledgeTime;
            }
            set
            {
                m_AcknowledgeTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the time when the alarm was active.
        /// </summary>
        public DateTime? ActiveTime
        {
            get
            {
                return m_ActiveTime;
            }
            set
            {
                m_ActiveTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the time when the alarm was inactive.
        /// </summary>
        public DateTime? InActiveTime
        {
            get
            {
                return m_InActiveTime;
            }
            set
            {
                m_InActiveTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the time when the alarm was treated as normal.
        /// </summary>
        public DateTime? NormalTime
        {
            get
            {
                return m_NormalTime;
            }
            set
            {
                m_NormalTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the actual state time.
        /// </summary>
        /// <value>The actual state time.</value>
        public DateTime? ActualStateTime
        {
            get
            {
                switch (this.State)
                {
                    case AlarmState.Active:
                        return this.ActiveTime;

                    case AlarmState.InActive:
                        return this.InActiveTime;

                    case AlarmState.Acknowledged:
                        return this.AcknowledgeTime;

                    case AlarmState.Normal:
                        return this.NormalTime;
                }

                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the alarm count.
        /// </summary>
        public int Count
        {
            get
            {
                return m_AlarmCount;
            }
            set
            {
                m_AlarmCount = value;
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsCF.AlarmEventToStringText, this.State, this.ActualStateTime.ToString(), this.Id, this.Text, this.AlarmItemDisplayName, this.Count);
        }

        public string ToShortString()
        {
            if (!ActualStateTime.HasValue)
            {
                return String.Empty;
            }

            return createStateAndTimeString(ActualStateTime);
        }

        private string createStateAndTimeString(DateTime? time)
        {
            StringBuilder timeString = new StringBuilder(Peldevio.ApplicationFramework.Resources.Texts.TextsCF.StateAndTimeStringReceived);
            timeString.AppendFormat("{0}", State.ToString());
            timeString.Append(" ");
            if (time.HasValue)
            {
                timeString.AppendFormat("{0}", time.Value.ToLongTimeString());
                timeString.Append(" ");
            }
            timeString.AppendFormat("{0}", AlarmItemDisplayName);

            return timeString.ToString();
        }

        public object[] GetAlarmEventObject()
        {
            object[] alarmObject = new Object[] { this.State.ToString(),
                                                  this.ActualStateTime.ToString(),
                                                  this.Id.ToString(),
                                                  this.Text,
                                                  this.AlarmItemDisplayName,
                                                  this.Count.ToString(),
                                                  this.ActiveTime.ToString(),
                                                  this.InActiveTime.ToString(),
                                                  this.NormalTime.ToString(),
                                                  this.AcknowledgeTime.ToString(),
                                                  this.AlarmGroupName,
                                                  this.AlarmGroupText };
            return alarmObject;
        }


        #endregion ITransferAlarmEvent members
    }
}
