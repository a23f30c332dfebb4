/*
 * Shows a named symbol either as a vector element from the symbol service or as a bitmap image
 * source. SetPicture runs whenever the symbol name settles: at the end of initialization, when the
 * template is applied, or when the name changes outside initialization. It tries the vector path
 * first and falls back to the image, switches the visual state, and raises change notices for the
 * natural size. OriginalWidth and OriginalHeight report that natural size. ResetSize uses it
 * before shrinking the picture to fit the current target's screen.
 */
namespace Peldevio.ApplicationFramework.Controls.Symbol
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Attributes;
    using Core.Controls.Api;
    using Core.Controls.Api.Attributes;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Controls.Layout;
    using Peldevio.ApplicationFramework.Interfaces;

	[ControlMetadata( typeof( Picture ), DefaultWidth = 0, DefaultHeight = 0, DisplayName = "PictureObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\uF489", Priority = 20, IsKeyPanelType = true )]
	[HelpID("objects.html#picture-object")]
	[MappedCFType(typeof(PictureCF))]
	[MappedCFProperty("Visibility", "Visible")]
	[MappedCFProperty("IsEnabled", "Enabled")]
	[MappedCFEvent("MouseEnter", "MouseEnter")]
	[MappedCFEvent("MouseLeave", "MouseLeave")]
	[MappedCFEvent("MouseUp", "MouseUp")]
	[MappedCFEvent("MouseDown", "MouseDown")]
	[ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.SymbolDesigner, ControlsIde")]
	[RibbonDefaultContext("General")]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Picture.PictureViewModel, ControlsIde", SortOrder = 1)]
	[SymbolPickerState(IsSupportingComponentLibrary = true, IsSupportingBrowseFile = true, IsSupportingProjectPictures = true)]
    public class Picture : SymbolBase, INotifyPropertyChanged
    {
		#region Fields and Properties

		/// <summary>
		/// Registered in the static constructor as an added owner of ContentControl's Content
		/// property; it holds the vector element and is null when a bitmap is shown.
		/// </summary>
		public static readonly DependencyProperty ContentProperty;
		// The visual states the picture goes to for vector and bitmap content; no template here names them, so each is its own name.
		private const string StretchFalseVisualStateName = nameof(StretchFalseVisualStateName);
		private const string StretchTrueVisualStateName = nameof(StretchTrueVisualStateName);
		/// <summary>
		/// Backs the explicitly implemented PropertyChanged event, which is raised only for
		/// OriginalWidth and OriginalHeight.
		/// </summary>
		private readonly NotifyPropertyChangedHelper propertyChangedHelper;
		/// <summary>
		/// The vector element's own size, captured before SetPicture clears its Width and Height to
		/// NaN; it is read only while Content is non-null.
		/// </summary>
		private double vectorSymbolWidth;
		private double vectorSymbolHeight;

		static Picture()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Picture), new FrameworkPropertyMetadata(typeof(Picture)));

			// Pictures default to stretching, unlike the inherited default.
			StretchProperty.OverrideMetadata(typeof(Picture), new FrameworkPropertyMetadata(true));

			ContentProperty = ContentControl.ContentProperty.AddOwner(typeof(Picture));
		}

		public Picture()
		{
			this.propertyChangedHelper = new NotifyPropertyChangedHelper(this);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double OriginalWidth
		{
			get
			{
				// Vector content takes precedence over any bitmap; with no content, a 640x480
				// bitmap gives 640, and no bitmap at all gives 0.
				if (this.Content != null)
				{
					return this.vectorSymbolWidth;
				}
				if (this.BitmapSource == null)
				{
					return 0;
				}
				return this.BitmapSource.PixelWidth;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double OriginalHeight
		{
			get
			{
				if (this.Content != null)
				{
					return this.vectorSymbolHeight;
				}
				if (this.BitmapSource == null)
				{
					return 0;
				}
				return this.BitmapSource.PixelHeight;
			}
		}

		[Browsable(true)]
		[Category("PropertyCategory_Picture")]
		[DisplayName("Property_PictureName")]
		[PeldevioPropertyEditor( "Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ButtonSymbolsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" )]
		public override string SymbolName
		{
			get
			{
				return base.SymbolName;
			}
			set
			{
				base.SymbolName = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Content
		{
			get
			{
				return this.GetValue(ContentProperty);
			}
			set
			{
				this.SetValue(ContentProperty, value);
			}
		}

		#endregion Fields and Properties


		#region Methods

		public override void OnApplyTemplate()
		{
			// Reapplies the picture so the visual state switch happens once the template exists.
			this.SetPicture(this.SymbolName);
			base.OnApplyTemplate();
		}

		protected override void ResetSize()
		{
			if (Content != null)
			{
				// A vector symbol without an explicit size reports NaN, in which case the current
				// Width or Height is kept.
				if (!double.IsNaN(this.OriginalWidth))
				{
					Width = this.OriginalWidth;
				}
				if (!double.IsNaN(this.OriginalHeight))
				{
					Height = this.OriginalHeight;
				}
			}
			else
			{
				base.ResetSize();
			}

			// Runs on both branches, so a reset never leaves the picture larger than the target
			// screen.
			ResizePictureToFitScreenSizeIfNeeded();
		}

		private void ResizePictureToFitScreenSizeIfNeeded()
		{
			Size screenSize = TargetScreenSize;
			ILayoutObjectAdapter layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(this);

			// Width and height are checked separately, and the height is read after any width
			// resize; e.g. 1200x800 on a 1000x1000 screen triggers only the width Resize call.
			if (layoutObjectAdapter.Width > screenSize.Width)
			{
				layoutObjectAdapter.Resize(screenSize.Width, 0, Corner.LeftTop);
			}

			if (layoutObjectAdapter.Height > screenSize.Height)
			{
				layoutObjectAdapter.Resize(0, screenSize.Height, Corner.LeftTop);
			}
		}

        private Size TargetScreenSize
        {
            get
            {
                // Each lookup step that yields null falls back to a 1000 by 1000 size, so resizing
                // still has a bound without a target.
                var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (targetService == null)
                {
                    return new Size(1000, 1000);
                }

                var targetInfo = targetService.CurrentTargetInfo;
                if (targetInfo == null)
                {
                    return new Size(1000, 1000);
                }

                var terminal = targetInfo.TerminalDescription.CastTo<ITerminal>();
                if (terminal == null)
                {
                    return new Size(1000, 1000);
                }

                return terminal.ScreenSize;
            }
        }

        private void SetPicture(string symbolName)
        {
			// A vector symbol wins; only when none is found is the name resolved as an image.
			var element = SymbolService.GetVectorSymbol(symbolName);
			if (element != null)
			{
				// Stored before the NaN assignments below, which would otherwise lose the natural
				// size.
				this.vectorSymbolWidth = element.Width;

				this.vectorSymbolHeight = element.Height;

				element.VerticalAlignment = VerticalAlignment.Center;
				element.HorizontalAlignment = HorizontalAlignment.Center;
				// NaN size lets the element follow the control's size, centred by the alignments
				// above.
				element.Width = double.NaN;
				element.Height = double.NaN;

				Viewbox viewBox = element as Viewbox;

				if (viewBox != null)
				{
					// A Viewbox is set to fill in both directions so the vector art stretches with
					// the control.
					viewBox.Stretch = System.Windows.Media.Stretch.Fill;
					viewBox.StretchDirection = StretchDirection.Both;
				}
				// Only one of Source and Content is ever set, so OriginalWidth/OriginalHeight and
				// the template see a single representation.
				Source = null;
				Content = element;
				VisualStateManager.GoToState(this, StretchFalseVisualStateName, true);
			}
			else
			{
				Content = null;
				Source = GetImageSource(symbolName);
				VisualStateManager.GoToState(this, StretchTrueVisualStateName, true);
			}

			// The size properties are computed, not dependency properties, so bindings learn of
			// the change only through these notices.
			propertyChangedHelper.FirePropertyChanged(() => OriginalWidth);
			propertyChangedHelper.FirePropertyChanged(() => OriginalHeight);
		}

		public override void EndInit()
		{
			this.SetPicture(this.SymbolName);
			base.EndInit();
		}

		protected override void SymbolNameChanged(string oldName, string newName)
		{
			// While initializing, the name may change several times; EndInit applies the final one
			// once.
			if (this.IsInitializing)
			{
				return;
			}
			this.SetPicture(newName);
		}

		#endregion Methods


		#region INotifyPropertyChanged Members

		/// <summary>
		/// Subscribers are stored on the helper rather than on this class.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				this.propertyChangedHelper.PropertyChanged += value;
			}
			remove
			{
				this.propertyChangedHelper.PropertyChanged -= value;
			}
		}

		#endregion
	}
}
