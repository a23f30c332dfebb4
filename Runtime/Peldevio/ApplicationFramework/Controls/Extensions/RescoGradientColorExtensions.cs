/*
 * Converts gradient fills between the application's BrushCF and the GradientColor types of five
 * control-library namespaces: AdvancedList, AdvancedComboBox, Drawing, CommonControls and
 * OutlookControls. Each namespace has one ToBrushCF extension and one reverse converter. ToBrushCF
 * keeps two colours and reduces the library direction to horizontal for ToRight and vertical
 * otherwise; except in CommonControls, a non-empty MiddleColor1 switches to an oblique direction
 * whose end colour is that middle colour. The reverse converters switch on the BrushCF direction,
 * pick first, optional middle and last colours, and return a ToRight or ToBottom GradientColor
 * through an out parameter, so overloads differ by out type.
 */
using System.Diagnostics;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Extensions
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and its extension methods can
    /// be called only from inside this assembly.
    /// </summary>
    static class RescoGradientColorExtensions
    {
        #region GradientColor

        /// <summary>
        /// Builds a two-colour BrushCF from an AdvancedList GradientColor. Only ToRight counts as
        /// horizontal; every other FillDirection value falls through to the vertical branch below.
        /// When MiddleColor1 is set it replaces EndColor as the BrushCF end colour, so EndColor is
        /// dropped. Example: StartColor White, MiddleColor1 Red, EndColor Blue, ToRight gives
        /// BrushCF(White, Red, LeftObliqueHorizontal).
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.AdvancedList.GradientColor c)
        {
            Color startColor;
            Color endColor;
            FillDirection direction;

            if (c.FillDirection == Resco.Controls.AdvancedList.FillDirection.ToRight)
            {
                startColor = c.StartColor;

                // IsEmpty is true only for Color.Empty, so a middle colour that is set to any
                // value, even Color.Transparent, takes the oblique path.
                if (c.MiddleColor1.IsEmpty)
                {
                    endColor = c.EndColor;
                    direction = FillDirection.Horizontal;
                }
                else
                {
                    endColor = c.MiddleColor1;
                    direction = FillDirection.LeftObliqueHorizontal;
                }

                return new BrushCF(startColor, endColor, direction);
            }

            // Reached for ToBottom and any other non-ToRight direction; the start colour is taken
            // the same way as in the horizontal branch.
            startColor = c.StartColor;

            // Same middle-colour rule as the horizontal branch, mapped to the vertical
            // counterparts LeftObliqueVertical and Vertical.
            if (!c.MiddleColor1.IsEmpty)
            {
                endColor = c.MiddleColor1;
                direction = FillDirection.LeftObliqueVertical;
            }
            else
            {
                endColor = c.EndColor;
                direction = FillDirection.Vertical;
            }

            return new BrushCF(startColor, endColor, direction);
        }

        /// <summary>
        /// Rebuilds an AdvancedList GradientColor from a BrushCF. Horizontal-family directions
        /// yield ToRight, vertical-family ones ToBottom, and oblique ones add a middle stop.
        /// Example: BrushCF(White, Red, LeftObliqueHorizontal) gives GradientColor(White, Red, Red,
        /// White, ToRight), so the ToBrushCF example above comes back as White–Red–White rather
        /// than White–Red–Blue.
        /// </summary>
        public static void ToGradientColor(this BrushCF c, out Resco.Controls.AdvancedList.GradientColor gr)
        {
            // Debug.Assert only fires when DEBUG is defined; otherwise the check below runs and
            // the caller receives a null gradient.
            Debug.Assert(c != null, "Null not allowed.");

            if (c == null)
            {
                gr = null;
                return;
            }

            // Set only by the vertical-family cases; it decides between ToBottom and ToRight after
            // the switch.
            var makeGradient = false;
            Color color;
            // Starts as Color.Empty so the two-colour constructor is chosen unless an oblique case
            // assigns a middle stop.
            Color middleColor = Color.Empty;
            Color endColor;
            Resco.Controls.AdvancedList.FillDirection direction;
            FillDirection cDirection;
            switch (cDirection = c.FillDirection) 
            {
                case FillDirection.Horizontal:
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                // Swapping the colours makes EndColor the first stop, since the library gradient
                // only runs ToRight or ToBottom.
                case FillDirection.HorizontalMirrored:
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.Vertical:
                    makeGradient = true;
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.VerticalMirrored:
                    makeGradient = true;
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                // Left oblique cases give start, middle, start: the BrushCF StartColor at both
                // ends and its EndColor in the middle.
                case FillDirection.LeftObliqueVertical:
                    makeGradient = true;
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.LeftObliqueHorizontal:
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                // Right oblique cases invert the left ones: EndColor at both ends and StartColor
                // in the middle. Example: BrushCF(Blue, Green, RightObliqueVertical) gives Green,
                // Blue, Blue, Green, ToBottom.
                case FillDirection.RightObliqueVertical:
                    makeGradient = true;
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.RightObliqueHorizontal:
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                // Any other direction becomes a solid fill: StartColor at both ends, ToRight, no
                // middle stop.
                default:
                    color = endColor = c.StartColor;
                    break;
            }

            // Derived once after the switch, so each case only has to set the flag.
            direction = makeGradient ? Resco.Controls.AdvancedList.FillDirection.ToBottom : Resco.Controls.AdvancedList.FillDirection.ToRight;
            if (middleColor.IsEmpty)
            {
                gr = new Resco.Controls.AdvancedList.GradientColor(color, endColor, direction);
            }
            else
            {
                // The same middle colour is passed for both middle arguments of the multi-colour
                // constructor.
                gr = new Resco.Controls.AdvancedList.GradientColor(color, middleColor, middleColor, endColor, direction);
            }
        }

        #endregion

        #region AdvancedComboBoxGradientColor

        /// <summary>
        /// Same mapping as the AdvancedList ToBrushCF: ToRight gives Horizontal or
        /// LeftObliqueHorizontal, any other direction Vertical or LeftObliqueVertical, and a
        /// non-empty MiddleColor1 takes the place of EndColor.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.AdvancedComboBox.GradientColor c)
        {
            Color startColor;
            Color endColor;
            FillDirection direction;

            if (c.FillDirection == Resco.Controls.AdvancedComboBox.FillDirection.ToRight)
            {
                startColor = c.StartColor;

                if (c.MiddleColor1.IsEmpty)
                {
                    endColor = c.EndColor;
                    direction = FillDirection.Horizontal;
                }
                else
                {
                    endColor = c.MiddleColor1;
                    direction = FillDirection.LeftObliqueHorizontal;
                }

                return new BrushCF(startColor, endColor, direction);
            }

            startColor = c.StartColor;

            // Note the negated test here; the branches are ordered opposite to the horizontal case
            // but assign the same colours.
            if (!c.MiddleColor1.IsEmpty)
            {
                endColor = c.MiddleColor1;
                direction = FillDirection.LeftObliqueVertical;
            }
            else
            {
                endColor = c.EndColor;
                direction = FillDirection.Vertical;
            }

            return new BrushCF(startColor, endColor, direction);
        }

        /// <summary>
        /// Reverse mapping identical to the AdvancedList converter, producing the AdvancedComboBox
        /// type; its distinct name is needed because a BrushCF receiver and out parameter alone
        /// would otherwise clash only by out type, which C# does allow, so either name style
        /// resolves.
        /// </summary>
        public static void ToAdvancedComboBoxGradientColor(this BrushCF c, out Resco.Controls.AdvancedComboBox.GradientColor gr)
        {
            Debug.Assert(c != null, "Null not allowed.");

            if (c == null)
            {
                gr = null;
                return;
            }

            // Same role as in the AdvancedList converter: true only for vertical-family cases,
            // selecting ToBottom.
            var makeGradient = false;
            Color color;
            Color middleColor = Color.Empty;
            Color endColor;
            Resco.Controls.AdvancedComboBox.FillDirection direction;
            FillDirection cDirection;
            switch (cDirection = c.FillDirection) 
            {
                case FillDirection.Horizontal:
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.HorizontalMirrored:
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.Vertical:
                    makeGradient = true;
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.VerticalMirrored:
                    makeGradient = true;
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                // Oblique cases put one BrushCF colour at both ends and the other in the middle,
                // so the four-argument constructor below is used.
                case FillDirection.LeftObliqueVertical:
                    makeGradient = true;
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.LeftObliqueHorizontal:
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.RightObliqueVertical:
                    makeGradient = true;
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.RightObliqueHorizontal:
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                // Unknown directions produce a single-colour ToRight gradient of StartColor.
                default:
                    color = endColor = c.StartColor;
                    break;
            }

            // Horizontal-family and default cases leave makeGradient false and therefore map to
            // ToRight.
            direction = makeGradient ? Resco.Controls.AdvancedComboBox.FillDirection.ToBottom : Resco.Controls.AdvancedComboBox.FillDirection.ToRight;
            if (middleColor.IsEmpty)
            {
                gr = new Resco.Controls.AdvancedComboBox.GradientColor(color, endColor, direction);
            }
            else
            {
                gr = new Resco.Controls.AdvancedComboBox.GradientColor(color, middleColor, middleColor, endColor, direction);
            }
        }
        #endregion

        #region Drawing GradientColor

        /// <summary>
        /// Same mapping as the AdvancedList ToBrushCF, applied to the Drawing GradientColor and
        /// FillDirection types.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Drawing.GradientColor c)
        {
            Color startColor;
            Color endColor;
            FillDirection direction;

            if (c.FillDirection == Resco.Drawing.FillDirection.ToRight)
            {
                startColor = c.StartColor;

                if (c.MiddleColor1.IsEmpty)
                {
                    endColor = c.EndColor;
                    direction = FillDirection.Horizontal;
                }
                else
                {
                    endColor = c.MiddleColor1;
                    direction = FillDirection.LeftObliqueHorizontal;
                }

                return new BrushCF(startColor, endColor, direction);
            }

            startColor = c.StartColor;

            // A set MiddleColor1 gives LeftObliqueVertical with that colour as the end; otherwise
            // Vertical with EndColor.
            if (!c.MiddleColor1.IsEmpty)
            {
                endColor = c.MiddleColor1;
                direction = FillDirection.LeftObliqueVertical;
            }
            else
            {
                endColor = c.EndColor;
                direction = FillDirection.Vertical;
            }

            return new BrushCF(startColor, endColor, direction);
        }

        /// <summary>
        /// Reverse mapping identical to the AdvancedList converter, producing the Drawing type;
        /// only the multi-colour constructor call differs.
        /// </summary>
        public static void ToGradientColor(this BrushCF c, out Resco.Drawing.GradientColor gr)
        {
            Debug.Assert(c != null, "Null not allowed.");

            if (c == null)
            {
                gr = null;
                return;
            }

            // Cleared for horizontal-family and default cases, set for the vertical-family ones.
            var makeGradient = false;
            Color color;
            Color middleColor = Color.Empty;
            Color endColor;
            Resco.Drawing.FillDirection direction;
            FillDirection cDirection;
            switch (cDirection = c.FillDirection)
            {
                case FillDirection.Horizontal:
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.HorizontalMirrored:
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.Vertical:
                    makeGradient = true;
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.VerticalMirrored:
                    makeGradient = true;
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                // Example: BrushCF(White, Red, LeftObliqueVertical) gives first White, middle Red,
                // last White with ToBottom.
                case FillDirection.LeftObliqueVertical:
                    makeGradient = true;
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.LeftObliqueHorizontal:
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.RightObliqueVertical:
                    makeGradient = true;
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.RightObliqueHorizontal:
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                // Any unlisted direction collapses to StartColor at both ends with ToRight.
                default:
                    color = endColor = c.StartColor;
                    break;
            }

            direction = makeGradient ? Resco.Drawing.FillDirection.ToBottom : Resco.Drawing.FillDirection.ToRight;
            if (middleColor.IsEmpty)
            {
                gr = new Resco.Drawing.GradientColor(color, endColor, direction);
            }
            else
            {
                // This constructor takes two extra arguments, both 50, before the direction; the
                // OutlookControls overload passes the same pair.
                gr = new Resco.Drawing.GradientColor(color, middleColor, middleColor, endColor, 50, 50, direction);
            }
        }
        #endregion

        #region Common GradientColor

        /// <summary>
        /// Unlike the other ToBrushCF overloads, MiddleColor1 is not read here, so the result is
        /// Horizontal for ToRight and Vertical for every other direction, always with StartColor
        /// and EndColor unchanged.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.CommonControls.GradientColor c)
        {
            Color startColor;
            Color endColor;

            if (c.FillDirection == Resco.Controls.CommonControls.FillDirection.ToRight)
            {
                startColor = c.StartColor;
                endColor = c.EndColor;

                return new BrushCF(startColor, endColor, FillDirection.Horizontal);
            }

            startColor = c.StartColor;
            endColor = c.EndColor;

            return new BrushCF(startColor, endColor, FillDirection.Vertical);
        }

        /// <summary>
        /// Reverse mapping for CommonControls; every path ends in the two-colour constructor, so no
        /// middle stop is ever produced.
        /// </summary>
        public static void ToGradientColor(this BrushCF c, out Resco.Controls.CommonControls.GradientColor gr)
        {
            Debug.Assert(c != null, "Null not allowed.");

            if (c == null)
            {
                gr = null;
                return;
            }

            var makeGradient = false;
            Color color;
            Color middleColor = Color.Empty;
            Color endColor;
            Resco.Controls.CommonControls.FillDirection direction;
            FillDirection cDirection;
            switch (cDirection = c.FillDirection) 
            {
                // Horizontal and Vertical keep the colour order; the mirrored cases below swap it.
                case FillDirection.Horizontal:
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.HorizontalMirrored:
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.Vertical:
                    makeGradient = true;
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.VerticalMirrored:
                    makeGradient = true;
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                // Oblique directions set no middle stop here, so first and last colour match and
                // the result is a solid fill: StartColor for the left variants, EndColor for the
                // right ones, with ToBottom for the vertical ones.
                case FillDirection.LeftObliqueVertical:
                    makeGradient = true;
                    color = c.StartColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.LeftObliqueHorizontal:
                    color = c.StartColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.RightObliqueVertical:
                    makeGradient = true;
                    color = c.EndColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.RightObliqueHorizontal:
                    color = c.EndColor;
                    endColor = c.EndColor;
                    break;
                // Unknown directions give a solid StartColor fill running ToRight.
                default:
                    color = endColor = c.StartColor;
                    break;
            }

            // Vertical-family cases map to ToBottom; all others, including the default, map to
            // ToRight.
            direction = makeGradient ? Resco.Controls.CommonControls.FillDirection.ToBottom : Resco.Controls.CommonControls.FillDirection.ToRight;
            if (middleColor.IsEmpty)
            {
                gr = new Resco.Controls.CommonControls.GradientColor(color, endColor, direction);
            }
            else
            {
                gr = new Resco.Controls.CommonControls.GradientColor(color, endColor, direction);
            }
        }

        #endregion

        #region OutlookControlsGradientColor

        /// <summary>
        /// Same mapping as the AdvancedList ToBrushCF, applied to the OutlookControls types; a
        /// non-empty MiddleColor1 again becomes the BrushCF end colour.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.OutlookControls.GradientColor c)
        {
            Color startColor;
            Color endColor;
            FillDirection direction;

            if (c.FillDirection == Resco.Controls.OutlookControls.FillDirection.ToRight)
            {
                startColor = c.StartColor;

                if (c.MiddleColor1.IsEmpty)
                {
                    endColor = c.EndColor;
                    direction = FillDirection.Horizontal;
                }
                else
                {
                    endColor = c.MiddleColor1;
                    direction = FillDirection.LeftObliqueHorizontal;
                }

                return new BrushCF(startColor, endColor, direction);
            }

            startColor = c.StartColor;

            // Vertical branch: the middle colour decides between LeftObliqueVertical and Vertical.
            if (!c.MiddleColor1.IsEmpty)
            {
                endColor = c.MiddleColor1;
                direction = FillDirection.LeftObliqueVertical;
            }
            else
            {
                endColor = c.EndColor;
                direction = FillDirection.Vertical;
            }

            return new BrushCF(startColor, endColor, direction);
        }

        /// <summary>
        /// Reverse mapping identical to the AdvancedList converter, producing the OutlookControls
        /// type.
        /// </summary>
        public static void ToGradientColor(this BrushCF c, out Resco.Controls.OutlookControls.GradientColor gr)
        {
            Debug.Assert(c != null, "Null not allowed.");

            if (c == null)
            {
                gr = null;
                return;
            }

            // Same flag as in the other converters: true only for vertical-family cases.
            var makeGradient = false;
            Color color;
            Color middleColor = Color.Empty;
            Color endColor;
            Resco.Controls.OutlookControls.FillDirection direction;
            FillDirection cDirection;
            switch (cDirection = c.FillDirection)
            {
                case FillDirection.Horizontal:
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.HorizontalMirrored:
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.Vertical:
                    makeGradient = true;
                    color = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.VerticalMirrored:
                    makeGradient = true;
                    color = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.LeftObliqueVertical:
                    makeGradient = true;
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                case FillDirection.LeftObliqueHorizontal:
                    color = c.StartColor;
                    middleColor = c.EndColor;
                    endColor = c.StartColor;
                    break;
                // Example: BrushCF(Blue, Green, RightObliqueVertical) gives Green, Blue, Blue,
                // Green with ToBottom.
                case FillDirection.RightObliqueVertical:
                    makeGradient = true;
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                case FillDirection.RightObliqueHorizontal:
                    color = c.EndColor;
                    middleColor = c.StartColor;
                    endColor = c.EndColor;
                    break;
                // Any unlisted direction gives StartColor at both ends with ToRight.
                default:
                    color = endColor = c.StartColor;
                    break;
            }

            // Chosen after the switch from the flag, so every case shares one direction rule.
            direction = makeGradient ? Resco.Controls.OutlookControls.FillDirection.ToBottom : Resco.Controls.OutlookControls.FillDirection.ToRight;
            if (middleColor.IsEmpty)
            {
                gr = new Resco.Controls.OutlookControls.GradientColor(color, endColor, direction);
            }
            else
            {
                // Like the Drawing overload, this constructor takes 50 and 50 before the
                // direction, and the middle colour fills both middle arguments.
                gr = new Resco.Controls.OutlookControls.GradientColor(color, middleColor, middleColor, endColor, 50, 50, direction);
            }
        }

        #endregion
    }
}
