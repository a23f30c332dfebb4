using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using Core.Api.Service;

using log4net;

using MacroExtensions.Interface;
using MacroExtensions.Macro;

using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

using OpenNETCF.Windows.Forms;

#pragma warning disable SA1313
/// <summary>
/// The Macro Action Service to run a Macro on WinCE based Environment
/// </summary>
internal class MacroActionService : IMacroActionService, IMessageFilter
{
    /// <summary>
    /// GUID of the Macro Driver
    /// </summary>
    internal static Guid MacroDriverClsid = new Guid("0E91E572-AD7E-4cea-84BA-053FDAD31211");

    /// <summary>
    /// GUID of the Macro Interface
    /// </summary>
    internal static Guid MacroDriverIid = new Guid("9C70BBD8-ADCE-4edf-8CE3-4BA12931CCF8");

    /// <summary>
    /// GUID of the Macro Data Base Interface
    /// </summary>
    internal static Guid SecondaryMacroDriverIid = new Guid("1041DFDC-D254-43fd-A188-86469EC80758");

    /// <summary>
    /// Log4Net Logging
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(typeof(MacroActionService));

    /// <summary>
    /// Name of the MacroDriver
    /// </summary>
    private string macroDriverComServerName = string.Empty;

    /// <summary>
    /// The macro interface.
    /// </summary>
    private IADPMacro macroInterface;

    /// <summary>
    /// Size of the buffer
    /// </summary>
    private const int bufferCharacters = 15;

    /// <summary>
    /// Where is all managed it the HMI
    /// </summary>
    private readonly IScreenManager screenManager;

    /// <summary>
    /// The current screen
    /// </summary>
    private IScreen curentScreen;

    /// <summary>
    /// The known popup screens
    /// </summary>
    private readonly IList<PopupState> popuupScreens;

    /// <summary>
    /// Initializes a new instance of the <see cref="MacroActionService"/> class.
    /// </summary>
    public MacroActionService()
    {
        if (this.screenManager == null)
        {
            this.screenManager = ServiceContainerCF.GetService<IScreenManager>(); 
#pragma warning disable SA1312
            screenManager.ActiveScreenChanged += screenManager_ActiveScreenChanged; 
#pragma warning restore SA1312
        }

        ApplicationCE.AddMessageFilter(this);
        this.popuupScreens = new List<PopupState>();
    }
#pragma warning restore SA1313

    /// <summary>
    /// Finalizes theMacroActionService job
    /// </summary>
    ~MacroActionService()
    {
        if (this.macroInterface != null)
        {
            // The macro driver stand-in (where there is no COM) is no COM object and has nothing to release
            if (System.Runtime.InteropServices.Marshal.IsComObject(this.macroInterface))
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.macroInterface);
            }

            this.macroInterface = null;

