/*
 * Main application window that shows one screen at a time inside a private scroll viewer and
 * serves it to the rest of the program through IMainScreen. The constructor applies project
 * runtime settings and routes mouse and key previews to the security and message-filter services.
 * Loaded adjusts scrollbars, fixes the resize mode and minimum size, and starts a data-polling
 * timer that OnClosed stops. AddScreen sets the title and background, then swaps the viewer's
 * content and disposes a non-cacheable previous screen. Shown fires whenever the window becomes
 * visible, and OnPainted fires when the start screen raises its own Shown event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Controls.Screen.Momentary;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Win32 = System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.Controls;

public class MainWindow : Window, IMainScreen
{
	/// <summary>
	/// Timer period for data polling, so RefreshDataItems runs about every 100 ms while the window
	/// is open.
	/// </summary>
	private readonly TimeSpan _interval = TimeSpan.FromMilliseconds(100.0);

	/// <summary>
	/// Title prefix, either empty or the project title followed by " - ", which is prepended to
	/// every screen title.
	/// </summary>
	private string _title;

	/// <summary>
	/// Null until Loaded starts polling outside design mode, and null again after
	/// StopPollingDataItems, so stopping is a no-op when no timer exists.
	/// </summary>
	private DispatcherTimer _dataPollingTimer;

	/// <summary>
	/// Fired when the window becomes visible.
	/// </summary>
	private event EventHandler MainWindowShown;

	/// <summary>
	/// Fired when the start screen has been shown.
	/// </summary>
	private event EventHandler OnPainted;

	public MainWindow()
	{
		RenderCapabilityLogger.Log();
		Closing += OnClosing;
		PreviewMouseDown += OnUserInput;
		PreviewMouseUp += OnUserInput;
		PreviewKeyDown += OnPreviewKeyDown;
		PreviewKeyUp += OnPreviewKeyUp;
		// m_scrollViewer, ScreenWindow and the size helpers all read this viewer back through
		// Content, so putting anything else in Content makes them see null.
		Content = new ScreenScrollViewer();
		// Applies settings before the window is shown; when GlobalsBase.Instance is null, the WPF
		// defaults stay.
		VerifyWindowIsDisplayed();
		ServiceContainerCF.GetService<IMomentaryServiceWpf>().Register(this);
		Loaded += OnLoad;
		IsVisibleChanged += OnIsVisibleChanged;
	}

	private void VerifyWindowIsDisplayed()
	{
		ISettings instance = GlobalsBase.Instance;
		if (instance == null)
		{
			return;
		}
		IProjectRunTimeSettings projectSettings = instance.ProjectSettings;
		Size mainScreenSize = projectSettings.MainScreenSize;
		Width = mainScreenSize.Width;
		Height = mainScreenSize.Height;
		Point startupLocation = projectSettings.StartupLocation;
		Left = startupLocation.X;
		Top = startupLocation.Y;
		Topmost = projectSettings.Topmost;
		FontFamily = ProjectUISettings.FontFamily;
		FontSize = ProjectUISettings.FontSize;
		// Goes through the ScreenBorderStyle setter, which maps the project border style onto
		// WindowStyle.
		ScreenBorderStyle = projectSettings.BorderStyle;
		// Only stores the prefix; Title itself is set when a screen is added.
		SetTitle(projectSettings);
		if (projectSettings.MaximizeOnStartup)
		{
			WindowState = System.Windows.WindowState.Maximized;
		}
	}

	/// <summary>
	/// Example: title "Plant" gives "Plant - ", so screen "Overview" later shows as "Plant -
	/// Overview"; a null or empty title adds no separator.
	/// </summary>
	private void SetTitle(IProjectRunTimeSettings aSettings)
	{
		if (string.IsNullOrEmpty(aSettings.MainScreenTitle))
		{
			_title = string.Empty;
		}
		else
		{
			_title = aSettings.MainScreenTitle + " - ";
		}
	}

	private void StartPollingDataItems()
	{
		if (!PeldevioDesignerProperties.IsInDesignMode)
		{
			// Background priority lets ticks run on the UI thread only after higher-priority
			// dispatcher work, such as input and rendering, has been handled.
			_dataPollingTimer = new DispatcherTimer(DispatcherPriority.Background);
			_dataPollingTimer.Interval = _interval;
			_dataPollingTimer.IsEnabled = true;
			_dataPollingTimer.Tick += OnDataPoll;
		}
	}

	private void StopPollingDataItems()
	{
		if (!(_dataPollingTimer == null))
		{
			_dataPollingTimer.Stop();
			// Detaching Tick and dropping the reference lets a later StartPollingDataItems create
			// a fresh timer.
			_dataPollingTimer.Tick -= OnDataPoll;
			_dataPollingTimer = null;
		}
	}

	private void OnDataPoll(object sender, EventArgs e)
	{
		DataItemProxyFactory.Instance.RefreshDataItems();
	}

	private void OnMemoryIntensiveUpdate()
	{
		MemoryIntensiveCleanup();
	}

	/// <summary>
	/// Adds and then removes the same memory-pressure amount around two generation-1 collections,
	/// so the registered pressure ends where it started, then blocks until queued finalizers have
	/// run.
	/// </summary>
	private void MemoryIntensiveCleanup()
	{
		GC.AddMemoryPressure(536870912L);
		GC.Collect(1);
		GC.Collect(1);
		GC.RemoveMemoryPressure(536870912L);
		GC.WaitForPendingFinalizers();
	}

	/// <summary>
	/// Scrollbars are settled before SetSizeToSafeValues reads the current actual sizes, and
	/// polling starts only after that.
	/// </summary>
	private void OnLoad(object sender, RoutedEventArgs e)
	{
		OnRenderSizeChanged();
		SetSizeToSafeValues();
		StartPollingDataItems();
	}

	/// <summary>
	/// Scrollbars become Auto when the screen would not fit and Hidden otherwise; this runs on
	/// Loaded and on every render size change.
	/// </summary>
	private void OnRenderSizeChanged()
	{
		if (m_scrollViewer == null)
		{
			return;
		}
		if (IsScreenSmaller(ScreenWindow))
		{
			m_scrollViewer.HorizontalScrollBarVisibility = Win32.ScrollBarVisibility.Auto;
			m_scrollViewer.VerticalScrollBarVisibility = Win32.ScrollBarVisibility.Auto;
			return;
		}
		m_scrollViewer.HorizontalScrollBarVisibility = Win32.ScrollBarVisibility.Hidden;
		m_scrollViewer.VerticalScrollBarVisibility = Win32.ScrollBarVisibility.Hidden;
	}

	/// <summary>
	/// Preview events reach the window before the clicked element, so setting Handled keeps a
	/// denied click away from its control; UserActive is still called for denied clicks.
	/// </summary>
	private static void OnUserInput(object sender, MouseButtonEventArgs e)
	{
		ISecurityServiceCF serviceSafe = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
		if (serviceSafe == null)
		{
			return;
		}
		if (!serviceSafe.IsAccessGranted(e.Source))
		{
			e.Handled = true;
		}
		serviceSafe.UserActive();
	}

	/// <summary>
	/// Both services are required; if either one is missing, the key passes through unfiltered and
	/// no user activity is recorded.
	/// </summary>
	private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
	{
		IMessageFilterService serviceSafe = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
		if (serviceSafe == null)
		{
			return;
		}
		ISecurityServiceCF serviceSafe2 = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
		if (serviceSafe2 == null)
		{
			return;
		}
		Key key = e.Key;
		// Alt combinations arrive as Key.System with the real key in SystemKey, so the filter sees
		// the key that was actually pressed.
		if (e.Key == Key.System)
		{
			key = e.SystemKey;
		}
		if (serviceSafe.HandleKeyDown(KeyToKeysConverter.ConvertKeyToKeys(key)))
		{
			e.Handled = true;
		}
		serviceSafe2.UserActive();
	}

	/// <summary>
	/// Same flow as OnPreviewKeyDown, but calls HandleKeyUp.
	/// </summary>
	private static void OnPreviewKeyUp(object sender, KeyEventArgs e)
	{
		IMessageFilterService serviceSafe = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
		if (serviceSafe == null)
		{
			return;
		}
		ISecurityServiceCF serviceSafe2 = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
		if (serviceSafe2 == null)
		{
			return;
		}
		Key key = e.Key;
		if (e.Key == Key.System)
		{
			key = e.SystemKey;
		}
		if (serviceSafe.HandleKeyUp(KeyToKeysConverter.ConvertKeyToKeys(key)))
		{
			e.Handled = true;
		}
		serviceSafe2.UserActive();
	}

	private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// NewValue is a boxed bool, and Shown fires on every change to visible, not only the first
		// one.
		if (e.NewValue != null && (bool)e.NewValue)
		{
			InvokeShown();
		}
	}

	public void ClearPreviousScreen()
	{
		// Removes and disposes the current screen even if it is cacheable.
		m_scrollViewer.ClearPreviousScreen();
	}

	private ScreenScrollViewer m_scrollViewer => Content as ScreenScrollViewer;

	public ScreenWindow ScreenWindow
	{
		get
		{
			if (m_scrollViewer == null)
			{
				return null;
			}
			// Null when no screen is shown or the content is not a ScreenWindow.
			return m_scrollViewer.Content as ScreenWindow;
		}
	}

	private ScreenBorderStyle ScreenBorderStyle
	{
		get
		{
			// Unknown styles map to NoBorder here, and unknown border values map to None in the
			// setter.
			return WindowStyle switch
			{
				System.Windows.WindowStyle.None => ScreenBorderStyle.NoBorder, 
				System.Windows.WindowStyle.SingleBorderWindow => ScreenBorderStyle.SimpleBorder, 
				System.Windows.WindowStyle.ThreeDBorderWindow => ScreenBorderStyle.ThreeDBorder, 
				System.Windows.WindowStyle.ToolWindow => ScreenBorderStyle.PopupBorder, 
				_ => ScreenBorderStyle.NoBorder, 
			};
		}
		set
		{
			switch (value)
			{
			case ScreenBorderStyle.NoBorder:
				WindowStyle = System.Windows.WindowStyle.None;
				break;
			case ScreenBorderStyle.SimpleBorder:
				WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
				break;
			case ScreenBorderStyle.ThreeDBorder:
				WindowStyle = System.Windows.WindowStyle.ThreeDBorderWindow;
				break;
			case ScreenBorderStyle.PopupBorder:
				WindowStyle = System.Windows.WindowStyle.ToolWindow;
				break;
			default:
				WindowStyle = System.Windows.WindowStyle.None;
				break;
			}
		}
	}

	protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
	{
		// The base handling runs first, then the scrollbar choice is checked again for the new
		// size.
		base.OnRenderSizeChanged(sizeInfo);
		OnRenderSizeChanged();
	}

	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);
		// Screens are closed and polling is stopped before the shutdown flag is raised.
		CloseOpenScreens();
		StopPollingDataItems();
		PeldevioApplication.IsShuttingDown = true;
	}

	private static void CloseOpenScreens()
	{
		IScreenManager service = GlobalsBase.GetService<IScreenManager>();
		// Iterates over a copy, so the loop stays valid if closing a screen changes OpenScreens.
		List<IScreen> list = service.OpenScreens.ToList();
		foreach (IScreen item in list)
		{
			item.Close();
		}
	}

	private static void OnClosing(object sender, CancelEventArgs e)
	{
		IScreenManager service = GlobalsBase.GetService<IScreenManager>();
		if (service != null)
		{
			// Only notifies the manager; the window close is never cancelled here.
			service.ClosingScreen(service.ActiveScreen);
		}
	}

	private void CommonSetStartScreen(IScreen aStartScreen)
	{
		// Subscribing is all that happens here; OnPainted is raised later, from OnScreenShown.
		aStartScreen.Shown += OnScreenShown;
	}

	private void SetSizeToSafeValues()
	{
		// SimpleBorder allows resizing, ThreeDBorder adds a grip, and every other style is fixed
		// size.
		switch (ScreenBorderStyle)
		{
		case ScreenBorderStyle.SimpleBorder:
			ResizeMode = ResizeMode.CanResize;
			break;
		case ScreenBorderStyle.ThreeDBorder:
			ResizeMode = ResizeMode.CanResizeWithGrip;
			break;
		default:
			ResizeMode = ResizeMode.NoResize;
			break;
		}
		// The state is saved and restored, so a maximized window stays maximized after the minimum
		// sizes are set.
		System.Windows.WindowState windowState = WindowState;
		WindowState = System.Windows.WindowState.Normal;
		MinWidth = GetScreenWidthWithBorders();
		MinHeight = GetScreenHeightWithBorders();
		WindowState = windowState;
	}

	private double GetScreenWidthWithBorders()
	{
		if (m_scrollViewer == null || ScreenWindow == null)
		{
			return ActualWidth;
		}
		// Example: window 1000, viewer 980, screen 800 gives 1000 - (980 - 800) = 820, which is
		// the window size needed to show the whole screen.
		return ActualWidth - (m_scrollViewer.ActualWidth - ScreenWindow.ActualWidth);
	}

	private double GetScreenHeightWithBorders()
	{
		if (m_scrollViewer == null || ScreenWindow == null)
		{
			return ActualHeight;
		}
		return ActualHeight - (m_scrollViewer.ActualHeight - ScreenWindow.ActualHeight);
	}

	/// <summary>
	/// Shows the given screen in this window and takes over its title and background.
	/// </summary>
	/// <param name="child">The screen that will be inserted into this one</param>
	private void AddNewScreen(IScreenWindow child)
	{
		// Moves focus to the window itself before the old screen is replaced.
		FocusManager.SetFocusedElement(this, this);
		SetScreenTitle(child);
		// BeginInit/EndInit batch the background and content changes into one initialization.
		BeginInit();
		if (m_scrollViewer != null)
		{
			Background = child.Background;
			m_scrollViewer.AddScreen(child);
		}
		EndInit();
	}

	private void SetScreenTitle(IScreenWindow screen)
	{
		// Casts to IScreen for ScreenTitle; screens added through IMainScreen are always
		// ScreenWindow instances.
		Title = _title + ((IScreen)screen).ScreenTitle;
	}

	private bool IsScreenSmaller(ScreenWindow scrollViewerContent)
	{
		if (scrollViewerContent != null)
		{
			System.Windows.Point origin = PointToScreen(new System.Windows.Point(0.0, 0.0));
			// Uses the bounds of the monitor that contains the window's top-left point, converted
			// to screen pixels and truncated to int.
			System.Drawing.Rectangle screenRect = System.Windows.Forms.Screen.FromPoint(new Point((int)origin.X, (int)origin.Y)).Bounds;
			Size size = screenRect.Size;
			if (scrollViewerContent.ActualWidth > (double)size.Width)
			{
				return true;
			}
			if (scrollViewerContent.ActualHeight > (double)size.Height)
			{
				return true;
			}
			// Even when the screen fits the monitor, it counts as larger if its extent exceeds the
			// visible viewport.
			if (m_scrollViewer.ExtentWidth > m_scrollViewer.ViewportWidth || m_scrollViewer.ExtentHeight > m_scrollViewer.ViewportHeight)
			{
				return true;
			}
		}
		return false;
	}

	protected virtual nint WindowHandle => this.GetWindowHandle();

	protected virtual Point ContentLocation
	{
		get
		{
			// Before initialization the location is reported as (0, 0), because PointToScreen
			// cannot be used yet.
			if (!IsInitialized)
			{
				return new Point(0, 0);
			}
			System.Windows.Point point = PointToScreen(new System.Windows.Point(0.0, 0.0));
			return new Point((int)point.X, (int)point.Y);
		}
	}

	/// <summary>
	/// Built from Width and Height, not ActualWidth and ActualHeight, with fractions truncated.
	/// </summary>
	private Size Size => new Size((int)Width, (int)Height);

	private void InvokeShown()
	{
		if (MainWindowShown != null)
		{
			MainWindowShown(this, EventArgs.Empty);
		}
	}

	private void InvokePainted()
	{
		if (this.OnPainted != null)
		{
			this.OnPainted(this, EventArgs.Empty);
		}
	}

	ScreenBorderStyle IMainScreen.ScreenBorderStyle
	{
		[DebuggerStepThrough]
		get
		{
			return ScreenBorderStyle;
		}
		[DebuggerStepThrough]
		set
		{
			ScreenBorderStyle = value;
		}
	}

	[DebuggerStepThrough]
	void IMainScreen.SetStartScreen(IScreen aStartScreen)
	{
		// The double cast compiles for any IScreen, but anything that is not a ScreenWindow throws
		// InvalidCastException at runtime.
		CommonSetStartScreen((ScreenWindow)(object)aStartScreen);
	}

	[DebuggerStepThrough]
	void IMainScreen.AddScreen(IScreen aChild)
	{
		AddNewScreen((ScreenWindow)(object)aChild);
	}

	void IMainScreen.Repaint()
	{
	}

	nint IMainScreen.WindowHandle
	{
		[DebuggerStepThrough]
		get
		{
			return WindowHandle;
		}
	}

	Point IMainScreen.ContentLocation
	{
		[DebuggerStepThrough]
		get
		{
			return ContentLocation;
		}
	}

	Size IMainScreen.Size
	{
		[DebuggerStepThrough]
		get
		{
			return Size;
		}
	}

	[DebuggerStepThrough]
	void IMainScreen.Focus()
	{
		Focus();
	}

	/// <summary>
	/// Maps the interface event onto the private MainWindowShown, which InvokeShown raises.
	/// </summary>
	event EventHandler IMainScreen.Shown
	{
		add
		{
			MainWindowShown += value;
		}
		remove
		{
			MainWindowShown -= value;
		}
	}

	event EventHandler IMainScreen.OnPainted
	{
		add
		{
			this.OnPainted += value;
		}
		remove
		{
			this.OnPainted -= value;
		}
	}

	void IMainScreen.MemoryIntensiveUpdate()
	{
		OnMemoryIntensiveUpdate();
	}

	private void OnScreenShown(object sender, ActiveScreenChangedEventArgs e)
	{
		// Raised each time the start screen reports Shown.
		InvokePainted();
	}

	private class ScreenScrollViewer : ScrollViewer
	{
		public void AddScreen(IScreenWindow newWindow)
		{
			// A cacheable previous screen is only replaced and not disposed, while any other
			// screen is cleared and disposed first.
			if (Content is IScreenWindow screenWindow && !((IInstantiatable)screenWindow).IsCacheable)
			{
				ClearPreviousScreen();
			}
			DisplayNewScreen(newWindow);
		}

		public void ClearPreviousScreen()
		{
			// Captured before Content is cleared, so Dispose runs only after the screen is
			// detached from the viewer.
			IDisposable disposable = Content as IDisposable;
			BeginInit();
			Content = null;
			EndInit();
			disposable?.Dispose();
		}

		private void DisplayNewScreen(IScreenWindow newWindow)
		{
			BeginInit();
			Content = newWindow;
			EndInit();
		}
	}
}
