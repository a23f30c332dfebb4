/*
 * Turns an imported digital dynamics property into runtime behaviour on a control that has already
 * been converted. `SetAdditionalProperties` first runs the base step, then picks a setup routine
 * from the element's "Property" value; any name it does not handle is logged as skipped. Most
 * routines read integer settings from the element, build an expression string and bind it to a
 * dependency property of `ConvertedControl` through base-class helpers. The brush routines instead
 * build interval mappers that map the values 0 and 1 to brushes. The text routine clones a
 * rectangle onto the screen, and the block-signal routine produces script text through an
 * override.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Core.Api.Utilities;
using Control = System.Windows.Controls.Control;
using Shapes = System.Windows.Shapes;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("DigitalProperty")]
    public partial class DigitalDynamicsPropertyConverter : DynamicsPropertyConverterBase
    {
        #region Constructor

        /// <summary>
        /// Parameterless constructor; the base class is not given a manager or API service here.
        /// </summary>
        public DigitalDynamicsPropertyConverter()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the DigitalDynamicsPropertyConverter class.
        /// </summary>
        /// <param name="converterManager">the manager that instantiated this object</param>
        /// <param name="converterApiService">the service through which the designer API is accessed</param>
        public DigitalDynamicsPropertyConverter(ILazy<IConverterManager> converterManager,
             ILazy<IConverterApiService> converterApiService)
            : base(converterManager, converterApiService)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Apply digital dynamics
        /// </summary>
        protected override void SetAdditionalProperties(UIElement control)
        {
            // The base step runs before any property-specific dynamics are added.
            base.SetAdditionalProperties(control);

            // The returned string selects exactly one setup routine below, and only the string
            // values listed here are handled.
            var property = GetValue("Property", true, null);

            switch (property)
            {
                case "MultiParameterVisibility":
                    SetupMultiparameterVisibilityDynamic(control);
                    break;
                case "BlinkRate":
                    SetupBlinkRateDynamic();
                    break;
                case "BlinkAlways":
                    // The blink interval is set before the blink-enable dynamic is bound, using
                    // the "BlinkState" setting.
                    BlinkProperties.SetBlinkInterval((FrameworkElement)ConvertedControl, InformationDesignerBlinkFrequency);
                    SetupBoolDynamicWithExpression(BlinkProperties.IsBlinkEnabledProperty, GetValueAsInt("BlinkState", 1, false));
                    break;
                case "BackColor":
                    SetupBackgroundDynamic();
                    break;
                case "ColorFont":
                    SetupBrushDynamic(Control.ForegroundProperty);
                    break;
                case "ForeColor":
                    SetupForecolorDynamic(control);
                    break;
                case "DataText":
                    SetupTextDynamic();
                    break;
                case "Operability":
                    SetupOperabilityDynamic();
                    break;
                case "MinMaxLockMin":
                    SetupMinMaxLockMinDynamic(control);
                    break;
                case "MinMaxLockMax":
                    SetupMinMaxLockMaxDynamic(control);
                    break;
                case "EditableLength":
                    SetupEditableLengthDynamic(control);
                    break;
                case "NumberOfDecimals":
                    SetupNumberOfDecimalsDynamic(control);
                    break;
                case "NumberOfCharacters":
                    SetupNumberOfCharactersDynamic((FrameworkElement)control);
                    break;
                case "OutlineThickness":
                    SetupOutlineThicknessDynamic((FrameworkElement)control);
                    break;
                case "BlockSignals":
                    SetBlockSignals((FrameworkElement)control);
                    break;
                default:
                    // Any other property name, including one that is missing, produces a
                    // skipped-conversion log entry.
                    LogConversionSkipped(property);
                    break;
            }
        }

        private void SetupMultiparameterVisibilityDynamic(UIElement control)
        {
            // "ActiveState" becomes the first (lImin) and "IDIndex" the second (lImax) argument of
            // the expression builder, so with ActiveState 3 and IDIndex 0 the expression is
            // "NOT(val <= 0 OR val >= 3)".
            var visiblityValue = GetValueAsInt("ActiveState", 0, 0);
            var id = GetValueAsInt("IDIndex", 1, 0);
            var expressionString = GetEnableOperatorInputExpressionString(visiblityValue,
                                                                          id);

            SetupBoolDynamicWithExpression((FrameworkElement)control, BlinkProperties.VisibleDynamicsValueProperty, "ValueMULP", expressionString, TextsIde.InformationDesignerDynamicVisibleExpressionDescription, 1);
        }

        protected override void LogSetupBoolDynamicWithExpressionError()
        {
            // An error is logged only when the control node is found and "ValueMULP" is not blank;
            // otherwise this does nothing.
            var node = ControlHelper.GetControlNode(XmlNode);
            var value = GetValue("ValueMULP", true, null);
            if (node != null && !string.IsNullOrWhiteSpace(value))
            {
                ConverterManager.ImportLogger.LogError(string.Format(TextsIde.FailedToConvertProperty,
                    GetValue("ValueMULP", true, null),
                    ControlHelper.GetControlNode(XmlNode)?.Name));
            }
        }

        private void SetupBlinkRateDynamic()
        {
            // Shapes go through the base foreground routine, and all other controls go through the
            // brush override below on `Control.ForegroundProperty`.
            if (ConvertedControl is Shapes.Shape)
            {
                SetupForegroundDynamic();
            }
            else
            {
                SetupBrushDynamic(Control.ForegroundProperty);
            }
        }

        protected override void SetupBrushDynamic(DependencyProperty dependencyProperty)
        {
            // Meters are left without a brush dynamic, and a skip is logged with the literal name
            // "Property".
            if (ConvertedControl is LinearMeter || ConvertedControl is CircularMeter)
            {
                LogConversionSkipped("Property");
                return;
            }

            // Both values are packed 555-bit colours, decoded by `ColorMapHelper`; the "on" colour
            // is mapped to value 0 and the "off" colour to value 1.
            var onColor = GetValueAsInt("ValueOnColor1", 0, 0);
            var offColor = GetValueAsInt("ValueOffColor1", 1, 0);
            // The property's current brush becomes the mapper's default, used for values outside
            // the intervals 0 and 1.
            var offBrush = ConvertedControl.GetValue(dependencyProperty) as Brush;

            #region Conversion

            var digitalConverter = new BrushDynamicsBinder((FrameworkElement) ConvertedControl, dependencyProperty);

            var converter = (BrushDynamicsConverter) digitalConverter.Converter;
            var intervalMapper = new BrushCFIntervalMapper {DefaultValue = offBrush.ConvertToBrushCF()};

            intervalMapper.AddInterval(0, 0,
                new BrushCF(ColorMapHelper.Convert555BitToColor(onColor)));

            intervalMapper.AddInterval(1, 1,
                new BrushCF(ColorMapHelper.Convert555BitToColor(offColor)));

            converter.BrushIntervalMapper = intervalMapper;

            this.ApplyDynamics(digitalConverter);

            #endregion
        }

        private void SetupForecolorDynamic(UIElement control)
        {
            // Only shapes get this dynamic, and it drives `Fill` whatever the shape's kind.
            if (!(ConvertedControl is Shapes.Shape)) return;

            var digitalConverter = new BrushDynamicsBinder((FrameworkElement) ConvertedControl, Shapes.Shape.FillProperty);
            var converter = (BrushDynamicsConverter) digitalConverter.Converter;
            var intervalMapper = new BrushCFIntervalMapper();
            var shape = control as Shapes.Shape;

            // Value 0 maps to a new, empty `BrushCF`.
            intervalMapper.AddInterval(0, 0, new BrushCF());

            // For the framework's own `Rectangle` with a fill, value 1 restores that fill; any
            // other shape, or a rectangle without fill, uses its stroke brush as the "on" fill.
            if (ConvertedControl is Peldevio.ApplicationFramework.Controls.Controls.Rectangle && shape.Fill != null)
            {
                intervalMapper.AddInterval(1, 1, shape.Fill.ConvertToBrushCF());
            }
            else
            {
                intervalMapper.AddInterval(1, 1, shape.Stroke.ConvertToBrushCF());
            }

            converter.BrushIntervalMapper = intervalMapper;

            this.ApplyDynamics(digitalConverter);
        }

        #region Dynamics

        private void SetupOperabilityDynamic()
        {
            // Controls that do not support string intervals are left unchanged.
            var supportStringIntervals = ConvertedControl as ISupportStringIntervals;
            if (supportStringIntervals == null)
            {
                return;
            }

            var stringInterval = new StringInterval { Start = 1, End = 1, Value = GetValue("TrueText", true, null) };

            // These are appended after any intervals already present: values up to 0 show
            // "FalseText" and exactly 1 shows "TrueText", while 2 and above match neither interval
            // added here.
            supportStringIntervals.Intervals.Add(new StringInterval { Start = int.MinValue, End = 0, Value = GetValue("FalseText", true, null) });
            supportStringIntervals.Intervals.Add(stringInterval);
            SetDataItemBinding("Value", ConvertedControl);
        }

        private void SetupTextDynamic()
        {
            // Text dynamics apply only when the grandparent converter is a `RectangleConverter`.
            if (!(ParentConverter.ParentConverter is RectangleConverter rectangleConverter)) return;

            // A colour-shadow dynamic on that rectangle conflicts with this one, so the conversion
            // is logged and skipped.
            if (HasDynamic(rectangleConverter, "ColorShadow"))
            {
                LogConversionSkippedDueToConflict(GetValue("ShadowType", true, null), "ColorShadow");

                return;
            }

            SetupTextDynamicOnParentRectangleConverter(rectangleConverter);
        }

        private void SetupTextDynamicOnParentRectangleConverter(RectangleConverter rectangleConverter)
        {
            if (!(ConvertedControl is Shapes.Rectangle convertedRectangle))
            {
                return;
            }

            // The original rectangle's visibility is bound to the inverted value ("NOT(val)")
            // before it is cloned.
            AddExpression("MiscellaneousLampType", "visible", "NOT(val)");

            BindExpression(convertedRectangle, BlinkProperties.VisibleDynamicsValueProperty, "MiscellaneousLampType");

            // The clone is made by writing the rectangle to XAML and parsing it back, so it is a
            // separate object with the serialized property values.
            var textDynamicsRectangle = (Shapes.Rectangle)XamlReader.Parse(XamlWriter.Save(convertedRectangle));

            var bevelStyle = GetRectangleBevelStyle(GetValue("ShadowType", true, null));
            // `Convert.ToInt32` rounds to even, so a thickness of 2.5 becomes 2 and 1.5 becomes 2.
            var strokeThickness = System.Convert.ToInt32(convertedRectangle.StrokeThickness);

            ConversionHelper.SetBevelStyle(textDynamicsRectangle, bevelStyle, strokeThickness);

            // The clone is added to the screen and then laid out at the rectangle converter's
            // position, with the original's width and height, so the two overlap exactly.
            ConverterApiService.AddControlToScreen(textDynamicsRectangle);

            ConversionHelper.SetBevelStyle(convertedRectangle, bevelStyle, strokeThickness);

            ConverterApiService.LayoutControlOnScreen(textDynamicsRectangle,
                rectangleConverter.Left,
                rectangleConverter.Top,
                convertedRectangle.Width,
                convertedRectangle.Height);

            // The clone gets else-value 0 and the original else-value 1, so the two rectangles
            // take opposite visibility states.
            SetupBoolDynamic(textDynamicsRectangle, BlinkProperties.VisibleDynamicsValueProperty, 0);
            SetupBoolDynamic(convertedRectangle, BlinkProperties.VisibleDynamicsValueProperty, 1);
        }

        private void SetupEditableLengthDynamic(UIElement control)
        {
            // Without a converted control, the error logger runs; it writes nothing unless
            // "ValueMULP" is set.
            if (ConvertedControl == null)
            {
                LogSetupBoolDynamicWithExpressionError();
                return;
            }

            var active = GetValueAsInt("EditableLengthActive", 0, 0);
            var visibilityValue = GetValueAsInt("FixedLengthActive", 1, 0);
            var expressionString = GetEnableOperatorInputExpressionString(active,
                visibilityValue);

            // The control is looked up for a property named "EditHostVisibility"; if it has one,
            // that property is bound with else-value 0, otherwise the enabled dynamics property is
            // bound with else-value 1.
            var editHostVisibilityPropertyName = control.GetDependencyProperty("EditHostVisibility");

            if (editHostVisibilityPropertyName != null)
            {
                SetupBoolDynamicWithExpression((FrameworkElement) control,
                    editHostVisibilityPropertyName,
                    "EditableLengthActive",
                    expressionString,
                    TextsIde.EnableOperatorInputExpressionDescription,
                    0);
            }
            else
            {
                var enabledPropertyName = EnabledProperties.EnabledDynamicsValueProperty;

                if (enabledPropertyName != null)
                {
                    SetupBoolDynamicWithExpression((FrameworkElement) control,
                        enabledPropertyName,
                        "EditableLengthActive",
                        expressionString,
                        TextsIde.EnableOperatorInputExpressionDescription,
                        1);
                }
                else
                {
                    LogConversionSkipped(GetValue("EditableLengthActive", true, null));
                }
            }
        }

        /// <summary>
        /// Builds the range expression. When lImax is 0, the result is "NOT(val &lt;= 0 OR val
        /// &gt;= lImin)". Otherwise, when lImin is 0 the result is "val &gt;= 0", and for any other
        /// pair it is "val &lt;= lImin OR val &gt;= lImax" (2, 7 gives "val &lt;= 2 OR val &gt;=
        /// 7").
        /// </summary>
        private static string GetEnableOperatorInputExpressionString(int lImin, int lImax)
        {
            if (lImax == 0)
            {
                return string.Format("NOT(val <= {0} OR val >= {1})", lImax, lImin);
            }

            return lImin == 0 ? string.Format("val >= {0}", lImin) : string.Format("val <= {0} OR val >= {1}", lImin, lImax);
        }

        private void SetupMinMaxLockMinDynamic(UIElement control)
        {
            // The lock dynamic uses the control's current minimum limit as its default and
            // fallback; the max variant below differs only in using the maximum and passing
            // "LimitsMaximum".
            var minMaxLimitSettings = DynamicsHelper.GetMinMaxLimitSettings(control);
            var offOnValue = GetOffOnValue(minMaxLimitSettings.Min);

            UpdateMinMaxEnableDynamic(control, String.Empty, offOnValue);
        }

        private void SetupMinMaxLockMaxDynamic(UIElement control)
        {
            var minMaxLimitSettings = DynamicsHelper.GetMinMaxLimitSettings(control);
            var offOnValue = GetOffOnValue(minMaxLimitSettings.Max);

            UpdateMinMaxEnableDynamic(control, "LimitsMaximum", offOnValue);
        }

        private void UpdateMinMaxEnableDynamic(UIElement control, string maxChar, OffOnValue offOnValue)
        {
            var minMaxEnableDynamicDependencyName = MinMaxIdPropertyToIxProperty(control, maxChar);

            // If no matching dependency property is found, nothing is bound.
            if (!TryGetDependencyProperty(control, minMaxEnableDynamicDependencyName, maxChar, out DependencyProperty minMaxEnableDynamicDependencyProperty, true)) return;

            // With On 5 and Off 0 this yields "val1 = 5? AND val = 1? OR val2 = 0? AND val = 0?".
            var dynamicName = $"val1 = {offOnValue.On}? AND val = 1? OR val2 = {offOnValue.Off}? AND val = 0?";

            // The current limit stored in `offOnValue.Default` is the else value of the bound
            // expression.
            SetupDynamicWithExpression<int>((FrameworkElement) control, minMaxEnableDynamicDependencyProperty, "DigitalLock", dynamicName, TextsIde.InformationDesignerDynamicMinMaxLimitExpressionDescription, offOnValue.Default);
        }

        private void SetupNumberOfDecimalsDynamic(UIElement control)
        {
            // Only controls that expose the decimals property are converted; the expression's else
            // value is 4.
            if (!TryGetDependencyProperty(control, AnalogNumericFX.NumberOfDecimalsProperty.Name, "Decimals", out DependencyProperty dependency, true)) return;

            var numberOfDecimalMax = GetValueAsInt("NumberOfDecimalsMax", 0, 0);
            var numberOfDecimalMin = GetValueAsInt("NumberOfDecimalsMin", 1, 0);
            var expressionString = string.Format("VAL1 = 0? AND VAL = 1? OR VAL1 = 1? AND VAL = 0? OR VAL2 = 2? AND VAL = 2? OR VAL2 = 3? AND VAL = 3? OR VAL3 = 4? AND VAL = 4? OR VAL4 = 5? AND VAL = 5?", numberOfDecimalMin, numberOfDecimalMax);

            SetupDynamicWithExpression<int>((FrameworkElement) control, dependency, "DigitalPosition", expressionString, TextsIde.InformationDesignerDecimalsExpressionDescription, 4);
        }

        private void SetupNumberOfCharactersDynamic(FrameworkElement control)
        {
            if (!TryGetDependencyProperty(control, AnalogNumericFX.MaxNumberOfCharactersProperty.Name, "Characters", out DependencyProperty dependency, true)) return;

            var numberOfCharactersMax = GetValueAsInt("NumberOfCharactersMax", 0, 0);
            var numberOfCharactersMin = GetValueAsInt("NumberOfCharactersMin", 1, 0);
            // For example, min 8 and max 12 give "VAL1 = 8? AND VAL = 1? OR VAL2 = 12? AND VAL =
            // 0?"; the else value is 11.
            var expressionString = string.Format("VAL1 = {0}? AND VAL = 1? OR VAL2 = {1}? AND VAL = 0?", numberOfCharactersMin, numberOfCharactersMax);

            SetupDynamicWithExpression<int>(control, dependency, "DigitalLength", expressionString, TextsIde.InformationDesignerNumberOfCharactersExpressionDescription, 11);
        }

        private void SetupOutlineThicknessDynamic(FrameworkElement control)
        {
            var offValue = GetValueAsInt("IndicatorPad", 0, 0);
            var value = GetValueAsInt("IndicatorPadActive", 1, 0);
            // For example, IndicatorPadActive 3 and IndicatorPad 1 give "VAL1 = 3? AND VAL = 1? OR
            // val > 1? AND VAL = 0", bound to the stroke thickness with else-value 1.
            var thickness = string.Format("VAL1 = {0}? AND VAL = 1? OR val > {1}? AND VAL = 0", value, offValue);

            SetupDynamicWithExpression<int>(control, Shapes.Shape.StrokeThicknessProperty, "DigitalFocus", thickness, TextsIde.InformationDesignerDynamicOutlineThicknessExpressionDescription, 1);
        }

        protected override string GenerateBlockSignalsScript(Peldevio.ApplicationFramework.Tools.ScriptModule.ScriptModule scriptModule, IScriptOwner scriptOwner, string tag, out string methodName)
        {
            var offBlock = GetValueAsInt("ValueOffBlock", 0, 0);
            var onBlock = GetValueAsInt("ValueOnBlock", 1, 0);

            // Both block numbers must be keys of the screen-name dictionary; the indexer lookups
            // here have no fallback.
            var firstConditionalScreenName = this.ConverterManager
                .ConverterRepository
                .BlockNumberToValidScreenNameDictionary[offBlock];

            var secondConditionalScreenName = this.ConverterManager
                .ConverterRepository
                .BlockNumberToValidScreenNameDictionary[onBlock];

            var registrationScriptHelper = new Helpers.ScriptHelper(scriptModule.Name, scriptOwner.ScriptText);

            // The "on" block's screen name is passed before the "off" block's name.
            var script = DynamicsHelper.GenerateDynamicBlockSignalsScript(tag, secondConditionalScreenName, firstConditionalScreenName);

            // The method name encodes both block numbers, so off 2 and on 5 give
            // "BlockSignals_condition_2_5", which is returned through `methodName`.
            methodName = string.Format("{0}_condition_{1}_{2}", "BlockSignals", offBlock, onBlock);
            registrationScriptHelper.AddMethod(methodName, script, null);

            // Returns the owner's existing script text with the new method added, not just the new
            // method.
            return registrationScriptHelper.ScriptText;
        }

        private void SetupBoolDynamicWithExpression(FrameworkElement control, DependencyProperty dependency, string guid, string expressionString, string description, int elseValue)
        {
            // The binding uses the returned expression's `Name`, which is not necessarily the
            // `guid` passed in.
            var expression = AddExpressionWithUniqueExpressionString(guid, expressionString, description);

            // The bool dynamic with its else value is set up before the expression is bound to the
            // same property.
            SetupBoolDynamic(control, dependency, elseValue);
            BindExpression(control, dependency, expression.Name);
        }

        private static string GetRectangleBevelStyle(string value)
        {
            // Only "Up-Left" and "Down-Right" have their own styles; any other value, including
            // null, gives "Flat".
            switch (value)
            {
                case "Up-Left":
                    return "Upper_Left";
                case "Down-Right":
                    return "Sunken_Lower_Right";
                default:
                    return "Flat";
            }
        }

        private OffOnValue GetOffOnValue(int def)
        {
            // `def` is passed as the third argument of both lookups and is also kept as `Default`,
            // the expression's else value.
            return new OffOnValue
            {
                Off = GetValueAsInt("LimitsMinimum", 0, def),
                On = GetValueAsInt("Limitsmaximum", 1, def),
                Default = def
            };
        }

        #endregion

        #endregion
    }
}
