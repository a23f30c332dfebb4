namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Collections.Generic;

    /// <summary>
    /// The transfer client's screen: its title and the options it offers, each naming the
    /// locations or files it fetches.
    /// </summary>
    public class UIConfiguration
    {
        public string ScreenTitle { get; set; }

        public List<Option> Options { get; set; }
    }

    /// <summary>
    /// One option of the transfer client: the paths it fetches, or a fetch done when one of its
    /// conditions finds its files.
    /// </summary>
    public class Option
    {
        public string DisplayName { get; set; }

        public string ConditionalFetch { get; set; }

        public List<Condition> Conditions { get; set; }

        public List<string> SearchPath { get; set; }
    }

    /// <summary>
    /// A location and the paths searched there.
    /// </summary>
    public class Condition
    {
        public string Location { get; set; }

        public List<string> SearchPath { get; set; }
    }
}
