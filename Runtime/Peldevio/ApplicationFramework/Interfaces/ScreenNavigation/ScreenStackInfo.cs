/*
 * Identifies a screen stack entry by screen type and instance name, with value equality, so two
 * entries with the same type and instance compare equal.
 */
namespace Peldevio.ApplicationFramework.Interfaces.ScreenNavigation
{
    public class ScreenStackInfo
    {
        public ScreenStackInfo(System.Type type, string instanceName)
        {
            this.Type = type;
            this.InstanceName = instanceName;
        }

        public System.Type Type { get; }

        public string InstanceName { get; }

        public override bool Equals(object obj)
        {
            var info = obj as ScreenStackInfo;
            return (info != null) && (info.Type == this.Type) && (info.InstanceName == this.InstanceName);
        }

        public override int GetHashCode()
        {
            // Needs non-null Type and InstanceName, because both are dereferenced; equal entries
            // give equal hashes, since their parts are equal.
            return this.Type.GetHashCode() ^ this.InstanceName.GetHashCode();
        }
    }
}
