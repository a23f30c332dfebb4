/*
 * Routes F1–F24 key presses, whether they come from the terminal message filter or from callers of
 * the IFunctionKeyManager interface, to function keys kept per screen, per template screen or
 * globally, and fires their down or up handlers only after a security check. HandleKeyDownOrKeyUp
 * tries the active screen's context, then its template screen's context, then the global keys, and
 * stops at the first that reports the key handled. When the screen changes on an F-key message, a
 * key still held on the outgoing screen is sent a key up, and the matching key on the incoming
 * screen is marked WaitingForRealKeyUp so the physical press and release it receives next are
 * swallowed. The IsDown and WaitingForRealKeyUp flags on each function key are the state these
 * paths share, and contexts are matched only by screen name.
 */
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.FunctionKey;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common.Security;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.Instantiation;
using Core.Api.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Screen.Momentary;
using Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters;
using Peldevio.ApplicationFramework.Tools.Security;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.FunctionKey.FunctionKeyRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerMetadata(typeof (Component), typeof (FunctionKeyManager), Deletable = true, LoadOnStartup = false, Scriptable = true, AllowMultiple = false, AllowImport = false)]
    [DesignerPresentation("Functions", "FunctionKeyManagerFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/FunctionKey_32x32.png", "pack://application:,,,/ResourcesIde;component/Images/Designers/FunctionKeyNew_32x32.png", "\uF4B9", null, null, null, null)]
    [DesignerRuntimeInstantiation(true, true, "FunctionKeys")]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DependentUpon(typeof (SecurityManager))]
    [NotRenamable]
    public partial class FunctionKeyManager : BindableDesignerItemBase, IFunctionKeyManager, ISupportInitialize, ISecurityCodeGeneration
    {
        /// <summary>
        /// Creates the component container first and then subscribes to the input, momentary-screen
        /// and security services, so an instance starts receiving key events as soon as it is
        /// constructed.
        /// </summary>
        public FunctionKeyManager()
        {
            this.InitializeComponent();
            this.RegisterWithScreenManager();
        }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        [PeldevioReadOnly(true)]
        public override string Name
        {
            get { return base.Name; }

            set { base.Name = value; }
        }

        /// <summary>
        /// The function keys that act on every screen.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [PeldevioBrowsable(false)]
        public FunctionKeys GlobalFunctionKeys
        {
            get
            {
                // Created on first read; the ListChanged hook makes any change to the global list
                // raise a property change for GlobalFunctionKeys through OnListChanged.
                if (this.functionKeys == null)
                {
                    this.functionKeys = new FunctionKeys(this);
                    this.functionKeys.ListChanged += this.OnListChanged;
                }

                return this.functionKeys;
            }
        }

        /// <summary>
        /// The function keys of each screen, one context a screen.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [PeldevioBrowsable(false)]
        public OwnedList<FunctionKeyContext> LocalFunctionKeys
        {
            get
            {
                // Created on first read and hooked to OnListChanged in the same way as the global
                // list, so edits to the contexts surface as a LocalFunctionKeys property change.
                if (this.functionKeyContexts == null)
                {
                    this.functionKeyContexts = new OwnedList<FunctionKeyContext>(this, typeof(FunctionKeyContext));
                    this.functionKeyContexts.ListChanged += this.OnListChanged;
                }

                return this.functionKeyContexts;
            }
        }

        private void RegisterWithScreenManager()
        {
            // Each service is looked up with the safe getter and checked for null, so a missing
            // service only means its events are never received.
            IMessageFilterService inputService = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
            if (inputService != null)
            {
                inputService.TerminalKeyDown += this.TerminalKeyDownHandler;
                inputService.TerminalKeyUp += this.TerminalKeyUpHandler;
            }

            // The security extender is created and registered only once per instance.
            if (this.securityExtender == null)
            {
                this.securityExtender = new SecurityExtenderCF();
                SecurityExtenderCF.RegisterSecurityExtender(this, this.securityExtender);
            }

            IMomentaryServiceCF screenFilterService = ServiceContainerCF.GetServiceSafe<IMomentaryServiceCF>();
            if (screenFilterService != null)
            {
                screenFilterService.ScreenChanging += this.ScreenChangingHandler;
            }
        }

        private void ScreenChangingHandler(object sender, ScreenChangeFilterMessageEventArgs args)
        {
            // The message's WParam is read as a key code; screen changes whose code lies outside
            // F1–F24 leave every key state untouched.
            IntPtr wParam = args.Message.WParam;
            int keyCode = wParam.ToInt32();
            if (keyCode < (int) Keys.F1 || keyCode > (int) Keys.F24)
            {
                return;
            }

            // Release runs against the outgoing screen before the incoming screen's key is marked,
            // and cleanup runs even when the release step returns early.
            this.InitializeScreenKeys((Keys) keyCode, args.NewScreenName, args.NewParentScreen);
            this.CleanupScreenKeys((Keys) keyCode, args.NewScreenName, args.NewParentScreen);
        }

        private void TerminalKeyDownHandler(object sender, TerminalKeyEventArgs args)
        {
            if (args.KeyCode >= Keys.F1 && args.KeyCode <= Keys.F24)
            {
                // Handled is set only for F1–F24, so other keys keep whatever Handled value they
                // already had.
                args.Handled = this.HandleKeyDownOrKeyUp(args.KeyCode, true);
            }
        }

        private void TerminalKeyUpHandler(object sender, TerminalKeyEventArgs args)
        {
            if (args.KeyCode >= Keys.F1 && args.KeyCode <= Keys.F24)
            {
                args.Handled = this.HandleKeyDownOrKeyUp(args.KeyCode, false);
            }
        }

        /// <summary>
        /// Fallback order is screen, then template screen, then global; for example, F5 defined
        /// with a down handler on both the active screen and the global list fires only the
        /// screen's handler.
        /// </summary>
        private bool HandleKeyDownOrKeyUp(Keys keyCode, bool keyDown)
        {
            IScreen screen = ServiceContainerCF.GetService<IScreenManager>().ActiveScreen;
            bool handled = false;
            if (screen != null)
            {
                handled = this.HandleKey(keyCode, keyDown, screen.Name);

                if (!handled)
                {
                    // A screen without a template passes a null name, which HandleKey rejects
                    // before any lookup.
                    handled = this.HandleKey(keyCode, keyDown, screen.TemplateScreen?.Name);
                }
            }

            if (!handled)
            {
                // Global keys are tried even when no screen is active.
                handled = this.HandleKey(GlobalFunctionKeys, keyCode, keyDown);
            }

            return handled;
        }

        private bool HandleKey(Keys keyCode, bool keyDown, string screenName)
        {
            // A null or empty name never matches a context, so the caller moves on to the next
            // fallback level.
            if (string.IsNullOrEmpty(screenName))
            {
                return false;
            }

            var context = this.FindContext(screenName);

            return context != null && this.HandleKey(context.FunctionKeys, keyCode, keyDown);
        }

        private void InitializeScreenKeys(Keys keyCode, string screenName, ITemplateScreen templateScreen)
        {
            // The active screen is still the outgoing one here, because this runs while the screen
            // change is in progress.
            var preInitializeScreen = ServiceContainerCF.GetService<IScreenManager>().ActiveScreen;

            if (string.IsNullOrEmpty(preInitializeScreen.Name))
            {
                return;
            }

            // A key held on the outgoing screen is released there first; only when neither that
            // screen nor its template held it is a held global key considered.
            if (this.ReleaseScreenKey(keyCode, preInitializeScreen.Name))
            {
                return;
            }

            if (this.ReleaseScreenKey(keyCode, preInitializeScreen.TemplateScreen?.Name))
            {
                return;
            }

            this.InitializeScreenKey(keyCode, screenName, templateScreen?.Name);
        }

        private void InitializeScreenKey(Keys keyCode, string screenName, string templateName)
        {
            var functionKey = this.FindFunctionKey(GlobalFunctionKeys, keyCode);

            if (functionKey == null)
            {
                return;
            }

            // Only a global key still marked down needs a synthetic key up.
            if (!functionKey.IsDown)
            {
                return;
            }

            if (this.InitializeScreenKey(keyCode, screenName))
            {
                return;
            }

            // Falls back to the incoming template's context only when the incoming screen's own
            // context has no connected key for this code.
            this.InitializeScreenKey(keyCode, templateName);
        }

        private bool InitializeScreenKey(Keys keyCode, string screenName)
        {
            var context = this.FindContext(screenName);

            if (context == null)
            {
                return false;
            }

            var functionKey = this.FindFunctionKey(context.FunctionKeys, keyCode);

            if (functionKey == null)
            {
                return false;
            }

            // The incoming key must have a down or up handler connected; otherwise it would not
            // take over the press and the held global key is left down.
            if (!functionKey.IsFunctionKeyDownConnected && !functionKey.IsFunctionKeyUpConnected)
            {
                return false;
            }

            // Sends a key up to the global key, not to the screen key, so the global key's up
            // handler runs and its IsDown is cleared before the new screen takes over.
            return this.HandleKey(GlobalFunctionKeys, keyCode, false);
        }

        private bool ReleaseScreenKey(Keys keyCode, string screenName)
        {
            var context = this.FindContext(screenName);

            if (context == null)
            {
                return false;
            }

            var functionKey = this.FindFunctionKey(context.FunctionKeys, keyCode);

            if (functionKey == null)
            {
                return false;
            }

            // Keys that are not down have nothing to release, so false lets the caller try the
            // template level.
            if (!functionKey.IsDown)
            {
                return false;
            }

            return this.HandleKey(context.FunctionKeys, keyCode, false);
        }

        private void CleanupScreenKeys(Keys keyCode, string screenName, ITemplateScreen templateScreen)
        {
            // Only the first level with a connected key is marked; a screen match keeps its
            // template's key unmarked.
            if (this.CleanupScreenKey(keyCode, screenName))
            {
                return;
            }

            this.CleanupScreenKey(keyCode, templateScreen?.Name);
        }

        private bool CleanupScreenKey(Keys keyCode, string screenName)
        {
            var context = this.FindContext(screenName);
            if (context == null)
            {
                return false;
            }

            var functionKey = this.FindFunctionKey(context.FunctionKeys, keyCode);
            // If we don't find it, ignore the keypress.
            if (functionKey == null)
            {
                return false;
            }

            if (!functionKey.IsFunctionKeyDownConnected && !functionKey.IsFunctionKeyUpConnected)
            {
                return false;
            }

            // Marking the key makes the next key down return handled without firing, and the next
            // key up clear the mark, also without firing.
            functionKey.WaitingForRealKeyUp = true;
            return true;
        }

        private FunctionKeyContext FindContext(string screenName)
        {
            // SingleOrDefault throws if two contexts share a screen name, and a null name matches
            // only contexts whose ScreenName is null.
            return this.LocalFunctionKeys.SingleOrDefault(c => c.ScreenName == screenName);
        }

        private IFunctionKey FindFunctionKey(IEnumerable<IFunctionKey> functionKeys, Keys keyCode)
        {
            // As with contexts, two keys in one list with the same KeyCode make this throw rather
            // than pick one.
            return functionKeys.SingleOrDefault(c => c.KeyCode == keyCode);
        }

        private bool IsAccessGranted(IFunctionKey functionKey)
        {
            // The check is made against this manager as owner, using the lazily cached security
            // service.
            return this.SecurityService.IsAccessGranted(functionKey, this);
        }

        private bool HandleKey(IEnumerable<IFunctionKey> functionKeys, Keys keyCode, bool keyDown)
        {
            if (functionKeys == null)
            {
                return false;
            }

            IFunctionKey functionKey = this.FindFunctionKey(functionKeys, keyCode);

            if (functionKey == null)
            {
                return false;
            }

            if (keyDown)
            {
                // A key marked WaitingForRealKeyUp consumes the press without setting IsDown or
                // firing.
                if (functionKey.WaitingForRealKeyUp)
                {
                    return true;
                }

                // IsDown is set before the handler check, so a key with no down handler is still
                // recorded as held while false lets the caller fall through to the next level.
                functionKey.IsDown = true;

                if (functionKey.IsFunctionKeyDownConnected)
                {
                    if (!this.IsAccessGranted(functionKey))
                    {
                        // A denied key still returns true, so the press is consumed and lower
                        // levels do not fire it either.
                        return true;
                    }

                    functionKey.FireFunctionKeyDown();
                    return true;
                }
            }
            else
            {
                // The first key up after a screen change only clears the mark and is reported
                // handled, so no up handler fires for it.
                if (functionKey.WaitingForRealKeyUp)
                {
                    functionKey.WaitingForRealKeyUp = false;
                    return true;
                }

                functionKey.IsDown = false;

                if (functionKey.IsFunctionKeyUpConnected)
                {
                    if (!this.IsAccessGranted(functionKey))
                    {
                        return true;
                    }

                    functionKey.FireFunctionKeyUp();
                    return true;
                }
            }

            // Reached when the key has no handler connected for this direction, letting the next
            // level try it.
            return false;
        }

        protected override void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // The sender is compared by reference with both backing lists to choose which property
            // name to raise before the base handling runs.
            if (sender == this.functionKeys)
            {
                this.FirePropertyChanged(nameof(this.GlobalFunctionKeys));
            }
            else if (sender == this.functionKeyContexts)
            {
                this.FirePropertyChanged(nameof(this.LocalFunctionKeys));
            }

            base.OnListChanged(sender, e);
        }

        protected override bool IsSubItemValid(IComponent component)
        {
            // Accepts any component as a sub-item.
            return true;
        }

        bool IFunctionKeyManager.HandleKeyDown(Keys keyCode)
        {
            return this.HandleKeyDownOrKeyUp(keyCode, true);
        }

        bool IFunctionKeyManager.HandleKeyUp(Keys keyCode)
        {
            return this.HandleKeyDownOrKeyUp(keyCode, false);
        }

        /// <summary>
        /// Returns the backing field directly, so this stays null until the public
        /// GlobalFunctionKeys property has been read once.
        /// </summary>
        IFunctionKeys IFunctionKeyManager.GlobalFunctionKeys => this.functionKeys;

        /// <summary>
        /// OfType drops any list entries that do not implement IFunctionKeyContext.
        /// </summary>
        IEnumerable<IFunctionKeyContext> IFunctionKeyManager.LocalFunctionKeys => LocalFunctionKeys.OfType<IFunctionKeyContext>();

        void ISupportInitialize.BeginInit()
        {
        }

        /// <summary>
        /// After initialization each context is given a reference back to this manager; BeginInit
        /// does nothing.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            foreach (FunctionKeyContext context in this.LocalFunctionKeys)
            {
                context.FunctionKeyManager = this;
            }
        }

        ISecurityExtenderCF ISecurityCodeGeneration.SecurityExtender => this.SecurityExtender;

        protected ISecurityExtenderCF SecurityExtender => this.securityExtender;

        private ISecurityServiceCF SecurityService
        {
            get
            {
                // Looked up once and cached; unlike the lookups at registration, this uses the
                // non-safe getter.
                if (this.securityService == null)
                {
                    this.securityService = ServiceContainerCF.GetService<ISecurityServiceCF>();
                }

                return this.securityService;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        /// <summary>
        /// Backing lists for LocalFunctionKeys and GlobalFunctionKeys; both stay null until their
        /// properties are first read.
        /// </summary>
        private OwnedList<FunctionKeyContext> functionKeyContexts;
        private FunctionKeys functionKeys;
        /// <summary>
        /// Set once during registration and exposed through SecurityExtender for security code
        /// generation.
        /// </summary>
        private SecurityExtenderCF securityExtender;
        private ISecurityServiceCF securityService;
        private IContainer components;
    }
}
