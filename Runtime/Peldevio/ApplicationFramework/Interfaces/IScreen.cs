using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.SignatureInterfaces.Screen;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface represents a screen that 
    /// can be shown, closed and hidden by the system.
    /// </summary>
    public interface IScreen : IInstantiatable, IScreenSignature
    {
        /// <summary>
        /// CloseNavigation differs from Close in that it also affects navigation history.
        /// </summary>
        void Close();
        void CloseOnMemoryBoundaryReached();
        void CloseNavigation();
        void Hide();
        void Show();
        void Show(Point position);
        void Show(int left, int top);
        void StartScreen();
        void ForwardScreen();
        void BackScreen();
        /// <summary>
        /// Proxies connect screen items to data; deactivating keeps them for reuse from the cache,
        /// disconnecting releases them.
        /// </summary>
        void DisconnectProxies();
        void DeactivateProxies();
        void ActivateProxies();
        /// <summary>
        /// Runs the registered close handlers without closing the screen itself.
        /// </summary>
        void InvokeCloseHandlers();
        void InitializeSecurity();

        /// <summary>
        /// True while the screen sits in the cache but is deactivated rather than disposed.
        /// </summary>
        bool IsCachedDeactivated { get; }

        bool IsInCache { get; }

        [EditorBrowsable(EditorBrowsableState.Always)]
        Point ScreenPosition { get; set; }

        [EditorBrowsable(EditorBrowsableState.Always)]
        Size ScreenSize { get; set; }

        /// <summary>
        /// Grouping for visibility or enabled state
        /// </summary>
        SecurityGroups SecurityGroups { get; set; }

        /// <summary>
        /// Gets or sets the popup screen.
        /// </summary>
        /// <value>
        /// The popup screen.
        /// </value>
        bool PopupScreen { get; set; }

        /// <summary>
        /// Gets or sets the modal screen.
        /// </summary>
        /// <value>
        /// The modal screen.
        /// </value>
        bool ModalScreen { get; set; }

        /// <summary>
        /// Gets or sets the template screen.
        /// </summary>
        /// <value>
        /// The template screen.
        /// </value>
        ITemplateScreen TemplateScreen { get; set; }

        /// <summary>
        /// BorderStyle here overrides the project-wide border style for this screen.
        /// </summary>
        string StyleName { get; set; }
        ScreenBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// Text shown for the screen, which may differ from Name.
        /// </summary>
        string GetText();
        string Name { get; }

        /// <summary>
        /// Gets or sets the title of the screen.
        /// </summary>
        /// <value>
        /// The title of the screen.
        /// </value>
        string ScreenTitle { get; set; }

        /// <summary>
        /// Gets or sets the desired screen ID.
        /// </summary>
        /// <value>
        /// The desired screen ID.
        /// </value>
        ushort? ScreenID { get; set; }

        /// <summary>
        /// Fires when screen gets shown or a modal dialog box was showed on this screen.
        /// </summary>
        event System.EventHandler<ActiveScreenChangedEventArgs> Shown;

        /// <summary>
        /// Gets the adapter for this screen.
        /// </summary>
        /// <value>
        /// The adapter for this screen.
        /// </value>
        IScreenAdapter Adapter { get; }

        /// <summary>
        /// Identifies the proxies of this screen.
        /// </summary>
        string ProxyCookie { get; }

        /// <summary>
        /// Gets and sets a value indicating whether this <see cref="IScreen"/> is enabled.
        /// If this set to false, all buttons and widgets will be disabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Bind aliases with its real screen items.
        /// </summary>
        void BindAliases();

        /// <summary>
        /// Updates the screen size of the screen of the corresponding adapter.
        /// </summary>
        void UpdateScreenSize(Size newSize);
    }
}
