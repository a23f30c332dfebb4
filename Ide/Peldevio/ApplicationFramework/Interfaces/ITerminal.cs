using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides access to the properties of a target.
    /// </summary>
    public interface ITerminal : Core.Api.ProjectTarget.ITerminalDescription
    {
        #region Properties

        /// <summary>
        /// Image of the target
        /// </summary>
        BitmapImage Image { get; }

        /// <summary>
        /// Thumbnail of the target
        /// </summary>
        BitmapImage Thumbnail { get; }

        /// <summary>
        /// Target screen location
        /// </summary>
        Point ScreenLocation { get; }

        /// <summary>
        /// Target screen size
        /// </summary>
        Size ScreenSize { get; set; }

        /// <summary>
        /// Target screen rotation
        /// </summary>
        IScreenRotation ScreenRotation { get; set; }

        /// <summary>
        /// Width of the target image
        /// </summary>
        int ImageWidth { get; }

        /// <summary>
        /// Height of the target image
        /// </summary>
        int ImageHeight { get; }

        /// <summary>
        /// Scaling factor for width of item-objects
        /// </summary>
        double ItemWidthScaleFactor { get; }

        /// <summary>
        /// Scaling factor for height of item-objects
        /// </summary>
        double ItemHeightScaleFactor { get; }

        /// <summary>
        /// Gets the number of function keys of a target
        /// </summary>
        int NumberOfFunctionKeys { get; }

        /// <summary>
        /// Gets the number of LEDs of a target
        /// </summary>
        int NumberOfLeds { get; }

        /// <summary>
        /// Gets the number of digital outputs of a target
        /// </summary>
        int NumberOfDigitalOutputs { get; }

        /// <summary>
        /// Gets the number of CPU cores
        /// </summary>
        int NumberOfCpuCores { get; }

        /// <summary>
        /// Checks whether the target is a PC or not
        /// </summary>
        bool IsPC { get; }

        /// <summary>
        /// Checks whether the target is a key panel or not
        /// </summary>
        bool IsKeyPanel { get; }

        /// <summary>
        /// Checks whether the target is a panel or not
        /// </summary>
        bool IsPanel { get; }

        /// <summary>
        /// Checks whether the target is a headless target or not
        /// </summary>
        bool IsHeadless { get; }

        /// <summary>
        /// Visu Project transfer timeout
        /// </summary>
        int TimeoutForTransfer { get; }

        /// <summary>
        /// The size of the internal memory
        /// </summary>
        int InternalMemorySize { get; }

        /// <summary>
        /// The size of the RAM
        /// </summary>
        int RAMSize { get; }

        /// <summary>
        /// Runtime supports a panel on panel (terminal around) (basically only useful for PCs)
        /// </summary>
        bool SupportTerminalAround { get; }

        /// <summary>
        /// Runtime supports changing resolution (basically only useful for PCs)
        /// </summary>
        bool SupportChangeResolution { get; }

        /// <summary>
        /// Runtime supports rotating client (basically only useful for PCs)
        /// </summary>
        bool SupportRotate { get; }

        /// <summary>
        /// Support Dip switches
        /// </summary>
        bool SupportDipSwitch { get; }

        /// <summary>
        /// Support serial numbers.
        /// </summary>
        bool SupportSerialNumber { get; }

        /// <summary>
        /// Support flash lifetime info.
        /// </summary>
        bool SupportFlashLifeTimeInfo { get; }

        /// <summary>
        /// Types that are not supported runtime
        /// </summary>
        IList<string> UnsupportedTypes { get; }

        /// <summary>
        /// Designer items that are not been compiled 
        /// </summary>
        IList<string> RequiredDesignerItems { get; }

        /// <summary>
        /// The available COM-Ports of a device
        /// </summary>
        IDictionary<ComPort, IComPortSettings> ComPortModes { get; }

        // see enumerator CommunicationFlags
        /// <summary>
        /// The communication flags of a device
        /// </summary>
        int ComFlags { get; }

        /// <summary>
        /// The available Ethernet adapter of a device
        /// </summary>
        IDictionary<int, string> EthernetAdapterNames { get; }

        // see enumerator TerminalGroup
        /// <summary>
        /// The terminal group of a device
        /// </summary>
        TerminalGroup TerminalGroup { get; }

        // see enumerator PanelTypeGroup
        /// <summary>
        /// The panel type group of a device
        /// </summary>
        PanelTypeGroup PanelTypeGroup { get; }

        /// <summary>
        /// The OEM ID of a device
        /// </summary>
        int OemId { get; }

        // see enumerator ProjectWizardPanelGroup
        /// <summary>
        /// The project wizard panel group of a device
        /// </summary>
        ProjectWizardPanelGroup ProjectWizardPanelGroup { get; }

        /// <summary>
        /// PC only: external memory card support [yes/no] (-1: determine during runtime)
        /// </summary>
        int ExternalMemCardSupport { get; }

        /// <summary>
        /// The border style of the screen
        /// </summary>
        ScreenBorderStyle BorderStyle { get; set; }

        /// <summary>
        /// Defines, if the screen is maximized on startup
        /// </summary>
        bool MaximizeOnStartup { get; set; }

        /// <summary>
        /// Short Description about the device
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Keyboard layout used by default on this target.
        /// </summary>
        string DefaultKeyboardLayout { get; }

        #endregion

        /// <summary>
        /// Raised when settable values such as ScreenSize or BorderStyle change.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Ordering key used when terminals are listed.
        /// </summary>
        int SortingPriority { get; }

        /// <summary>
        /// Topmost property of terminal around.
        /// 
        /// When running, this property is set from the runtime config file 
        /// </summary>
        bool Topmost { get; set; }

        /// <summary>
        /// A list of terminals that are replaced by this terminal.
        /// </summary>
        IEnumerable<string> Predecessors { get; }

        /// <summary>
        /// True for targets that are kept only for existing projects.
        /// </summary>
        bool IsDeprecated { get; }

        /// <summary>
        /// True when the device supports the cloud connection.
        /// </summary>
        bool SupportCloud { get; }

        /// <summary>
        /// True when all power LEDs of the device are disabled.
        /// </summary>
        bool DisablePowerLeds { get; }
    }
}
