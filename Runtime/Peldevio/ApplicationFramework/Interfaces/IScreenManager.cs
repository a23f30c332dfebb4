using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.ScreenNavigation;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Central control of screens: the main screen, navigation stacks, caching and audit logging.
    /// </summary>
    public interface IScreenManager
    {
        /// <summary>
        /// Must run before any screen is shown.
        /// </summary>
        void Init();

        /// <summary>
        /// Returns the main screen that hosts the given object.
        /// </summary>
        IMainScreen GetMainScreen(object screen);

        /// <summary>
        /// Returns the main screen.
        /// </summary>
        /// <value>
        /// The main screen.
        /// </value>
        IMainScreen MainScreen { get; }

        /// <summary>
        /// Shows the main screen and the given screen on top of the main screen.
        /// </summary>
        /// <param name="screen">The startup screen.</param>
        void StartUpScreen(IScreen screen);

        /// <summary>
        /// Shows the startup screen.
        /// </summary>
        void StartScreen();

        /// <summary>
        /// Gets a flag indicating whether the startup screen has already been initialized.
        /// </summary>
        /// <value><b>true</b> if the startup screen has already been initialized; otherwise, <b>false</b>.</value>
        bool StartupScreenHasBeenShown { get; }

        /// <summary>
        /// Shows the screen. Due to window managers behaviour, this must
        /// be called by the screen object itself.
        /// </summary>
        /// <param name="screen">The screen.</param>
        void ShowScreenAfterStartupScreen(IScreen screen);

        /// <summary>
        /// Registers the screen.
        /// </summary>
        /// <param name="screen">The screen.</param>
        bool RegisterScreen(IScreen screen);

        /// <summary>
        /// Registers the screen window.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <returns></returns>
        bool RegisterScreenWindow(IScreen screen);

        /// <summary>
        /// Unregisters the screen.
        /// Fires the closing event off of the screen. 
        /// </summary>
        /// <param name="screen">The screen.</param>
        void ClosingScreen(IScreen screen);

        /// <summary>
        /// Unregisters the screen.
        /// Fires the closing event off of the screen. 
        /// </summary>
        /// <param name="screen">The screen.</param>
        void CloseActiveScreen(IScreen screen);

        /// <summary>
        /// Saves the current screen so BackScreen can go back to it.
        /// </summary>
        void PushActiveScreenToStack();

        /// <summary>
        /// Gets the Forward screen object.
        /// </summary>
        /// <value>
        /// The next screen.
        /// </value>
        IScreen ForwardScreen { get; }

        /// <summary>
        /// Gets the Back screen object.
        /// </summary>
        /// <value>
        /// The previous screen.
        /// </value>
        IScreen BackScreen { get; }

        /// <summary>
        /// Gets the active screen.
        /// </summary>
        /// <value>
        /// The active screen.
        /// </value>
        IScreen ActiveScreen { get; }

        /// <summary>
        /// Gets or sets the start up screen.
        /// </summary>
        /// <value>
        /// The start up screen.
        /// </value>
        Type StartUpScreenType { get; set; }

        /// <summary>
        /// Gets the registered screens.
        /// </summary>
        /// <value>
        /// The open screens.
        /// </value>
        IEnumerable<IScreen> OpenScreens { get; }

        /// <summary>
        /// Gets the registered popoup screens.
        /// </summary>
        /// <value>
        /// The popup screens.
        /// </value>
        IEnumerable<IScreen> LoadedPopupScreens { get; }

        /// <summary>
        /// Gets or sets the screen cache limit in percent.
        /// </summary>
        /// <value>
        /// The screen cache limit in percent.
        /// </value>
        int ScreenCacheLimitInPercent { get; set; }

        /// <summary>
        /// ShowHourglass may wait before it appears; the no-delay variant shows at once at the
        /// given centre.
        /// </summary>
        void ShowHourglass();
        void ShowHourglassNoDelay(int xCenterPosition, int yCenterPosition);

        /// <summary>
        /// Hides the hourglass.
        /// </summary>
        /// <param name="screen">The screen.</param>
        void HideHourglass(IScreen screen);

        /// <summary>
        /// Whether the hourglass is painted.
        /// </summary>
        bool PaintHourGlass { get; set; }

        /// <summary>
        /// Sets the centre of the hourglass.
        /// </summary>
        void SetHourglassCenterPos(System.Drawing.Point point);

        /// <summary>
        /// PreviewActiveScreenChanged is raised before ActiveScreenChanged, so listeners can react
        /// before the switch.
        /// </summary>
        event EventHandler MainScreenShown;
        event System.EventHandler<ActiveScreenChangedEventArgs> ActiveScreenChanged;
        event System.EventHandler<ActiveScreenChangedEventArgs> PreviewActiveScreenChanged;

        /// <summary>
        /// Register dialog which is not handled via the action framework.
        /// </summary>
        /// <param name="form">The form.</param>
        void RegisterDialog(Form form);

        /// <summary>
        /// Registers a form that is not show via action framework
        /// </summary>
        /// <param name="form">The form.</param>
        void RegisterDialog(IClosableDialogCF form);

        /// <summary>
        /// This function increases a reference counter for 
        /// screen precaching
        /// </summary>
        /// <param name="screen"></param>
        void IncreaseReferenceCounter(IScreen screen);

        /// <summary>
        /// Shows the start screen
        /// </summary>
        [Action(ReferenceType = ReferenceType.Service, ExplicitAuditTrail = true, HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay,
           KeyPanelIsSupported = KeyPanelSupport.Supported, Name = "ShowStartScreen", ActionName = "Show Start Screen", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/screen_home.png", GroupName = "ScreenActionGroup")]
        void ActionStartScreen();

        /// <summary>
        /// Shows the previous screen
        /// </summary>
        [Action(ReferenceType = ReferenceType.Service, ExplicitAuditTrail = true, HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay,
           KeyPanelIsSupported = KeyPanelSupport.Supported, Name = "ShowPreviousScreen", ActionName = "Show Previous Screen", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/screen_previous.png", GroupName = "ScreenActionGroup")]
        void ActionBackScreen();

        /// <summary>
        /// Shows the next screen
        /// </summary>
        [Action(ReferenceType = ReferenceType.Service, ExplicitAuditTrail = true, HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay,
           KeyPanelIsSupported = KeyPanelSupport.Supported, Name = "ShowNextScreen", ActionName = "Show Next Screen", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/screen_next.png", GroupName = "ScreenActionGroup")]
        void ActionForwardScreen();

        /// <summary>
        /// Closes the foreground screen
        /// </summary>
        void ActionCloseScreen();

        /// <summary>
        /// Logs the given screen stack changed information in the audit trail.
        /// </summary>
        /// <param name="info">Contains all the informations for the screen change</param>
        /// <param name="objectName">The name of the object which triggerd the screen change.</param>
        /// <param name="eventName">The eventname of the function that contains the action which triggerd the screen change.</param>
        /// <param name="action">Type of action performed</param>
        /// <param name="description">Additional description</param>
        void LogScreenJumpAction(ScreenStackInfo info, string objectName, string eventName, string action, string description);

        /// <summary>
        /// Logs the screen jump back action in the audit trail.
        /// </summary>
        /// <param name="objectName">The name of the object which triggerd the screen change.</param>
        /// <param name="eventName">The eventname of the function that contains the action which triggerd the screen change.</param>
        /// <param name="action">Type of action performed</param>
        /// <param name="description">Additional description</param>
        void LogActionBackScreen(string objectName, string eventName, string action, string description);

        /// <summary>
        /// Logs the screen jump forward action in the audit trail.
        /// </summary>
        /// <param name="objectName">The name of the object which triggerd the screen change.</param>
        /// <param name="eventName">The eventname of the function that contains the action which triggerd the screen change.</param>
        /// <param name="action">Type of action performed</param>
        /// <param name="description">Additional description</param>
        void LogActionForwardScreen(string objectName, string eventName, string action, string description);

        /// <summary>
        /// Logs the jump to start screen action in the audit trail.
        /// </summary>
        /// <param name="objectName">The name of the object which triggerd the screen change.</param>
        /// <param name="eventName">The eventname of the function that contains the action which triggerd the screen change.</param>
        /// <param name="action">Type of action performed</param>
        /// <param name="description">Additional description</param>
        void LogActionStartScreen(string objectName, string eventName, string action, string description);

        /// <summary>
        /// Logs the close screen action in the audit trail.
        /// </summary>
        /// <param name="objectName">The name of the object which triggerd the screen change.</param>
        /// <param name="eventName">The eventname of the function that contains the action which triggerd the screen change.</param>
        /// <param name="action">Type of action performed</param>
        /// <param name="description">Additional description</param>
        void LogActionCloseScreen(string objectName, string eventName, string action, string description);
    }
}
