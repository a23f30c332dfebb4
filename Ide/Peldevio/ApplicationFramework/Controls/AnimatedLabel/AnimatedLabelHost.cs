/*
 * Mirrors designer-side dependency properties of an animated label onto a hosted
 * AnimatedLabelHostCF instance, which the constructor creates and HostedCF casts back from
 * HostedControl. The static constructor registers each property with a change callback. Each
 * callback returns early once the hosted control is disposed, and otherwise copies the new value
 * into HostedCF and raises a property-changed notification. InitializeHostedControlDefaultValues
 * replays two of these callbacks so the hosted control receives the defaults. Animation is started
 * or stopped only through IHibernation activation and Dispose, and never while the designer is in
 * design mode.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.AnimatedLabel
{
	[DisablePhotographing]
	[ControlMetadata(
		typeof(AnimatedLabelHost),
		DefaultWidth = 200,
		DefaultHeight = 40,
		DisplayName = "AnimatedLabelObject",
		GroupName = "ObjectsGalleryGroupNameHmiControls",
		FontIconUniCodeCharacter = "\udb81\udfd2",
		Priority = ControlPriority.ObjectLibraryPanel_KeyPanel,
		IsKeyPanelType = true)]
	[MappedCFType(typeof(AnimatedLabelHostCF))]
	[ScriptAdapter(typeof(AnimatedLabelAdapter))]
	[HelpID("objects.html#animated-label-object")]
	[RibbonDefaultContext("General")]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AnimatedLabel.AnimatedLabelViewModel, ControlsIde", SortOrder = 1)]
	public class AnimatedLabelHost : RescoHostCFContentHost, IHibernation
	{
		/// <summary>
		/// Overridden only to hide the inherited property from the property grid and serialization;
		/// get and set pass straight to the base.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int TouchScrollSensitivity
		{
			get
			{
				return base.TouchScrollSensitivity;
			}
			set
			{
				base.TouchScrollSensitivity = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MultiLine
		{
			// Read-only and always true; hidden from the grid, so it cannot be edited or
			// serialized.
			get { return true; }
		}

		[DisplayName("Property_Text")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[LocalizableAttribute(true)]
		[IsBindable(BindableTargets.Get | BindableTargets.Set)]
		public string Text
		{
			// Reads and writes the shared Label.TextProperty, which the static constructor adds
			// this type to via AddOwner, so both types use the same property identity.
			get { return (string)GetValue(Peldevio.ApplicationFramework.Controls.Label.TextProperty); }
			set { SetValue(Peldevio.ApplicationFramework.Controls.Label.TextProperty, value); }
		}

		public static readonly DependencyProperty IsAnimatedProperty;
		[DisplayName("Property_IsAnimated")]
		[IsBindable(BindableTargets.Get | BindableTargets.Set)]
		public bool IsAnimated
		{
			get { return (bool)GetValue(IsAnimatedProperty); }
			set { SetValue(IsAnimatedProperty, value); }
		}

		/// <summary>
		/// Holds an int rather than the AnimationSpeed enum, so CoerceAnimationSpeedValue can
		/// range-check it numerically.
		/// </summary>
		public static readonly DependencyProperty AnimationSpeedProperty;
		[DisplayName("Property_AnimationSpeed")]
		public int AnimationSpeed
		{
			get { return (int)GetValue(AnimationSpeedProperty); }
			set { SetValue(AnimationSpeedProperty, value); }
		}

		public static readonly DependencyProperty AnimationDirectionProperty;
		[DisplayName("Property_AnimationDirection")]
		public AnimationDirection AnimationDirection
		{
			get { return (AnimationDirection)GetValue(AnimationDirectionProperty); }
			set { SetValue(AnimationDirectionProperty, value); }
		}

		static AnimatedLabelHost()
		{
			// Owner metadata gives Text an empty-string default on this type and routes its
			// changes to OnTextChanged.
			var metadata = new FrameworkPropertyMetadata(string.Empty, OnTextChanged);

			Peldevio.ApplicationFramework.Controls.Label.TextProperty.AddOwner(typeof(AnimatedLabelHost), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsAnimatedChanged);
			IsAnimatedProperty = DependencyProperty.Register("IsAnimated", typeof(bool), typeof(AnimatedLabelHost), metadata);

			// The default is the Middle enum member cast to int; every assigned value then passes
			// through the 1..42 coercion.
			metadata = new FrameworkPropertyMetadata(
				(int)Peldevio.ApplicationFramework.Controls.AnimationSpeed.Middle,
				OnAnimationSpeedChanged,
				CoerceAnimationSpeedValue);
			AnimationSpeedProperty = DependencyProperty.Register("AnimationSpeed", typeof(int), typeof(AnimatedLabelHost), metadata);

			metadata = new FrameworkPropertyMetadata(AnimationDirection.LeftToRight, OnAnimationDirectionChanged);
			AnimationDirectionProperty = DependencyProperty.Register("AnimationDirection", typeof(AnimationDirection), typeof(AnimatedLabelHost), metadata);
		}

		public AnimatedLabelHost()
		{
			HostedControl = new AnimatedLabelHostCF();
			BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
			BorderThickness = new Thickness(12);
			Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
		}

		/// <summary>
		/// Throws InvalidCastException if HostedControl ever holds something other than an
		/// AnimatedLabelHostCF.
		/// </summary>
		private AnimatedLabelHostCF HostedCF
		{
			get { return (AnimatedLabelHostCF)HostedControl; }
		}

		protected override void InitializeHostedControlDefaultValues()
		{
			base.InitializeHostedControlDefaultValues();
			// Invoke the property changed event, for setting values to HostedCF
			InvokePropertyChangedCallback(IsAnimatedProperty);
			InvokePropertyChangedCallback(AnimationSpeedProperty);
		}

		/// <summary>
		/// Rejects an out-of-range value by returning the current AnimationSpeed, so the old value
		/// stays in place. For example, if the speed is 10, setting 0 or 50 leaves 10, while
		/// setting 42 is accepted.
		/// </summary>
		private static object CoerceAnimationSpeedValue(DependencyObject d, object baseValue)
		{
			var labelKeyControlHost = (AnimatedLabelHost)d;
			int value = (int)baseValue;

			if (value < 1)
			{
				return labelKeyControlHost.AnimationSpeed;
			}

			if (value > 42)
			{
				return labelKeyControlHost.AnimationSpeed;
			}

			return baseValue;
		}

		/// <summary>
		/// Called when [is animating changed].
		/// </summary>
		private static void OnIsAnimatedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var textKeyControlHost = (AnimatedLabelHost)dependencyObject;
			// After disposal only the dependency property value changes; the hosted control is not
			// touched.
			if (textKeyControlHost.IsHostedControlDisposed)
			{
				return;
			}

			// Any exception from the hosted setter is swallowed, so Invalidate and the
			// notification below still run.
			try
			{
				textKeyControlHost.HostedCF.IsAnimated = (bool)e.NewValue;
			}
			catch (Exception)
			{
			}

			textKeyControlHost.Invalidate();
			textKeyControlHost.FirePropertyChanged(() => textKeyControlHost.IsAnimated);
		}

		/// <summary>
		/// Updates the hosted control when Text property has changed.
		/// </summary>
		private static void OnTextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var textKeyControlHost = (AnimatedLabelHost)dependencyObject;
			if (textKeyControlHost.IsHostedControlDisposed)
			{
				return;
			}

			textKeyControlHost.HostedCF.Text = (string)e.NewValue;
			textKeyControlHost.Invalidate();
			textKeyControlHost.FirePropertyChanged(() => textKeyControlHost.Text);
		}

		/// <summary>
		/// Updates the hosted control when AnimationSpeed property has changed.
		/// </summary>
		private static void OnAnimationSpeedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var textKeyControlHost = (AnimatedLabelHost)dependencyObject;
			if (textKeyControlHost.IsHostedControlDisposed)
			{
				return;
			}

			// The value has already been coerced to 1..42 before it reaches the hosted control.
			textKeyControlHost.HostedCF.AnimationSpeed = (int)e.NewValue;
			textKeyControlHost.FirePropertyChanged(() => textKeyControlHost.AnimationSpeed);
		}

		/// <summary>
		/// Updates the hosted control when AnimateDirection property has changed.
		/// </summary>
		private static void OnAnimationDirectionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			((AnimatedLabelHost)dependencyObject).OnAnimationDirectionChanged((AnimationDirection)e.NewValue);
		}

		/// <summary>
		/// Called when [animate direction changed].
		/// </summary>
		private void OnAnimationDirectionChanged(AnimationDirection direction)
		{
			// Compares against the hosted control's current value rather than e.OldValue, so no
			// notification is raised when HostedCF already has this direction.
			if (HostedCF.AnimationDirection == direction)
			{
				return;
			}

			HostedCF.AnimationDirection = direction;
			FirePropertyChanged(() => AnimationDirection);
		}

		private void StartAnimation()
		{
			// Do not show any Animation in Key Pad defining time
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}

			// Reached only outside design mode, and only when called from OnActivated while
			// IsAnimated is true.
			HostedCF.StartAnimation();
		}

		private void StopAnimation()
		{
			// Do not show any Animation in Key Pad defining time
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}

			HostedCF.StopAnimation();
		}

		protected override void Dispose(bool disposing)
		{
			// Runs before base.Dispose, while HostedCF can still be reached through HostedControl.
			StopAnimation();
			base.Dispose(disposing);
		}

		#region IHibernation members

		void IHibernation.OnDeactivated()
		{
			// IsAnimated itself is left unchanged, so a later OnActivated sees it still true and
			// restarts the animation.
			if (IsAnimated)
			{
				StopAnimation();
			}
		}

		void IHibernation.OnActivated()
		{
			// Nothing starts if IsAnimated is false; turning IsAnimated on updates only
			// HostedCF.IsAnimated and does not call StartAnimation.
			if (IsAnimated)
			{
				StartAnimation();
			}
		}

		#endregion
	}
}