            while (this.popuupScreens.Count > 0)
            {
                this.popuupScreens.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Gets a handle of the IMacro Interface of the macroDriver.
    /// </summary>
    /// <value>The macro driver.</value>
    public IADPMacro MacroDriver
    {
        get
        {
            if (this.macroInterface != null)
            {
                return this.macroInterface;
            }

#pragma warning disable SA1305
#pragma warning disable SA1312
            if (System.Environment.OSVersion.Platform == System.PlatformID.WinCE)
            {
                if (string.IsNullOrEmpty(this.macroDriverComServerName))
                {
                    var bufferName = new byte[bufferCharacters * System.Runtime.InteropServices.Marshal.SystemDefaultCharSize];
                    var characters = GetModuleFileName(System.IntPtr.Zero, bufferName, bufferCharacters);
                    if (characters <= 0)
                    {
                        return null;
                    }

                    var path = System.Text.Encoding.Unicode.GetString(bufferName, 0, characters * System.Runtime.InteropServices.Marshal.SystemDefaultCharSize);
                    this.macroDriverComServerName = path.Substring(0, path.LastIndexOf('\\')) + "\\ADPMACRO.EXE";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.macroDriverComServerName))
                {
                    this.macroDriverComServerName = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "ADPMACRO.EXE");
                }
            }

            try
            {
                if (System.IO.File.Exists(this.macroDriverComServerName))
                {
                    this.GetMacroInterface();
                }
            }
            catch
            {
                return null;
            }
#pragma warning restore SA1305
#pragma warning restore SA1312
            
            return this.macroInterface;
        }
    }

    /// <summary>
    /// Gets the IMacro Interface of the macroDriver.
    /// </summary>
    private void GetMacroInterface()
    {
        try
        {
            if (this.macroInterface == null)
            {
                this.macroInterface = (IADPMacro)ComInterop.CreateMacroDriverInstanceCE(ref MacroDriverClsid, ref MacroDriverIid);
                this.SendRuntimeStart();
            }
        }
        catch
        {
            this.macroInterface = null;
        }
    }

    /// <summary>
    /// Screen Manager Handling if a screen Changes
    /// </summary>
    /// <param name="sender">Sender of the Event.</param>
    /// <param name="e">Event Arguments.</param>
    private void screenManager_ActiveScreenChanged(object sender, ActiveScreenChangedEventArgs e)
    {
        if (this.curentScreen != null && this.MacroDriver != null && this.curentScreen.Name != string.Empty)
        {
            this.MacroDriver.RunMacro(string.Format("SCREEN_HIDE_{0}", this.curentScreen.Name));
            this.MacroDriver.RunMacro(string.Format("SCREEN_{0}_HIDE", this.curentScreen.Name));
        }

        if (this.screenManager.ActiveScreen == null || this.MacroDriver == null)
        {
            return;
        }

        if (this.screenManager.ActiveScreen.Name != string.Empty)
        {
            this.curentScreen = this.screenManager.ActiveScreen;

            this.MacroDriver.RunMacro(string.Format("SCREEN_{0}_SHOW", this.screenManager.ActiveScreen.Name));
            this.MacroDriver.RunMacro(string.Format("SCREEN_SHOW_{0}", this.screenManager.ActiveScreen.Name));
        }
    }

    /// <summary>
    /// Macros that are run when the runtime starts.
    /// </summary>
    private void SendRuntimeStart()
    {
        if (this.MacroDriver != null)
        {
            this.MacroDriver.RunMacro("RUNTIMESTART");
            this.MacroDriver.RunMacro("RUNTIMESTARTED");
        }
    }

    /// <summary>
    /// Run the macro
    /// <para />MacroDriver.RunMacro(string.Format("BUTTON_OFF_{0}_{1}", screenName, buttonName));
    /// </summary>
    /// <param name="screenName">Screen Name.</param>
    /// <param name="buttonName">Button Name.</param>
    public virtual void ButtonOffMacro(string screenName, string buttonName)
    {
        if (this.MacroDriver != null)
        {
            this.MacroDriver.RunMacro(string.Format("BUTTON_OFF_{0}_{1}", screenName, buttonName));
        }
    }

    /// <summary>
    /// RUN the Macro
    /// <para />MacroDriver.RunMacro(string.Format("BUTTON_ON_{0}_{1}", screenName, buttonName));
    /// </summary>
    /// <param name="screenName">Screen Name.</param>
    /// <param name="buttonName">Button Name.</param>
    public virtual void ButtonOnMacro(string screenName, string buttonName)
    {
        if (this.MacroDriver != null)
        {
            this.MacroDriver.RunMacro(string.Format("BUTTON_ON_{0}_{1}", screenName, buttonName));
        }
    }

    /// <summary>
    /// Macro Action Service: Executes a Macro, configurable via XML-ML
    /// </summary>
    /// <param name="screenName">name of the screen that is currently active</param>
    /// <param name="buttonName">name of the button that has been pressed</param>
    void IMacroActionService.ButtonOnMacro(string screenName, string buttonName)
    {
        this.ButtonOnMacro(screenName, buttonName);
    }

    /// <summary>
    /// Macro Action Service: Executes a Macro, configurable via XML-ML
    /// </summary>
    /// <param name="screenName">name of the screen that is currently active</param>
    /// <param name="buttonName">name of the button that has been pressed</param>
    void IMacroActionService.ButtonOffMacro(string screenName, string buttonName)
    {
        this.ButtonOffMacro(screenName, buttonName);
    }

    /// <summary>
    /// Filters out a message before it is dispatched.
    /// </summary>
    /// <param name="message">The message to be dispatched. You cannot modify this message.</param>
    /// <returns>
    /// true to filter the message and stop it from being dispatched; false to allow the message to continue to the next filter or control.
    /// </returns>
    public bool PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message message)
    {
        var result = false;

        try
        {
            const int WM_PAINT = 0x000F;

            if (message.Msg == WM_PAINT && this.MacroDriver != null)
            {
                this.CheckForNewlyAddedPopupScreens();

                this.CheckForFadingPopupScreens();

                this.CleanPopupScreenList();
            }
        }
        catch (Exception ex)
        {
            Log.Error("Error During Processing Window Message in MacroActionService", ex);
        }

        return result;
    }

    /// <summary>
    /// Checks for ne existing popup screens. Perform PopupOpen Macro if a new popup screen exists.
    /// </summary>
    private void CheckForNewlyAddedPopupScreens()
    {
        foreach (var screen in this.screenManager.LoadedPopupScreens)
        {
            bool isKnown = false;

            foreach (PopupState knownScreen in this.popuupScreens)
            {
                if (knownScreen.Screen == screen)
                {
                    isKnown = true;
                    break;
                }
            }

            if (!isKnown)
            {
                PopupState screenForSecurity = new PopupState();
                screenForSecurity.Screen = screen;
                screenForSecurity.IsOpen = true;
                this.MacroDriver.RunMacro(string.Format("POPUPOPEN_{0}", screenForSecurity.Screen.Name));
                this.MacroDriver.RunMacro(string.Format("SCREEN_{0}_SHOW", screenForSecurity.Screen.Name));
                this.popuupScreens.Add(screenForSecurity);
            }
        }
    }

    /// <summary>
    /// Perform screen hide macro if a popup screens fades away
    /// </summary>
    private void CheckForFadingPopupScreens()
    {
        if (this.popuupScreens.Count > 0)
        {
            foreach (PopupState screen in this.popuupScreens)
            {
                if (this.screenManager.LoadedPopupScreens.Any())
                {
                    bool foundScreen = false;

                    foreach (var popupScreen in this.screenManager.LoadedPopupScreens)
                    {
                        foundScreen = screen.Screen == popupScreen;

                        if (foundScreen)
                        {
                            break;
                        }
                    }

                    if (!foundScreen)
                    {
                        screen.IsOpen = false;
                        this.MacroDriver.RunMacro(string.Format("POPUPCLOSE_{0}", screen.Screen.Name));
                        this.MacroDriver.RunMacro(string.Format("SCREEN_{0}_HIDE", screen.Screen.Name));
                    }
                }
                else
                {
                    screen.IsOpen = false;
                    this.MacroDriver.RunMacro(string.Format("POPUPCLOSE_{0}", screen.Screen.Name));
                    this.MacroDriver.RunMacro(string.Format("SCREEN_{0}_HIDE", screen.Screen.Name));
                }
            }
        }
    }

    /// <summary>
    /// Removes the popup screens that have been closed from the list.
    /// </summary>
    private void CleanPopupScreenList()
    {
        var screensCount = this.popuupScreens.Count;
        for (var i = 0; i < screensCount; i++)
        {
            var foundScreensCount = this.popuupScreens.Count;
            for (var j = 0; j < foundScreensCount; j++)
            {
                if (!this.popuupScreens[j].IsOpen)
                {
                    this.popuupScreens.Remove(this.popuupScreens[j]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Knonw buffer name
    /// </summary>
    /// <param name="moduleHandle">Module Handle</param>
    /// <param name="modulePath">Module Path</param>
    /// <param name="size">Module Size</param>
    /// <returns>The File name of an Module.</returns>
    [DllImport("coredll.dll", SetLastError = true)]
    private static extern int GetModuleFileName(IntPtr moduleHandle, byte[] modulePath, int size);
}
