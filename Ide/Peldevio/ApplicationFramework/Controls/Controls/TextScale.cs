/*
 * Draws a scale whose ticks are text labels: CreateTick supplies TickText instances, and each
 * render first recomputes every label from Minimum and the step between ticks. Values go up in
 * tick order, or down from the last index when RightToLeft is set, which is its default. Each
 * value prints as-is or rounded, and on a full-circle scale the Maximum label is blanked.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Shapes;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
  /// <summary>
  /// MajorScale variation that produces numbers rather than marks.
  /// </summary>
  public class TextScale : MajorScale
  {
    #region Static Values

    public static readonly DependencyProperty ScaleTextRotationProperty;
    public static readonly DependencyProperty LargestMarginProperty;
    public static readonly DependencyProperty RightToLeftProperty;
    public static readonly DependencyProperty NoRoundingProperty;

    static TextScale()
    {
      // The three properties registered here use AffectsRender, so changing them triggers OnRender
      // and with it a new UpdateValues pass.
      var metaData = 
        new FrameworkPropertyMetadata(TickRotation.NoRotation, FrameworkPropertyMetadataOptions.AffectsRender);

      ScaleTextRotationProperty = 
        DependencyProperty.Register("ScaleTextRotation", typeof(TickRotation), typeof(TextScale), metaData);

      LargestMarginProperty = 
        TextLinearPanel.LargestMarginProperty.AddOwner(typeof (TextScale));

      metaData = 
        new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender);

      RightToLeftProperty = 
        DependencyProperty.Register("RightToLeft", typeof(bool), typeof(TextScale), metaData);

      metaData = 
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender);

      NoRoundingProperty = 
        DependencyProperty.Register("NoRounding", typeof(bool), typeof(TextScale), metaData);
    }

    #endregion

    #region Properties

    public bool RightToLeft
    {
      get { return (bool)GetValue(RightToLeftProperty); }
      set { SetValue(RightToLeftProperty, value); }
    }

    public bool NoRounding
    {
      get { return (bool)GetValue(NoRoundingProperty); }
      set { SetValue(NoRoundingProperty, value); }
    }

    public TickRotation ScaleTextRotation
    {
      get { return (TickRotation)GetValue(ScaleTextRotationProperty); }
      set { SetValue(ScaleTextRotationProperty, value); }
    }

    public double LargestMargin
    {
      get { return (double)GetValue(LargestMarginProperty); }
      set { SetValue(LargestMarginProperty, value); }
    }



    protected double StepValue
    {
      get
      {
        // This is the spacing between adjacent tick values, with ticks at both ends: Minimum 0,
        // Maximum 100 and 11 ticks give a step of 10.
        return (Maximum - Minimum) / (TotalTickCount - 1);
      }
    }

    #endregion

    #region Methods

    protected override Tick CreateTick()
    {
      return new TickText();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      // Labels are refreshed before the base drawing so the render shows text for the current
      // range and direction.
      UpdateValues();

      base.OnRender(drawingContext);
    }

    /// <summary>
    /// Adds the tick marks to the panel
    /// </summary>
    protected override void AddTicks()
    {
      base.AddTicks();

      //update text value
      InvalidateVisual();
    }

    /// <summary>
    /// Updates the values for each tickmark.
    /// </summary>
    protected virtual void UpdateValues()
    {
      double stepValue = StepValue;
      int i = 0;
      int inc = 1;

      // Counting down makes the first tick show the highest value: with 11 ticks over 0 to 100, it
      // gets index 10 and reads 100.
      if (RightToLeft)
      {
        i = m_Ticks.Count - 1;
        inc = -1;
      }

      foreach (TickText tick in m_Ticks)
      {
        double tickValue = Minimum + (i * stepValue);
        
        tick.Text = string.Empty;

        SetTickText(tick, tickValue);

        i += inc;
      }
    }

    private void SetTickText(TickText tick, double val)
    {
      if (IsFullCircle)
      {
        // On a full circle the last tick lands on the first, so the Maximum label is dropped to
        // keep one label per spot.
        if (val.Equals(Maximum))
        {
          tick.Text = string.Empty;

          return;
        }
      }

      if (NoRounding)
      {
        tick.Text = val.ToString();

        return;
      }

      // Convert.ToInt32 rounds ties to even, so 2.5 prints 2 and 3.5 prints 4, and it throws
      // OverflowException outside the int range.
      tick.Text = Convert.ToInt32(val).ToString();
    }

    private bool IsFullCircle
    {
      get
      {
        // A sweep within one degree of 0 or ±360 counts: StartAngle -90 and EndAngle 270 differ by
        // 360.
        return Math.Abs(EndAngle - StartAngle) <= 1 || 
          Math.Abs(EndAngle - StartAngle - 360) <= 1 || 
          Math.Abs(EndAngle - StartAngle + 360) <= 1;
      }
    }

    #endregion
  }
}
