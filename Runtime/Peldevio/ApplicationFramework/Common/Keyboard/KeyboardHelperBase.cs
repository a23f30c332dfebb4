/*
 * Drives an on-screen keyboard: it picks a keyboard layout, builds a command-line style message
 * that describes the edit field, and then either starts or messages a separate keyboard process,
 * or shows the system input panel with the IME switched on. Keyboard layouts are read from *.kbl
 * files in the startup folder and cached until ClearKeyboardLayouts resets them. The current
 * layout is looked up by the name the multi-language service reports, falling back to the project
 * setting. Show requests pass from the IKeyboardHelper members through BuildMessage into
 * ShowOSKWithMessage, which chooses the input-panel path or the own-process path. Registry writes
 * under the keyboard preload and font link keys switch the preloaded IME when a layout needs one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using log4net;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    public abstract partial class KeyboardHelperBase : IKeyboardHelper
    {
        #region Member Variables

        /// <summary>
        /// Resolved lazily by the NativeAPI property from the service container; a subclass may
        /// assign it beforehand to supply its own implementation.
        /// </summary>
        protected INativeAPI m_NativeAPI;

        /// <summary>
        /// GetRegistryKey opens the three preload paths under CurrentUser and creates them when
        /// they are missing.
        /// </summary>
        private const string KeyboardLayoutsRegistryKeyPath = @"keyboard layout\Preload";
        private const string CurrentKeyboardLayoutRegistryKeyPath = @"keyboard layout\Preload\1";
        private const string PreloadedImeRegPath = @"keyboard layout\Preload\2";
        /// <summary>
        /// Opened under LocalMachine; every value under this key is deleted and rewritten when the
        /// preloaded IME changes.
        /// </summary>
        private const string FontLinkRegistryKeyPath = @"SOFTWARE\Microsoft\FontLink\SystemLink";
        private const string PeldevioRtKeyRegistryKeyPath = @"SOFTWARE\Apps\Weldera Electronics AB PeldevioRT";

        private const string IMEFontFile = "IMEFontFile";
        private const string Default = "Default";
        /// <summary>
        /// Only files with this extension in the layouts folder are parsed as keyboard layouts.
        /// </summary>
        private const string KeyboardLayoutsFileExtension = "kbl";

        private IMultiLanguageServiceCF m_multiLanguageService;
        /// <summary>
        /// Null means not loaded yet; the KeyboardLayouts getter fills it once and
        /// ClearKeyboardLayouts sets it back to null.
        /// </summary>
        private IList<IKeyboardLayoutInfo> m_KeyboardLayouts;
        /// <summary>
        /// The last keyboard process this instance started; StartOnScreenKeyboardProcess kills it
        /// before starting a new one.
        /// </summary>
        private Process m_OnScreenKeyboardHandle;
        private ISettings m_projectGlobals;
        private readonly ILog m_log = LogManager.GetLogger(typeof(KeyboardHelperBase));

        protected INativeAPI NativeAPI
        {     
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // The lookup runs only while the field is null, so a lookup that returned null is
                // retried on the next access.
                if (m_NativeAPI == null)
                {
                    m_NativeAPI = ServiceContainerCF.GetService<INativeAPI>();
                }
            return m_NativeAPI;
            }
        }


        #endregion

        #region Properties

        /// <summary>
        /// False when the global settings or their project settings are not available.
        /// </summary>
        public bool IsOnScreenKeyboardEnabled
        {
            get
            {
                return projectGlobals != null && projectGlobals.ProjectSettings != null &&
                       projectGlobals.ProjectSettings.IsOnScreenKeyboardEnabled;
            }
        }

        protected virtual IEnumerable<IKeyboardLayoutInfo> KeyboardLayouts
        {
            get
            {
                // The cached list is returned as it is, so files added to or removed from the
                // folder are not seen until ClearKeyboardLayouts runs.
                if (m_KeyboardLayouts != null) return m_KeyboardLayouts;

                m_KeyboardLayouts = new List<IKeyboardLayoutInfo>();

                string keyboardLayoutFolder = GetKeyboardLayoutsFolderPath();
                // A missing folder leaves an empty list, and that empty list is cached as well.
                if (Directory.Exists(keyboardLayoutFolder))
                {
                    string[] keyboardLayouts = Directory.GetFiles(keyboardLayoutFolder, string.Format(@"*.{0}", KeyboardLayoutsFileExtension));
                    IKeyboardLayoutInfo layoutInfo = null;

                    for (int i = 0; i < keyboardLayouts.Length; i++)
                    {
                        // Files for which ParseFile returns null are skipped.
                        layoutInfo = KeyboardLayoutInfo.ParseFile(keyboardLayouts[i]);

                        // Don't show keyboard options that are designated as numeric language input
                        if (layoutInfo != null && !layoutInfo.IsNumeric)
                        {
                            m_KeyboardLayouts.Add(layoutInfo);
                        }
                    }

                }

                return m_KeyboardLayouts;
            }
        }

        protected virtual IEnumerable<IKeyboardLayoutInfo> SystemDefaultKeyboardLayouts
        {
            get
            {
                // A lazy filter over the cached list that runs again on each enumeration.
                return KeyboardLayouts.Where(keyboardLayoutInfo => keyboardLayoutInfo.IsSystemDefault);
            }
        }

        #endregion

        public IKeyboardLayoutInfo GetCurrentKeyboardLayout()
        {
            // The name comes from the multi-language service or, when that gives none, from the
            // project setting; GetKeyboardLayout matches it ignoring case.
            IKeyboardLayoutInfo keyboardLayoutInfo = GetKeyboardLayout(GetCurrentKeyboardName());

            // The second lookup uses the project setting directly, which covers a service name
            // that has no layout file; the result is null when neither name matches.
            if (keyboardLayoutInfo == null)
            {
                keyboardLayoutInfo = GetKeyboardLayout(projectGlobals.ProjectSettings.KeyboardLayoutName);
            }

            return keyboardLayoutInfo;
        }

        /// <summary>
        /// Kills any process this instance started that is still running, starts the keyboard with
        /// the message as its command-line arguments, then polls for the keyboard window every 20
        /// ms for up to 500 ms, which is 25 checks at 0, 20, ..., 480 ms. If the window never
        /// appears, only an error is logged and the process is left running.
        /// </summary>
        protected virtual void StartOnScreenKeyboardProcess(string onScreenKeyboardPath, string message)
        {
            const int maxTimeToWait = 500;

            if (m_OnScreenKeyboardHandle != null)
            {
                if (!m_OnScreenKeyboardHandle.HasExited)
                {
                    m_OnScreenKeyboardHandle.Kill();
                }
            }

            m_OnScreenKeyboardHandle = Process.Start(onScreenKeyboardPath, message);

            int timeWaited = 0;
            do
            {
                if (GetOnScreenKeyboardWindowHandle() != IntPtr.Zero)
                {
                    return;
                }

                Thread.Sleep(20);
                timeWaited += 20;
            }
            while (timeWaited < maxTimeToWait);

            Log.Error("Unable to start the on-screen keyboard process");
        }

        /// <summary>
        /// Null or empty input is logged and dropped; any other text is upper-cased before it is
        /// sent, so "a" goes out as "A".
        /// </summary>
        protected virtual void SendKeys(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                Log.Error("SendKeys requires to have key information");
                return;
            }

            SendKeysCF.Send(key.ToUpper());
        }


        /// <summary>
        /// Builds the argument string that the keyboard process parses. Example: layout "US",
        /// Rectangle(0, 100, 800, 300), text "abc", no asterisks and a limit of 10 give " -lUS -y
        /// -Y-r0,100,800,400; -y -e 1 -kabc  -C10 -y", followed by any size options from
        /// AppendEditKeyboardParameter.
        /// </summary>
        protected virtual string BuildMessage(string layoutName, Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            // Right and Bottom are the far edges (X + Width, Y + Height), not sizes.
            string message = string.Format(@"-r{0},{1},{2},{3};", rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);

            var stringBuffer = new StringBuilder();

            // The rectangle is sent only together with a layout name, so an empty name also drops
            // the position, and ShowWindowsOnScreenKeyboard then finds no -r to place the panel.
            if (!string.IsNullOrEmpty(layoutName))
            {
                stringBuffer.Append(" -l");
                stringBuffer.Append(layoutName);
                stringBuffer.Append(" -y");
                stringBuffer.Append(" -Y");
                stringBuffer.Append(message);
                stringBuffer.Append(" -y");
            }

            // " 1" marks a normal edit box. SendMessageToWindowsOnScreenKeyboard looks for the
            // resulting " -e 1" and " -e 3" texts, so these spellings must stay in step.
            String param = " 1";
            stringBuffer.Append(" -e");

            if (keyboardHelperData.ShowAsterix)
            {
                param = " 3"; // edit box shows asterisks for passwords.
            }
            stringBuffer.Append(param);

            // The text is appended as it is, with no quoting or escaping.
            stringBuffer.Append(BuildText(keyboardHelperData.Text));

            if (keyboardHelperData.LimitNumberOfCharacters)
            {
                stringBuffer.Append(" -C");
                stringBuffer.Append(keyboardHelperData.MaxNumberOfCharacters);
                stringBuffer.Append(" -y");
            }

            if (keyboardHelperData.ShowEditDisplay)
            {
                stringBuffer.Append(" -E 2");
            }

            // This is required to keep the old style keypad size selected in the on-screen keyboard.
            // Without this, the on-screen keyboard will use the the default keypad size (full).
            AppendEditKeyboardParameter(stringBuffer);

            return stringBuffer.ToString();
        }

        /// <summary>
        /// One argument of the on-screen keyboard's command line, in quotes when asked.
        /// </summary>
        private static string BuildMessageHelper(string argument, bool quote)
        {
            return quote ? "\"" + argument + "\"" : argument;
        }

        /// <summary>
        /// Produces " -k" followed by the text and a trailing space, then adds the selection only
        /// when asked. Example: text "abc" with selection 1 to 2 yields " -kabc -s1,2".
        /// </summary>
        private static string BuildText(string text, bool updateSelection = false, int selStart = -1, int selEnd = -1)
        {
            var stringbuffer = new StringBuilder();
            stringbuffer.Append(BuildMessageHelper(" -k" + text, false));
            stringbuffer.Append(' ');

            if (updateSelection)
            {
                stringbuffer.Append(string.Format("-s{0},{1}", selStart, selEnd));
            }

            return stringbuffer.ToString();
        }

        /// <summary>
        /// The show path shared by all show requests and by SetEditText. Layouts hosted in the
        /// software input panel go through ShowCustomKeyboardOnSips unless suppression is asked
        /// for, which SetEditText does so that a text update does not pop that keyboard up. All
        /// other layouts use the own keyboard process.
        /// </summary>
        private void ShowOSKWithMessage(string message, bool showNumericKeyboard, bool suppressShowingIfSoftwareInputPanel = false)
        {
            // IsKeyPanel is true when the settings are missing, so a helper without settings shows
            // nothing.
            if (IsKeyPanel)
                return;

            if (!IsOnScreenKeyboardEnabled)
                return;

            // The layout is used without a null check, so the current keyboard name must resolve
            // to a layout file.
            IKeyboardLayoutInfo keyboardLayout = GetCurrentKeyboardLayout();
            if (keyboardLayout.KeyboardHost == KeyboardHostType.SoftwareInputPanel)
            {
                if (!suppressShowingIfSoftwareInputPanel)
                {
                    ShowCustomKeyboardOnSips(message, showNumericKeyboard, keyboardLayout);
                }
                return;
            }
            ShowOnScreenKeyboard(message);
        }

        /// <summary>
        /// Numeric input uses the own keyboard process, with the IME closed and the system keyboard
        /// hidden. Text input opens the IME, resets its conversion mode, hides the own keyboard and
        /// shows the system one. Either way, the other keyboard is hidden before the chosen one is
        /// shown.
        /// </summary>
        private void ShowCustomKeyboardOnSips(string message,
            bool showNumericKeyboard, IKeyboardLayoutInfo keyboardLayout)
        {
            if (showNumericKeyboard)
            {
                DeactivateIme();
                HideWindowsOnScreenKeyboard();
                ShowOnScreenKeyboard(message);
            }
            else
            {
                ActivateIme();
                SyncWindowsOnScreenKeyboardWithImeInputMode();
                HideOSK();
                ShowWindowsOnScreenKeyboard(message);
            }
        }

        /// <summary>
        /// A keyboard window that is already running is reused by sending it the message; otherwise
        /// the executable is started from the startup folder. With no startup path,
        /// ShowOnScreenKeyboardProcess combines an empty folder with the file name, so the
        /// executable is looked up relative to the current directory.
        /// </summary>
        private void ShowOnScreenKeyboard(string message)
        {
            if (GetOnScreenKeyboardWindowHandle() != IntPtr.Zero)
            {
                SendMessageToOnScreenKeyboardWindow(message);
                return;
            }

            if (string.IsNullOrEmpty(PeldevioApplication.StartupPath))
            {
                ShowOnScreenKeyboardProcess(message);
                return;
            }

            string filePath = Path.Combine(PeldevioApplication.StartupPath, KeyboardProcessExe);
            if (File.Exists(filePath))
            {
                StartOnScreenKeyboardProcess(filePath, message);
                return;
            }

            Log.ErrorFormat("Unable to find onscreen keyboard file {0}", filePath);
            ShowOnScreenKeyboardProcess(message);
        }

        /// <summary>
        /// Skips the native call when the system keyboard is not visible.
        /// </summary>
        protected virtual void HideWindowsOnScreenKeyboard()
        {
            if (!IsWindowsOnScreenKeyboardOpen)
                return;

            NativeAPI.ShowWindowsOnScreenKeyboard(ShowOnScreenKeyboardFlags.Hide);
        }

        protected bool IsWindowsOnScreenKeyboardOpen
        {
            get { return NativeAPI.IsWindowsOnScreenKeyboardVisible(); }
        }


        /// <summary>
        /// Ensure that the keyboard currently being displayed is the right one relative to the current object
        /// </summary>
        /// <param name="keyboardLayoutInfo"></param>
        protected virtual void SetWindowsOnScreenKeyboardLayout(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
             // Check whether SipClassId has been initialized (either from a keykeyboard layout file or from the default keyboard layout)
            if (keyboardLayoutInfo.SipClassId == Guid.Empty)
            {
                // A layout without its own input method CLSID uses the CLSID of the first
                // system-default layout.
                SetSipClassId(DefaultKeyboardLayout.SipClassId);
            }
            else
            {
                SetSipClassId(keyboardLayoutInfo.SipClassId);
            }
            
                // Likewise, an empty HKL falls back to the default layout's HKL.
                if (string.IsNullOrEmpty(keyboardLayoutInfo.Hkl))
                {
                    ActivateWindowsOnScreenKeyboardLayout(DefaultKeyboardLayout.Hkl);
                }
                else
                {
                    ActivateWindowsOnScreenKeyboardLayout(keyboardLayoutInfo.Hkl);
                }
           
        }

        #region IME Related Methods

        /// <summary>
        /// Opens the IME and pumps pending messages before switching the layout, then activates the
        /// current layout's HKL.
        /// </summary>
        protected virtual void ActivateIme()
        {
            NativeAPI.SetImeOpenStatus(true);
            PeldevioApplication.DoEvents();

            IKeyboardLayoutInfo keyboardLayoutInfo = GetCurrentKeyboardLayout();
            
            ActivateWindowsOnScreenKeyboardLayout(keyboardLayoutInfo.Hkl);
        }

        /// <summary>
        /// Closes the IME and returns to the HKL of the first system-default layout.
        /// </summary>
        protected virtual void DeactivateIme()
        {
            NativeAPI.SetImeOpenStatus(false);
            ActivateWindowsOnScreenKeyboardLayout(DefaultKeyboardLayout.Hkl);
        }

        /// <summary>
        /// The HKL is read as a hex string, so "0000001A" becomes 26. Eight digits with the top bit
        /// set come back negative, because Convert treats base 16 as two's complement. Text that is
        /// not hex makes Convert throw FormatException.
        /// </summary>
        protected virtual void ActivateWindowsOnScreenKeyboardLayout(string hkl)
        {
            int hklInt = Convert.ToInt32(hkl, 16);
            NativeAPI.ActivateKeyboardLayout(hklInt, 0);
        }

        #endregion


        #region ShowOSK

        /// <summary>
        /// Gets the IME context with a zero window handle, sets the conversion status twice with
        /// the values shown, and releases the context again; each get must be paired with this
        /// release.
        /// </summary>
        protected virtual void SyncWindowsOnScreenKeyboardWithImeInputMode()
        {
            IntPtr imeContext = NativeAPI.ImmGetContext(IntPtr.Zero);

            NativeAPI.ImmSetConversionStatus(imeContext, 0, 0);
            NativeAPI.ImmSetConversionStatus(imeContext, 1, 0);
            NativeAPI.ImmReleaseContext(IntPtr.Zero, imeContext);
        }

        /// <summary>
        /// Places the system keyboard from the -r part of the message and then shows it.
        /// </summary>
        protected virtual void ShowWindowsOnScreenKeyboard(string message)
        {
            // Check for Panel Size
            if (message.Contains(@"-r"))
            {
                // The text starting five characters after "-r" is split on commas and spaces, and
                // fields 0 to 3 are read as left, top, right and bottom. A field that is not a
                // number makes Convert.ToInt32 throw.
                var selectedRect = message.Substring(message.IndexOf(@"-r") + 5).Split(',', ' ');

                var osk = new RECT
                              {
                                  top = Convert.ToInt32(selectedRect[1]),
                                  bottom = Convert.ToInt32(selectedRect[3]),
                                  left = Convert.ToInt32(selectedRect[0]),
                                  right = Convert.ToInt32(selectedRect[2])
                              };

                NativeAPI.SetPositionOnWindowsOnScreenKeyboard(osk);
            }

            NativeAPI.ShowWindowsOnScreenKeyboard(ShowOnScreenKeyboardFlags.Show);
            
            // Layouts that report a password API skip the password-mode call below.
            if (!GetCurrentKeyboardLayout().HasPasswordApi)
            {
                SendMessageToWindowsOnScreenKeyboard(message);
            }
          
        }

        /// <summary>
        /// Uses the current keyboard name as the -l layout, so the panel rectangle is sent only
        /// when that name is not empty.
        /// </summary>
        protected virtual void ShowFullKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            string keyboardMode = GetCurrentKeyboardName();
            string windowsOnScreenKeyboardMessage = BuildMessage(keyboardMode, rectangle, keyboardHelperData);

            ShowOSKWithMessage(windowsOnScreenKeyboardMessage, false, false);
        }

        /// <summary>
        /// The other data fields keep their KeyboardHelperData defaults.
        /// </summary>
        protected virtual void ShowFullKeyboard(Rectangle rectangle, bool showAsAsterix)
        {
            IKeyboardHelperData keyboardHelperData = new KeyboardHelperData();
            keyboardHelperData.ShowAsterix = showAsAsterix;

            ShowFullKeyboard(rectangle, keyboardHelperData);

        }

        /// <summary>
        /// The numeric layouts use fixed names, so the rectangle is sent on every call. The true
        /// flag sends software-input-panel layouts to the own numeric keyboard instead of the
        /// system one.
        /// </summary>
        protected virtual void ShowNumericKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            String windowsOnScreenKeyboardMessage = BuildMessage(@"OSKNUM", rectangle, keyboardHelperData);

            ShowOSKWithMessage(windowsOnScreenKeyboardMessage, true, false);
        }

        protected virtual void ShowNumericKeyboard(Rectangle rectangle, bool showAsAsterix)
        {
            IKeyboardHelperData keyboardHelperData = new KeyboardHelperData();
            keyboardHelperData.ShowAsterix = showAsAsterix;

            String windowsOnScreenKeyboardMessage = BuildMessage(@"OSKNUM", rectangle, keyboardHelperData);

            ShowOSKWithMessage(windowsOnScreenKeyboardMessage, true, false);
        }

        /// <summary>
        /// Same route as the numeric keyboard, but with the fixed hex layout name.
        /// </summary>
        protected virtual void ShowNumericHexKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            String windowsOnScreenKeyboardMessage = BuildMessage(@"OSKNHEX", rectangle, keyboardHelperData);

            ShowOSKWithMessage(windowsOnScreenKeyboardMessage, true, false);
        }

        protected virtual void ShowNumericHexKeyboard(Rectangle rectangle, bool showAsAsterix)
        {
            IKeyboardHelperData keyboardHelperData = new KeyboardHelperData();
            keyboardHelperData.ShowAsterix = showAsAsterix;

            String windowsOnScreenKeyboardMessage = BuildMessage(@"OSKNHEX", rectangle, keyboardHelperData);
            ShowOSKWithMessage(windowsOnScreenKeyboardMessage, true, false);
        }

        #endregion

        #region HideKeyboard

        /// <summary>
        /// Hides both keyboards but leaves the keyboard process running for reuse; CloseKeyboard
        /// ends the process.
        /// </summary>
        protected virtual void HideKeyboard()
        {
            HideWindowsOnScreenKeyboard();
            HideOSK();
        }

        /// <summary>
        /// Hides the system keyboard, then closes and, if needed, kills the own keyboard process.
        /// </summary>
        protected virtual void CloseKeyboard()
        {
            CloseWindowsOnScreenKeyboard();
            KillOnScreenKeyboardProcess();
        }

        #endregion

        protected virtual void CloseWindowsOnScreenKeyboard()
        {
            HideWindowsOnScreenKeyboard();
        }

        /// <summary>
        /// Returns a list of our known process handles that we're able to find within the system.
        /// </summary>
        /// <returns>Will return null if no process is found.</returns>
        protected virtual Process[] GetKeyboardProcesses()
        {
            ProcessInfo processInfo = ProcessInfo.GetProcessByName(KeyboardProcessName);

            if (processInfo == null)
            {
                return null;
            }

            // At most one process is returned. When GetProcessById throws because no process has
            // that id, the array is empty rather than null, so callers check for both.
            var processes = new List<Process>();
            try
            {
                processes.Add(Process.GetProcessById((int)processInfo.ProcessID));
            }
            catch (Exception)
            {
            }
            
            return processes.ToArray();

        }

        /// <summary>
        /// Sends the message to the keyboard window as WM_COPYDATA with dwData 1. A space is
        /// appended and the text goes as UTF-16, so "abc" travels as 8 bytes, and an empty message
        /// from HideOSK becomes a single space of 2 bytes. The unmanaged buffer is freed only after
        /// SendMessage returns, because the receiver reads it during the call.
        /// </summary>
        protected void SendMessageToOnScreenKeyboardWindow(string message)
        {
            
            IntPtr windowHandle = GetOnScreenKeyboardWindowHandle();

            message += @" ";
            byte[] tBuffer = Encoding.Unicode.GetBytes(message);
            IntPtr pBuffer = Marshal.AllocHGlobal(tBuffer.Length);
            Marshal.Copy(tBuffer, 0, pBuffer, tBuffer.Length);

            // WM_COPYDATA = 0X004A
            const uint msgId = 0x004A;

            var cds = new COPYDATASTRUCT();
            cds.dwData = (IntPtr)1; // get value from onscreenk keyboard.
            cds.cbData = tBuffer.Length;
            cds.lpData = pBuffer;

            NativeAPI.SendMessage(windowHandle, msgId, IntPtr.Zero, ref cds);

            Marshal.FreeHGlobal(pBuffer);
        }

        #region Keyboard Layouts

        /// <summary>
        /// The next access to KeyboardLayouts scans the folder again.
        /// </summary>
        protected virtual void ClearKeyboardLayouts()
        {
            m_KeyboardLayouts = null;
        }

        /// <summary>
        /// Layout files are read from the application's startup path; subclasses may point this
        /// elsewhere.
        /// </summary>
        protected virtual string GetKeyboardLayoutsFolderPath()
        {
            return PeldevioApplication.StartupPath;
        }

        /// <summary>
        /// Throws for null. A layout without an IME never needs a change; otherwise a change is
        /// needed when the HKL stored under Preload\1 differs from the layout's HKL.
        /// </summary>
        protected virtual bool IsChangeOfPreloadedImeNeeded(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            const bool changeOfPreloadedImeNeeded = true;

            if (keyboardLayoutInfo == null)
            {
                throw new ArgumentNullException("keyboardLayoutInfo");
            }

            if (!keyboardLayoutInfo.HasIme)
            {
                return !changeOfPreloadedImeNeeded;
            }

            return !IsPreloadedImeTheSame(keyboardLayoutInfo);
        }

        /// <summary>
        /// Returns false without touching the registry when confirmation is asked for and either
        /// the message box service is missing or the answer is not Yes. Otherwise it writes the
        /// preload entries and the font links and reports success.
        /// </summary>
        protected virtual bool TryChangePreloadedIme(IKeyboardLayoutInfo keyboardLayoutInfo, bool askUserForPermission)
        {
            const bool changeOfPreloadedImeSucceeded = true;
            const bool changeOfPreloadedImeFailed = !changeOfPreloadedImeSucceeded;

            if (askUserForPermission)
            {
                IMessageBoxServiceCF messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
                if (messageBoxService == null)
                {
                    return changeOfPreloadedImeFailed;
                }

                if (messageBoxService.Show(TextsCF.ChangeIMEDialogText, TextsCF.ChangeIMEDialogCaption, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
                {
                    return changeOfPreloadedImeFailed;
                }
            }

            // Setting the preloaded ime to the current default keyboard layout
            SetStringValueInRegistry(Registry.CurrentUser, PreloadedImeRegPath, Default, DefaultKeyboardLayout.Hkl);
            // Setting the current preloaded ime to the current default keyboard layout
            SetStringValueInRegistry(Registry.CurrentUser, CurrentKeyboardLayoutRegistryKeyPath, Default, DefaultKeyboardLayout.Hkl);

            // The preloaded ime file is set in the registry
            SetStringValueInRegistry(Registry.CurrentUser, KeyboardLayoutsRegistryKeyPath, Default, keyboardLayoutInfo.Hkl);
            // Only the first dependent font file is recorded; when there is none, the value is an
            // empty string.
            SetStringValueInRegistry(Registry.LocalMachine, FontLinkRegistryKeyPath, IMEFontFile, keyboardLayoutInfo.DependentFontFiles.FirstOrDefault() ?? string.Empty);

            // The registry containing the new font links paths is deleted and filled as the given keyboard layout info is required
            UpdateFontLinksToFirstAvailablePath(keyboardLayoutInfo);

            return changeOfPreloadedImeSucceeded;
        }

        #endregion

        #region Internal Implementation

        /// <summary>
        /// Fallback start path; logs an error when the executable is missing.
        /// </summary>
        private void ShowOnScreenKeyboardProcess(string argument)
        {
            string filePath = Path.Combine(PeldevioApplication.StartupPath, KeyboardProcessExe);

            if (File.Exists(filePath))
            {
                StartOnScreenKeyboardProcess(filePath, argument);
            }
            else
            {
                Log.Error("Unable to find onscreen keyboard file");
            }
        }


        /// <summary>
        /// Only a visible keyboard window is messaged, and the empty text reaches it as a single
        /// space.
        /// </summary>
        private void HideOSK()
        {
            if (IsOnScreenKeyboardVisible)
            {
                SendMessageToOnScreenKeyboardWindow(string.Empty);
            }
        }

        /// <summary>
        /// Puts the IqqiWrapper keyboard into password mode for " -e 3" and takes it out for " -e
        /// 1". A message with neither leaves it unchanged, and failures are logged only at debug
        /// level.
        /// </summary>
        private void SendMessageToWindowsOnScreenKeyboard(string message)
        {
            try
            {
                if (message.Contains(" -e 3"))
                {
                    IqqiWrapper.ConfigureKeyboard(true);
                }
                else if (message.Contains(" -e 1"))
                {
                    IqqiWrapper.ConfigureKeyboard(false);
                }
            }
            catch (Exception exception)
            {
                Log.Debug("Unable to update the password mode of the input method", exception);
            }
        }

        /// <summary>
        /// Does nothing when the wanted input method is already current or is not installed;
        /// otherwise the first input method with a matching CLSID becomes current. Errors from the
        /// input panel are logged, not thrown.
        /// </summary>
        private void SetSipClassId(Guid clsid)
        {
            try
            {
                using (var inputPanel = new InputPanel())
                {
                    if (inputPanel.CurrentInputMethod.Clsid == clsid)
                    {
                        return;
                    }

                    foreach (InputMethod inputMethod in inputPanel.InputMethods)
                    {
                        if (inputMethod.Clsid == clsid)
                        {
                            inputPanel.CurrentInputMethod = inputMethod;
                            return;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error("Unable to set the input method", exception);
            }
        }

        /// <summary>
        /// Close the On-Screen Keyboard window and kill the process if it does not exit.
        /// </summary>
        private void KillOnScreenKeyboardProcess()
        {
            // WM_CLOSE is sent first so the keyboard can exit on its own; SendMessage waits until
            // the window has handled it.
            var hWnd = GetOnScreenKeyboardWindowHandle();

            if (hWnd != IntPtr.Zero)
            {
                NativeAPI.SendMessage(hWnd, WindowMessages.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }

            // Up to three rounds. Each round finds the keyboard process by name, waits up to 500
            // ms for it to exit and kills it if it has not, and the loop ends early once no
            // process is found. With one process, the waiting adds up to at most about 1.5 s.
            const int timeoutInMilliSeconds = 500;
            const int numberOfAttempsToKillProcess = 3;
            int numberOfKillAttempts = 0;

            do
            {
                Process[] processes = GetKeyboardProcesses();

                if (processes == null || processes.Length == 0)
                {
                    return;
                }

                for (int i = 0; i < processes.Length; i++)
                {
                    Process onScreenKeyboardHandle = processes[i];

                    try
                    {
                        if (!onScreenKeyboardHandle.WaitForExit(timeoutInMilliSeconds))
                        {
                            onScreenKeyboardHandle.Kill();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                numberOfKillAttempts++;
            }
            while (numberOfKillAttempts < numberOfAttempsToKillProcess);
        }

        /// <summary>
        /// Adds keypad size options only when alphanumeric or numeric customization is on. Example:
        /// alphanumeric width scaling with value 80, numeric off and a screen of 800x480 give " -x
        /// -w80 -y -b800,480 -y". The screen size is added whenever either option is on.
        /// </summary>
        private void AppendEditKeyboardParameter(StringBuilder stringBuffer)
        {

            var editKeyboardSizeProperties = projectGlobals.ProjectSettings.OnScreenKeyboardSizeProperties;

            if ( (!editKeyboardSizeProperties.EnableAlphaNumericCustomization) && (!editKeyboardSizeProperties.EnableNumericCustomization))
            {
                return;
            }

            if (editKeyboardSizeProperties.EnableAlphaNumericCustomization)
            {
                stringBuffer.Append(" -x");

                // The scaling mode; -w for width scaling, and -s for fixed size scaling; width scaling is selected by default (only for InputSim).
                stringBuffer.Append((editKeyboardSizeProperties.AlphaNumericWidthScalingSelected) ? " -w" : " -s");

                // The width or font height scaling value
                stringBuffer.Append(editKeyboardSizeProperties.AlphaNumericScalingValue);

                stringBuffer.Append(" -y");
            }

            if (editKeyboardSizeProperties.EnableNumericCustomization)
            {
                stringBuffer.Append(" -u");

                // The scaling mode; -w for width scaling, and -s for fixed size scaling; width scaling is selected by default (only for InputSim).
                stringBuffer.Append((editKeyboardSizeProperties.NumericWidthScalingSelected) ? " -w" : " -s");

                // The width or font height scaling value
                stringBuffer.Append(editKeyboardSizeProperties.NumericScalingValue);

                stringBuffer.Append(" -y");
            }

            // Screen size
            stringBuffer.Append(" -b");
            stringBuffer.Append(projectGlobals.ProjectSettings.MainScreenSize.Width);
            stringBuffer.Append(",");
            stringBuffer.Append(projectGlobals.ProjectSettings.MainScreenSize.Height);
            stringBuffer.Append(" -y");
        }

        /// <summary>
        /// An empty name from the service counts as missing, so the project setting is used.
        /// </summary>
        private String GetCurrentKeyboardName()
        {
            String keyboardName = String.Empty;

            if(multiLanguageService != null)
            {
                keyboardName = multiLanguageService.CurrentKeyboardLayoutName;
            }
            

            if(String.IsNullOrEmpty(keyboardName))
            {                
                keyboardName = projectGlobals.ProjectSettings.KeyboardLayoutName;
            }

            return keyboardName;
        }

        /// <summary>
        /// Finds the window by the platform's class name and a fixed title; IntPtr.Zero means no
        /// keyboard window exists.
        /// </summary>
        private IntPtr GetOnScreenKeyboardWindowHandle()
        {
            return NativeAPI.FindWindow(KeyboardProcessWindowClass, @"PeldevioIOSK");
        }

        /// <summary>
        /// Cached only once non-null, so a service registered later is still picked up.
        /// </summary>
        private IMultiLanguageServiceCF multiLanguageService
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                if (m_multiLanguageService == null)
                {
                    m_multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();
                }
            return m_multiLanguageService;
            }
        }

        /// <summary>
        /// True only when the keyboard window exists and is visible; the loop body runs at most
        /// once.
        /// </summary>
        protected virtual bool IsOnScreenKeyboardVisible
        {
            get
            {
                var initial = GetOnScreenKeyboardWindowHandle();
                for (var hWnd = initial; hWnd != IntPtr.Zero; )
                {
                    if (NativeAPI.IsWindowVisible(hWnd))
                    {
                        return true;
                    }

                    break;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the first layout whose name matches ignoring case, or null when no layout
        /// matches.
        /// </summary>
        private IKeyboardLayoutInfo GetKeyboardLayout(string keyboardLayoutName)
        {
            return KeyboardLayouts.Where(keyboardLayoutInfo => string.Compare(keyboardLayoutInfo.Name, keyboardLayoutName, true) == 0).FirstOrDefault();
        }

        /// <summary>
        /// Clears every value under the font link key, then writes one value per "Name=font" entry,
        /// holding the .ttf path of the font under the Fonts folder of the startup path. Example:
        /// "Base=extra" stores Base = &lt;startup&gt;\Fonts\extra.ttf. Empty entries and entries
        /// without "=" are skipped, and text after a second "=" is ignored.
        /// </summary>
        private void UpdateFontLinksToFirstAvailablePath(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            DeleteIMEFontLinkRegistryKey();

            foreach (string fontLink in keyboardLayoutInfo.FontLinks)
            {
                var fontLinkStringBuilder = new StringBuilder();

                if (string.IsNullOrEmpty(fontLink))
                {
                    continue;
                }

                string[] fontLinkChunks = fontLink.Split(new[] { '=' });

                const int RegistryKeyValueIndex = 0;
                const int RegistryKeyTypeIndex = 1;

                if (fontLinkChunks.Length < 2)
                {
                    continue;
                }

                string keyName = fontLinkChunks[RegistryKeyValueIndex];

                string[] keyValues = fontLinkChunks[RegistryKeyTypeIndex].Split(new[] { ';' });

                for (int i = 0; i < keyValues.Length; i++)
                {
                    string keyValue = keyValues[i];

                    fontLinkStringBuilder.Append(PeldevioApplication.StartupPath + @"\Fonts\" + keyValue + @".ttf");
                }

                // The builder's text is stored as a string value.
                SetStringValueInRegistry(Registry.LocalMachine, FontLinkRegistryKeyPath, keyName, fontLinkStringBuilder);
            }
        }

        /// <summary>
        /// Removes all values of the key but not the key itself; a value that is already gone does
        /// not cause an error.
        /// </summary>
        private void DeleteIMEFontLinkRegistryKey()
        {
            RegistryKey fontLinkRegistryKey = GetRegistryKey(Registry.LocalMachine, true, FontLinkRegistryKeyPath);
            try
            {
                string[] keyNames = fontLinkRegistryKey.GetValueNames();
                for (int i = 0; i < keyNames.Length; i++)
                {
                    string keyName = keyNames[i];
                    fontLinkRegistryKey.DeleteValue(keyName, false);
                }
            }
            finally
            {
                if (fontLinkRegistryKey != null)
                {
                    fontLinkRegistryKey.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes one string value, creating the key when it does not exist.
        /// </summary>
        private void SetStringValueInRegistry(RegistryKey rootKey, string registryKeyPath, string keyName, object value)
        {
            RegistryKey registryKey = GetRegistryKey(rootKey, true, registryKeyPath);
            try
            {
                registryKey.SetValue(keyName, value, RegistryValueKind.String);
                registryKey.Close();
            }
            finally
            {
                if (registryKey != null)
                {
                    registryKey.Dispose();
                }
            }
        }

        /// <summary>
        /// Opens the subkey, or creates it when it is missing; a created key is writable even when
        /// read-only access was asked for.
        /// </summary>
        private RegistryKey GetRegistryKey(RegistryKey rootKey, bool writeable, string registryKeyPath)
        {
            RegistryKey registryKey = rootKey.OpenSubKey(registryKeyPath, writeable) ?? rootKey.CreateSubKey(registryKeyPath);
            return registryKey;
        }

        /// <summary>
        /// Reads Default under Preload\1, taking a missing value as empty, and compares it with the
        /// layout's HKL using case-sensitive ordinal equality.
        /// </summary>
        private bool IsPreloadedImeTheSame(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            string currentPreloadedImeKeyboardLayout = string.Empty;

            RegistryKey currentPreloadedImeRegistryKey = GetRegistryKey(Registry.CurrentUser, false, CurrentKeyboardLayoutRegistryKeyPath);
            try
            {
                currentPreloadedImeKeyboardLayout = currentPreloadedImeRegistryKey.GetValue(Default, string.Empty).ToString();
            }
            finally
            {
                if (currentPreloadedImeRegistryKey != null)
                {
                    currentPreloadedImeRegistryKey.Dispose();
                }
            }

            return currentPreloadedImeKeyboardLayout == keyboardLayoutInfo.Hkl;
        }

        /// <summary>
        /// The first system-default layout in list order, or null when no layout file is marked as
        /// default.
        /// </summary>
        private IKeyboardLayoutInfo DefaultKeyboardLayout
        {
            get
            {
                return SystemDefaultKeyboardLayouts.FirstOrDefault();
            }
        }

        private bool IsKeyPanel
        {
            get
            {
                if (projectGlobals == null || projectGlobals.SystemSettings == null)
                {
                    return true;
                }

                return projectGlobals.SystemSettings.IsKeyPanel;
            }
        }

        /// <summary>
        /// Cached once GlobalsBase.Instance returns a non-null value.
        /// </summary>
        private ISettings projectGlobals
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return m_projectGlobals ?? (m_projectGlobals = GlobalsBase.Instance);
            }
        }

        #endregion

        /// <summary>
        /// The explicit IKeyboardHelper members forward to the protected virtual members, so
        /// subclasses change behaviour by overriding those.
        /// </summary>
        System.Collections.Generic.IEnumerable<IKeyboardLayoutInfo> IKeyboardHelper.KeyboardLayouts
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return KeyboardLayouts;
            }
        }

        System.Collections.Generic.IEnumerable<IKeyboardLayoutInfo> IKeyboardHelper.SystemDefaultKeyboardLayouts
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return SystemDefaultKeyboardLayouts;
            }
        }

        void IKeyboardHelper.SendKeys(string key)
        {
            SendKeys(key);
        }

        void IKeyboardHelper.ShowFullKeyboard(Rectangle rectangle, bool showAsAsterix)
        {
            ShowFullKeyboard(rectangle, showAsAsterix);
        }

        void IKeyboardHelper.ShowFullKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            ShowFullKeyboard(rectangle, keyboardHelperData);
        }

        /// <summary>
        /// Overloads without a flag show plain text input, not asterisks.
        /// </summary>
        void IKeyboardHelper.ShowFullKeyboard(Rectangle rectangle)
        {
            ShowFullKeyboard(rectangle, false);
        }

        void IKeyboardHelper.ShowNumericKeyboard(Rectangle rectangle, bool showAsAsterix)
        {
            ShowNumericKeyboard(rectangle, showAsAsterix);
        }

        void IKeyboardHelper.ShowNumericKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            ShowNumericKeyboard(rectangle, keyboardHelperData);
        }

        void IKeyboardHelper.ShowNumericKeyboard(Rectangle rectangle)
        {
            ShowNumericKeyboard(rectangle, false);
        }

        void IKeyboardHelper.ShowNumericHexKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            ShowNumericHexKeyboard(rectangle, keyboardHelperData);
        }


        void IKeyboardHelper.ShowNumericHexKeyboard(Rectangle rectangle, bool showAsAsterix)
        {
            ShowNumericHexKeyboard(rectangle, showAsAsterix);
        }

        void IKeyboardHelper.ShowNumericHexKeyboard(Rectangle rectangle)
        {
            ShowNumericHexKeyboard(rectangle, false);
        }

        void IKeyboardHelper.HideKeyboard()
        {
            HideKeyboard();
        }

        void IKeyboardHelper.CloseKeyboard()
        {
            CloseKeyboard();
        }

        void IKeyboardHelper.ClearKeyboardLayouts()
        {
            ClearKeyboardLayouts();
        }

        /// <summary>
        /// Sends only the text and selection part of the message to an open keyboard. Because
        /// suppression is on, nothing is sent or shown for a layout hosted in the software input
        /// panel.
        /// </summary>
        void IKeyboardHelper.SetEditText(string editText, int selStart, int selEnd)
        {
            string message = string.Format(@"{0}", BuildText(editText, true, selStart, selEnd));

            ShowOSKWithMessage(message, false, true);
        }

        IKeyboardLayoutInfo IKeyboardHelper.GetKeyboardLayout(string keyboardLayoutName)
        {
            return GetKeyboardLayout(keyboardLayoutName);
        }

        void IKeyboardHelper.SetWindowsOnScreenKeyboardLayout(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            SetWindowsOnScreenKeyboardLayout(keyboardLayoutInfo);
        }

        bool IKeyboardHelper.IsChangeOfPreloadedImeNeeded(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            return IsChangeOfPreloadedImeNeeded(keyboardLayoutInfo);
        }

        bool IKeyboardHelper.TryChangePreloadedIme(IKeyboardLayoutInfo keyboardLayoutInfo, bool askUserForPermission)
        {
            return TryChangePreloadedIme(keyboardLayoutInfo, askUserForPermission);
        }

        /// <summary>
        /// Virtual so that subclasses can log through their own logger.
        /// </summary>
        protected virtual ILog Log
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return m_log;
            }
        }  

        /// <summary>
        /// The executable name without its extension, used to find the keyboard process.
        /// </summary>
        protected static string KeyboardProcessName
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(KeyboardProcessExe);
            }
        }

        /// <summary>
        /// The window class differs between Windows CE and desktop Windows, as does the executable
        /// name below.
        /// </summary>
        private static string KeyboardProcessWindowClass
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.WinCE ? "Tosk_Rds_keys" : "TosWinClass";
            }
        }

        private static string KeyboardProcessExe
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.WinCE ? "tskh.exe" : "toskco.exe";
            }
        }

    }
}
