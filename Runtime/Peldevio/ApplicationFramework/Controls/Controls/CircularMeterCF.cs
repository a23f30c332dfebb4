/*
 * Draws a circular meter whose needle angle follows the control's value, optionally animated.
 * Angle properties and Clockwise feed RefreshMathVariables, which derives the degree-based start
 * and sweep of the needle path, while Minimum and Maximum set the value offset and range. A value
 * change computes a target angle in radians; without animation the shown angle jumps there, and
 * with animation a timer registered at 60 ms steps a damped spring toward it. Nothing is drawn
 * until the indicator is initialized, either by EndInit or by the first timer tick; EndInit also
 * subscribes to ValueChanged, which Dispose removes again.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// The CircularMeterCF control displays continuous value in a circular indicator.
    /// </summary>
    public partial class CircularMeterCF : MeterCF, ISupportInitialize
    {
        public const string DefaultNeedleAppearance = "Needle";

        private const double needleTipLengthRatio = 0.15;

        #region Constructors

        /// <summary>
        /// Passes a lazy handle to the needle appearance service; DrawIndicator reads its Value
        /// only when drawing.
        /// </summary>
        public CircularMeterCF()
            : this(ServiceContainerCF.GetServiceLazy<INeedleAppearanceServiceCF>())
        {
        }

        private CircularMeterCF(ILazy<INeedleAppearanceServiceCF> needleAppearanceService)
        {
            // Defaults go through the property setters, so RefreshMathVariables runs after each
            // angle and direction assignment; with StartAngle 240, EndAngle 300 and Clockwise, the
            // path starts at 240 degrees and sweeps -300 (300 - 240 - 360), and it is not a full
            // circle.
            StartAngle = 240;
            EndAngle = 300;
            Clockwise = true;
            NeedleAnimation = false;
            // The field is already false, so this setter returns early and the acceleration is
            // left to the assignment below.
            NeedleOscillations = false;
            NeedleAppearance = DefaultNeedleAppearance;
            ShortestPathAnimation = false;
            indicatorAcceleration = accelerationValue;
            this.needleAppearanceService = needleAppearanceService;
        }

        #endregion

        #region Indicator Methods (overridden methods)

        /// <summary>
        /// Draws the indicator in the CircularMeter.
        /// </summary>
        /// <param name="g">OffscreenGraphics instance.</param>
        protected override void DrawIndicator(OffscreenGraphics g)
        {
            // Nothing is drawn until InitializeIndicator has set the shown angle, either from
            // EndInit or from the first timer tick.
            if (!initialized)
                return;

            var info = new CircularMeterInfo
            {

                DarkerPen = darkerPen,
                FilterLowPass = filteredValue,
                Height = Height,
                IndicatorColor = IndicatorColor,
                IndicatorLength = IndicatorLength,
                IndicatorMargin = IndicatorMargin,
                IndicatorWidth = IndicatorWidth,
                IsShortIndicator = IsShortIndicator,
                Left = Left,
                LighterPen = lighterPen,
                NeedleTipLengthRatio = needleTipLengthRatio,
                ThickerLightPen = thickerLighterPen,
                Top = Top,
                Width = Width
            };

            // The appearance name selects how the needle service draws; clearing the flag
            // afterwards keeps timer ticks from refreshing again until something changes.
            needleAppearanceService.Value.DrawNeedle(NeedleAppearance, g, info);
            invalidateNeeded = false;
        }

        /// <summary>
        /// Gets property that indicates whether beep should be produced when value is changed.
        /// </summary>
        protected override bool ShouldBeep
        {
            get { return HasInteractionActions; }
        }

        #endregion

        #region Indicator Properties

        private Pen indicatorPen;

        /// <summary>
        /// Gets pen of indicator.
        /// </summary>
        public Pen IndicatorPen
        {
            get
            {
                // Created on first access from the indicator color's start color and kept for
                // reuse; Dispose releases it.
                if (indicatorPen == null)
                    indicatorPen = new Pen(IndicatorColor.StartColor);
                return indicatorPen;
            }
        }

        /// <summary>
        /// Gets or sets IndicatorColor property. Needed to create the pens, if they weren't previously initialized.
        /// </summary>
        public override BrushCF IndicatorColor
        {
            get
            {
                return base.IndicatorColor;
            }
            set
            {
                base.IndicatorColor = value;
                // Reading IndicatorPen here creates it if needed before its color is updated; the
                // three extra pens are rebuilt from the start color with brightness shifted up or
                // down by 90, the thicker one at width 2.
                IndicatorPen.Color = value.StartColor;
                lighterPen = new Pen(OffscreenGraphics.ChangeBrightness(value.StartColor, 90));
                darkerPen = new Pen(OffscreenGraphics.ChangeBrightness(value.StartColor, -90));
                thickerLighterPen = new Pen(OffscreenGraphics.ChangeBrightness(value.StartColor, 90), 2);
            }
        }

        #endregion
        #region Animation Properties

        /// <summary>
        /// Gets or sets value that indicates in which direction indicator will move.
        /// </summary>
        [PeldevioDefaultValue("true")]
        public bool Clockwise
        {
            get
            {
                return clockwise;
            }
            set
            {
                clockwise = value;
                // Clockwise picks which end the path starts from and the sign of the sweep.
                RefreshMathVariables();
            }
        }
        
        /// <summary>
        /// Gets or sets value that indicates whether indicator will use animation when it's moving to selected value.
        /// </summary>
        [PeldevioDefaultValue("false")]
        public bool NeedleAnimation
        {
            get
            {
                return needleAnimation;
            }

            set
            {
                // Only the flag is stored; the timer is started from EndInit or OnActivated, and
                // while animation is off value changes move the needle at once.
                if (value == needleAnimation) return;
                needleAnimation = value;
            }
        }

        /// <summary>
        /// Get or sets value that indicates what appearance should be used.
        /// </summary>
        [PeldevioDefaultValue("Needle")]
        public string NeedleAppearance
        {
            get
            {
                return needleAppearance;
            }
            set
            {
                if (value == needleAppearance) return;
                needleAppearance = value;
                // In the designer the name is stored without a screen refresh.
                if (PeldevioDesignerProperties.IsInDesignMode) return;
                RefreshScreen();
            }
        }

        /// <summary>
        ///  Gets or sets value that indicates whether indicator should oscillate when it's moving to selected value.
        /// </summary>
        [PeldevioDefaultValue("false")]
        public bool NeedleOscillations
        {
            get
            {
                return needleOscillations;
            }
            set
            {
                if (value == needleOscillations) return;
                needleOscillations = value;
                // With oscillations the acceleration becomes 0.18, without them 0.14;
                // StepAnimation also stops snapping at overshoot when oscillations are on.
                SetAnimationVariables(value);
            }
        }

        /// <summary>
        /// Gets or sets value that indicates when the circle (indicator's move path) should start.
        /// </summary>
        public double StartAngle
        {
            get
            {
                return startAngleInner;
            }
            set
            {
                startAngleInner = value;
                RefreshMathVariables();
            }
        }

        /// <summary>
        /// Gets or sets value that indicates when the circle (indicator's move path) should end.
        /// </summary>
        public double EndAngle
        {
            get
            {
                return endAngleInner;
            }
            set
            {
                endAngleInner = value;
                RefreshMathVariables();
            }
        }

        /// <summary>
        /// Gets or sets value that indicates indicators length.
        /// </summary>
        public double IndicatorLength
        {
            get
            {
                // Stored only; read when drawing and by IsShortIndicator.
                return extraPixelsPerIndicator;
            }
            set
            {
                extraPixelsPerIndicator = value;
            }
        }

        /// <summary>
        /// Gets or sets value that indicates indicators width.
        /// </summary>
        public double IndicatorWidth
        {
            get
            {
                return extraPixelsForIndicatorSize;
            }
            set
            {
                extraPixelsForIndicatorSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum of the control.
        /// </summary>
        public override double Minimum
        {
            get
            {
                return base.Minimum;
            }
            set
            {
                base.Minimum = value;
                // Updates ValueMinimum and ValueRange; the target angle is recomputed only on the
                // next value change.
                RecalculateIndicatorValue();
            }
        }

        /// <summary>
        /// Gets or sets the maximum of the control.
        /// </summary>
        public override double Maximum
        {
            get
            {
                return base.Maximum;
            }
            set
            {
                base.Maximum = value;
                RecalculateIndicatorValue();
            }
        }

        /// <summary>
        /// Gets or sets value that indicates used path of indicator's movement.
        /// </summary>
        [PeldevioDefaultValue("false")]
        public bool ShortestPathAnimation
        {
            get
            {
                return shortestPathAnimation;
            }
            set
            {
                // Has effect only when the path is a full circle and NeedleAnimation is on; see
                // AdjustStartAngleForShortestPath.
                shortestPathAnimation = value;
            }
        }

        #endregion

        #region Draw Methods

        private bool IsShortIndicator
        {
            get
            {
                // Short when the length is at most twice the width, e.g. length 10 and width 5
                // gives 2 and counts as short; a zero width yields infinity or NaN in double
                // division, and both compare false.
                return IndicatorLength / IndicatorWidth <= 2;
            }
        }
        
        /// <summary>
        /// This method rotates point.
        /// </summary>
        /// <param name="point">Point which will be rotated.</param>
        /// <param name="radians">Angle of rotation.</param>
        /// <returns>Rotated point.</returns>
        public Point GetRotatedPoint(Point point, double radians)
        {
            // Rotates about the origin with the standard rotation matrix and rounds each
            // coordinate; e.g. (10, 0) by π/2 gives (0, 10), because cos(π/2) is a tiny nonzero
            // value that rounds away. With the screen's Y axis pointing down, positive angles turn
            // clockwise on screen.
            var rotatedPoint = new Point();
            double x = point.X * Math.Cos(radians) - point.Y * Math.Sin(radians);
            double y = point.X * Math.Sin(radians) + point.Y * Math.Cos(radians);
            rotatedPoint.X = (int)Math.Round(x);
            rotatedPoint.Y = (int)Math.Round(y);
            return rotatedPoint;
        }

        #endregion

        #region Lifecycle methods

        /// <summary>
        /// Called when a control is activated. Starts animation timer.
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            // Without animation no timer is needed, since value changes set the shown angle
            // directly.
            if (NeedleAnimation)
                StartAnimationTimer();
        }

        /// <summary>
        /// Called when the control is deactivated. Stops animation timer.
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Does nothing when no timer is registered.
            StopAnimationTimer();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unregistering and unsubscribing first stops ticks and value changes from
                // reaching the pens released below.
                StopAnimationTimer();
                ValueChanged -= OnControlValueChanged;

                if (darkerPen != null)
                {
                    darkerPen.Dispose();
                    darkerPen = null;
                }

                if (indicatorPen != null)
                {
                    indicatorPen.Dispose();
                    indicatorPen = null;
                }

                if (lighterPen != null)
                {
                    lighterPen.Dispose();
                    lighterPen = null;
                }
            }

            base.Dispose(disposing);
        }

        protected virtual void BeginInit()
        {
        }

        protected virtual void EndInit()
        {
            // With animation the first timer tick initializes the indicator; otherwise it is
            // placed at the current value now. Value changes before this point are not handled one
            // by one, but InitializeIndicator reads the current Value anyway.
            if (NeedleAnimation)
                StartAnimationTimer();
            else
                InitializeIndicator();

            ValueChanged += OnControlValueChanged;
        }

        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        #endregion

        #region Animation

        private ITimerService TimerService
        {
            get
            {
                // Resolved on first use and cached in animationTimer.
                if (animationTimer == null)
                    animationTimer = ServiceContainerCF.GetServiceSafe<ITimerService>();

                return animationTimer;
            }
        }

        /// <summary>
        /// Attempts to starts the animation timer.
        /// </summary>
        private void StartAnimationTimer()
        {
            // The registered flag keeps repeated starts from registering the same handler twice.
            if (animationTimerRegistered)
                return;

            // don't start the animation if the control is in the designer
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;

            // StopAnimationTimer must unregister with the same interval and handler.
            TimerService.Register(AnimationRefreshTime, OnAnimationTimerTick);
            animationTimerRegistered = true;
        }

        private void StopAnimationTimer()
        {
            if (!animationTimerRegistered)
                return;

            TimerService.Unregister(AnimationRefreshTime, OnAnimationTimerTick);
            animationTimerRegistered = false;
        }

        private void OnAnimationTimerTick(int interval, bool wasDelayed)
        {
            // The first tick places the needle directly at the current value instead of animating
            // from angle zero.
            if (!initialized)
            {
                InitializeIndicator();
                RefreshScreen();
                return;
            }

            StepAnimation();
            // Refreshes only when an angle or the mapping changed since the last draw.
            if (invalidateNeeded)
                RefreshScreen();
        }

        private void InitializeIndicator()
        {
            // The shown angle is set equal to the target, so the first draw has no motion;
            // actualIndicatorValue is then derived from it.
            DeterminePreferedValueAngle();
            filteredValue = PreferedValueAngle;
            initialized = true;
            DetermineActualIndicatorValue();
        }

        private void SetAnimationVariables(bool oscillations)
        {
            if (oscillations)
                indicatorAcceleration = accelerationValue;
            else
                indicatorAcceleration = accelerationChangeStepValue;
        }

        private void RefreshMathVariables()
        {
            // Counterclockwise paths start from EndAngle; e.g. StartAngle 240 and EndAngle 300
            // give start 300 and sweep 360 - 60 = 300.
            if (Clockwise)
                MathMeterStartAngle = StartAngle;
            else
                MathMeterStartAngle = EndAngle;

            DetermineSweepAngle(Clockwise);
            // Start and end within one degree of each other count as a full circle, which is what
            // enables shortest-path animation.
            IsFullCircle = Math.Abs(EndAngle - StartAngle) <= 1;
        }

        private void DetermineSweepAngle(bool clockwiseDirection)
        {
            double sweepAngle;
            if (clockwiseDirection)
                sweepAngle = EndAngle - StartAngle - 360;
            else
                sweepAngle = 360 - (EndAngle - StartAngle);

            SetSweepAngle(sweepAngle);
        }

        private void SetSweepAngle(double sweepAngle)
        {
            // Folds the sweep into -360..360 inclusive; e.g. start 10 and end 0 clockwise give
            // -370, folded to -10, while equal start and end give exactly -360 (or 360
            // counterclockwise) and stay there.
            while (sweepAngle < -360)
                sweepAngle += 360;

            while (sweepAngle > 360)
                sweepAngle -= 360;

            MathMeterSweepAngle = sweepAngle;
        }

        private void OnControlValueChanged(object sender, EventArgs e)
        {
            DeterminePreferedValueAngle();
            // Without animation no timer steps the needle, so the shown angle jumps to the target
            // here; with animation the following ticks move it.
            if (!NeedleAnimation)
                filteredValue = PreferedValueAngle;
        }

        private void StepAnimation()
        {
            // Exact equality works because every snap below assigns the target itself; once it is
            // reached, ticks do nothing and the speed stays zero.
            if (IsIndicatorAtPreferedValue)
                return;

            // A damped spring: damping is 0.9 times the speed, the remaining pull toward the
            // target is scaled by the acceleration into the speed, and the speed scaled again
            // moves the angle. E.g. target 1, angle 0, speed 0, acceleration 0.14: pull 1, speed
            // 0.14, new angle 0.0196; the next tick gives damping 0.126, pull 0.8544, speed about
            // 0.2596, angle about 0.0559.
            filterCoefficient = lowPassFilterCoefficient * indicatorSpeed;
            forceStep = PreferedValueAngle - filterCoefficient - filteredValue;
            indicatorSpeed += forceStep * indicatorAcceleration;
            var filterChange = filteredValue + indicatorSpeed * indicatorAcceleration;

            // Without oscillations a step that would cross the target snaps to it instead, so the
            // needle never overshoots; with oscillations it may swing past and come back.
            if (!NeedleOscillations && DetermineIfFilterExceedsLimitAndCorrectIt(filterChange))
            {
                SetIndicatorAngleToPreferedValueAngle();
            }
            else
            {
                filteredValue = filterChange;
                // Once the per-tick move falls within ±0.0001 radians the needle snaps to the
                // target and stops.
                if (!IsIndicatorValueMovementChange)
                    SetIndicatorAngleToPreferedValueAngle();
            }

            // Recomputed on every moving tick, and it flags a redraw, so each such tick refreshes
            // the screen.
            DetermineActualIndicatorValue();
        }
        private void SetIndicatorAngleToPreferedValueAngle()
        {
            filteredValue = PreferedValueAngle;
            indicatorSpeed = 0;
        }
        private bool IsIndicatorAtPreferedValue
        {
            get
            {
                return PreferedValueAngle == filteredValue;
            }
        }
        private bool DetermineIfFilterExceedsLimitAndCorrectIt(double filterChange)
        {
            // True when the next angle lies strictly beyond the target on the far side from the
            // current angle; landing exactly on the target does not count as crossing.
            if ((PreferedValueAngle > filteredValue) &&
                (PreferedValueAngle < filterChange))
            {
                return true;
            }
            if (PreferedValueAngle < filteredValue)
            {
                return PreferedValueAngle > filterChange;
            }
            return false;
        }
        private bool IsIndicatorValueMovementChange
        {
            get
            {
                return (indicatorSpeed * indicatorAcceleration > lowPassFilterChangeMin) ||
                    (indicatorSpeed * indicatorAcceleration < -lowPassFilterChangeMin);
            }
        }
        private void DetermineActualIndicatorValue()
        {
            // Inverse of DeterminePreferedValueAngle: with start 240, sweep -300, minimum 0 and
            // range 100, an angle of -90 degrees gives 0 - (-90 + 240) * 100 / -300 = 50.
            actualIndicatorValue = ValueMinimum - (filteredValue * 180d / Math.PI + MathMeterStartAngle) * ValueRange / MathMeterSweepAngle;
            invalidateNeeded = true;
        }
        private void DeterminePreferedValueAngle()
        {
            // The start may first be shifted by a full turn so the target computed below lies on
            // the shorter side.
            AdjustStartAngleForShortestPath();
            // With start 240, sweep -300, minimum 0 and range 100, value 50 gives -240 + 150 = -90
            // degrees, about -1.5708 radians; value 0 gives -240 and value 100 gives 60. A zero
            // range makes the double division yield NaN or infinity.
            var angleInDegrees = -MathMeterStartAngle - MathMeterSweepAngle * ((Value - ValueMinimum) / ValueRange);
            PreferedValueAngle = angleInDegrees / DegreesPerRadian;
            invalidateNeeded = true;
        }
        private void AdjustStartAngleForShortestPath()
        {
            // Applies only on a full circle with animation and shortest-path enabled, and only
            // when the value is more than half of Maximum - Minimum away from the shown value.
            if (!IsFullCircle)
                return;
            if (!NeedleAnimation)
                return;
            if (!IsQualityCompromiseValueWithinPermissibleDiapason)
                return;
            if (!ShortestPathAnimation)
                return;

            // Shifting the start by 360 degrees moves the target a full turn without changing
            // where it appears, so the needle takes the shorter way round. E.g. range 0..100
            // clockwise, shown 10, new value 90: the gap 80 exceeds 50, the start grows by 360,
            // and the needle moves back 20 units instead of forward 80. The shift persists, so
            // until the needle moves the shown value computed from the new start reads 110.
            if (Clockwise)
            {
                if (Value > actualIndicatorValue)
                    MathMeterStartAngle += 360;
                else
                    MathMeterStartAngle -= 360;
            }
            else
            {
                if (Value > actualIndicatorValue)
                    MathMeterStartAngle -= 360;
                else
                    MathMeterStartAngle += 360;
            }
        }
        private bool IsQualityCompromiseValueWithinPermissibleDiapason
        {
            get
            {
                // True when the value is more than half of Maximum - Minimum away from the shown
                // value; with 0..100 that is a gap above 50.
                return Math.Abs(Value - actualIndicatorValue) > ((Maximum - Minimum) / 2d);
            }
        }
        private void RecalculateIndicatorValue()
        {
            // Called from the Minimum and Maximum setters; each assignment flags a redraw and
            // invalidates the control.
            ValueMinimum = Minimum;
            ValueRange = Maximum - Minimum;
        }

        #endregion
    }
}
