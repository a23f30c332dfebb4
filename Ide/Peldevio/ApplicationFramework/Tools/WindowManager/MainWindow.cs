/*
 * Main window that hosts a docking layout: tool and document windows are created on the dock site,
 * a ribbon is inserted above it, and layouts are saved to or loaded from files with the docking
 * library's serializer. Other code uses the internal methods to add, hide, enable or disable these
 * parts. A window-message hook passes every message to a hit-detection service and forces an idle
 * event when a message hits. Closing marks the application as shutting down and raises
 * FinalClosing last, unless the close is cancelled. Arrange clamps the size using values read by
 * reflection from non-public Window fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using log4net;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Ribbon;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Extensions.Event;
using Peldevio.ApplicationFramework.Tools.HardCoded;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    /// <summary>
    /// WindowManager的主視窗
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// 要在視窗Closing的最後一行觸發，以供外部註冊，有些事情必須最晚觸發
        /// </summary>
        public event EventHandler FinalClosing;

        #region Fields
        /// <summary>
        /// Starts as Size.Empty. RestoreSizeDefaultValue refills it on the first arrange and on
        /// each later change of arrange size, and ArrangeOverride uses it as the lower bound.
        /// </summary>
        private Size _structureSize = Size.Empty;
        /// <summary>
        /// Starts as Size.Empty. ArrangeOverride uses it as the upper bound before the lower bound
        /// is applied.
        /// </summary>
        private Size _minSize = Size.Empty;
        /// <summary>
        /// Starts as Size.Empty, which never equals a real arrange size, so the first
        /// ArrangeOverride always refreshes the cached sizes.
        /// </summary>
        private Size _lastArrangeSize = Size.Empty;
        private BitmapHelper _bitmapHelper;
        private RibbonControl _ribbonControl;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MainWindow));
        #endregion

        #region Constructors

        /// <summary>
        /// Both services are resolved lazily: the first message that reaches WndProc reads Value.
        /// </summary>
        private readonly ILazy<IIdleNotificationFilteringService> _idleNotificationFilteringLazy;
        private readonly ILazy<IMessageHitDetectionService> _messageHitDetectionLazy;

        private MainWindow(ILazy<IIdleNotificationFilteringService> idleNotificationFilteringLazy, ILazy<IMessageHitDetectionService> messageHitDetectionLazy)
        {
            this._idleNotificationFilteringLazy = idleNotificationFilteringLazy;
            this._messageHitDetectionLazy = messageHitDetectionLazy;
        }

        /// <summary>
        /// Initializes a new instance of the MainWindow class.
        /// </summary>
        public MainWindow()
            : this(idleNotificationFilteringLazy: ServiceContainerCF.GetServiceLazy<IIdleNotificationFilteringService>(), messageHitDetectionLazy: ServiceContainerCF.GetServiceLazy<IMessageHitDetectionService>())
        {
            // The generated components are created first, then the window registers itself as the
            // application's main window, and only after load is the brand icon assigned.
            InitializeComponent();
            this.InitializeWindow();
            this.Loaded += this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.AssignBrandIconToWindow();
        }
        #endregion

        #region Public Properties
        public DockSite DockSite => m_DockSite;

        public BitmapHelper BitmapHelper
        {
            get
            {
                // The helper is created on the first read and reused after that.
                if (_bitmapHelper == null)
                {
                    _bitmapHelper = new BitmapHelper();
                }

                return _bitmapHelper;
            }
        }


        /// <summary>
        /// OnSourceInitialized is a replacement for the Win32 WM_CREATE message.
        /// </summary>
        /// <param name="e">The arguments for the event.</param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // capture messages and handle them
            base.OnSourceInitialized(e);
            var hwndSource = PresentationSource.FromVisual(visual: this) as HwndSource;
            // Every message for this window's handle now passes through WndProc before normal
            // handling.
            hwndSource.AddHook(this.WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The bool result is ignored, and WndProc neither sets handled nor returns a value, so
            // every message still gets its normal processing.
            this.OnIdleNotificationFiltering(msg: msg, lParam: lParam);
            return IntPtr.Zero;
        }

        private bool OnIdleNotificationFiltering(int msg, IntPtr lParam)
        {
            // Only a hit forces the idle event. Other messages have no effect here.
            bool isHit = this._messageHitDetectionLazy.Value.IsHit(msg, lParam);
            if (isHit)
            {
                this._idleNotificationFilteringLazy.Value.ForceFireIdleEvent();
            }

            return isHit;
        }
        #endregion

        internal void DisposeAllToolWindow()
        {
            foreach (ToolWindow toolWindow in m_DockSite.ToolWindows)
            {
                toolWindow.Close();
            }
        }

        /// <inheritdoc/>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // 比較早設定，讓其他物件訂閱FinalClosing時，可正確得知IsShuttingDown為true.
            PeldevioApplication.IsShuttingDown = true;

            try
            {
                // Handlers of the Closing event run inside base.OnClosing and already see
                // IsShuttingDown as true. Any of them may cancel.
                base.OnClosing(e);

                if (e.Cancel)
                {
                    // The shutdown flag is reset so that a cancelled close leaves the application
                    // running as before.
                    PeldevioApplication.IsShuttingDown = false;
                    return;
                }

                // FinalClosing is raised only after every Closing handler has run without
                // cancelling.
                this.FireFinalClosing();
            }
            catch (Exception ex)
            {
                Logger.Error(message: "MainWindow OnClosing發生錯誤。", exception: ex);
                // Any failure is logged and then rethrown as an ApplicationException with a
                // localized message, with the original as the inner exception.
                throw new ApplicationException(message: TextsIde.CouldNotDoAControlledClose, innerException: ex);
            }
        }

        /// <summary>
        /// 要在視窗Closing的最後一行觸發，以供外部註冊
        /// </summary>
        protected virtual void FireFinalClosing()
        {
            if (FinalClosing != null)
            {
                this.FinalClosing(sender: this, e: EventArgs.Empty);
            }
        }

        /// <summary>
        /// Makes this window the application's main window, so the application ends when it closes
        /// and dialogs take it as their owner.
        /// </summary>
        private void InitializeWindow()
        {
            if (Application.Current != null)
            {
                Application.Current.MainWindow = this;
            }
        }

        internal ToolWindow AddDockingWindow(FrameworkElement content, string id, string title)
        {
            // A null title becomes empty, because CreateToolWindow calls Replace on the title. The
            // argument order also changes to content, title, id.
            return this.CreateToolWindow(content, title ?? string.Empty, id);
        }

        /// <summary>
        /// Hides the desktop: tool windows and documents are closed and the ribbon is hidden.
        /// </summary>
        internal void HideDockingLayout()
        {
            this.DisposeAllToolWindow();
            // The documents are copied into a new list first, so closing them does not change the
            // collection that is being enumerated.
            foreach (DocumentWindow documentWindow in new List<DocumentWindow>(m_DockSite.Documents))
            {
                documentWindow.Close();
            }

            _ribbonControl?.Hide();
        }

        /// <summary>
        /// Places the ribbon above the dock site and measures it, so its size is known before it is shown.
        /// </summary>
        internal void CalculatedRibbonSize(RibbonControl ribbonControl)
        {
            // The ribbon is inserted only when it is not the current one, so repeated calls with
            // the same ribbon do not add it to the panel twice.
            if (_ribbonControl != ribbonControl)
            {
                this.AddRibbonControl(ribbonControl);
            }

            // Measuring with infinite space gives the ribbon's natural DesiredSize.
            ribbonControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        }

        /// <summary>
        /// Enables or disables the parts of the window that are not tool windows: the ribbon.
        /// </summary>
        internal void EnableGenericComponents(bool enable)
        {
            if (_ribbonControl != null)
            {
                _ribbonControl.IsEnabled = enable;
            }
        }

        internal DocumentWindow CreateDocumentWindow(FrameworkElement content, string title, string id)
        {
            return new DocumentWindow(m_DockSite, id, title, null, content);
        }

        internal ToolWindow CreateToolWindow(FrameworkElement content, string title, string id)
        {
            // Only '&' characters are removed from the title. For example, "&Output" becomes
            // "Output".
            var removeWhiteSpaceText = title.Replace(oldValue: "&", newValue: string.Empty);

            // The tool window is created on the dock site with the given id and the cleaned title.
            // The fourth constructor argument is passed as null.
            var toolWindow = new ToolWindow(m_DockSite, id, removeWhiteSpaceText, null, content)
            {
                // 有WindowsFormsHost的，暫時不開放Auto Hide功能
                CanAutoHide = this.IsWindowsFormsHostContent(content) == false,
                CanBecomeDocument = true
            };

            return toolWindow;
        }

        private bool IsWindowsFormsHostContent(FrameworkElement content)
        {
            return content is WindowsFormsHost;
        }

        internal bool LoadDockingLayout(string fileName)
        {
            try
            {
                var xmlDockSiteLayoutSerializer = new DockSiteLayoutSerializer();
                xmlDockSiteLayoutSerializer.LoadFromFile(fileName, m_DockSite);
            }
            catch (Exception ex)
            {
                Logger.Error(message: "Failed to Load LayoutLayout From File", exception: ex);
                return false;
            }

            return true;
        }

        internal void SaveDockingLayout(string fileName)
        {
            var xmlDockSiteLayoutSerializer = new DockSiteLayoutSerializer();
            xmlDockSiteLayoutSerializer.SaveToFile(fileName, m_DockSite);
        }

        internal void AddRibbonControl(RibbonControl ribbonControl)
        {
            _ribbonControl = ribbonControl;

            // Index 0 puts the ribbon ahead of the other children, and Dock.Top docks it at the
            // top of the panel. A different ribbon passed later is inserted too, and only the
            // latest is kept in _ribbonControl.
            ribbonPanel.Children.Insert(index: 0, element: ribbonControl);
            DockPanel.SetDock(element: ribbonControl, dock: Dock.Top);
        }

        /// <summary>
        /// 設定主視窗標題
        /// </summary>
        /// <param name="title">標題</param>
        internal void UpdateCaptionText(string title)
        {
            this.Title = title;
        }
        /// <summary>
        /// 設定Ribbon control 展開或闔上
        /// </summary>
        /// <param name="isCollapsed">是否闔上</param>
        internal void ChangeRibbonCollapsedState(bool isCollapsed)
        {
            if (_ribbonControl == null)
            {
                return;
            }

            // The call does nothing while no ribbon has been added.
            _ribbonControl.IsCollapsed = isCollapsed == true;
        }

        /// <summary>
        /// 設定開啟視窗是否enable
        /// </summary>
        /// <param name="enable">是否enable</param>
        public void EnableToolWindows(bool enable)
        {
            foreach (var toolWindow in m_DockSite.ToolWindows)
            {
                toolWindow.IsEnabled = enable;
                // Parent containers are toggled as well, except TabbedMdiContainer ones.
                // EnableTabContainers handles those and can leave the active designer's container
                // untouched.
                if (toolWindow.ParentContainer != null && !(toolWindow.ParentContainer is TabbedMdiContainer))
                {
                    toolWindow.ParentContainer.IsEnabled = enable;
                }
            }
        }

        /// <summary>
        /// 自動隱藏視窗彈出時，重新觸發SizeChanged事件
        /// </summary>
        private void OnDockSiteWindowAutoHidePopupOpened(object sender, DockingWindowEventArgs args)
        {
            // The size event is built from the window's current DesiredSize and raised on this
            // window, so size-dependent handlers run again when an auto-hide popup opens.
            var sizeChangedEventArgs =
                this.CreateSizeChangedEventArgs(this.DesiredSize);
            this.RaiseEvent(e: sizeChangedEventArgs);
        }

        /// <summary>
        /// 設定開啟的TabContainer是否要enable
        /// </summary>
        /// <param name="enable">是否要enable</param>
        /// <param name="activeScreenDesignerName">目前active的ScreenDesigner Name</param>
        public void EnableTabContainers(bool enable, string activeScreenDesignerName)
        {
            foreach (var tabbedMdiContainer in this.TabContainers)
            {
                var dockingWindow = tabbedMdiContainer.SelectedWindow;
                // A container whose selected window's title matches the given name keeps its
                // state. A container with no selected window has a null title, so it is toggled
                // unless the name is also null.
                if (dockingWindow?.Title == activeScreenDesignerName)
                {
                    continue;
                }

                tabbedMdiContainer.IsEnabled = enable;
            }
        }

        /// <summary>
        /// 取得目前開啟的TabbedMdiContainer
        /// </summary>
        private List<TabbedMdiContainer> TabContainers
        {
            get
            {
                // The list is rebuilt on each read by walking the logical tree from the tabbed MDI
                // host.
                var tabContainers = new List<TabbedMdiContainer>();
                this.FindTabbedMdiContainers(obj: this.m_TabbedMdiHost, tabContainers: ref tabContainers);

                return tabContainers;
            }
        }

        /// <summary>
        /// 找出目前所以開啟的TabbedMdiContainer
        /// </summary>
        private void FindTabbedMdiContainers(DependencyObject obj, ref List<TabbedMdiContainer> tabContainers)
        {
            // Only FrameworkElement nodes are searched. Any other node ends that branch.
            if (!(obj is FrameworkElement element))
            {
                return;
            }

            if (obj is TabbedMdiContainer)
            {
                tabContainers.Add(item: (TabbedMdiContainer)obj);
                // The search stops at a found container and does not descend into it, so only the
                // outermost containers are collected.
                return;
            }

            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(element))
            {
                this.FindTabbedMdiContainers(obj: child, tabContainers: ref tabContainers);
            }
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (_lastArrangeSize != arrangeBounds)
            {
                this.RestoreSizeDefaultValue();
                _lastArrangeSize = arrangeBounds;
            }
            
            // Width = max(structure width, min(arrange width, min-size width)). For example, with
            // an arrange width of 1000, a min-size width of 800 and a structure width of 100,
            // min(1000, 800) = 800 and max(100, 800) = 800.
            arrangeBounds.Width = Math.Max(val1: _structureSize.Width, val2: Math.Min(val1: arrangeBounds.Width, val2: _minSize.Width));
            arrangeBounds.Height = Math.Max(val1: _structureSize.Height, val2: Math.Min(val1: arrangeBounds.Height, val2: _minSize.Height));

            return base.ArrangeOverride(arrangeBounds: arrangeBounds);
        }

        private void RestoreSizeDefaultValue()
        {
            if (_structureSize.IsEmpty && _minSize.IsEmpty)
            {
                // A WPF Size that is Empty cannot have its Width or Height set, so both are reset
                // to 0×0 before the assignments below.
                _structureSize = default (Size);
                _minSize = default (Size);
            }

            // Each of the four values is read by reflection from a non-public instance field of
            // Window on this window and cast to double.
            _structureSize.Width = (double)typeof(Window).GetField(name: "_structureSize", bindingAttr: BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj: this);
            _structureSize.Height = (double)typeof(Window).GetField(name: "_minSize", bindingAttr: BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj: this);
            _minSize.Width = (double)typeof(Window).GetField(name: "_maxSize", bindingAttr: BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj: this);
            _minSize.Height = (double)typeof(Window).GetField(name: "_multipleUsageSize", bindingAttr: BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj: this);
        }
    }
}
