using System;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An enum indicating which mode the alarm server is running in
    /// </summary>
    [Flags]
    public enum AlarmServerMode
    {
        /// <summary>
        /// The alarm server is not listening to new alarms
        /// </summary>
        [EnumDisplayName("DisabledAlarmServerMode")]
        Disabled = 0x00,
        /// <summary>
        /// The alarm server is listening for alarms from local zones
        /// </summary>
        [EnumDisplayName("LocalAlarmServerMode")]
        Local = 0x01,
        /// <summary>
        /// The name the alarm server's default value uses for <see cref="Local"/>
        /// </summary>
        LocalOnly = Local,
        /// <summary>
        /// The alarm server is listening for alarms from remote zones
        /// </summary>
        [EnumDisplayName("RemoteAlarmServerMode")]
        Remote = 0x02,
        /// <summary>
        /// The alarm server is listening for alarms from local and remote zones
        /// </summary>
        [EnumDisplayName("BothAlarmServerMode")]
        Both = 0x03,
        Off = Disabled,
        // The modes the IDE's alarm server pages name; no code gives their values.
        Server = 0x04,
        Mirror = 0x08,
        // The mode the alarm server's cross-reference finder names; no code gives its value.
        GeneratorTester = 0x10
    }
}
