using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Interfaces;
using Orientation = System.Windows.Controls.Orientation;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// Base-class for LinearMeter. Used to allow more control over style-generation.
	/// This is needed by cloning.
	/// </summary>
	[NonRenderableTemplatePart("PART_TextScale")]
	[NonRenderableTemplatePart("PART_MajorScaleFirst")]
	[NonRenderableTemplatePart("PART_MajorScaleSecond")]
	[NonRenderableTemplatePart("PART_MinorScaleFirst")]
	[NonRenderableTemplatePart("PART_MinorScaleSecond")]
	[MappedCFProperty("FontSize", "FontSizePixels")]
	[MappedCFProperty("FontWeight", "Bold")]
	[MappedCFProperty("FontStyle", "Italic")]
	public abstract class LinearMeterBase : Meter, IRenderableCondition
	{
		/// <summary>
		/// Identifies the <see cref="Orientation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty =
			StackPanel.OrientationProperty.AddOwner(typeof(LinearMeterBase),
				new FrameworkPropertyMetadata(Orientation.Horizontal));

		/// <summary>
		/// These stay null until OnApplyTemplate runs. They also stay null when the template lacks
		/// a part or holds an element of another type.
		/// </summary>
		private TextScale m_TextScale;
		private MajorScale m_MajorScaleFirst;
		private MajorScale m_MajorScaleSecond;
		private MinorScale m_MinorScaleFirst;
		private MinorScale m_MinorScaleSecond;

		/// <summary>
		/// These names must match the template parts and the NonRenderableTemplatePart attributes
		/// on this class. Rename them together.
		/// </summary>
		private const string TextScalePartName = "PART_TextScale";
		private const string MajorScaleFirstPartName = "PART_MajorScaleFirst";
		private const string MinorScaleFirstPartName = "PART_MinorScaleFirst";
		private const string MajorScaleSecondPartName = "PART_MajorScaleSecond";
		private const string MinorScaleSecondPartName = "PART_MinorScaleSecond";

		/// <summary>
		/// Gets or sets a value indicating whether the LinearMeter is to be arranged horizontally or vertically.
		/// </summary>
		[DisplayName(nameof(Localization.Property_Orientation))]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.OrientationEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public Orientation Orientation
		{
			get => (Orientation) GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		/// <summary>  
		/// Gets or sets maximum value of meter.  
		/// </summary>  
		[IsBindable(BindableTargets.Both)]
		public override double Maximum
		{
			get => base.Maximum;
			set => base.Maximum = value;
		}

		/// <summary>  
		/// Gets or sets minimum value of meter.  
		/// </summary>  
		[IsBindable(BindableTargets.Both)]
		public override double Minimum
		{
			get => base.Minimum;
			set => base.Minimum = value;
		}

		/// <summary>  
		/// Gets or sets number of major ticks.  
		/// </summary>  
		[IsBindable(BindableTargets.Both)]
		public override int MajorTickCount
		{
			get => base.MajorTickCount;
			set => base.MajorTickCount = value;
		}

		/// <summary>  
		/// Gets or sets number of minor ticks.  
		/// </summary>  
		[IsBindable(BindableTargets.Both)]
		public override int MinorTickCount
		{
			get => base.MinorTickCount;
			set => base.MinorTickCount = value;
		}

		/// <summary>
		/// Called when [apply template].
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The `as` casts turn a missing or wrongly typed part into null instead of throwing.
			// The margin getters then pass that null on to GetMargin.
			m_TextScale = GetTemplateChild("PART_TextScale") as TextScale;
			m_MajorScaleFirst = GetTemplateChild("PART_MajorScaleFirst") as MajorScale;
			m_MajorScaleSecond = GetTemplateChild("PART_MajorScaleSecond") as MajorScale;
			m_MinorScaleFirst = GetTemplateChild("PART_MinorScaleFirst") as MinorScale;
			m_MinorScaleSecond = GetTemplateChild("PART_MinorScaleSecond") as MinorScale;
		}

		/// <summary>
		/// Gets or sets the margin of the TextScale element
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Thickness TextScaleMargin
		{
			// Assignments are discarded, so the value always comes from the template part. Before
			// the template is applied, the argument is null.
			get => GetMargin(m_TextScale);
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		/// <summary>
		/// Gets or sets the margin of the MajorScaleFirst element
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Thickness MajorScaleMarginFirst
		{
			get => GetMargin(m_MajorScaleFirst);
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		/// <summary>
		/// Gets or sets the margin of the MajorScaleSecond element
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Thickness MajorScaleMarginSecond
		{
			get => GetMargin(m_MajorScaleSecond);
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		/// <summary>
		/// Gets or sets the margin of the MinorScaleFirst element
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Thickness MinorScaleMarginFirst
		{
			get => GetMargin(m_MinorScaleFirst);
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		/// <summary>
		/// Gets or sets the margin of the MinorScaleSecond element
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Thickness MinorScaleMarginSecond
		{
			get => GetMargin(m_MinorScaleSecond);
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		#region Renderable conditions implementation

		/// <summary>
		/// This function helps determine if the meter is a simple meter, or a meter with bindings
		/// in order to be able to determine which text scale changed, if any, to use when serializing.
		/// </summary>
		/// <returns>True if bound, false if not.</returns>
		private bool HasBindings()
		{
			// Any one of the four properties being bound counts as bound. Only bindings set on
			// this element are seen. A MultiBinding or PriorityBinding gives another expression
			// type, for which this returns null, so it is not counted.
			if (BindingOperations.GetBindingExpression(this, MaximumProperty) != null)
			{
				return true;
			}

			if (BindingOperations.GetBindingExpression(this, MinimumProperty) != null)
			{
				return true;
			}

			if (BindingOperations.GetBindingExpression(this, MajorTickCountProperty) != null)
			{
				return true;
			}

			if (BindingOperations.GetBindingExpression(this, MinorTickCountProperty) != null)
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// Only the five scale parts depend on bindings, and any other part name always renders.
        /// When a range or tick count is bound, the scale parts are not rendered.
        /// </summary>
        private bool ShouldRenderPart(string templatePartName)
        {
            switch (templatePartName)
            {
                case "PART_TextScale":
                case "PART_MajorScaleFirst":
                case "PART_MinorScaleFirst":
                case "PART_MajorScaleSecond":
                case "PART_MinorScaleSecond":
                    {
                        return !HasBindings();
                    }
            }
            return true;
        }

        /// <summary>
        /// The explicit implementation keeps ShouldRender off the meter's public members. Callers
        /// reach it only through IRenderableCondition.
        /// </summary>
        bool IRenderableCondition.ShouldRender(string templatePartName)
        {
            return ShouldRenderPart(templatePartName);
        }

		#endregion
	}
}
