using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// The tag alarm event type. Its name is the one the runtime's alarm tool registers the same
    /// event type under, so stored alarm events resolve to it on both sides.
    /// </summary>
    internal static class TagAlarm
    {
        public static string DisplayName => Strings.Alarm;
    }
}
