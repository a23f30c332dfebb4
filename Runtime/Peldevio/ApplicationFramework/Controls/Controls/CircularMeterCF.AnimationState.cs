/*
 * Holds the animation and geometry state of the circular meter: the target and currently shown
 * needle angles in radians, the spring-like speed and acceleration that move one toward the other,
 * and the degree-based start and sweep of the needle path together with the value minimum and
 * range that map values onto it. Setting any of the four mapping properties flags a redraw and
 * invalidates the control.
 */
#region Namespaces

using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Utilities;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    ///  The CircularMeterCF control displays continuous value in a circular indicator.
    /// </summary>
    public partial class CircularMeterCF
    {
        #region Constants

        /// <summary>
        /// How often, in MS, control will be refreshed.
        /// </summary>
        private const int AnimationRefreshTime = 60;

        /// <summary>
        /// 0.18 is chosen when NeedleOscillations is switched on and is also set by the
        /// constructor; 0.14 is chosen when oscillations are switched off.
        /// </summary>
        private const double accelerationValue = 0.18;
        private const double accelerationChangeStepValue = 0.14;

        /// <summary>
        /// Threshold on speed times acceleration: once the per-tick move is within ±0.0001 radians,
        /// the needle snaps to its target and stops.
        /// </summary>
        private const double lowPassFilterChangeMin = 0.0001;

        /// <summary>
        /// Equals 180/π; DeterminePreferedValueAngle divides degrees by it to get radians.
        /// </summary>
        private const double DegreesPerRadian = 57.29577951308232;
        #endregion

        #region Class Members

        #region Animation Members

        private Pen thickerLighterPen;
        private double startAngleInner;
        private double endAngleInner;
        private double extraPixelsPerIndicator;
        private double extraPixelsForIndicatorSize;
        private Pen lighterPen;
        private Pen darkerPen;

        private ITimerService animationTimer;
        private bool animationTimerRegistered;
        private bool needleAnimation;
        private string needleAppearance;

        private bool initialized;
        private bool clockwise;
        /// <summary>
        /// Angle, in radians, at which the needle is currently drawn; the animation moves it toward
        /// PreferedValueAngle and it is handed to the needle drawing as FilterLowPass.
        /// </summary>
        private double filteredValue;
        /// <summary>
        /// Initial values only; the constructor's StartAngle, EndAngle and Clockwise assignments
        /// recompute both through RefreshMathVariables.
        /// </summary>
        private double mathMeterSweepAngle = 235;
        private double mathMeterStartAngle = -45;
        private double valueMinimum;
        private double valueRange = 100;
        /// <summary>
        /// Set whenever an angle or the mapping changes and cleared after DrawIndicator draws, so a
        /// timer tick refreshes the screen only when something changed.
        /// </summary>
        private bool invalidateNeeded;

        /// <summary>
        /// Per-tick damping term, 0.9 times the current speed, subtracted from the pull toward the
        /// target in StepAnimation.
        /// </summary>
        private double filterCoefficient;
        /// <summary>
        /// Pull toward the target left after damping; scaled by the acceleration, it is added to
        /// the speed.
        /// </summary>
        private double forceStep;
        private double indicatorSpeed;
        /// <summary>
        /// The 0.15 initializer is overwritten in the constructor.
        /// </summary>
        private double indicatorAcceleration = (double)15 / 100;
        private readonly double lowPassFilterCoefficient = 0.9;

        private bool needleOscillations;

        private readonly Core.Api.Utilities.ILazy<INeedleAppearanceServiceCF> needleAppearanceService;

        private bool shortestPathAnimation;
        
        /// <summary>
        /// Value that the currently drawn angle corresponds to, mapped back through start, sweep
        /// and range; after a shortest-path shift it can lie outside Minimum..Maximum.
        /// </summary>
        private double actualIndicatorValue;

        private double preferedValueAngle;

        private bool isFullCircle;

        #endregion

        #region IndicatorAngleValueProperties

        /// <summary>
        /// Angle, in radians, that the indicator is moving towards.
        /// </summary>
        private double PreferedValueAngle
        {
            get
            {
                return preferedValueAngle;
            }
            set
            {
                preferedValueAngle = value;
            }
        }

        /// <summary>
        /// Indicates whether the indicator's move path is a full circle.
        /// </summary>
        private bool IsFullCircle
        {
            get
            {
                return isFullCircle;
            }
            set
            {
                isFullCircle = value;
            }
        }

        /// <summary>
        /// Angle, in degrees, where the indicator's move path starts.
        /// </summary>
        private double MathMeterStartAngle
        {
            get
            {
                return mathMeterStartAngle;
            }
            set
            {
                // Each of these four setters flags a redraw and invalidates the control, but none
                // recomputes PreferedValueAngle; that only happens on the next value change or
                // initialization.
                invalidateNeeded = true;
                mathMeterStartAngle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Angle, in degrees, covered by the indicator's move path.
        /// </summary>
        private double MathMeterSweepAngle
        {
            get
            {
                return mathMeterSweepAngle;
            }
            set
            {
                invalidateNeeded = true;
                mathMeterSweepAngle = value;
                Invalidate();
            }
        }

        private double ValueMinimum
        {
            get
            {
                return valueMinimum;
            }
            set
            {
                invalidateNeeded = true;
                valueMinimum = value;
                Invalidate();
            }
        }

        private double ValueRange
        {
            get
            {
                return valueRange;
            }
            set
            {
                invalidateNeeded = true;
                valueRange = value;
                Invalidate();
            }
        }

        #endregion 
        #endregion 
    }
}
