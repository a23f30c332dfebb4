/*
 * Builds an 800 by 480 borderless, modal screen of twenty-one drawing primitives and ties them to
 * the tags R0, D0, D1 and A0. The constructor runs InitializeComponent, which creates and styles
 * every control, sets m_Initialized_Background and calls AddControlsAndPrimitives to fill
 * DrawingPrimitives and end initialization. It then attaches three mouse-down actions and fills
 * the label texts from language resources. ConnectDataBindings links each control's Value to a
 * tag: the slide switch toggles R0, which a lamp also shows, and two buttons write 0 or 255 to D0,
 * which the slider both reads and writes. A0 and D1 are shown on read-only controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Alias.Entities;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Common.Data;
using CoreEngine = Core.Engine;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Core.Controls;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;

namespace Peldevio.ApplicationFramework.Generated
{
    /// <summary>
    /// Represents the screen class for Screen Background
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Background: Peldevio.ApplicationFramework.Controls.Controls.Form {
        /// <summary>
        /// The twenty-one fields below are created in InitializeComponent and added to
        /// DrawingPrimitives in this same order. Each one is exposed to scripts through the
        /// matching protected adapter property, which calls AdapterService.CreateAdapter on every
        /// get.
        /// </summary>
        SymbolViewboxCF m_SymbolViewbox1;
        RectangleCF m_Rectangle;
        DigitalClockCF m_DigitalClock;
        /// <summary>
        /// The lamp. It is bound to R0 by Binding6, and its interval mapper picks "led_green" at 1
        /// and "led_red" otherwise.
        /// </summary>
        SymbolCF m_MultiPicture1;
        /// <summary>
        /// The slide switch. It is the only control here that both shows R0 (Binding5) and changes
        /// it, through m_MultiPicture4_Action_MouseDown.
        /// </summary>
        SymbolCF m_MultiPicture4;
        /// <summary>
        /// The horizontal slider, with Minimum 0 and Maximum 255. Binding8 ties it to D0 with
        /// OnPropertyChanged, so it is the one D0 control that can write the tag through a binding.
        /// </summary>
        SliderCF m_Slider;
        /// <summary>
        /// This button writes 0 to D0 on mouse down. Its binding to D0 only reads, and its single
        /// symbol interval keeps its image fixed.
        /// </summary>
        SymbolCF m_Switch01;
        /// <summary>
        /// This button writes 255 to D0 on mouse down. Like m_Switch01, it reads D0 only through a
        /// Never-mode binding.
        /// </summary>
        SymbolCF m_Switch02;
        Label m_Text;
        Label m_Text1;
        Label m_Text2;
        Label m_Text3;
        /// <summary>
        /// Shows D1 through Binding1. ReadOnly is set to true in InitializeComponent.
        /// </summary>
        AnalogNumeric m_AnalogNumeric1;
        /// <summary>
        /// Shows A0 as a number. It gets the same tag as m_LinearMeter through a separate binding,
        /// Binding4.
        /// </summary>
        AnalogNumeric m_AnalogNumeric2;
        Label m_Text4;
        Line m_Line;
        Label m_Text5;
        Label m_Text6;
        Label m_Text7;
        PictureCF m_Picture;
        /// <summary>
        /// The vertical bar for A0, scaled from 0 to 1000. Its Width of 33 equals the right margin
        /// used in its scale margins, and its Height of 119 equals the bottom one.
        /// </summary>
        LinearMeterCF m_LinearMeter;

        /// <summary>
        /// Set to true near the end of InitializeComponent, just before AddControlsAndPrimitives
        /// runs. That method and ApplyLanguageInitialize return early while it is false, and
        /// nothing in this class sets it back.
        /// </summary>
        bool m_Initialized_Background;

        void MultiPicture_MouseDown(object sender, MouseEventArgs e) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Background"/> class
        /// </summary>
        public Background() {
            // Besides creating and styling every control, this call fills DrawingPrimitives
            // through AddControlsAndPrimitives, so the screen content exists before any handler is
            // attached.
            InitializeComponent();

            // Handlers are attached only after InitializeComponent, because before that the symbol
            // fields are null.
            m_MultiPicture4.MouseDown += m_MultiPicture4_Action_MouseDown;
            // m_Switch01 writes 0 to D0 and m_Switch02 writes 255. m_MultiPicture1 gets no
            // handler, so the lamp only shows R0.
            m_Switch01.MouseDown += m_Switch01_Action_MouseDown;
            m_Switch02.MouseDown += m_Switch02_Action_MouseDown;
            // This runs last so the label texts are filled once every control exists and the init
            // flag is set.
            ApplyLanguageInitialize();
        }


        /// <summary>
        /// Gets the script object SymbolViewbox1.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter SymbolViewbox1 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter>(m_SymbolViewbox1); } }
        /// <summary>
        /// Gets the script object Rectangle.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.ShapeCFAdapter Rectangle { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.ShapeCFAdapter>(m_Rectangle); } }
        /// <summary>
        /// Gets the script object DigitalClock.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter DigitalClock { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_DigitalClock); } }
        /// <summary>
        /// Gets the script object MultiPicture1.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter MultiPicture1 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter>(m_MultiPicture1); } }
        /// <summary>
        /// Gets the script object MultiPicture4.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter MultiPicture4 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter>(m_MultiPicture4); } }
        /// <summary>
        /// Gets the script object Slider.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.LinearMeterBaseCFAdapter Slider { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.LinearMeterBaseCFAdapter>(m_Slider); } }
        /// <summary>
        /// Gets the script object Switch01.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter Switch01 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter>(m_Switch01); } }
        /// <summary>
        /// Gets the script object Switch02.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter Switch02 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter>(m_Switch02); } }
        /// <summary>
        /// Gets the script object Text.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text); } }
        /// <summary>
        /// Gets the script object Text1.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text1 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text1); } }
        /// <summary>
        /// Gets the script object Text2.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text2 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text2); } }
        /// <summary>
        /// Gets the script object Text3.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text3 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text3); } }
        /// <summary>
        /// Gets the script object AnalogNumeric1.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.AnalogNumericCFAdapter AnalogNumeric1 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.AnalogNumericCFAdapter>(m_AnalogNumeric1); } }
        /// <summary>
        /// Gets the script object AnalogNumeric2.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.AnalogNumericCFAdapter AnalogNumeric2 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.AnalogNumericCFAdapter>(m_AnalogNumeric2); } }
        /// <summary>
        /// Gets the script object Text4.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text4 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text4); } }
        /// <summary>
        /// Gets the script object Line.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.LineCFAdapter Line { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.LineCFAdapter>(m_Line); } }
        /// <summary>
        /// Gets the script object Text5.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text5 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text5); } }
        /// <summary>
        /// Gets the script object Text6.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text6 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text6); } }
        /// <summary>
        /// Gets the script object Text7.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter Text7 { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.TextControlCFAdapter>(m_Text7); } }
        /// <summary>
        /// Gets the script object Picture.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter Picture { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter>(m_Picture); } }
        /// <summary>
        /// Gets the script object LinearMeter.
        /// </summary>
        protected Peldevio.ApplicationFramework.Controls.Script.LinearMeterBaseCFAdapter LinearMeter { get { return AdapterService.CreateAdapter<Peldevio.ApplicationFramework.Controls.Script.LinearMeterBaseCFAdapter>(m_LinearMeter); } }

        /// <summary>
        /// Builds every control, then sets its layout and brushes. BeginInit is called on most
        /// controls here, and the matching EndInit is called in AddDrawingPrimitives. Layout stays
        /// suspended until ResumeLayout(false) at the end.
        /// </summary>
        void InitializeComponent() {
            m_SymbolViewbox1 = new SymbolViewboxCF();
            m_Rectangle = new RectangleCF();
            m_DigitalClock = new DigitalClockCF();
            m_MultiPicture1 = new SymbolCF();
            m_MultiPicture4 = new SymbolCF();
            m_Slider = new SliderCF();
            m_Switch01 = new SymbolCF();
            m_Switch02 = new SymbolCF();
            m_Text = new Label();
            m_Text1 = new Label();
            m_Text2 = new Label();
            m_Text3 = new Label();
            m_AnalogNumeric1 = new AnalogNumeric();
            m_AnalogNumeric2 = new AnalogNumeric();
            m_Text4 = new Label();
            m_Line = new Line();
            m_Text5 = new Label();
            m_Text6 = new Label();
            m_Text7 = new Label();
            m_Picture = new PictureCF();
            m_LinearMeter = new LinearMeterCF();

            ((ISupportInitialize)m_DigitalClock).BeginInit();
            ((ISupportInitialize)m_MultiPicture1).BeginInit();
            ((ISupportInitialize)m_MultiPicture4).BeginInit();
            ((ISupportInitialize)m_Slider).BeginInit();
            ((ISupportInitialize)m_Switch01).BeginInit();
            ((ISupportInitialize)m_Switch02).BeginInit();
            ((ISupportInitialize)m_Text).BeginInit();
            ((ISupportInitialize)m_Text1).BeginInit();
            ((ISupportInitialize)m_Text2).BeginInit();
            ((ISupportInitialize)m_Text3).BeginInit();
            ((ISupportInitialize)m_AnalogNumeric1).BeginInit();
            ((ISupportInitialize)m_AnalogNumeric2).BeginInit();
            ((ISupportInitialize)m_Text4).BeginInit();
            ((ISupportInitialize)m_Text5).BeginInit();
            ((ISupportInitialize)m_Text6).BeginInit();
            ((ISupportInitialize)m_Text7).BeginInit();
            ((ISupportInitialize)m_Picture).BeginInit();
            ((ISupportInitialize)m_LinearMeter).BeginInit();
            SuspendLayout();

            // Background
            Color Background_BackgroundFrom = Color.FromArgb((byte)(15), (byte)(15), (byte)(15));
            Color Background_BackgroundTo = Color.FromArgb((byte)(91), (byte)(91), (byte)(91));
            base.Background = new BrushCF(Background_BackgroundFrom, Background_BackgroundTo, FillDirection.ForwardDiagonal);

            BorderStyle = ScreenBorderStyle.SizableByHideWindowOutside;


            base.ControlBox = false;


            // m_SymbolViewbox1
            Color m_SymbolViewbox1_ForceForegroundFrom = Color.White;
            Color m_SymbolViewbox1_ForceForegroundTo = Color.White;
            m_SymbolViewbox1.Background = new BrushCF(m_SymbolViewbox1_ForceForegroundFrom, m_SymbolViewbox1_ForceForegroundTo, FillDirection.BackwardDiagonal);
            m_SymbolViewbox1.BlinkDynamicsValue = false;
            m_SymbolViewbox1.EnabledDynamicsValue = true;
            m_SymbolViewbox1.ForceTransparency = false;
            m_SymbolViewbox1.Height = 159;
            m_SymbolViewbox1.IndicatorMargin = null;
            m_SymbolViewbox1.Left = 537;
            m_SymbolViewbox1.Name = "m_SymbolViewbox1";
            m_SymbolViewbox1.RequiresTransparency = true;
            m_SymbolViewbox1.ScreenOwnerName = "Background";
            m_SymbolViewbox1.Top = 300;
            m_SymbolViewbox1.Value = (double)(0);
            m_SymbolViewbox1.VisibleDynamicsValue = true;
            m_SymbolViewbox1.Width = 94;


            // m_Rectangle

            m_Rectangle.BitmapEffect = new BitmapEffectCF();
            m_Rectangle.BlinkDynamicsValue = false;
            m_Rectangle.EnabledDynamicsValue = true;
            Color m_Rectangle_FillFrom = Color.FromArgb((byte)(49), (byte)(147), (byte)(215));
            Color m_Rectangle_FillTo = Color.FromArgb((byte)(18), (byte)(62), (byte)(92));
            m_Rectangle.Fill = new BrushCF(m_Rectangle_FillFrom, m_Rectangle_FillTo, FillDirection.ForwardDiagonal);
            m_Rectangle.Height = 114;
            m_Rectangle.Left = -6;
            m_Rectangle.Name = "m_Rectangle";
            m_Rectangle.ScreenOwnerName = "Background";
            Color m_Rectangle_StrokeFrom = Color.FromArgb((byte)(217), (byte)(236), (byte)(83));
            Color m_Rectangle_StrokeTo = Color.Empty;
            m_Rectangle.Stroke = new BrushCF(m_Rectangle_StrokeFrom, m_Rectangle_StrokeTo, FillDirection.BackwardDiagonal);
            m_Rectangle.Top = -17;
            m_Rectangle.VisibleDynamicsValue = true;
            m_Rectangle.Width = 825;


            // m_DigitalClock

            m_DigitalClock.BlinkDynamicsValue = false;
            m_DigitalClock.DisplayFormat = DateTimeDisplayFormat.DateTime;
            m_DigitalClock.EnabledDynamicsValue = true;
            m_DigitalClock.FontSizePixels = 25;
            Color m_DigitalClock_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_DigitalClock.Foreground = m_DigitalClock_ForegroundFrom;
            m_DigitalClock.Height = 36;
            m_DigitalClock.Left = 528;
            m_DigitalClock.Name = "m_DigitalClock";
            m_DigitalClock.ScreenOwnerName = "Background";
            m_DigitalClock.ShowDayOfWeek = false;
            m_DigitalClock.ShowSeconds = false;
            m_DigitalClock.Text = "03.08.2017 09:18";
            m_DigitalClock.Top = 29;
            m_DigitalClock.VisibleDynamicsValue = true;
            m_DigitalClock.Width = 291;



            m_MultiPicture1.BlinkDynamicsValue = false;
            m_MultiPicture1.EnabledDynamicsValue = true;
            m_MultiPicture1.Height = 38;
            m_MultiPicture1.Left = 354;
            m_MultiPicture1.Name = "m_MultiPicture1";
            m_MultiPicture1.ScreenOwnerName = "Background";


            SymbolIntervalMapper MultiPicture1_Interval3_Intervals = new SymbolIntervalMapper();
            {
            {
            SymbolInterval MultiPicture1_Interval3 = new SymbolInterval();
            {

            MultiSymbolItem MultiPicture1_Symbol5 = new MultiSymbolItem();
            MultiPicture1_Symbol5.SymbolName = "led_red";
            MultiPicture1_Symbol5.Transparent = false;

            MultiPicture1_Interval3.Value = MultiPicture1_Symbol5;
            }

            SymbolInterval MultiPicture1_Interval5 = new SymbolInterval();
            {
            MultiPicture1_Interval5.End = (double)(1);
            MultiPicture1_Interval5.Start = (double)(1);

            MultiSymbolItem MultiPicture1_Symbol8 = new MultiSymbolItem();
            MultiPicture1_Symbol8.SymbolName = "led_green";
            MultiPicture1_Symbol8.Transparent = false;

            MultiPicture1_Interval5.Value = MultiPicture1_Symbol8;
            }
            MultiPicture1_Interval3_Intervals.Intervals.Add(MultiPicture1_Interval3);
            MultiPicture1_Interval3_Intervals.Intervals.Add(MultiPicture1_Interval5);
            }
            }
            m_MultiPicture1.SymbolIntervalMapper = MultiPicture1_Interval3_Intervals;
            m_MultiPicture1.SymbolName = "led_red";
            m_MultiPicture1.Top = 200;
            m_MultiPicture1.Value = (double)(0);
            m_MultiPicture1.VisibleDynamicsValue = true;
            m_MultiPicture1.Width = 130;



            m_MultiPicture4.BlinkDynamicsValue = false;
            m_MultiPicture4.EnabledDynamicsValue = true;
            m_MultiPicture4.Height = 117;
            m_MultiPicture4.Left = 354;
            m_MultiPicture4.Name = "m_MultiPicture4";
            m_MultiPicture4.ScreenOwnerName = "Background";


            SymbolIntervalMapper MultiPicture4_Interval6_Intervals = new SymbolIntervalMapper();
            {
            {
            SymbolInterval MultiPicture4_Interval6 = new SymbolInterval();
            {

            MultiSymbolItem MultiPicture4_Symbol14 = new MultiSymbolItem();
            MultiPicture4_Symbol14.SymbolName = "slide switch2 off";
            MultiPicture4_Symbol14.Transparent = false;

            MultiPicture4_Interval6.Value = MultiPicture4_Symbol14;
            }

            SymbolInterval MultiPicture4_Interval8 = new SymbolInterval();
            {
            MultiPicture4_Interval8.End = (double)(1);
            MultiPicture4_Interval8.Start = (double)(1);

            MultiSymbolItem MultiPicture4_Symbol17 = new MultiSymbolItem();
            MultiPicture4_Symbol17.SymbolName = "slide switch2 on";
            MultiPicture4_Symbol17.Transparent = false;

            MultiPicture4_Interval8.Value = MultiPicture4_Symbol17;
            }
            MultiPicture4_Interval6_Intervals.Intervals.Add(MultiPicture4_Interval6);
            MultiPicture4_Interval6_Intervals.Intervals.Add(MultiPicture4_Interval8);
            }
            }
            m_MultiPicture4.SymbolIntervalMapper = MultiPicture4_Interval6_Intervals;
            m_MultiPicture4.SymbolName = "slide switch2 off";
            m_MultiPicture4.Top = 288;
            m_MultiPicture4.Value = (double)(0);
            m_MultiPicture4.VisibleDynamicsValue = true;
            m_MultiPicture4.Width = 130;



            Color m_Slider_BackgroundFrom = Color.FromArgb((byte)(217), (byte)(236), (byte)(83));
            Color m_Slider_BackgroundTo = Color.Empty;
            m_Slider.Background = new BrushCF(m_Slider_BackgroundFrom, m_Slider_BackgroundTo, FillDirection.BackwardDiagonal);
            m_Slider.BlinkDynamicsValue = false;
            m_Slider.EnabledDynamicsValue = true;
            m_Slider.Focus = false;
            m_Slider.FontSizePixels = (int)12;
            m_Slider.ForceTransparency = false;
            Color m_Slider_ForegroundFrom = Color.FromArgb((byte)(0), (byte)(0), (byte)(0));
            Color m_Slider_ForegroundTo = Color.Empty;
            m_Slider.Foreground = new BrushCF(m_Slider_ForegroundFrom, m_Slider_ForegroundTo, FillDirection.BackwardDiagonal);
            m_Slider.Height = 75;
            Color m_Slider_IndicatorColorFrom = Color.FromArgb((byte)(49), (byte)(147), (byte)(215));
            Color m_Slider_IndicatorColorTo = Color.Empty;
            m_Slider.IndicatorColor = new BrushCF(m_Slider_IndicatorColorFrom, m_Slider_IndicatorColorTo, FillDirection.BackwardDiagonal);
            m_Slider.IndicatorMargin = new ThicknessCF((double)(16), (double)(10), (double)(16), (double)(10));
            m_Slider.InvalidateAtValueChanged = true;
            m_Slider.Left = 62;
            m_Slider.MajorScaleMarginFirst = new ThicknessCF((double)(21.8250000000000028), (double)(26.4833333333333343), (double)(21.8249999999999851), (double)(40.5166666666666657));
            m_Slider.MajorScaleMarginSecond = new ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
            m_Slider.MajorTickCount = (int)6;
            m_Slider.Maximum = 255d;
            m_Slider.Minimum = 0d;
            m_Slider.MinorScaleMarginFirst = new ThicknessCF((double)(21.8250000000000028), (double)(30.4833333333333343), (double)(21.8249999999999851), (double)(40.5166666666666657));
            m_Slider.MinorScaleMarginSecond = new ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
            m_Slider.MinorTickCount = (int)1;
            m_Slider.Name = "m_Slider";
            m_Slider.Orientation = OrientationCF.Horizontal;
            m_Slider.RequiresTransparency = true;
            Color m_Slider_ScaleColorFrom = Color.FromArgb((byte)(0), (byte)(0), (byte)(0));
            Color m_Slider_ScaleColorTo = Color.Empty;
            m_Slider.ScaleColor = new BrushCF(m_Slider_ScaleColorFrom, m_Slider_ScaleColorTo, FillDirection.BackwardDiagonal);
            m_Slider.ScaleVisible = false;
            m_Slider.ScreenOwnerName = "Background";
            m_Slider.TextScaleMargin = new ThicknessCF((double)(12), (double)(10), (double)(12), (double)(50.5166666666666657));
            m_Slider.Top = 342;
            m_Slider.VisibleDynamicsValue = true;
            m_Slider.Width = 252;



            m_Switch01.BlinkDynamicsValue = false;
            m_Switch01.EnabledDynamicsValue = true;
            m_Switch01.Height = 96;
            m_Switch01.Left = 23;
            m_Switch01.Name = "m_Switch01";
            m_Switch01.ScreenOwnerName = "Background";


            SymbolIntervalMapper Switch01_Interval24_Intervals = new SymbolIntervalMapper();
            {
            {
            SymbolInterval Switch01_Interval24 = new SymbolInterval();
            {

            MultiSymbolItem Switch01_Symbol32 = new MultiSymbolItem();
            Switch01_Symbol32.SymbolName = "button 2b";
            Switch01_Symbol32.Transparent = false;

            Switch01_Interval24.Value = Switch01_Symbol32;
            Switch01_Interval24.End = (double)(255);
            }
            Switch01_Interval24_Intervals.Intervals.Add(Switch01_Interval24);
            }
            }
            m_Switch01.SymbolIntervalMapper = Switch01_Interval24_Intervals;
            m_Switch01.SymbolName = "button 2b";
            m_Switch01.Top = 184;
            m_Switch01.Value = (double)(0);
            m_Switch01.VisibleDynamicsValue = true;
            m_Switch01.Width = 186;



            m_Switch02.BlinkDynamicsValue = false;
            m_Switch02.EnabledDynamicsValue = true;
            m_Switch02.Height = 96;
            m_Switch02.Left = 169;
            m_Switch02.Name = "m_Switch02";
            m_Switch02.ScreenOwnerName = "Background";


            SymbolIntervalMapper Switch02_Interval9_Intervals = new SymbolIntervalMapper();
            {
            {
            SymbolInterval Switch02_Interval9 = new SymbolInterval();
            {

            MultiSymbolItem Switch02_Symbol12 = new MultiSymbolItem();
            Switch02_Symbol12.SymbolName = "button 2a";
            Switch02_Symbol12.Transparent = false;

            Switch02_Interval9.Value = Switch02_Symbol12;
            Switch02_Interval9.End = (double)(255);
            }
            Switch02_Interval9_Intervals.Intervals.Add(Switch02_Interval9);
            }
            }
            m_Switch02.SymbolIntervalMapper = Switch02_Interval9_Intervals;
            m_Switch02.SymbolName = "button 2a";
            m_Switch02.Top = 184;
            m_Switch02.Value = (double)(0);
            m_Switch02.VisibleDynamicsValue = true;
            m_Switch02.Width = 186;

            m_Text.BlinkDynamicsValue = false;
            m_Text.EnabledDynamicsValue = true;
            m_Text.FontSizePixels = 25;
            Color m_Text_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text.Foreground = m_Text_ForegroundFrom;
            m_Text.Height = 21;
            m_Text.Left = 87;
            m_Text.Name = "m_Text";
            m_Text.ScreenOwnerName = "Background";
            m_Text.Top = 288;
            m_Text.VisibleDynamicsValue = true;
            m_Text.Width = 26;


            m_Text1.BlinkDynamicsValue = false;
            m_Text1.EnabledDynamicsValue = true;
            m_Text1.FontSizePixels = 25;
            Color m_Text1_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text1.Foreground = m_Text1_ForegroundFrom;
            m_Text1.Height = 21;
            m_Text1.Left = 239;
            m_Text1.Name = "m_Text1";
            m_Text1.ScreenOwnerName = "Background";
            m_Text1.Top = 288;
            m_Text1.VisibleDynamicsValue = true;
            m_Text1.Width = 22;


            m_Text2.BlinkDynamicsValue = false;
            m_Text2.EnabledDynamicsValue = true;
            m_Text2.FontSizePixels = 25;
            Color m_Text2_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text2.Foreground = m_Text2_ForegroundFrom;
            m_Text2.Height = 21;
            m_Text2.Left = 169;
            m_Text2.Name = "m_Text2";
            m_Text2.ScreenOwnerName = "Background";
            m_Text2.Top = 130;
            m_Text2.VisibleDynamicsValue = true;
            m_Text2.Width = 20;


            m_Text3.BlinkDynamicsValue = false;
            m_Text3.EnabledDynamicsValue = true;
            m_Text3.FontSizePixels = 25;
            Color m_Text3_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text3.Foreground = m_Text3_ForegroundFrom;
            m_Text3.Height = 21;
            m_Text3.Left = 398;
            m_Text3.Name = "m_Text3";
            m_Text3.ScreenOwnerName = "Background";
            m_Text3.Top = 130;
            m_Text3.VisibleDynamicsValue = true;
            m_Text3.Width = 19;



            Color m_AnalogNumeric1_BackgroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            Color m_AnalogNumeric1_BackgroundTo = Color.FromArgb((byte)(212), (byte)(208), (byte)(200));
            m_AnalogNumeric1.Background = new BrushCF(m_AnalogNumeric1_BackgroundFrom, m_AnalogNumeric1_BackgroundTo, FillDirection.FromCenter);
            m_AnalogNumeric1.BitmapEffect = new BitmapEffectCF(2, 0, LightAngle.BottomRight);
            m_AnalogNumeric1.BlinkDynamicsValue = false;
            Color m_AnalogNumeric1_BorderBrushFrom = Color.FromArgb((byte)(127), (byte)(157), (byte)(185));
            Color m_AnalogNumeric1_BorderBrushTo = Color.Empty;
            m_AnalogNumeric1.BorderBrush = new BrushCF(m_AnalogNumeric1_BorderBrushFrom, m_AnalogNumeric1_BorderBrushTo, FillDirection.BackwardDiagonal);
            m_AnalogNumeric1.BorderThickness = new ThicknessCF((double)(1), (double)(1), (double)(1), (double)(1));
            m_AnalogNumeric1.EnabledDynamicsValue = true;
            m_AnalogNumeric1.FontSizePixels = 20;
            m_AnalogNumeric1.Height = 50;
            m_AnalogNumeric1.Left = 603;
            m_AnalogNumeric1.Name = "m_AnalogNumeric1";
            m_AnalogNumeric1.ReadOnly = true;
            m_AnalogNumeric1.ScreenOwnerName = "Background";
            m_AnalogNumeric1.Top = 184;
            m_AnalogNumeric1.VisibleDynamicsValue = true;
            m_AnalogNumeric1.Width = 100;


            Color m_AnalogNumeric2_BackgroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            Color m_AnalogNumeric2_BackgroundTo = Color.FromArgb((byte)(212), (byte)(208), (byte)(200));
            m_AnalogNumeric2.Background = new BrushCF(m_AnalogNumeric2_BackgroundFrom, m_AnalogNumeric2_BackgroundTo, FillDirection.FromCenter);
            m_AnalogNumeric2.BitmapEffect = new BitmapEffectCF(2, 0, LightAngle.BottomRight);
            m_AnalogNumeric2.BlinkDynamicsValue = false;
            Color m_AnalogNumeric2_BorderBrushFrom = Color.FromArgb((byte)(127), (byte)(157), (byte)(185));
            Color m_AnalogNumeric2_BorderBrushTo = Color.Empty;
            m_AnalogNumeric2.BorderBrush = new BrushCF(m_AnalogNumeric2_BorderBrushFrom, m_AnalogNumeric2_BorderBrushTo, FillDirection.BackwardDiagonal);
            m_AnalogNumeric2.BorderThickness = new ThicknessCF((double)(1), (double)(1), (double)(1), (double)(1));
            m_AnalogNumeric2.EnabledDynamicsValue = true;
            m_AnalogNumeric2.FontSizePixels = 20;
            m_AnalogNumeric2.Height = 44;
            m_AnalogNumeric2.Left = 670;
            m_AnalogNumeric2.Name = "m_AnalogNumeric2";
            m_AnalogNumeric2.ReadOnly = true;
            m_AnalogNumeric2.ScreenOwnerName = "Background";
            m_AnalogNumeric2.Top = 357;
            m_AnalogNumeric2.VisibleDynamicsValue = true;
            m_AnalogNumeric2.Width = 64;

            m_Text4.BlinkDynamicsValue = false;
            m_Text4.EnabledDynamicsValue = true;
            m_Text4.FontSizePixels = 25;
            Color m_Text4_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text4.Foreground = m_Text4_ForegroundFrom;
            m_Text4.Height = 21;
            m_Text4.Left = 259;
            m_Text4.Name = "m_Text4";
            m_Text4.ScreenOwnerName = "Background";
            m_Text4.Top = 433;
            m_Text4.VisibleDynamicsValue = true;
            m_Text4.Width = 45;



            m_Line.BlinkDynamicsValue = false;
            m_Line.EnabledDynamicsValue = true;
            m_Line.Fill = null;
            m_Line.Name = "m_Line";
            m_Line.ScreenOwnerName = "Background";
            Color m_Line_StrokeFrom = Color.FromArgb((byte)(217), (byte)(236), (byte)(83));
            Color m_Line_StrokeTo = Color.Empty;
            m_Line.Stroke = new BrushCF(m_Line_StrokeFrom, m_Line_StrokeTo, FillDirection.BackwardDiagonal);
            m_Line.VisibleDynamicsValue = true;
            m_Line.X1 = 505;
            m_Line.X2 = 505;
            m_Line.Y1 = 105;
            m_Line.Y2 = 466;


            m_Text5.BlinkDynamicsValue = false;
            m_Text5.EnabledDynamicsValue = true;
            m_Text5.FontSizePixels = 25;
            Color m_Text5_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text5.Foreground = m_Text5_ForegroundFrom;
            m_Text5.Height = 21;
            m_Text5.Left = 655;
            m_Text5.Name = "m_Text5";
            m_Text5.ScreenOwnerName = "Background";
            m_Text5.Top = 433;
            m_Text5.VisibleDynamicsValue = true;
            m_Text5.Width = 41;


            m_Text6.BlinkDynamicsValue = false;
            m_Text6.EnabledDynamicsValue = true;
            m_Text6.FontSizePixels = 25;
            Color m_Text6_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text6.Foreground = m_Text6_ForegroundFrom;
            m_Text6.Height = 21;
            m_Text6.Left = 629;
            m_Text6.Name = "m_Text6";
            m_Text6.ScreenOwnerName = "Background";
            m_Text6.Top = 130;
            m_Text6.VisibleDynamicsValue = true;
            m_Text6.Width = 20;


            m_Text7.BlinkDynamicsValue = false;
            m_Text7.EnabledDynamicsValue = true;
            m_Text7.FontSizePixels = 25;
            Color m_Text7_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            m_Text7.Foreground = m_Text7_ForegroundFrom;
            m_Text7.Height = 21;
            m_Text7.Left = 631;
            m_Text7.Name = "m_Text7";
            m_Text7.ScreenOwnerName = "Background";
            m_Text7.Top = 267;
            m_Text7.VisibleDynamicsValue = true;
            m_Text7.Width = 19;


            m_Picture.BlinkDynamicsValue = false;
            m_Picture.EnabledDynamicsValue = true;
            m_Picture.Height = 97;
            m_Picture.Left = -5;
            m_Picture.Name = "m_Picture";
            m_Picture.ScreenOwnerName = "Background";
            m_Picture.Stretch = true;
            m_Picture.SymbolName = "jalritia_logo";
            m_Picture.Top = -1;
            m_Picture.VisibleDynamicsValue = true;
            m_Picture.Width = 288;



            Color m_LinearMeter_BackgroundFrom = Color.FromArgb((byte)(0), (byte)(0), (byte)(0));
            Color m_LinearMeter_BackgroundTo = Color.Empty;
            m_LinearMeter.Background = new BrushCF(m_LinearMeter_BackgroundFrom, m_LinearMeter_BackgroundTo, FillDirection.BackwardDiagonal);
            m_LinearMeter.BlinkDynamicsValue = false;
            m_LinearMeter.EnabledDynamicsValue = true;
            m_LinearMeter.FontSizePixels = (int)12;
            m_LinearMeter.ForceTransparency = false;
            Color m_LinearMeter_ForegroundFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            Color m_LinearMeter_ForegroundTo = Color.Empty;
            m_LinearMeter.Foreground = new BrushCF(m_LinearMeter_ForegroundFrom, m_LinearMeter_ForegroundTo, FillDirection.BackwardDiagonal);
            m_LinearMeter.Height = 119;
            Color m_LinearMeter_IndicatorColorFrom = Color.FromArgb((byte)(49), (byte)(147), (byte)(215));
            Color m_LinearMeter_IndicatorColorTo = Color.Empty;
            m_LinearMeter.IndicatorColor = new BrushCF(m_LinearMeter_IndicatorColorFrom, m_LinearMeter_IndicatorColorTo, FillDirection.BackwardDiagonal);
            m_LinearMeter.IndicatorMargin = new ThicknessCF((double)(7), (double)(7), (double)(7), (double)(7));
            m_LinearMeter.InvalidateAtValueChanged = true;
            m_LinearMeter.Left = 578;
            m_LinearMeter.MajorScaleMarginFirst = new ThicknessCF((double)(0), (double)(0), (double)(33), (double)(119));
            m_LinearMeter.MajorScaleMarginSecond = new ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
            m_LinearMeter.MajorTickCount = (int)6;
            m_LinearMeter.Maximum = 1000d;
            m_LinearMeter.Minimum = 0d;
            m_LinearMeter.MinorScaleMarginFirst = new ThicknessCF((double)(0), (double)(0), (double)(33), (double)(119));
            m_LinearMeter.MinorScaleMarginSecond = new ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
            m_LinearMeter.MinorTickCount = (int)1;
            m_LinearMeter.Name = "m_LinearMeter";
            m_LinearMeter.Orientation = OrientationCF.Vertical;
            m_LinearMeter.RequiresTransparency = true;
            Color m_LinearMeter_ScaleColorFrom = Color.FromArgb((byte)(255), (byte)(255), (byte)(255));
            Color m_LinearMeter_ScaleColorTo = Color.Empty;
            m_LinearMeter.ScaleColor = new BrushCF(m_LinearMeter_ScaleColorFrom, m_LinearMeter_ScaleColorTo, FillDirection.BackwardDiagonal);
            m_LinearMeter.ScaleVisible = false;
            m_LinearMeter.ScreenOwnerName = "Background";
            m_LinearMeter.TextScaleMargin = new ThicknessCF((double)(0), (double)(0), (double)(33), (double)(119));
            m_LinearMeter.Top = 320;
            m_LinearMeter.VisibleDynamicsValue = true;
            m_LinearMeter.Width = 33;



            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            base.ClientSize = new Size(800, 480);
            base.IsCacheable = true;
            base.Location = new System.Drawing.Point( 0, 0 );
            base.ModalScreen = true;
            base.Name = "Background";
            base.PopupScreen = false;
            ScreenID = default(System.Nullable<ushort>);
            ScreenTitle = "";
            StyleName = "";
            base.WindowState = System.Windows.Forms.FormWindowState.Normal;

            m_Initialized_Background = true;
            AddControlsAndPrimitives();

            ResumeLayout( false );
        }

        /// <summary>
        /// Returns the alias instance set for this screen. Its single entry comes from
        /// CreateInstanceData_Default.
        /// </summary>
        protected override AliasInstancesCF CreateInstanceData() {
            // The screen has exactly one alias instance, so the list capacity is 1.
            List<Peldevio.ApplicationFramework.Common.Alias.Entities.AliasInstanceCF> alias_instances = new List<AliasInstanceCF>(1);

            alias_instances.Add(CreateInstanceData_Default());
            // The list is copied into an array because Instances is assigned as an array. Adding
            // another alias instance means one more Add before this line.
            return new AliasInstancesCF() { Instances = alias_instances.ToArray() };
        }

        /// <summary>
        /// "Default" carries an empty value array. This matches BindAliases having nothing to bind.
        /// </summary>
        private AliasInstanceCF CreateInstanceData_Default() {
            return new AliasInstanceCF() { Name = "Default", Values = new AliasValueCF[] { } };
        }

        protected override void BindAliases() {
        }

        protected override void Dispose( bool disposing ){
            // The screen adds no disposal of its own, so the controls it created are left to the
            // base class.
            base.Dispose( disposing );
        }

        /// <summary>
        /// Runs AddControls before AddDrawingPrimitives. The second call ends the BeginInit phase
        /// that InitializeComponent started, so both must run once the flag is set.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddControlsAndPrimitives() {
            // InitializeComponent sets m_Initialized_Background just before it calls this method,
            // so any earlier call returns here instead of touching fields that are still null.
            if (!m_Initialized_Background) {
                return;
            }
            // AddControls contributes nothing of its own here, because every element of this
            // screen goes into DrawingPrimitives.
            AddControls();
            AddDrawingPrimitives();
        }

        /// <summary>
        /// This override only forwards to the base. A control that must be added as a control
        /// rather than a primitive would go after the base call.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddControls() {
            base.AddControls();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddDrawingPrimitives() {
            // The base primitives go in first, so this screen's twenty-one primitives follow
            // whatever the base class adds.
            base.AddDrawingPrimitives();

            // Primitives are added in declaration order. Every control created in
            // InitializeComponent must be listed here, or it is not added to the screen.
            DrawingPrimitives.Add( m_SymbolViewbox1);
            DrawingPrimitives.Add( m_Rectangle);
            DrawingPrimitives.Add( m_DigitalClock);
            DrawingPrimitives.Add( m_MultiPicture1);
            DrawingPrimitives.Add( m_MultiPicture4);
            DrawingPrimitives.Add( m_Slider);
            DrawingPrimitives.Add( m_Switch01);
            DrawingPrimitives.Add( m_Switch02);
            DrawingPrimitives.Add( m_Text);
            DrawingPrimitives.Add( m_Text1);
            DrawingPrimitives.Add( m_Text2);
            DrawingPrimitives.Add( m_Text3);
            DrawingPrimitives.Add( m_AnalogNumeric1);
            DrawingPrimitives.Add( m_AnalogNumeric2);
            DrawingPrimitives.Add( m_Text4);
            // m_Line has no Left, Top, Width or Height. Its place comes from X1, X2, Y1 and Y2,
            // which give a vertical line at x = 505 from y = 105 to y = 466.
            DrawingPrimitives.Add( m_Line);
            DrawingPrimitives.Add( m_Text5);
            DrawingPrimitives.Add( m_Text6);
            DrawingPrimitives.Add( m_Text7);
            // m_Picture (x -5 to 283, y -1 to 96) lies inside the area of m_Rectangle (x -6 to
            // 819, y -17 to 97), which is added earlier in this list.
            DrawingPrimitives.Add( m_Picture);
            DrawingPrimitives.Add( m_LinearMeter);

            // Each EndInit pairs with a BeginInit in InitializeComponent and runs only after the
            // control is in DrawingPrimitives. m_SymbolViewbox1, m_Rectangle and m_Line get
            // neither call, so do not add EndInit for them alone.
            ((ISupportInitialize)m_DigitalClock).EndInit();
            ((ISupportInitialize)m_MultiPicture1).EndInit();
            ((ISupportInitialize)m_MultiPicture4).EndInit();
            ((ISupportInitialize)m_Slider).EndInit();
            ((ISupportInitialize)m_Switch01).EndInit();
            ((ISupportInitialize)m_Switch02).EndInit();
            ((ISupportInitialize)m_Text).EndInit();
            ((ISupportInitialize)m_Text1).EndInit();
            ((ISupportInitialize)m_Text2).EndInit();
            ((ISupportInitialize)m_Text3).EndInit();
            ((ISupportInitialize)m_AnalogNumeric1).EndInit();
            ((ISupportInitialize)m_AnalogNumeric2).EndInit();
            ((ISupportInitialize)m_Text4).EndInit();
            ((ISupportInitialize)m_Text5).EndInit();
            ((ISupportInitialize)m_Text6).EndInit();
            ((ISupportInitialize)m_Text7).EndInit();
            ((ISupportInitialize)m_Picture).EndInit();
            ((ISupportInitialize)m_LinearMeter).EndInit();
        }

        /// <summary>
        /// Attached to m_MultiPicture4 in the constructor. Neither sender nor e is read.
        /// </summary>
        void m_MultiPicture4_Action_MouseDown(object sender, EventArgs e)
        {
            // The action is written to the audit trail before the tag changes. ToggleTag flips R0,
            // which the slide switch and the lamp then reflect.
            GlobalsBase.AuditTrailService.LogAction("m_MultiPicture4", "MouseDown", "Toggle Tag", "Tags.R0", "");
            // Both R0 bindings use Never, so the new value reaches the symbols from the tag. For
            // example, if R0 goes from 0 to 1, the slide switch shows "slide switch2 on" and the
            // lamp shows "led_green".
            Globals.Tags.R0.ToggleTag();
        }

        /// <summary>
        /// Attached to m_Switch01 in the constructor. Neither sender nor e is read.
        /// </summary>
        void m_Switch01_Action_MouseDown(object sender, EventArgs e)
        {
            // The control name and the tag name are plain strings. Renaming the field or the tag
            // does not change what this log entry records.
            GlobalsBase.AuditTrailService.LogAction("m_Switch01", "MouseDown", "Set Analog", "Tags.D0", "");
            // The logged text and the written value must match. This button writes 0, which is the
            // slider's minimum.
            Globals.Tags.D0.SetAnalog((VariantValue)0);
        }

        /// <summary>
        /// This is the same action as m_Switch01, with the other end value. The two log entries
        /// differ only in the control name, because the written value is not logged.
        /// </summary>
        void m_Switch02_Action_MouseDown(object sender, EventArgs e)
        {
            GlobalsBase.AuditTrailService.LogAction("m_Switch02", "MouseDown", "Set Analog", "Tags.D0", "");
            // This button writes 255, which is the slider's maximum.
            Globals.Tags.D0.SetAnalog((VariantValue)(255));
        }



        /// <summary>
        /// A new resource manager is built on each call, keyed on this type. Every key follows the
        /// pattern "Background.&lt;field name without m_&gt;.Text", so a renamed label should keep
        /// its old key to keep its existing translations.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ApplyLanguageInternal() {
            // Each label takes its text from the resource manager by key. The second argument is
            // the text given for that key in code.
            MultiLanguageResourceManager res = new MultiLanguageResourceManager( typeof( Background ) );

            // The "OFF" and "ON" labels sit at y = 288, at x = 87 and x = 239. Both lie within the
            // slider's horizontal span, x 62 to 314.
            m_Text.Text = res.GetText( "Background.Text.Text", "OFF" );

            m_Text1.Text = res.GetText( "Background.Text1.Text", "ON" );

            // This text reads the same as the tag name D0, but nothing binds it. Editing the
            // default text does not change which tag any control uses.
            m_Text2.Text = res.GetText( "Background.Text2.Text", "D0" );

            m_Text3.Text = res.GetText( "Background.Text3.Text", "R0" );

            m_Text4.Text = res.GetText( "Background.Text4.Text", "Outputs" );

            // The leading space in " Inputs" is part of the default text.
            m_Text5.Text = res.GetText( "Background.Text5.Text", " Inputs" );

            m_Text6.Text = res.GetText( "Background.Text6.Text", "D1" );

            m_Text7.Text = res.GetText( "Background.Text7.Text", "A0" );
            // This runs only after all eight labels have their text.
            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// Unlike ApplyLanguageInitialize, this path checks IsCachedDeactivated instead of
        /// m_Initialized_Background. It also sets the labels before the base call rather than after
        /// it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ApplyLanguage() {
            // A screen that is cached but deactivated skips the language update.
            if( ((IScreen)this).IsCachedDeactivated ) {
                return;
            }

            // The label texts are set before the base class applies its own language handling.
            ApplyLanguageInternal();
            base.ApplyLanguage();

        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ApplyLanguageInitialize() {
            // This has the same guard as AddControlsAndPrimitives. The constructor calls this
            // after InitializeComponent, when the flag is already true, so the labels exist before
            // their text is set.
            if (!m_Initialized_Background) {
                return;
            }
            // Here the base initialization runs first and the label texts follow, which is the
            // reverse of the order in ApplyLanguage.
            base.ApplyLanguageInitialize();
            ApplyLanguageInternal();
        }

        /// <summary>
        /// Eight bindings join a control's "Value" to a tag's "Value" through the default
        /// converter. D0 has three (both buttons and the slider), A0 has two, R0 has two and D1 has
        /// one. Only Binding1, Binding4 and Binding8 use OnPropertyChanged, and the other five use
        /// Never.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConnectDataBindings() {
            // The base bindings are connected first, and this screen's bindings are added after
            // them.
            base.ConnectDataBindings();

            // D1 is shown read-only in m_AnalogNumeric1. ReadOnly = true keeps the operator from
            // writing D1 despite the OnPropertyChanged update mode.
            DynamicBinding Binding1 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.D1"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            // Every binding goes both to its control and to m_DynamicBindings, so keep the two Add
            // calls together when adding or removing a binding.
            m_AnalogNumeric1.DataBindings.Add(Binding1);
            m_DynamicBindings.Add(Binding1);
            // m_Switch02 only reads D0. Its single symbol interval ends at 255, so it shows
            // "button 2a" for any value up to 255 and does not switch image.
            DynamicBinding Binding2 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.D0"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.Never, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            m_Switch02.DataBindings.Add(Binding2);
            m_DynamicBindings.Add(Binding2);
            // The vertical meter scales A0 over 0 to 1000. For example, 250 fills a quarter of the
            // bar. The binding never writes back.
            DynamicBinding Binding3 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.A0"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.Never, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            m_LinearMeter.DataBindings.Add(Binding3);
            m_DynamicBindings.Add(Binding3);
            // A0 is also shown as a number. The OnPropertyChanged mode has no effect on input
            // because m_AnalogNumeric2 is ReadOnly.
            DynamicBinding Binding4 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.A0"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            m_AnalogNumeric2.DataBindings.Add(Binding4);
            m_DynamicBindings.Add(Binding4);
            // The slide switch shows "slide switch2 on" only when R0 is exactly 1, because that
            // interval has Start = End = 1. Any other value falls to the first interval, which
            // shows "off".
            DynamicBinding Binding5 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.R0"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.Never, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            m_MultiPicture4.DataBindings.Add(Binding5);
            m_DynamicBindings.Add(Binding5);
            // The lamp uses the same rule: green only at R0 = 1, red otherwise.
            DynamicBinding Binding6 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.R0"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.Never, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            m_MultiPicture1.DataBindings.Add(Binding6);
            m_DynamicBindings.Add(Binding6);
            // Binding7 has the same settings as Binding2, and both are bound to D0. Only the
            // target control differs.
            DynamicBinding Binding7 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.D0"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.Never, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            // m_Switch01 reads D0 the same way and keeps "button 2b" up to 255.
            m_Switch01.DataBindings.Add(Binding7);
            m_DynamicBindings.Add(Binding7);
            // The slider writes D0 whenever its value changes, within its range of 0 to 255. These
            // are the same two values that m_Switch01 (0) and m_Switch02 (255) write, so the
            // buttons drive the slider to its ends.
            DynamicBinding Binding8 = new DynamicBinding(
                "Value", 
                DataItemProxyFactory.CreateProxy("Tags.D0"),
                "Value", 
                true, 
                System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, 
                Peldevio.ApplicationFramework.Common.Dynamics.VariantValueConverterCF.Default 
            );
            // If the slider value becomes 128, D0 receives 128. Both buttons keep their single
            // images, because 128 is still within their interval that ends at 255.
            m_Slider.DataBindings.Add(Binding8);
            // After this line m_DynamicBindings holds all eight bindings, in the order they were
            // created.
            m_DynamicBindings.Add(Binding8);
        }
    }
}
