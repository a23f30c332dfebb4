/*
 * Converts gradient fills between the application's BrushCF and the GradientColor types of five
 * Resco libraries, with one ToBrushCF and DoGradient pair per library. ToBrushCF reads a Resco
 * gradient's orientation, start, end and first middle color into a BrushCF, whose FillDirection
 * records both the orientation and whether a middle color is present. DoGradient goes the other
 * way: it turns BrushCF's directed cases into the Resco Horizontal or Vertical orientation by
 * swapping colors. When a middle is present, BrushCF holds only the start and middle colors, so
 * DoGradient rebuilds a symmetric start, middle, middle, start gradient. The methods share no
 * state and can be called in any order.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Extensions
{
    /// <summary>
    /// Holds only stateless extension methods. Each library pair repeats the same mapping against
    /// its own Resco types, so a change to one pair leaves the other pairs as they are.
    /// </summary>
    internal static class RescoGradientColorExtensions
    {
        /// <summary>
        /// Any Resco direction other than Horizontal takes the vertical branch. The result never
        /// has a reversed direction such as RightToLeft or BottomToTop. Calling this on a null
        /// gradient throws at the first property read.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.AdvancedList.GradientColor rescoGradientColor)
        {
            // These starting values are overwritten in both branches. middleColor has no starting
            // value because each branch assigns it before reading it.
            System.Drawing.Color endingColor = System.Drawing.Color.Empty;
            FillDirection fillDirection = FillDirection.None;
            System.Drawing.Color middleColor;
            System.Drawing.Color startingColor = System.Drawing.Color.Empty;

            // Both branches first build a plain two-color brush. They switch to the middle form
            // only when MiddleColor1 is not Color.Empty.
            if (rescoGradientColor.FillDirection == Resco.Controls.AdvancedList.FillDirection.Horizontal)
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.LeftToRight;
                // With a middle color, BrushCF gets StartColor as its start and MiddleColor1 as
                // its end, and the Resco EndColor is dropped. For example, Horizontal with
                // Start=A, Middle1=B, End=C gives BrushCF(A, B, LeftToRightWithMiddle).
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.LeftToRightWithMiddle;
                }
            }
            else
            {
                // Mirrors the horizontal branch, producing TopToBottom, or TopToBottomWithMiddle
                // when a middle color is set.
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.TopToBottom;
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.TopToBottomWithMiddle;
                }
            }

            // The brush carries only two colors. A middle gradient is therefore stored as its
            // start and middle, and DoGradient later restores the start color at the far end.
            return new BrushCF(startingColor, endingColor, fillDirection);
        }

        /// <summary>
        /// Returns the result through an out parameter. A null brush yields null. Otherwise the
        /// switch chooses the start, middle and end colors, and then either a middle-color
        /// constructor or the two-color constructor builds the Resco gradient.
        /// </summary>
        public static void DoGradient(
           this BrushCF brush,
           out Resco.Controls.AdvancedList.GradientColor gradientColor)
        {
            // Set before the early return so that a null brush leaves the out parameter defined,
            // as C# requires.
            gradientColor = null;
            if (brush == null)
                return;

            // Only Horizontal and Vertical Resco directions are produced here. Reversed BrushCF
            // directions are therefore expressed by swapping the start and end colors.
            bool isVertical = false;

            var start = System.Drawing.Color.Empty;
            var end = System.Drawing.Color.Empty;
            var middle = System.Drawing.Color.Empty;
            // The brush's EndColor holds the middle color in the four WithMiddle cases and the far
            // color in the plain cases. Each case reads it with that meaning.
            switch (brush.FillDirection)
            {
                case FillDirection.TopToBottom:
                    isVertical = true;
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                // The start color is repeated as the end. For example, BrushCF(A, B,
                // TopToBottomWithMiddle) becomes a vertical gradient A, B, B, A.
                case FillDirection.TopToBottomWithMiddle:
                    isVertical = true;
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                // The reversed middle case puts EndColor at both ends and StartColor in the
                // middle. For example, BrushCF(A, B, BottomToTopWithMiddle) gives a vertical
                // gradient B, A, A, B.
                case FillDirection.BottomToTopWithMiddle:
                    isVertical = true;
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.LeftToRight:
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                // Example: BrushCF(A, B, RightToLeft) becomes a horizontal gradient from B to A.
                case FillDirection.RightToLeft:
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.LeftToRightWithMiddle:
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.RightToLeftWithMiddle:
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.BottomToTop:
                    isVertical = true;
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                // None, and any value not listed, gives a single StartColor at both ends. The
                // orientation stays horizontal because isVertical stays false.
                default:
                    start = end = brush.StartColor;
                    break;
            }

            // Only the four vertical cases set isVertical. Every other case, including the
            // default, produces Horizontal.
            var direction = isVertical ? Resco.Controls.AdvancedList.FillDirection.Vertical : Resco.Controls.AdvancedList.FillDirection.Horizontal;

            // Only the WithMiddle cases assign middle. If the color placed there is Color.Empty,
            // start and end are already the same color, and the two-color constructor below gives
            // a flat fill of that color.
            if (!middle.IsEmpty)
            {
                // The middle color fills both middle slots, so the gradient shows one middle color
                // between matching ends.
                gradientColor = new Resco.Controls.AdvancedList.GradientColor(
                    start,
                    middle,
                    middle,
                    end,
                    direction);
                return;
            }

            // Reached for plain directed cases, for the default, and for WithMiddle cases whose
            // middle color is Color.Empty.
            gradientColor = new Resco.Controls.AdvancedList.GradientColor(start, end, direction);
        }

        /// <summary>
        /// Same mapping as the AdvancedList overload, built against the AdvancedComboBox types. An
        /// unset MiddleColor1 still means no middle.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.AdvancedComboBox.GradientColor rescoGradientColor)
        {
            System.Drawing.Color endingColor = System.Drawing.Color.Empty;
            FillDirection fillDirection = FillDirection.None;
            System.Drawing.Color middleColor;
            System.Drawing.Color startingColor = System.Drawing.Color.Empty;

            if (rescoGradientColor.FillDirection == Resco.Controls.AdvancedComboBox.FillDirection.Horizontal)
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.LeftToRight;
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.LeftToRightWithMiddle;
                }
            }
            else
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.TopToBottom;
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.TopToBottomWithMiddle;
                }
            }

            return new BrushCF(startingColor, endingColor, fillDirection);
        }

        /// <summary>
        /// Same switch and null handling as the AdvancedList overload. It produces an
        /// AdvancedComboBox GradientColor with the same four-color or two-color choice.
        /// </summary>
        public static void DoGradient(
           this BrushCF brush,
           out Resco.Controls.AdvancedComboBox.GradientColor gradientColor)
        {
            gradientColor = null;
            if (brush == null)
                return;

            bool isVertical = false;

            var start = System.Drawing.Color.Empty;
            var end = System.Drawing.Color.Empty;
            var middle = System.Drawing.Color.Empty;
            switch (brush.FillDirection)
            {
                case FillDirection.TopToBottom:
                    isVertical = true;
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.TopToBottomWithMiddle:
                    isVertical = true;
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.BottomToTopWithMiddle:
                    isVertical = true;
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.LeftToRight:
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.RightToLeft:
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.LeftToRightWithMiddle:
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.RightToLeftWithMiddle:
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.BottomToTop:
                    isVertical = true;
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                default:
                    start = end = brush.StartColor;
                    break;
            }

            var direction = isVertical ? Resco.Controls.AdvancedComboBox.FillDirection.Vertical : Resco.Controls.AdvancedComboBox.FillDirection.Horizontal;

            if (!middle.IsEmpty)
            {
                gradientColor = new Resco.Controls.AdvancedComboBox.GradientColor(
                    start,
                    middle,
                    middle,
                    end,
                    direction);
                return;
            }

            gradientColor = new Resco.Controls.AdvancedComboBox.GradientColor(start, end, direction);
        }

        /// <summary>
        /// Same mapping as the AdvancedList overload, for Resco.Drawing.GradientColor. The middle
        /// color again replaces EndColor in the brush.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Drawing.GradientColor rescoGradientColor)
        {
            System.Drawing.Color endingColor = System.Drawing.Color.Empty;
            FillDirection fillDirection = FillDirection.None;
            System.Drawing.Color middleColor;
            System.Drawing.Color startingColor = System.Drawing.Color.Empty;

            if (rescoGradientColor.FillDirection == Resco.Drawing.FillDirection.Horizontal)
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.LeftToRight;
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.LeftToRightWithMiddle;
                }
            }
            else
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.TopToBottom;
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.TopToBottomWithMiddle;
                }
            }

            return new BrushCF(startingColor, endingColor, fillDirection);
        }

        /// <summary>
        /// Same color choices as the other middle-aware overloads. It differs only in the longer
        /// constructor used when a middle color is present.
        /// </summary>
        public static void DoGradient(
           this BrushCF brush,
           out Resco.Drawing.GradientColor gradientColor)
        {
            gradientColor = null;
            if (brush == null)
                return;

            bool isVertical = false;

            var start = System.Drawing.Color.Empty;
            var end = System.Drawing.Color.Empty;
            var middle = System.Drawing.Color.Empty;
            switch (brush.FillDirection)
            {
                case FillDirection.TopToBottom:
                    isVertical = true;
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.TopToBottomWithMiddle:
                    isVertical = true;
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.BottomToTopWithMiddle:
                    isVertical = true;
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.LeftToRight:
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.RightToLeft:
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.LeftToRightWithMiddle:
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.RightToLeftWithMiddle:
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.BottomToTop:
                    isVertical = true;
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                default:
                    start = end = brush.StartColor;
                    break;
            }

            var direction = isVertical ? Resco.Drawing.FillDirection.Vertical : Resco.Drawing.FillDirection.Horizontal;

            if (!middle.IsEmpty)
            {
                // This constructor takes two extra numeric arguments, both passed as 100, after
                // the same start, middle, middle, end color order.
                gradientColor = new Resco.Drawing.GradientColor(
                    start,
                    middle,
                    middle,
                    end,
                    100,
                    100,
                    direction);
                return;
            }

            gradientColor = new Resco.Drawing.GradientColor(start, end, direction);
        }

        /// <summary>
        /// Reads no middle color, so the only results are LeftToRight for Horizontal and
        /// TopToBottom for anything else. A CommonControls gradient never yields a WithMiddle
        /// brush.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.CommonControls.GradientColor rescoGradientColor)
        {
            System.Drawing.Color endingColor = System.Drawing.Color.Empty;
            FillDirection fillDirection = FillDirection.None;
            System.Drawing.Color startingColor = System.Drawing.Color.Empty;

            // StartColor and EndColor map straight across in both branches. Only the direction
            // differs.
            if (rescoGradientColor.FillDirection == Resco.Controls.CommonControls.FillDirection.Horizontal)
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                fillDirection = FillDirection.LeftToRight;
            }
            else
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                fillDirection = FillDirection.TopToBottom;
            }

            return new BrushCF(startingColor, endingColor, fillDirection);
        }

        /// <summary>
        /// Builds only two-color CommonControls gradients and has no middle variable. WithMiddle
        /// brushes coming from other libraries are collapsed rather than rebuilt.
        /// </summary>
        public static void DoGradient(
           this BrushCF brush,
           out Resco.Controls.CommonControls.GradientColor gradientColor)
        {
            gradientColor = null;
            if (brush == null)
                return;

            bool isVertical = false;

            var start = System.Drawing.Color.Empty;
            var end = System.Drawing.Color.Empty;
            switch (brush.FillDirection)
            {
                case FillDirection.TopToBottom:
                    isVertical = true;
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                // Without a middle slot, a WithMiddle brush keeps only the color that the other
                // overloads place at both ends. For example, BrushCF(A, B, TopToBottomWithMiddle)
                // becomes a flat vertical A.
                case FillDirection.TopToBottomWithMiddle:
                    isVertical = true;
                    start = brush.StartColor;
                    end = brush.StartColor;
                    break;
                // Reversed middle cases keep EndColor. For example, BrushCF(A, B,
                // BottomToTopWithMiddle) becomes a flat vertical B.
                case FillDirection.BottomToTopWithMiddle:
                    isVertical = true;
                    start = brush.EndColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.LeftToRight:
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.RightToLeft:
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                // Horizontal counterpart of the vertical middle case: BrushCF(A, B,
                // LeftToRightWithMiddle) becomes a flat horizontal A.
                case FillDirection.LeftToRightWithMiddle:
                    start = brush.StartColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.RightToLeftWithMiddle:
                    start = brush.EndColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.BottomToTop:
                    isVertical = true;
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                default:
                    start = end = brush.StartColor;
                    break;
            }

            var direction = isVertical ? Resco.Controls.CommonControls.FillDirection.Vertical : Resco.Controls.CommonControls.FillDirection.Horizontal;

            // For any non-null brush this two-color constructor is the only one used, so every
            // switch case ends here.
            gradientColor = new Resco.Controls.CommonControls.GradientColor(
                start,
                end,
                direction);
        }

        /// <summary>
        /// Same mapping as the AdvancedList overload, for the OutlookControls types. MiddleColor1
        /// decides whether the brush gets a middle direction.
        /// </summary>
        public static BrushCF ToBrushCF(this Resco.Controls.OutlookControls.GradientColor rescoGradientColor)
        {
            System.Drawing.Color endingColor = System.Drawing.Color.Empty;
            FillDirection fillDirection = FillDirection.None;
            System.Drawing.Color middleColor;
            System.Drawing.Color startingColor = System.Drawing.Color.Empty;

            if (rescoGradientColor.FillDirection == Resco.Controls.OutlookControls.FillDirection.Horizontal)
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.LeftToRight;
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.LeftToRightWithMiddle;
                }
            }
            else
            {
                startingColor = rescoGradientColor.StartColor;
                endingColor = rescoGradientColor.EndColor;
                middleColor = rescoGradientColor.MiddleColor1;
                fillDirection = FillDirection.TopToBottom;
                if (!middleColor.IsEmpty)
                {
                    startingColor = rescoGradientColor.StartColor;
                    endingColor = rescoGradientColor.MiddleColor1;
                    fillDirection = FillDirection.TopToBottomWithMiddle;
                }
            }

            return new BrushCF(startingColor, endingColor, fillDirection);
        }

        /// <summary>
        /// Same switch as the other middle-aware overloads. Like the Resco.Drawing overload, it
        /// uses the longer constructor when a middle color is present.
        /// </summary>
        public static void DoGradient(
           this BrushCF brush,
           out Resco.Controls.OutlookControls.GradientColor gradientColor)
        {
            gradientColor = null;
            if (brush == null)
                return;

            bool isVertical = false;

            var start = System.Drawing.Color.Empty;
            var end = System.Drawing.Color.Empty;
            var middle = System.Drawing.Color.Empty;
            switch (brush.FillDirection)
            {
                case FillDirection.TopToBottom:
                    isVertical = true;
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.TopToBottomWithMiddle:
                    isVertical = true;
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.BottomToTopWithMiddle:
                    isVertical = true;
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.LeftToRight:
                    start = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.RightToLeft:
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.LeftToRightWithMiddle:
                    start = brush.StartColor;
                    middle = brush.EndColor;
                    end = brush.StartColor;
                    break;
                case FillDirection.RightToLeftWithMiddle:
                    start = brush.EndColor;
                    middle = brush.StartColor;
                    end = brush.EndColor;
                    break;
                case FillDirection.BottomToTop:
                    isVertical = true;
                    start = brush.EndColor;
                    end = brush.StartColor;
                    break;
                default:
                    start = end = brush.StartColor;
                    break;
            }

            var direction = isVertical ? Resco.Controls.OutlookControls.FillDirection.Vertical : Resco.Controls.OutlookControls.FillDirection.Horizontal;

            if (!middle.IsEmpty)
            {
                // Same argument shape as the Resco.Drawing overload: colors start, middle, middle,
                // end, then two values of 100, then the orientation.
                gradientColor = new Resco.Controls.OutlookControls.GradientColor(
                    start,
                    middle,
                    middle,
                    end,
                    100,
                    100,
                    direction);
                return;
            }

            // Reached when no middle color was chosen, including the flat-fill default.
            gradientColor = new Resco.Controls.OutlookControls.GradientColor(start, end, direction);
        }
    }
}
