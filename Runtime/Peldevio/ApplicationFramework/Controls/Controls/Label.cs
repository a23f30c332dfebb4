/*
 * A label control that draws its current text inside a bevelled, bordered and filled box and,
 * while AutoSize is on, resizes itself to fit that text. Assigning Value or OptimizedValue leads
 * to CurrentText, whose setter resizes the control for the new text before storing it and raising
 * m_TextChanged. OnPaint repeats the resize when the text or font flag is set, remeasures
 * textSize, and then draws bevel, border, fill and text in that order. The Inner* properties
 * derive the text rectangle from the bounds, font-based padding and half the border thickness,
 * with separate rules on WinCE and in CE simulation mode when Padding is empty.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;
using System.Drawing.Drawing2D;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;

using Core.Component.Api.ComponentModel;
using AF = Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class Label : MultiTextBaseCF
    {   
        /// <summary>
        /// Defaults the text to top-left alignment, creates a new string interval synchronizer and
        /// clears TextIntervalMapper.
        /// </summary>
        public Label()
        {
            TextHorizontalAlignment = "Left";
            TextVerticalAlignment = "Top";
            m_StringIntervalsSynchronizer = new IntervalsSynchronizerCF<IInterval<string>>();
            TextIntervalMapper = null;
        }
        #region Private Fields
        /// <summary>
        /// Defaults to true, so a new label resizes to its text as soon as text is assigned.
        /// </summary>
        private bool m_AutoSize = true;
        /// <summary>
        /// Size of CurrentText as measured on the last paint; it stays zero until the first visible
        /// paint.
        /// </summary>
        private SizeF textSize = SizeF.Empty;
        /// <summary>
        /// Set by any assignment to Value and never cleared here; it decides whether
        /// TagValueToString formats the incoming value or returns Text.
        /// </summary>
        private bool m_ValueSet = false;
        /// <summary>
        /// Raised by the CurrentText setter only when the text really differs, and cleared by
        /// OnPaint once it has re-run the resize.
        /// </summary>
        private bool m_TextChanged = false;
        #endregion

        /// <summary>
        /// Only whether Padding is empty is read in this class; its own thickness values never
        /// enter the layout math.
        /// </summary>
        private ThicknessCF m_Padding;
        public ThicknessCF Padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        #region Properties
        [PeldevioDefaultValue(true)]
        public virtual bool AutoSize
        {
            get
            {
                return m_AutoSize;
            }
            set
            {
                // Toggling the flag triggers an immediate resize pass.
                m_AutoSize = value;
                RefreshText();
            }
        }

        public int InnerLeft
        {
            get
            {
                // In CE simulation mode with empty Padding the left padding is subtracted twice
                // and 2 added. With Left 10, LeftPadding 1 and a border of 3, that gives 10 - 2 +
                // 2 + 1 = 11, against 10 + 1 + 1 = 12 normally. Half the border is truncated, so 3
                // becomes 1.
                if (IsPaddingEmpty)
                {
                    if (PeldevioApplication.IsInCESimulationMode)
                        return Left + (-2) * LeftPadding + 2 + (int)(BorderThickness.Left / 2.0);
                }

                return Left + LeftPadding + (int)(BorderThickness.Left / 2.0);
            }
        }

        public int InnerRight
        {
            get
            {
                if (IsPaddingEmpty)
                {
                    // Subtracting (-2) * RightPadding adds twice the padding. With Left 10, Width
                    // 100, RightPadding 1 and a border of 3, simulation mode gives 110 + 2 - 1 - 1
                    // = 110, while the normal path gives 110 - 1 - 1 = 108.
                    if (PeldevioApplication.IsInCESimulationMode)
                        return Left + Width - (-2) * RightPadding - 1 - (int)(BorderThickness.Right / 2.0);
                }

                return Left + Width - RightPadding - (int)(BorderThickness.Right / 2.0);
            }
        }
        public int InnerTop
        {
            get
            {
                if (IsPaddingEmpty)
                {
                    // Simulation mode shifts the top down by 2, and InnerBottom adds 2 as well, so
                    // InnerHeight keeps its size.
                    if (PeldevioApplication.IsInCESimulationMode)
                        return Top + TopPadding + 2 + (int)(BorderThickness.Top / 2.0);
                }

                return Top + TopPadding + (int)(BorderThickness.Top / 2.0);
            }
        }

        public int InnerBottom
        {
            get
            {
                if (IsPaddingEmpty)
                {
                    if (PeldevioApplication.IsInCESimulationMode)
                        return Top + Height + 2 - BottomPadding - (int)(BorderThickness.Bottom / 2.0);
                }

                return Top + Height - BottomPadding - (int)(BorderThickness.Bottom / 2.0);
            }
        }

        public int InnerWidth
        {
            get
            {
                // Not clamped, so this goes negative when padding and borders exceed Width.
                return InnerRight - InnerLeft;
            }
        }

        public int InnerHeight
        {
            get
            {
                return InnerBottom - InnerTop;
            }
        }

        public int TextWidth
        {
            get
            {
                return (int)Math.Ceiling(textSize.Width);
            }
        }

        public int TextHeight
        {
            get
            {
                return (int)Math.Ceiling(textSize.Height);
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual double Value
        {
            get { return m_Value; }
            set
            {
                // The flag is set before the equality check, so assigning the current value still
                // marks the label as value-driven.
                m_ValueSet = true;
                // An equal value returns early and skips the resize; doubles are compared exactly.
                if (m_Value == value)
                    return;

                m_Value = value;
                RefreshText();
            }
        }

        protected override object OptimizedValue
        {
            get
            {
                return Value;
            }
            set
            {
                if (!(value is VariantValue))
                    value = new VariantValue(value);

                Value = Convert.ToDouble(value);
                CurrentText = GetCurrentText(value);
            }
        }

        protected override string CurrentText
        {
            get
            {
                return base.CurrentText;
            }
            set
            {
                // Null becomes empty, so measuring and comparing never see null.
                if (value == null)
                    value = string.Empty;

                // The resize uses the incoming text before m_CurrentText is replaced.
                RefreshText(value);

                if (m_CurrentText != value)
                    m_TextChanged = true;

                m_CurrentText = value;
                Invalidate();
            }
        }

        protected override bool ShouldBeep
        {
            get { return HasInteractionActions; }
        }

        private bool IsPaddingEmpty
        {
            // A null Padding counts as not empty and takes the font-based padding branches.
            get { return Padding != null && Padding.IsEmpty; }
        }

        private int LeftPadding
        {
            get
            {
                // Off WinCE, padding is about 7% of the font pixel size; a 20 px font gives 1.38,
                // which rounds to 1. On WinCE it is a fixed 2 when Padding is empty, otherwise
                // 26%, so a 20 px font gives 5.2, which rounds to 5.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    return (int)Math.Round(FontSizePixels * 0.069, 0);

                if (IsPaddingEmpty)
                    return 2;

                return (int)Math.Round(FontSizePixels * 0.26, 0);
            }
        }

        private int RightPadding
        {
            get
            {
                // Same rule as LeftPadding, except that the fixed WinCE value is 1.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    return (int)Math.Round(FontSizePixels * 0.069, 0);

                if (IsPaddingEmpty)
                    return 1;

                return (int)Math.Round(FontSizePixels * 0.26, 0);
            }
        }

        private int BottomPadding
        {
            get
            {
                // Vertical padding is zero only on WinCE with empty Padding and 3 pixels
                // everywhere else.
                if (Environment.OSVersion.Platform == PlatformID.WinCE && IsPaddingEmpty)
                    return 0;

                return 3;
            }
        }

        private int TopPadding
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.WinCE && IsPaddingEmpty)
                    return 0;

                return 3;
            }
        }

        #endregion

        #region Paint
        public override void OnPaint(OffscreenGraphics offscreenGraphics)
        {
            if (Visible)
            {
                // A zero-width label that is not still initializing is fitted to its text before
                // drawing.
                if (Width == 0 && !IsInitializing)
                    AdjustSizeToText(offscreenGraphics);

                // Both flags are cleared before the resize, so a change is acted on only once.
                if (m_TextChanged || m_FontChanged)
                {
                    m_TextChanged = false;
                    m_FontChanged = false;
                    RefreshText(CurrentText);
                }

                base.OnPaint(offscreenGraphics);
                // Measured after the base paint, so TextWidth and TextHeight describe the text
                // just painted.
                textSize = TextMeasurementHelper.MeasureString(CurrentText, Font);
                DrawBevel(offscreenGraphics);
                DrawBorder(offscreenGraphics);
                DrawFill(offscreenGraphics);
                // Text is drawn last so that no other layer covers it.
                DrawTextEx(offscreenGraphics);
            }
        }

        /// <summary>
        /// Called to format value before assigning to Text.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override string TagValueToString(object value)
        {
            // Once Value has been set, a non-null value is formatted with ToString. Otherwise Text
            // is returned, or empty when Text is null.
            if (m_ValueSet && value != null)
                return value.ToString();

            return Text != null ? Text : string.Empty;
        }

        /// <summary>
        /// Adjust the size of the control to make it fit around its text interval.
        /// Will only affect the size of the control if AutoSize is <see langword="true"/>.
        /// </summary>
        /// <param name="targetText">Text to adjust the size of the control to.</param>
        private void RefreshText(string targetText)
        {
            // Without AutoSize the control keeps whatever size it has.
            if (!AutoSize)
                return;

            //Multi line labels on WinCE are measured line by line, all other labels as a single block.
            if (Environment.OSVersion.Platform == PlatformID.WinCE && MultiLine)
                RefreshTextForMultiLine(targetText);
            else
                RefreshTextForSingleLine(targetText);
        }

        private void RefreshTextForSingleLine(string targetText)
        {
            // This local shadows the textSize field. With text measuring 40.3×15.2, borders of 1,
            // vertical padding 3 and horizontal padding 1, Height = ceil(15.2 + 2 + 6) = 24 and
            // Width = ceil(40.3 + 2 + 2) = 45.
            SizeF textSize = TextMeasurementHelper.MeasureString(targetText, Font);

            Height = (int)Math.Ceiling(textSize.Height + BorderThickness.Top +
                BorderThickness.Bottom + TopPadding + BottomPadding);

            Width = (int)Math.Ceiling(textSize.Width + BorderThickness.Left +
                BorderThickness.Right + LeftPadding + RightPadding);
        }

        private void RefreshTextForMultiLine(string targetText)
        {
            int width = Width;

            //If targetText is not empty, find the width needed to adequately fit the text.
            if (string.IsNullOrEmpty(targetText) == false)
            {
                //Split text in each enter character and get the size of each line of text. 
                //Find out which line is the longest and use the width of that line.
                string[] splittedText = targetText.Split(new char[] { '\n' });
                //longerString saves the position in the splittedText array where the string having the largest
                //length is.
                int longerString = -1;
                // The longest line is chosen by character count, not measured width, and ties keep
                // the first such line. The index stays -1 only when every line is empty, as with
                // "\n", and then the whole text is measured.
                int longerStringLength = 0;
                for (int i = 0; i < splittedText.Length; i++)
                {
                    if (splittedText[i].Length > longerStringLength)
                    {
                        longerString = i;
                        longerStringLength = splittedText[i].Length;
                    }
                }

                SizeF textSize;
                if (longerString == -1)
                    textSize = TextMeasurementHelper.MeasureString(targetText, Font);
                else
                    textSize = TextMeasurementHelper.MeasureString(splittedText[longerString], Font);

                // Empty text skips this step and keeps the current Width as the wrapping width.
                width = (int)Math.Ceiling(textSize.Width + BorderThickness.Left +
                            BorderThickness.Right + LeftPadding + RightPadding);
            }

            //Measure text with a fixed width and set the size accordingly.
            Size textSizeInt = TextMeasurementHelper.MeasureString(targetText, width, Font);

            // The wrapped measurement fixes the final size, and the width also gains
            // FontSizePixels / 2 beyond padding and borders.
            Height = (int)(textSizeInt.Height + BorderThickness.Top + BorderThickness.Bottom +
                      TopPadding + BottomPadding);

            Width = (int)(textSizeInt.Width + LeftPadding + RightPadding +
                      BorderThickness.Left + BorderThickness.Right + FontSizePixels / 2);
        }

        private void AdjustSizeToText(OffscreenGraphics offscreenGraphics)
        {
            SizeF bestFittingTextSize = MeasureBestFittingTextSize();

            // Measured sizes are truncated and then increased by 1. Vertical padding is added, but
            // horizontal padding and borders are not.
            Height = (int)bestFittingTextSize.Height + 1 + TopPadding + BottomPadding;
            Width = (int)bestFittingTextSize.Width + 1;
        }

        private SizeF MeasureBestFittingTextSize()
        {
            SizeF bestFittingTextSize;
            /*On WinCE, measure the size the text occupies within the current width,
             * elsewhere measure the size the text occupies on its own.
             */
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // On WinCE the text is wrapped within the current Width.
                Size textSizeInt = TextMeasurementHelper.MeasureString(CurrentText, Width, Font);
                bestFittingTextSize = new SizeF(textSizeInt.Width, textSizeInt.Height);
            }
            else
            {
                bestFittingTextSize = TextMeasurementHelper.MeasureString(CurrentText, Font);
            }

            return bestFittingTextSize;
        }

        #region New Paint code

        private void DrawTextEx(OffscreenGraphics g)
        {
            // A brush is created on every paint. The text is laid out in the Inner rectangle using
            // StringFormat and the WordWrap setting.
            Brush solidBrush = g.CreateSolidBrush(Foreground);
            g.DrawString(CurrentText, Font, solidBrush, InnerLeft, InnerTop, InnerWidth, InnerHeight, StringFormat, WordWrap);
        }

        #endregion

        #endregion
    }
}
