using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Controls.Screen.Design;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Assert = global::Core.Utilities.Assertion.Assert;
using Image = System.Drawing.Image;
using Stopwatch = Peldevio.ApplicationFramework.Common.Utilities.Stopwatch;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
	/// <summary>
	/// The Designer for <see cref="Screen"/>.
	/// </summary>
	[HelpID("screens.html")]
	public class ScreenRootDesigner : ApplicationFramework.Controls.Designer.DesignerBase, IToolboxUser, IScreenRootDesigner, IThumbnailSupport
	{
		private readonly ILazy<IScreenCacheSetupService> screenCacheSetupService;
		private IDisposable eventSubscription;
		private bool disposed;
		private IElementChangeNotificationService elementChangeNotificationService;
		private VisualBrush designerBackground;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScreenRootDesigner"/> class.
		/// </summary>
		public ScreenRootDesigner()
			: this(ServiceContainerCF.GetServiceLazy<IScreenCacheSetupService>())
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ScreenRootDesigner"/> class.
		/// </summary>
		public ScreenRootDesigner(ILazy<IScreenCacheSetupService> screenCacheSetupService)
			: base(typeof(Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenDesignerView))
		{
			Assert.IsNotNull(screenCacheSetupService, nameof(screenCacheSetupService));
			this.screenCacheSetupService = screenCacheSetupService;
		}

		/// <summary>
		/// The finalizer only drops the broker subscription; Dispose(true) suppresses finalization
		/// after doing the full cleanup.
		/// </summary>
		~ScreenRootDesigner()
		{
			if (eventSubscription == null)
				return;
			eventSubscription.Dispose();
		}

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The component for which this designer is being initialized.</param>
		public override void Initialize(IComponent component)
		{
			// The designer is set on the screen before base initialization so code that runs
			// during base.Initialize can reach it.
			Screen rootSource = (Screen)component;
			rootSource.ScreenRootDesigner = this;
			base.Initialize(component);
			// Required property values are set before the size is adjusted, since
			// AdjustScreenSizeIfNeeded reads PopupScreen and the canvas size.
			rootSource.CreateScreen();
			AdjustScreenSizeIfNeeded(rootSource.ScreenWindow);
			
			// The view service is registered through a callback, so the view is loaded only when
			// something first asks for IScreenDesignerView.
			DesignerHost.AddService(typeof(IScreenDesignerView), CreateScreenDesignerView);
			DesignerHost.AddService(typeof(IAppearanceAdapterService), new global::Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance.AppearanceAdapterService());
			DesignerHost.AddService(typeof(IScreenRootDesigner), this);
			SubscribeToEvent();
		}

		private Screen ScreenSource => (Screen)Component;

		/// <summary>
		/// Gets or sets the <see cref="IScreen"/> that the designer is currently using.
		/// </summary>
		protected virtual IScreenWindow ScreenWindow 
		{
			get { return ScreenSource.ScreenWindow; }
			private set { ScreenSource.ScreenWindow = value; }
		}

		/// <summary>
		/// Gets the designer's <see cref="IScreenDesignerView"/>.
		/// </summary>
		public IScreenDesignerView ScreenDesignerView => DesignerHost.GetService<IScreenDesignerView>();

		private Object CreateScreenDesignerView(IServiceContainer container, Type serviceType)
		{
			if (!DesignerHost.IsViewLoaded)
				DesignerHost.LoadView();
			return DesignerHost.GetService<IScreenDesignerView>();
		}

		/// <summary>
		/// Subscribes to event that are needed.
		/// </summary>
		private void SubscribeToEvent()
		{
			IDependencyPropertyChangedService dependencyPropertyChangedService = ServiceContainerCF.GetServiceSafe<IDependencyPropertyChangedService>();
			if (dependencyPropertyChangedService != null)
			{
				dependencyPropertyChangedService.PropertyChanged += this.DependencyPropertyChanged;
			}

			IEventBrokerService eventBrokerService = ServiceContainerCF.GetServiceSafe<IEventBrokerService>();
			if (eventBrokerService != null)
			{
				// A previous subscription is disposed first so repeated initialization does not
				// leave two handlers for the same event.
				if (this.eventSubscription != null)
					this.eventSubscription.Dispose();

				this.eventSubscription = eventBrokerService.Subscribe<TargetChangedEvent, TargetChangedEventArgs>(this.TerminalChanged, null);
			}

			DesignerHost.DesignerCreated += DesignerCreated;
		}

		/// <summary>
		/// Unsubscribes to events.
		/// </summary>
		private void UnsubscribeToEvent()
		{
			IDependencyPropertyChangedService dependencyPropertyChangedService = ServiceContainerCF.GetServiceSafe<IDependencyPropertyChangedService>();
			if (dependencyPropertyChangedService != null)
			{
				dependencyPropertyChangedService.PropertyChanged -= this.DependencyPropertyChanged;
			}

			DesignerHost.DesignerCreated -= DesignerCreated;
		}

		private void DesignerCreated(object sender, EventArgs e)
		{
			ConfigureScreenCacheEnable(((Screen)base.Component).ScreenWindow);
		}

		[DebuggerStepThrough]
		private void DependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The property-changed service reports changes for every registered object; only
			// changes on this screen window are forwarded.
			if (sender != this.ScreenWindow)
				return;

			this.ScreenElementChangeNotificationService.NotifyElementChanged(sender as UIElement, e.Property.Name);
		}
		
		private string TerminalChanged(ITerminal previousTarget, ITerminal newTarget)
		{
			ApplyPlatformStyle(newTarget.Platform);
			
			return string.Empty;
		}
		
		private void TerminalChanged(TargetChangedEventArgs obj)
		{
			// The broker may still deliver a target change after disposal; the disposed flag stops
			// it from touching released designer state.
			if (this.disposed)
				return;
			this.ApplyScreenDisplayOptions();
		}
		
		/// <summary>
		/// Performs final initialization for the designer after all other initialization has been performed.
		/// Here we add the alias configuration if it is missing.
		/// </summary>
		protected override void LoadCompleted()
		{
			base.LoadCompleted();

			// For backwards compatibility.
			if (ScreenSource.AliasConfiguration == null)
			{
				var aliasConfig = new global::Peldevio.ApplicationFramework.Controls.Screen.Alias.AliasConfiguration(ScreenSource);
				ScreenSource.AliasConfiguration = aliasConfig;
				((Component)ScreenSource).Container.Add(aliasConfig);
			}
			this.SelectScreen();
		}
		
		/// <summary>
		/// Raised when the selection changes
		/// </summary>
		protected override void SelectionChanged()
		{
			base.SelectionChanged();
			// The screen itself may not stay in a multi-selection; if it is selected together with
			// any element it is removed, leaving only the elements.
			if (this.SelectionService.SelectionCount >= 2
			    && this.SelectedElements.Contains(this.ScreenElement))
			{
				this.Select(this.ScreenElement, SelectionTypes.Remove);
			}
			
			// The selection is never left empty: an empty selection falls back to the screen.
			if (this.SelectionService.SelectionCount == 0)
				this.SelectScreen();
		}
		
		/// <summary>
		/// Called when the view load is complete.
		/// </summary>
		protected override void LoadViewCompleted()
		{
			base.LoadViewCompleted();
			this.LoadScreen();
		}
		
		#region IScreenRootDesigner Members
		
		/// <summary>
		/// Gets the view that best shows every element in the screen.
		/// </summary>
		protected virtual IScreenDesignerView DefaultView => ScreenDesignerView;
		
		/// <summary>
		/// Loads the specified screen into the designer.
		/// </summary>
		/// <param name="screen">The screen.</param>
		protected virtual void Load(IScreenWindow screen)
		{
			if (screen == null)
				return;

			// The current window is closed and disposed before it is replaced, since the setter
			// below drops the only reference the designer holds.
			if (ScreenWindow != null)
			{
				ScreenWindow.Close();
				ScreenWindow.DisposeDisposable();
			}

			AdjustScreenSizeIfNeeded(screen);

			global::Peldevio.ApplicationFramework.Controls.Screen.ElementCanvas panel = screen.Canvas as global::Peldevio.ApplicationFramework.Controls.Screen.ElementCanvas;

			SubscribeForNotification(screen as DependencyObject);

			if (panel != null)
			{
                // Field prefixes are removed from the element names on load; the canvas is passed
                // so property change notifications can be suppressed while names change.
                FieldPrefixAppender.RemovePrefixFromElements(panel.Children.OfType<FrameworkElement>().ToList(), panel as Interfaces.ISuppressPropertyChanged);
            }

			ScreenWindow = screen;

			// With the view loaded the designer view is reloaded with the new screen; otherwise
			// display options go straight onto the screen's own canvas, which is laid out so sizes
			// are valid.
			if (DesignerHost.IsViewLoaded)
				LoadScreen();
			else if (screen is global::Peldevio.ApplicationFramework.Controls.Screen.ScreenWindow && panel != null)
			{
				ApplyScreenDisplayOptions();
				panel.ForceLayout();
			}

            SelectScreen();
		}

		private void ApplyPlatformStyle(TargetPlatform platform)
		{
			string checkboxSTyle = string.Empty;

			if (platform == TargetPlatform.CE)
			{
				this.ScreenWindow.StyleName = checkboxSTyle;
			}
		}

		/// <summary>
		/// Applies the screen display options to the element canvas.
		/// The canvas may be the parent visual associated with the screen (in case we are using Screen Editor) 
		/// or the screen itself (we are using the base UserControl in the VS Designer).
		/// </summary>
		private void ApplyScreenDisplayOptions()
		{
			// With the view loaded the text options go on the editor canvas, otherwise on the
			// screen's canvas.
			Panel designSurface = 
				this.DesignerHost.IsViewLoaded ? this.ScreenDesignerView.ScreenEditor.EditorCanvas : ScreenWindow.Canvas;
			
			if (designSurface == null || CurrentTerminal == null)
			{
				return;
			}
			
			// PC targets get ideal, smoothed text; other panels get display-mode aliased text,
			// closer to how the panel draws it.
			if (CurrentTerminal.IsPC)
			{
				TextOptions.SetTextFormattingMode(designSurface, TextFormattingMode.Ideal);
				TextOptions.SetTextRenderingMode(designSurface, TextRenderingMode.Auto);
			}
			else
			{
				TextOptions.SetTextFormattingMode(designSurface, TextFormattingMode.Display);
				TextOptions.SetTextRenderingMode(designSurface, TextRenderingMode.Aliased);
			}
		}

		/// <summary>
		/// Saves the screen.
		/// </summary>
		/// <param name="screen">The screen.</param>
		protected virtual void Save(IScreenWindow screen)
		{
			if (screen == null
				|| screen.Canvas == null)
			{
				return;
			}

			UpdateScreenInformation();
			
			// The canvas is sized to ScreenSize on save so the stored layout matches the size
			// chosen by AdjustScreenSizeIfNeeded.
			screen.Canvas.Height = screen.ScreenSize.Height;
			// The border style is taken from the current terminal only when one is present.
			ITerminal terminal = CurrentTerminal;
			if (terminal != null)
				screen.BorderStyle = terminal.BorderStyle;
			screen.WindowState = this.GetNewWindowState();
			screen.Canvas.Width = screen.ScreenSize.Width;
		}

		private void UpdateScreenInformation()
		{
			// While the project is closing the screen ID is not written back to the project item.
			if (ServiceContainerCF.GetService<IProjectManager>().IsProjectClosing)
				return;

			IScreenDesignerProjectItem designerProjectItem = DesignerHost.GetService<IDesignerProjectItemService>().Instance as IScreenDesignerProjectItem;
			if (designerProjectItem != null)
			{
				designerProjectItem.ScreenID = ScreenWindow.ScreenID;
			}
		}

		/// <summary>
		/// Loads a new screen.
		/// </summary>
		private void LoadScreen()
		{
			this.ScreenDesignerView.Load(this.ScreenWindow);
			SetDesignerBackground();
			ApplyScreenDisplayOptions();
		}

		private void SetDesignerBackground()
		{
			if (this.designerBackground == null)
				return;
			
			if (!DesignerHost.IsViewLoaded)
				return;
			
			this.designerBackground.Visual = this.ScreenDesignerView.ScreenEditor.EditorCanvas;
		}

		private static void SubscribeForNotification(DependencyObject element)
		{
			IDependencyPropertyChangedService notificationService = ServiceContainerCF.GetServiceSafe<IDependencyPropertyChangedService>();
			if (notificationService != null)
			{
				notificationService.RegisterObject(element);
			}
		}

		private void ConfigureScreenCacheEnable(IScreenWindow window)
		{
			Assert.IsNotNull(window, nameof(window));
			window.IsCacheable = this.screenCacheSetupService.Value.IsScreenCacheEnabledByDefault;
		}

		/// <summary>
		/// Popup screens keep their own size, taking it from the canvas only when none is set;
		/// other screens always follow the terminal screen size, and stay unchanged when no
		/// terminal is known.
		/// </summary>
		private static void AdjustScreenSizeIfNeeded(IScreenWindow window)
		{
			// if there is no window, we can't even get the Canvas, so we might as well just return
			if (window == null) { return; }

			if (window.PopupScreen)
			{
				if (window.ScreenSize.IsEmpty)
				{
					// Canvas sizes are doubles and are truncated, e.g. 320.7 by 240.2 becomes 320
					// by 240.
					window.ScreenSize = new System.Drawing.Size((int)window.Canvas.Width, (int)window.Canvas.Height);
				}
			}
			else
			{
				// If this is not a popup screen, base its size on the size of the terminal.
				if (CurrentTerminal == null)
					return;
				window.ScreenSize = new System.Drawing.Size((int)CurrentTerminal.ScreenSize.Width, (int)CurrentTerminal.ScreenSize.Height);
			}
		}

		/// <summary>
		/// Null when the target service is not registered; every caller must handle that.
		/// </summary>
		private static ITerminal CurrentTerminal
		{
			get
			{
				ITargetService targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
				if (targetService == null)
					return null;

				return targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
			}
		}
		
		private WindowState GetNewWindowState()
		{
			// Only full screens can start maximized; popups are always Normal.
			ITerminal terminal = CurrentTerminal;
			if (!ScreenWindow.PopupScreen && terminal != null && terminal.MaximizeOnStartup)
			{
				return WindowState.Maximized;
			}
			
			return WindowState.Normal;
		}
		
		/// <summary>
		/// Gets the <see cref="FrameworkElement"/>s that are being designed.
		/// </summary>
		protected virtual IList<FrameworkElement> Elements
		{
			get
			{
				// Without a loaded view the element list is built from the canvas: each root
				// element followed by all its group descendants, depth first.
				if (this.DesignerHost.IsViewLoaded)
					return this.ScreenDesignerView.Elements as IList<FrameworkElement>;

				List<FrameworkElement> elements = new List<FrameworkElement>();
				foreach (FrameworkElement rootElement in this.RootElements)
				{
					elements.Add(rootElement);
					elements.AddRange(ScreenRootDesigner.GetChildren(rootElement));
				}

				return elements;
			}
		}

		/// <summary>
		/// Recurses through nested groups; non-group elements have no children.
		/// </summary>
		private static IEnumerable<FrameworkElement> GetChildren(FrameworkElement element)
		{
			IGroup group = element as IGroup;
			if (group == null)
				yield break;

			foreach (FrameworkElement child in group.Items)
			{
				yield return child;

				foreach (FrameworkElement descendant in ScreenRootDesigner.GetChildren(child))
					yield return descendant;
			}
		}
		
		/// <summary>
		/// Gets the root <see cref="FrameworkElement"/>s that are being designed.
		/// </summary>
		protected virtual IList<FrameworkElement> RootElements => this.DesignerHost.IsViewLoaded
			? this.ScreenDesignerView.RootElements as IList<FrameworkElement>
			: this.ScreenWindow.Canvas == null
				? new List<FrameworkElement>()
				: this.ScreenWindow.Canvas.Children.OfType<FrameworkElement>().ToList();

		/// <summary>
		/// Gets the brush that represents the IScreen.
		/// </summary>
		protected virtual Brush ElementsBrush
		{
			get
			{
				Canvas elementsCanvas;

				if (this.DesignerHost.IsViewLoaded)
					elementsCanvas = this.ScreenDesignerView.ScreenEditor.EditorCanvas;
				else
				{
					// Without a loaded view there is no editor canvas, so a canvas is built whose
					// background is a frozen bitmap of the visible root elements at screen size.
					BitmapHelper bitmapHelper = new BitmapHelper();
					ImageBrush brush = new ImageBrush(CreateScreenBitmapSource(this.ScreenWindow.ScreenSize.Width,
						this.ScreenWindow.ScreenSize.Height, bitmapHelper));
					brush.Stretch = Stretch.None;
					brush.FreezeFreezable();

					elementsCanvas = new Canvas
					{
						Background = brush,
						Width = this.ScreenWindow.ScreenSize.Width,
						Height = this.ScreenWindow.ScreenSize.Height
					};

					elementsCanvas.ForceLayout();
				}

				// The VisualBrush is created once and kept; SetDesignerBackground later points it
				// at the editor canvas when the view loads, so holders of this brush see the live
				// editor instead of the static bitmap.
				if (this.designerBackground == null)
				{
					this.designerBackground = new VisualBrush
					{
						ViewboxUnits = BrushMappingMode.Absolute,
						Stretch = Stretch.None,
						AlignmentY = AlignmentY.Top,
						AlignmentX = AlignmentX.Left,
						AutoLayoutContent = false
					};

					SetDesignerBackgroundViewBox(elementsCanvas);
					RenderOptions.SetCachingHint(this.designerBackground, CachingHint.Cache);
				}

				// The viewbox is reset when the canvas size differs from the cached one, so a
				// resized screen is not clipped to its old bounds in the reused brush.
				if (this.designerBackground.Viewbox.Width != elementsCanvas.Width ||
				    this.designerBackground.Viewbox.Height != elementsCanvas.Height)
				{
					SetDesignerBackgroundViewBox(elementsCanvas);
				}
				
				this.designerBackground.Visual = elementsCanvas;
				
				return this.designerBackground;
			}
		}

		private void SetDesignerBackgroundViewBox(Canvas elementsCanvas)
		{
			this.designerBackground.Viewbox = new Rect(0, 0, elementsCanvas.Width, elementsCanvas.Height);
		}

		private IEnumerable<FrameworkElement> ScreenElementsToBeRendered => 
				RootElements.Where(e => EditorProperties.GetIsHidden(e) == false);
		
		/// <summary>
		/// Determines whether this instance contains <paramref name="element"/> by looking at its current children.
		/// </summary>
		/// <returns>True if it contains the specified element, false otherwise.</returns>
		protected virtual bool ContainsElement(FrameworkElement element)
		{
			return this.Elements.Contains(element);
		}

		/// <summary>
		/// Finds the <see cref="FrameworkElement"/> with the name specified or null if no element matches.
		/// </summary>
		protected virtual FrameworkElement FindElementByName(string name)
		{
			return this.FindElementsByName(name).FirstOrDefault();
		}

		/// <summary>
		/// Finds all the <see cref="FrameworkElement"/>s with the name specified.
		/// </summary>
		protected virtual IEnumerable<FrameworkElement> FindElementsByName(string name)
		{
			if (string.IsNullOrEmpty(name))
				yield break;

			// A name matching the screen returns only the screen, and elements are not searched
			// even if one shares the name.
			if (this.ScreenWindow.Name == name)
			{
				yield return (FrameworkElement)this.ScreenWindow;
				yield break;
			}

			foreach (FrameworkElement element in this.Elements)
			{
				if (element.Name != name)
					continue;
				
				yield return element;
			}
		}
		
		/// <summary>
		/// Clears the selection.
		/// </summary>
		protected virtual void ClearSelection()
		{
			this.SelectScreen();
		}
		
		/// <summary>
		/// Selects the specified element if it is in the list of elements being designed.
		/// </summary>
		protected virtual void Select(FrameworkElement element)
		{
			this.Select(element, SelectionTypes.Auto);
		}
		
		/// <summary>
		/// Selects the specified element with a specific selection type if it is in the list of elements being designed.
		/// </summary>
		protected virtual void Select(FrameworkElement element, SelectionTypes selectionType)
		{
			this.Select(new[] { element }, selectionType);
		}
		
		/// <summary>
		/// Selects the specified elements with a default selection type if they are in the list of elements being designed.
		/// </summary>
		protected virtual void Select(IList<FrameworkElement> elements)
		{
			this.Select(elements, SelectionTypes.Auto);
		}
		
		/// <summary>
		/// Selects the specified elements with a specified selection type if they are in the list of elements being designed.
		/// </summary>
		protected virtual void Select(IList<FrameworkElement> elements, SelectionTypes selectionType)
		{
			// A null or empty list selects the screen instead of clearing the selection.
			if (elements != null && elements.Count > 0)
			{
				this.SelectionService.SetSelectedComponents(elements.ToArray(), selectionType);
				return;
			}
			
			this.SelectScreen();
		}
		
		/// <summary>
		/// Selects the last element whose positive ZOrder is maximum in the Screen.
		/// If no element is found, the screen window itself is selected.
		/// </summary>
		protected virtual void SelectOneElement()
		{
			// The last visible root element is chosen, which the summary describes as the topmost
			// by ZOrder.
			if (this.ScreenElementsToBeRendered.Any())
			{
				this.Select(this.ScreenElementsToBeRendered.Last());
				return;
			}
			
			this.SelectScreen();
		}
		
		/// <summary>
		/// Selects all element(s) in the Screen.
		/// If no element is found, the screen window itself is selected.
		/// </summary>
		protected virtual void SelectAll()
		{
			if (this.ScreenElementsToBeRendered.Any())
			{
				this.Select(this.ScreenElementsToBeRendered.ToList(), SelectionTypes.Replace);
				
				return;
			}
			
			this.SelectScreen();
		}
		
		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="FrameworkElement"/>s that are currently selected.
		/// </summary>
		protected virtual List<FrameworkElement> SelectedElements => this.SelectionService.GetSelectedComponents().OfType<FrameworkElement>().ToList();
		
		/// <summary>
		/// Gets the primary <see cref="FrameworkElement"/> that is currently selected.
		/// </summary>
		protected virtual FrameworkElement PrimarySelectedElement => this.SelectionService.PrimarySelection as FrameworkElement;

		private FrameworkElement ScreenElement => this.ScreenWindow as FrameworkElement;
		
		private void SelectScreen()
		{
			this.SelectionService.SetSelectedComponents(new object[] { this.ScreenElement }, SelectionTypes.Auto);
		}
		#endregion

		private BitmapSource CreateScreenBitmapSource(int width, int height, BitmapHelper bitmapHelper)
		{
			Size screenSize = new Size(this.ScreenWindow.ScreenSize.Width, this.ScreenWindow.ScreenSize.Height);
			// Elements marked hidden in the editor are left out of the bitmap, matching
			// ScreenElementsToBeRendered.
			IEnumerable<FrameworkElement> elementsToBeRendered = RootElements.Where(e => EditorProperties.GetIsHidden(e) == false);
			// When the designer view is not visible its elements may never have been laid out, so
			// the parent of the first element is forced to render before the bitmap is taken; with
			// no elements the parent is null.
			if (!((UIElement)this.ScreenDesignerView).IsVisible)
			{
				FrameworkElement firstElement = elementsToBeRendered.FirstOrDefault();
				BitmapHelper.ForceControlRender(firstElement?.Parent as FrameworkElement);
			}
			return bitmapHelper.CreateBitmapSourceUsingVisualBrush(elementsToBeRendered, screenSize, new Size(width, height), true);
		}
		
		/// <summary>
		/// Creates thumbnail image of the <paramref name="width"/> x <paramref name="height"/>
		/// </summary>
		private Image CreateThumbnail(int width, int height)
		{
			using (Stopwatch w = new Stopwatch(string.Format("CreateThumbnail {0}", this.ScreenWindow.Name)))
			{
				BitmapHelper bitmapHelper = new BitmapHelper();
				BitmapSource screenToBeRendered = this.CreateScreenBitmapSource(width, height, bitmapHelper);
				return bitmapHelper.ConvertBitmapSourceToBitmap(screenToBeRendered);
			}
		}

		/// <summary>
		/// Creates thumbnail image of the <paramref name="width"/> x <paramref name="height"/>
		/// </summary>
		protected virtual Image CreateBackgroundThumbnail(int width, int height)
		{
			using (Stopwatch w = new Stopwatch(string.Format("CreateBackgroundThumbnail {0}", this.ScreenWindow.Name)))
			{
				BitmapHelper bitmapHelper = new BitmapHelper();
				Size desiredSize = new Size(this.ScreenWindow.ScreenSize.Width, this.ScreenWindow.ScreenSize.Height);
				var bitmapBG = bitmapHelper.CreateBitmapSourceUsingBrush(this.ScreenWindow.Background, desiredSize, new Size(width, height));
				return bitmapHelper.ConvertBitmapSourceToBitmap(bitmapBG);
			}
		}

		/// <summary>
		/// The notification service is fetched once from the designer host and cached.
		/// </summary>
		private IElementChangeNotificationService ScreenElementChangeNotificationService
		{
			get
			{
				if (this.elementChangeNotificationService == null)
				{
					this.elementChangeNotificationService = this.DesignerHost.GetService<IElementChangeNotificationService>();
				}
				
				return this.elementChangeNotificationService;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposed)
				return;
			
			if (disposing)
			{
				// With no view loaded the designer owns elements built from the canvas, so
				// disposable ones are disposed here; a snapshot list is taken before disposing.
				if (!this.DesignerHost.IsViewLoaded)
				{
					foreach (IDisposable element in this.Elements.OfType<IDisposable>().ToList())
					{
						element.Dispose();
					}
				}
				
				this.UnsubscribeToEvent();
				this.DesignerHost.RemoveService(typeof(IScreenRootDesigner));
				
				if (this.eventSubscription != null)
					this.eventSubscription.Dispose();
				
				GC.SuppressFinalize(this);
			}
			
			m_CurrentSelection = null;
			
			base.Dispose(disposing);
			// The flag is set after base disposal so late target-change events are ignored.
			this.disposed = true;
		}

		bool IToolboxUser.GetToolSupported(ToolboxItem tool)
		{
			return true;
		}

		void IToolboxUser.ToolPicked(ToolboxItem tool)
		{
		}

		#region Explicit Member Definitions

		IScreenDesignerView IScreenRootDesigner.DefaultView => DefaultView;

		void IScreenRootDesigner.Load(IScreenWindow screen)
		{
			Load(screen);
		}

		void IScreenRootDesigner.Save(IScreenWindow screen)
		{
			Save(screen);
		}

		IScreenWindow IScreenRootDesigner.ScreenWindow => ScreenWindow;

		IList<FrameworkElement> IScreenRootDesigner.Elements => Elements;

		bool IScreenRootDesigner.ContainsElement(FrameworkElement element)
		{
			return ContainsElement(element);
		}

		IList<FrameworkElement> IScreenRootDesigner.RootElements => RootElements;

		Brush IScreenRootDesigner.ElementsBrush => ElementsBrush;

		FrameworkElement IScreenRootDesigner.FindElementByName(string name)
		{
			return FindElementByName(name);
		}

		IEnumerable<FrameworkElement> IScreenRootDesigner.FindElementsByName(string name)
		{
			return FindElementsByName(name);
		}

		void IScreenRootDesigner.Select(IList<FrameworkElement> elements)
		{
			Select(elements);
		}

		void IScreenRootDesigner.Select(IList<FrameworkElement> elements, SelectionTypes selectionType)
		{
			Select(elements, selectionType);
		}

		void IScreenRootDesigner.ClearSelection()
		{
			ClearSelection();
		}

		void IScreenRootDesigner.Select(FrameworkElement element)
		{
			Select(element);
		}

		void IScreenRootDesigner.Select(FrameworkElement element, SelectionTypes selectionType)
		{
			Select(element, selectionType);
		}

		void IScreenRootDesigner.SelectOneElement()
		{
			SelectOneElement();
		}

		void IScreenRootDesigner.SelectAll()
		{
			SelectAll();
		}

		IList<FrameworkElement> IScreenRootDesigner.SelectedElements => SelectedElements;

		FrameworkElement IScreenRootDesigner.PrimarySelectedElement => PrimarySelectedElement;

		Image IScreenRootDesigner.CreateBackgroundThumbnail(int width, int height)
		{
			return CreateBackgroundThumbnail(width, height);
		}

		string IDesignerBase.TerminalChanged(ITerminal previousTarget, ITerminal newTarget)
		{
			return TerminalChanged(previousTarget, newTarget);
		}

		Image IThumbnailSupport.CreateThumbnail(int width, int height)
		{
			return CreateThumbnail(width, height);
		}
		#endregion
	}
}
