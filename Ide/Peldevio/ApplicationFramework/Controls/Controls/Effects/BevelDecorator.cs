/*
 * Wraps one child element and keeps a BevelVisual as an extra visual child in its own
 * VisualCollection, so the bevel sits in the visual tree beside the content. The child, when
 * present, is visual index 0 and the bevel follows it. Hit tests report the child and return null
 * when there is none. BevelEffectInfo is shared with BevelVisual by adding this type as an owner
 * of the same dependency property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Bevel;

namespace Peldevio.ApplicationFramework.Controls.Controls.Effects
{
  public class BevelDecorator : Decorator
  {
    #region Private fields

    /// <summary>
    /// Holds the BevelVisual; creating it with this decorator as parent places added visuals in
    /// this element's visual tree.
    /// </summary>
    readonly VisualCollection m_visuals;

    #endregion

    #region Constructor

    public BevelDecorator()
    {
      m_visuals = new VisualCollection(this);

      var visualChild = new BevelVisual();
      m_visuals.Add(visualChild);
    }

    #endregion

    #region Properties
    public static readonly DependencyProperty BevelEffectInfoProperty;

    static BevelDecorator()
    {
      // AddOwner reuses BevelVisual's registered property, so both types store values under one
      // property identity.
      BevelEffectInfoProperty = BevelVisual.BevelEffectInfoProperty.AddOwner(
          typeof(BevelDecorator), new UIPropertyMetadata(null, OnBevelEffectInfoChanged));

    }

    private static void OnBevelEffectInfoChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
    }

    public BevelEffectInfo BevelEffectInfo
    {
      get { return (BevelEffectInfo)GetValue(BevelEffectInfoProperty); }
      set { SetValue(BevelEffectInfoProperty, value); }
    }

    #endregion

    #region Overrides

    protected override Visual GetVisualChild(int index)
    {
      if (index == 0)
      {
        if (Child != null)
        {
          return base.GetVisualChild(index);
        }
      }

      // The index shifts by one when a child occupies slot 0: with a child, index 1 maps to
      // m_visuals[0]; without one, index 0 does.
      return m_visuals[index - (this.Child != null? 1 : 0)];
    }

    protected override int VisualChildrenCount
    {
      get { return m_visuals.Count + (Child != null ? 1 : 0); }
    }

    [System.Diagnostics.DebuggerStepThrough]
    protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
    {
      if (Child == null)
      {
        return null;
      }

      Rect actualRenderBounds = new Rect(Child.RenderSize);
      Rect queryBounds = hitTestParameters.HitGeometry.Bounds;

      IntersectionDetail intersectionDetail = IntersectionDetail.NotCalculated;

      // FullyContains is tested first, so when the query bounds equal the child's bounds exactly,
      // that result wins over FullyInside.
      if (queryBounds.Contains(actualRenderBounds))
      {
        intersectionDetail = IntersectionDetail.FullyContains;
      }
      else if (actualRenderBounds.Contains(queryBounds))
      {
        intersectionDetail = IntersectionDetail.FullyInside;
      }
      else if (queryBounds.IntersectsWith(actualRenderBounds))
      {
        intersectionDetail = IntersectionDetail.Intersects;
      }

      return new GeometryHitTestResult(Child, intersectionDetail);
    }

    [System.Diagnostics.DebuggerStepThrough]
    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
      if (Child == null)
      {
        return null;
      }

      //since this panel doesn't clip...it is possible for this query to hit us out of our render bounds
      return new PointHitTestResult(Child, hitTestParameters.HitPoint);
    }

    #endregion
  }
}
