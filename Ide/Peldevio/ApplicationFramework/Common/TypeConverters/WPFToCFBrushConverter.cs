/*
 * Translates brushes between WPF and the BrushCF model, which holds a start color, an end color
 * and a FillDirection. ConvertTo classifies a WPF brush by its concrete type and reads its
 * gradient stops and axis into a BrushCF. ConvertFrom rebuilds a WPF brush from a BrushCF through
 * BrushFactory. Colors pass through ColorConverterFX in both directions. Any type pair not handled
 * here falls through to WPFToCFTypeConverter, which forwards it to the parent descriptor's
 * converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
   public class WPFToCFBrushConverter : WPFToCFTypeConverter
   {
      public WPFToCFBrushConverter(ICustomTypeDescriptor parentTypeDescriptor)
         : base(parentTypeDescriptor)
      {
      }
      /// <summary>
      /// Adds BrushCF as a target on top of whatever the parent descriptor's converter already
      /// accepts.
      /// </summary>
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         if (destinationType == typeof(BrushCF))
            return true;
         else
            return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         // A value that is not a Brush arrives here as null, so it becomes BrushCF.Empty instead
         // of failing.
         if (destinationType == typeof(BrushCF))
            return ConvertFromBrush(value as Brush);
         else
            return base.ConvertTo(context, culture, value, destinationType);
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         if (sourceType == typeof(BrushCF))
            return true;
         else
            return base.CanConvertFrom(context, sourceType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         // A BrushCF is the reverse direction; any other value goes to the parent converter below.
         BrushCF brushCF = value as BrushCF;
         if (brushCF != null)
         {
            // An empty BrushCF maps to no brush at all. This mirrors ConvertFromBrush, which turns
            // a null brush into BrushCF.Empty.
            if (brushCF.IsEmpty)
            {
               return null;
            }

            return BrushFactory.CreateBrush(
               ColorConverterFX.ConvertToFXColor(brushCF.StartColor),
               ColorConverterFX.ConvertToFXColor(brushCF.EndColor),
               brushCF.FillDirection);
         }
         // A NotSupportedException from the parent converter passes through the base class's
         // ConvertFrom, which does not catch it, so it is caught here.
         try
         {
            return base.ConvertFrom(context, culture, value);
         }
         catch (NotSupportedException e)
         {
            Log.Warn(string.Format(StringResources.BrushConversionError, value),e);
            // Falling back to Transparent keeps the property usable after an unconvertible value,
            // and the warning records which value failed.
            return Brushes.Transparent;
         }
      }

      private static readonly ILog Log = LogManager.GetLogger(typeof(WPFToCFBrushConverter));

      private BrushCF ConvertFromBrush(Brush brush)
      {
         if (brush == null)
         {
            return BrushCF.Empty;
         }
         // Linear is tested before solid and radial. A brush of any other kind, such as an image
         // brush, reaches the black fallback at the end.
         LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
         if (linearGradientBrush != null)
         {
            return ConvertLinearGradientBrush(linearGradientBrush);
         }
         SolidColorBrush solidColorBrush = brush as SolidColorBrush;
         if (solidColorBrush != null)
         {
            return ConvertSolidBrush(solidColorBrush);
         }
         RadialGradientBrush radialGradientBrush = brush as RadialGradientBrush;
         if (radialGradientBrush != null)
         {
            return ConvertRadialBrush(radialGradientBrush);
         }
         return new BrushCF(System.Drawing.Color.Black, System.Drawing.Color.Black, FillDirection.None);
      }

      /// <summary>
      /// Stops are read in offset order, not collection order. Stops at offsets 1.0 (red) and 0.0
      /// (blue) give StartColor blue and EndColor red. Two or three stops set both colors from the
      /// two lowest offsets, and one stop sets only StartColor. Zero stops leave both colors at
      /// their defaults, and so do four or more, because no case matches them.
      /// </summary>
      public BrushCF ConvertLinearGradientBrush(LinearGradientBrush linearGradientBrush)
      {
         List<GradientStop> gradientList = null;
         BrushCF brushCF = new BrushCF();
         brushCF.FillDirection = GetFillDirection(linearGradientBrush);
         gradientList = GetCategorizedGradientStopsCollection(linearGradientBrush.GradientStops);
         switch (gradientList.Count)
         {
            case 0:
               break;
            case 1:
               brushCF.StartColor = ColorConverterFX.ConvertFromFXColor(gradientList[0].Color);
               break;
            case 2:
               brushCF.StartColor = ColorConverterFX.ConvertFromFXColor(gradientList[0].Color);
               brushCF.EndColor = ColorConverterFX.ConvertFromFXColor(gradientList[1].Color);
               break;
            case 3:
               brushCF.StartColor = ColorConverterFX.ConvertFromFXColor(gradientList[0].Color);
               brushCF.EndColor = ColorConverterFX.ConvertFromFXColor(gradientList[1].Color);
               break;
         }
         return brushCF;
      }
      /// <summary>
      /// Copies the stops into a list and sorts them by ascending Offset, with null entries first.
      /// List.Sort is not stable, so stops that share an offset may come back in either order.
      /// </summary>
      private List<GradientStop> GetCategorizedGradientStopsCollection(GradientStopCollection gradientStopCollection)
      {
         List<GradientStop> gradientStop = new List<GradientStop>();
         foreach (GradientStop stop in gradientStopCollection)
         {
            gradientStop.Add(stop);
         }
         gradientStop.Sort(delegate(GradientStop fromGradientstop, GradientStop toGradientstop)
         {
            if (fromGradientstop == null)
            {
               if (toGradientstop == null)
                  return 0;
               else
                  return -1;
            }
            else if (toGradientstop == null)
            {
               return 1;
            }

            if (fromGradientstop.Offset == toGradientstop.Offset)
               return 0;
            if (fromGradientstop.Offset < toGradientstop.Offset)
               return -1;
            if (fromGradientstop.Offset > toGradientstop.Offset)
               return 1;
            // Reached only when an Offset is NaN, because every comparison with NaN is false.
            throw new ApplicationException(StringResources.UnExpectedCompareResult);
         });
         return gradientStop;
      }

      /// <summary>
      /// Reads the first two stops in collection order without sorting. A radial brush with fewer
      /// than two stops leaves the missing colors unset.
      /// </summary>
      private BrushCF ConvertRadialBrush(RadialGradientBrush brush)
      {
         BrushCF brushCF =
            new BrushCF()
                {
                   FillDirection = FillDirection.Radial
                };
         GradientStopCollection stops = brush.GradientStops;
         if (stops.Count > 0)
            brushCF.StartColor = ColorConverterFX.ConvertFromFXColor(stops[0].Color);
         if (stops.Count > 1)
            brushCF.EndColor = ColorConverterFX.ConvertFromFXColor(stops[1].Color);
         return brushCF;
      }

      private BrushCF ConvertSolidBrush(SolidColorBrush brush)
      {
         // Only StartColor is set; EndColor and FillDirection keep BrushCF's defaults.
         return new BrushCF()
                {
                   StartColor = ColorConverterFX.ConvertFromFXColor(brush.Color)
                };
      }

      /// <summary>
      /// Any gradient brush that is not linear, including null, reports Radial, because the radial
      /// overload ignores its argument.
      /// </summary>
      public static FillDirection GetFillDirection(GradientBrush gradientBrush)
      {
         if (gradientBrush is LinearGradientBrush)
            return GetFillDirection(gradientBrush as LinearGradientBrush);
         else
            return GetFillDirection(gradientBrush as RadialGradientBrush);
      }

      private static FillDirection GetFillDirection(RadialGradientBrush radialGradientBrush)
      {
         return FillDirection.Radial;
      }

      /// <summary>
      /// Classifies the axis from StartPoint to EndPoint. With fewer than two stops the result is
      /// None. A horizontal axis is checked before a vertical one, so two equal points count as
      /// horizontal.
      /// </summary>
      private static FillDirection GetFillDirection(LinearGradientBrush linearGradientBrush)
      {
         Point gradientEndPoint, gradientStartPoint;
         switch (linearGradientBrush.GradientStops.Count)
         {
            case 0:
               break;
            case 1:
               return FillDirection.None;
            default:
               gradientStartPoint = linearGradientBrush.StartPoint;
               gradientEndPoint = linearGradientBrush.EndPoint;

               // On a horizontal axis, exactly two stops give a direction and any other count
               // gives a centered gradient. StartPoint (0,0.5) with EndPoint (1,0.5) gives
               // LeftRight with two stops and HorizontalCenter with three. Equal X values give
               // RightLeft.
               if (gradientStartPoint.Y == gradientEndPoint.Y)
               {
                  if (linearGradientBrush.GradientStops.Count != 2)
                     return FillDirection.HorizontalCenter;

                  if (gradientEndPoint.X > gradientStartPoint.X)
                     return FillDirection.LeftRight;

                  return FillDirection.RightLeft;
               }

               if (gradientStartPoint.X == gradientEndPoint.X)
               {
                  // A vertical axis follows the same rule. Two stops pick TopBottom or BottomTop
                  // from the Y order, and other counts give VerticalCenter.
                  if (linearGradientBrush.GradientStops.Count == 2)
                  {
                     if (gradientEndPoint.Y > gradientStartPoint.Y)
                     {
                        return FillDirection.TopBottom;
                     }
                     else
                     {
                        return FillDirection.BottomTop;
                     }
                  }
                  return FillDirection.VerticalCenter;
               }
               else
               {
                  // Diagonals are recognized only when the points sit exactly on opposite corners
                  // of the unit square, whatever the stop count. An axis from (0.1,0) to (1,1)
                  // ends as None.
                  if (gradientStartPoint.X == 0 && gradientEndPoint.X == 1 && gradientStartPoint.Y == 0 && gradientEndPoint.Y == 1)
                     return FillDirection.TopLeft_BottomRight;

                  if (gradientStartPoint.X == 1 && gradientEndPoint.X == 0 && gradientStartPoint.Y == 0 && gradientEndPoint.Y == 1)
                     return FillDirection.TopRight_BottomLeft;

                  if (gradientStartPoint.X == 0 && gradientEndPoint.X == 1 && gradientStartPoint.Y == 1 && gradientEndPoint.Y == 0)
                     return FillDirection.BottomLeft_TopRight;

                  if (gradientStartPoint.X == 1)
                  {
                     if (gradientEndPoint.X == 0)
                        if (gradientStartPoint.Y == 1)
                           if (gradientEndPoint.Y == 0)
                              return FillDirection.Bottomright_TopLeft;
                  }
                  break;
               }
         }
         return FillDirection.None;//default
      }
   }
}
