using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Common.Graphics.Logic
{
   /// <summary>
   /// This class collects various trigonometric operations often necessary with 2D graphics
   /// </summary>
   static public class Trigonometry
   {
      /// <summary>
      /// Calculates the sweep angle of an arc based on a start and end angle
      /// </summary>
      /// <param name="startAngle">The start angle</param>
      /// <param name="endAngle">The end angle</param>
      /// <returns>The arc sweep in this direction</returns>
      static public double CalculateSweepAngle(double startAngle, double endAngle)
      {
         startAngle = ConvertAngleToUnit360(startAngle);
         endAngle = ConvertAngleToUnit360(endAngle);

         if (endAngle > startAngle)
         {
            return ((startAngle + 360) - endAngle);
         }

         return startAngle - endAngle;
      }

      /// <summary>
      /// Converts an angle between the bounds of 0 and 360 as required by the FrameworkCF
      /// </summary>
      /// <param name="currentAngle">The angle unconstrained</param>
      /// <returns>The angle in constrained units</returns>
      private static double ConvertAngleToUnit360(double currentAngle)
      {
         // Because we're doing this one Truncate can't be ceiling or floor, it could
         // be round, but Truncate is typically the most reliable, so we will use that
         int travel = (int)Decimal.Truncate((decimal)(currentAngle / 360));
         currentAngle -= travel * 360;

         if (currentAngle < 0)
         {
            currentAngle = 360 + currentAngle;
         }

         return currentAngle;
      }

      /// <summary>
      /// Converts Degrees to Radians
      /// </summary>
      /// <param name="degrees">The angle(s) to convert</param>
      /// <returns>The angle(s) im Radians</returns>
      static public double DegreesToRadians(double degrees)
      {
         return (degrees * Math.PI) / 180.0;
      }
   }
}
