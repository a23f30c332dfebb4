using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Enum that states if the zone supports headless, headless+display, or only display
    /// </summary>
    public enum HeadlessSupport
    {
        /// <summary>
        /// The default headless mode, not set
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The current Node supports headlesss and displaysupports Headless and Displays.
        /// Observes the system wide settings for <see cref="SystemWideDefinitions.EnableHeadlessSupport"/> and <see cref="SystemWideDefinitions.EnableHeadlessZones"/>,
        /// and can run without displays, hybrid between display and databse only, or with displays. See the <see cref="remarks"/> for
        /// more information.
        /// </summary>
        /// <remarks>
        /// 
        /// If the system wide settings <see cref="SystemWideDefinitions.EnableHeadlessSupport"/> and <see cref="SystemWideDefinitions.EnableHeadlessZones"/> are not set the
        /// <see cref="HeadlessSupport.HeadlessAndDisplaysSupported"/> behaves the identical to the <see cref="HeadlessSupport.OnlyPanelsWithDisplay"/> value.
        /// 
        /// If the system wide settings <see cref="SystemWideDefinitions.EnableHeadlessSupport"/> and <see cref="SystemWideDefinitions.EnableHeadlessZones"/> are all enabled
        /// the configuration behaves identical to the <see cref="HeadlessSupport.HeadlessAndDisplaysSupported"/> value.
        /// 
        /// If the system wide settings <see cref="SystemWideDefinitions.EnableHeadlessSupport"/> is set, the behavior depends on the value of <see cref="SystemWideDefinitions._EnableHeadlessZones"/>:
        /// - When enabled (<c>true</c>), the node will behave like the <see cref="HeadlessAndDisplaysSupported"/> option and allow every individual node to determine whether it is running headless or has displays.
        /// - When disablded (<c>false</c>), the node will behave like the <see cref="OnlyPanelsWithDisplay"/> option, where this individual node determines the existing of displays. At least 1 node in the zone must be set to this option in that case, or an <see cref="Exceptions.ConfigurationException"/> is issued during runtime.
        /// </remarks>
        HeadlessAndDisplaysSupported = 1,
        /// <summary>
        /// The current Node doesn't support Headless and requires the existence of a display and terminal.
        /// </summary>
        OnlyPanelsWithDisplay = 2,

        // Other names the callers use for the same values.
        Supported = HeadlessAndDisplaysSupported,
        Both = HeadlessAndDisplaysSupported,
        Full = HeadlessAndDisplaysSupported,
        HeadlessSupported = HeadlessAndDisplaysSupported,
        RuntimeManagerExecutionNecessary = HeadlessAndDisplaysSupported,
        NotSupported = OnlyPanelsWithDisplay,
        Unsupported = OnlyPanelsWithDisplay,
        No = OnlyPanelsWithDisplay,
        RequiresCustomCode = OnlyPanelsWithDisplay,
        DisplayedAndLoadedOrNot = HeadlessAndDisplaysSupported,
        Actions = HeadlessAndDisplaysSupported,
        Screen = 3
    }
}
