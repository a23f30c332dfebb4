/*
 * Serves as an abstract base that maps WPF font and appearance properties onto a hosted
 * ThirdPartyHostCF, pairing the names through the MappedCFProperty attributes. Each font change
 * handler calls the base first, stops if the hosted control is disposed, converts the new value
 * and invalidates. BeginInit and EndInit are forwarded to the hosted control in nested order.
 */
namespace Peldevio.ApplicationFramework.Controls
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows;
	using System.Windows.Media;
	using Common;
	using Core.Component.Api.ComponentModel;
	using Core.Controls.Api.Attributes;
	using Peldevio.ApplicationFramework.Attributes;
	using Core.Controls.Api.Mappings;
	using Controls;
    using Interfaces;

    [MappedCFProperty("FontWeight", "IsBold")]
	[MappedCFProperty("FontStyle", "IsItalic")]
	[MappedCFProperty("FontFamily", "FontName")]
	[MappedCFProperty("FontSize", "FontSize")]
	[MappedCFProperty("BorderBrush", "BorderColor")]
	public abstract class ThirdPartyHostCFContentHost : ThirdPartyControlContentHost
	{
		static ThirdPartyHostCFContentHost()
		{
			ForceStaticConstructor();
		}

		private ThirdPartyHostCF ThirdPartyHostCF
		{
			get { return (ThirdPartyHostCF)HostedControl; }
		}

		[Browsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public bool IsHostedControlDisposed
		{
			get
			{
				var control = HostedControl;
				// A missing hosted control counts as not disposed, so the change handlers do not
				// stop early for it.
				return control == null ? false : control.IsDisposed;
			}
		}


		[Browsable(false)]
		public override string StyleName
		{
			get { return base.StyleName; }
			set { base.StyleName = value; }
		}

		/// <summary>
		/// These overrides only attach category and bindability attributes; their behaviour is the
		/// base's.
		/// </summary>
		[CategoryAttribute("PropertyCategory_Appearance"), IsBindable(BindableTargets.InTransactions | BindableTargets.NotInTransactions)]
		public override Brush Foreground
		{
			get { return base.Foreground; }
			set { base.Foreground = value; }
		}

		[CategoryAttribute("PropertyCategory_Appearance"), IsBindable(BindableTargets.InTransactions | BindableTargets.NotInTransactions)]
		public override Brush Background
		{
			get { return base.Background; }
			set { base.Background = value; }
		}

		[CategoryAttribute("PropertyCategory_Appearance"), IsBindable(BindableTargets.InTransactions | BindableTargets.NotInTransactions)]
		public override Brush BorderBrush
		{
			get { return base.BorderBrush; }
			set { base.BorderBrush = value; }
		}

		protected override void OnFontFamilyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnFontFamilyChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			// FontFamily.ToString returns the family's source name, for example "Segoe UI".
			ThirdPartyHostCF.FontName = ((System.Windows.Media.FontFamily)args.NewValue).ToString();
			Invalidate();
		}

		protected override void OnFontSizeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnFontSizeChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			ThirdPartyHostCF.FontSize = System.Convert.ToSingle(args.NewValue);
			Invalidate();
		}

		protected override void OnFontWeightChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnFontWeightChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			// Any weight other than Normal counts as bold, so Light or Thin also sets IsBold to
			// true.
			ThirdPartyHostCF.IsBold = (FontWeight)args.NewValue != FontWeights.Normal;
			Invalidate();
		}

		protected override void OnFontStyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			base.OnFontStyleChanged(dependencyObject, args);

			if (IsHostedControlDisposed)
			{
				return;
			}

			// Oblique sets IsItalic as well as Italic does.
			ThirdPartyHostCF.IsItalic = (FontStyle)args.NewValue != FontStyles.Normal;
			Invalidate();
		}

		public override void BeginInit()
		{
			// The base begins before the hosted control, and EndInit ends the hosted control
			// before the base, so the two init scopes nest.
			base.BeginInit();

			// A hosted control that does not implement ISupportInitialize is skipped.
			var ise = HostedControl as ISupportInitialize;
			if (ise != null)
			{
				ise.BeginInit();
			}
		}

		public override void EndInit()
		{
			var ise = HostedControl as ISupportInitialize;
			if (ise != null)
			{
				ise.EndInit();
			}
			base.EndInit();
		}
	}
}
