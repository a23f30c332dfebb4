// Stand-in for DevComponents.DotNetBar.LocalizationKeys/LocalizeEventArgs (DotNetBar, commercial, not served): the bar controls ask for their texts through this static event.
using System;

namespace DevComponents.DotNetBar
{
    public class LocalizeEventArgs : EventArgs
    {
        public string Key { get; set; }

        public string LocalizedValue { get; set; }

        public bool Handled { get; set; }
    }

    public class DotNetBarManager
    {
        public delegate void LocalizeStringEventHandler(object sender, LocalizeEventArgs e);
    }

    public static class LocalizationKeys
    {
        public static event DotNetBarManager.LocalizeStringEventHandler LocalizeString;
    }
}
