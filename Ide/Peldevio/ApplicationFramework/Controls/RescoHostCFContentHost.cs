/*
 * Hosts a RescoHostCF control and translates WPF property changes into that control's own values.
 * Border brush and foreground become colors, background becomes a converted brush, and border
 * thickness becomes an integer. Each handler lets the base class run first, stops if the hosted
 * control is disposed, writes the value and then invalidates. Content size is scaled by screen DPI
 * outside the designer.
 */
namespace Peldevio.ApplicationFramework.Controls
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Linq.Expressions;
	using System.Security;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Forms;
	using Common;
	using Common.Converters;
	using Common.Utilities;
	using Core.Api.Service;
	using Core.Controls.Api.Designer;
	using Controls;
    using Interfaces;

	public class RescoHostCFContentHost : ThirdPartyHostCFContentHost
	{
		static RescoHostCFContentHost()
		{
			// Calling a static member of the base class runs its static constructor first, before
			// this class overrides the Background metadata.
			ThirdPartyControlContentHost.ForceStaticConstructor();
			// Sets the default background to a vertical gradient, white at the top and gray at the
			// bottom, because the points (0,0) and (0,1) lie in relative coordinates.
			System.Windows.Controls.Control.BackgroundProperty.OverrideMetadata(typeof(RescoHostCFContentHost),
				new FrameworkPropertyMetadata(new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Colors.White, System.Windows.Media.Colors.Gray, new System.Windows.Point(0, 0), new System.Windows.Point(0, 1))));
		}

		/// <summary>
		/// The empty body means a call to this method only triggers this type's static constructor.
		/// </summary>
		protected static void ForceStaticConstructor()
		{
		}

		protected override System.Windows.Size ContentSize
		{
			get
			{
				// The getter returns the hosted size as stored, with no scaling undone. At 144
				// DPI, setting 100x40 stores 150x60, and that is what reading the property then
				// returns.
				return new System.Windows.Size(m_HostedControl.Width, m_HostedControl.Height);
			}

			set
			{
				// Design mode keeps the factor at one, so the hosted control is sized in units in
				// the designer.
				float scaleFactor = 1;
				if (!PeldevioDesignerProperties.IsInDesignMode)
				{
					// The DPI is read from a Graphics object for the desktop window handle. The
					// int casts below truncate, so 33 at a factor of 1.25 gives 41, not 41.25.
					scaleFactor = Graphics.FromHwnd(IntPtr.Zero).DpiX / 96f;
				}

				m_HostedControl.Size = new System.Drawing.Size((int)(value.Width * scaleFactor), (int)(value.Height * scaleFactor));

				InvalidateDesignTimeBitmap();
			}
		}

		private RescoHostCF RescoControl
		{
			// The cast throws if the hosted control is not a RescoHostCF.
			get { return (RescoHostCF)HostedControl; }
		}

		protected override void InitializeHostedControlDefaultValues()
		{
			base.InitializeHostedControlDefaultValues();

			// A metadata default does not raise a change callback. Invoking it here pushes the
			// default gradient into the hosted control.
			InvokePropertyChangedCallback(System.Windows.Controls.Control.BackgroundProperty);
		}

		[DisplayName("Property_TouchScrollSensitivity")]
		public virtual int TouchScrollSensitivity
		{
			get
			{
				return RescoControl.TouchScrollSensitivity;
			}

			set
			{
				// The value is assigned and change is notified only when the value differs, so
				// setting the same value raises nothing.
				if (RescoControl.TouchScrollSensitivity != value)
				{
					RescoControl.TouchScrollSensitivity = value;
					this.FirePropertyChanged(() => TouchScrollSensitivity);
				}
			}
		}

		protected override void OnBorderBrushChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnBorderBrushChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			this.SetColorProperty(RescoControl, args.NewValue, (r, color) => r.BorderColor = color);
		}

		protected override void OnBorderThicknessChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnBorderThicknessChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			// Only the left edge is used, so Thickness(2,4,2,4) gives 2. Convert.ToInt32 rounds
			// half to even, turning both 1.5 and 2.5 into 2.
			Thickness thickness = (Thickness)args.NewValue;

			RescoControl.BorderThickness = System.Convert.ToInt32(thickness.Left);
			Invalidate();
		}

		protected override void OnForegroundChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnForegroundChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			this.SetColorProperty(RescoControl, args.NewValue, (r, color) => r.Foreground = color);
		}

		protected override void OnBackgroundChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnBackgroundChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			this.SetBrushProperty(RescoControl, args.NewValue, (r, brush) => r.Background = brush);
		}

		protected void SetColorProperty<THostedControlType>(THostedControlType hostedObject, object brush,
			Action<THostedControlType, System.Drawing.Color> actionCF)
		{
			// A null brush or any brush that is not solid, such as a gradient, becomes
			// Color.Empty.
			var solidColorBrush = brush as System.Windows.Media.SolidColorBrush;

			actionCF(hostedObject,
				solidColorBrush == null ? System.Drawing.Color.Empty : ColorConverterFX.ConvertFromFXColor(solidColorBrush.Color));

			Invalidate();
		}

		protected void SetBrushProperty<THostedControlType>(THostedControlType hostedObject, object brush,
			Action<THostedControlType, Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF> actionCF)
		{
			var brushFX = brush as System.Windows.Media.Brush;

			// A null value or one that is not a Brush returns before the action runs and without
			// invalidating, so the hosted background stays as it was.
			if (brushFX == null)
			{
				return;
			}

			actionCF(hostedObject, brushFX.ConvertToBrushCF());

			Invalidate();
		}
	}
}
