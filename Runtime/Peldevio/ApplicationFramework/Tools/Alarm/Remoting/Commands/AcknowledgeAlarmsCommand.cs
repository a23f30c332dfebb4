namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands
{
    using System;

    /// <summary>
    /// Sent by a remote alarm client: acknowledge one alarm (Id) or, with an empty Id, all alarms.
    /// </summary>
    [Serializable]
    public class AcknowledgeAlarmsCommand
    {
        public AcknowledgeAlarmsCommand(string userName)
            : this(Guid.Empty, userName)
        {
        }

        public AcknowledgeAlarmsCommand(Guid id, string userName)
        {
            this.Id = id;
            this.UserName = userName;
        }

        public Guid Id { get; set; }

        public string UserName { get; set; }
    }
}
