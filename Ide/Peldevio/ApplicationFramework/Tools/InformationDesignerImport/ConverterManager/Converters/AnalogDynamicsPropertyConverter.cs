/*
 * Applies one imported AnalogProperty element to a control that has already been converted.
 * SetAdditionalProperties reads the element's name, and SetPropertyOrLogConversionSkipped switches
 * on it. Some names are accepted with no action, others set up visibility, blink, brush,
 * numeric-format or limit dynamics, and unknown names are logged as skipped. Brush dynamics are
 * built in three steps: create a binder for the target property, make an interval mapper whose
 * default is the control's current brush, then add one exact-value interval per color map entry.
 * For a SmallerZero element on a rectangle, two XAML-cloned copies of the rectangle are placed
 * over it, and the visibility of one of them is bound to an expression.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Tools.ScriptModule;
using Rectangle = System.Windows.Shapes.Rectangle;
using Shape = System.Windows.Shapes.Shape;
using Control = System.Windows.Controls.Control;


namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
	[ElementConverter("AnalogProperty")]
	public partial class AnalogDynamicsPropertyConverter : DynamicsPropertyConverterBase
	{
		/// <summary>
		/// Import service whose CustomColorMap SetupBrushDynamic can use in place of the default
		/// color map.
		/// </summary>
		private readonly IInformationDesignerImportService nsf;

		/// <summary>
		/// Resolves the import service from the service container at construction time.
		/// </summary>
		public AnalogDynamicsPropertyConverter()
            : this(Core.Api.Service.ServiceContainerCF.GetService<IInformationDesignerImportService>())
		{
		}

        /// <summary>
        /// Passes the converter manager and converter API service on as lazy handles, so they are
        /// not resolved until first used.
        /// </summary>
        public AnalogDynamicsPropertyConverter(IInformationDesignerImportService informationDesignerImportService)
            : this(informationDesignerImportService, Core.Api.Service.ServiceContainerCF.GetServiceLazy<IConverterManager>(), 
                    Core.Api.Service.ServiceContainerCF.GetServiceLazy<IConverterApiService>())
        {
        }

        /// <summary>
        /// The overload that receives all dependencies directly; the other constructors chain into
        /// it.
        /// </summary>
        public AnalogDynamicsPropertyConverter(IInformationDesignerImportService informationDesignerImportService, Core.Api.Utilities.ILazy<IConverterManager> converterManager, Core.Api.Utilities.ILazy<IConverterApiService> converterApiService)
            :base(converterManager, converterApiService)
        {
            nsf = informationDesignerImportService;
        }

		protected override void SetAdditionalProperties(UIElement control)
		{
			string value = null;

			// Base properties are applied before the name-specific handling below.
			base.SetAdditionalProperties(control);

			// The element's Name value selects the branch in SetPropertyOrLogConversionSkipped.
			value = GetValue(PropertyNameProvider.Name);
			SetPropertyOrLogConversionSkipped(value);
		}

        public void SetPropertyOrLogConversionSkipped(string propertyName)
		{
			// A null name matches no case and goes to the default branch.
			switch (propertyName)
			{
				// The names listed down to the first break are accepted on purpose and do nothing;
				// unlike the default branch, they produce no skipped-conversion log entry.
				case PropertyNameProvider.CursorPositionOffset:
				case PropertyNameProvider.FontsizeOffset:
				case PropertyNameProvider.ValueInput:
				case PropertyNameProvider.LimitStopConversionFactor:
				case PropertyNameProvider.ValueOutput:
                case IDCommonConstants.AnalogValueAlign:
                case PropertyNameProvider.TextAlignment:
                case PropertyNameProvider.ColorScheme:
                case IDCommonConstants.AnalogValueWarnLow:
                case IDCommonConstants.AnalogValueWarnHigh:
                case IDCommonConstants.AnalogValueAlarmLow:
                case IDCommonConstants.AnalogValueAlarmHigh:
                case IDCommonConstants.AnalogValueTolLow:
                case IDCommonConstants.AnalogValueTolHigh:
					break;
				case PropertyNameProvider.Visibility:
					SetupBoolDynamicWithExpression(BlinkProperties.VisibleDynamicsValueProperty, 1);
					break;
				case PropertyNameProvider.BlinkingCondition:
					// The blink interval is set on the control before the blink-enable dynamic is
					// added. The cast throws InvalidCastException if the converted control is not
					// a FrameworkElement.
					BlinkProperties.SetBlinkInterval((FrameworkElement)ConvertedControl, InformationDesignerBlinkFrequency);
					SetupBoolDynamicWithExpression(BlinkProperties.IsBlinkEnabledProperty, 1);
					break;
				case PropertyNameProvider.Rotation:
					SetupShapeOrControlForegroundDynamic();
					break;
				case PropertyNameProvider.ActingDirection:
					SetupBackgroundDynamic();
					break;
				case PropertyNameProvider.ControllerValue:
					SetupBrushDynamic(Control.ForegroundProperty);
					break;
				case IDCommonConstants.AnalogDigitsExpo:
					// This has an effect only when the converted control implements
					// IAlphaNumericGUI; otherwise it returns with no log entry.
					SetupPropertyOrLog(ConvertedControl, AnalogNumericFX.NumberOfDecimalsProperty, 4);
					break;
				case PropertyNameProvider.ObjectColor:
					SetupBackgroundDynamic();
					break;
				case PropertyNameProvider.SmallerZero:
                    // This does something only when the grandparent converter is a
                    // RectangleConverter and the converted control is a Rectangle.
                    TrySetupBackgroundDynamicForScaleAndNumericPanel();
					break;
				case PropertyNameProvider.ControlColor:
					SetupControlColorDynamic(ConvertedControl);
					break;
				case PropertyNameProvider.Minimum:
				case PropertyNameProvider.Maximum:
					// Minimum and Maximum share one handler, which picks the Min or Max limit from
					// the property name it is given.
					SetupMinMaxLimits(ConvertedControl, propertyName);
					break;
                case PropertyNameProvider.ObjectSize:
                    // The WPF property is looked up by name; if the lookup fails,
                    // TryGetDependencyProperty returns false and nothing is set.
                    SetupPropertyOrLog(ConvertedControl, PropertyNameProvider.ObjectSize, Shape.StrokeThicknessProperty.Name, 1);
                    break;
                case PropertyNameProvider.ObjectWidth:
                    SetupPropertyOrLog(ConvertedControl, PropertyNameProvider.ObjectWidth, AnalogNumericFX.MaxNumberOfCharactersProperty.Name, 11);
                    break;
				case PropertyNameProvider.WriteProtection:
                    SetBlockSignals((FrameworkElement)ConvertedControl);
					break;
				default:
					LogConversionSkipped(propertyName);
					break;
			}
		}

		/// <summary>
		/// Shapes take the shape foreground dynamic; any other control gets a brush dynamic on
		/// Control.ForegroundProperty.
		/// </summary>
		private void SetupShapeOrControlForegroundDynamic()
		{
			if (ConvertedControl is Shape)
			{
				SetupForegroundDynamic();
				return;
			}
			SetupBrushDynamic(Control.ForegroundProperty);
		}

		protected override void SetupBrushDynamic(DependencyProperty dependencyProperty)
		{
			BrushDynamicsConverter brushDynamicsConverter;
			BrushCFIntervalMapper brushCfIntervalMapper;

			// The binder and both out values are created together, because the later color mapping
			// needs all three.
			IDynamicsBinder brushDynamicsBinder = SetupBindingAndConverterAndIntervalMapper(dependencyProperty, out brushDynamicsConverter, out brushCfIntervalMapper);

            IDictionary<int, int> colorMap;
            // The custom map is used only when ColorConversion is enabled and the custom map has
            // entries. For example, with ColorConversion off, the default map is used even if a
            // custom map is present.
            if (InformationDesignerImportSettingsService.Value.ColorConversion && nsf.CustomColorMap.IsNotNullOrEmpty())
			{
				colorMap = nsf.CustomColorMap;
			}
			else
			{
				colorMap = ColorMapHelper.DefaultColorMap;
			}

			DoApplyColorMapDynamics(colorMap, brushCfIntervalMapper, brushDynamicsConverter, brushDynamicsBinder);
		}

		/// <summary>
		/// Reads the current brush before the binder is created and stores it as the mapper's
		/// default value.
		/// </summary>
		protected virtual IDynamicsBinder SetupBindingAndConverterAndIntervalMapper(DependencyProperty dependencyProperty, out BrushDynamicsConverter brushDynamicsConverter, out BrushCFIntervalMapper brushCFIntervalMapper)
		{
			IDynamicsBinder brushDynamicsBinder = null;

			Brush brush = ConvertedControl.GetValue(dependencyProperty) as Brush;
			brushDynamicsBinder = new BrushDynamicsBinder((FrameworkElement)ConvertedControl, dependencyProperty);

			// The cast assumes the binder's converter is a BrushDynamicsConverter; any other
			// converter type throws.
			brushDynamicsConverter = (BrushDynamicsConverter)brushDynamicsBinder.Converter;
			var newBrushCfIntervalMapper = new BrushCFIntervalMapper();
			newBrushCfIntervalMapper.DefaultValue = brush.ConvertToBrushCF();
			brushCFIntervalMapper = newBrushCfIntervalMapper;
			return brushDynamicsBinder;
		}

		protected virtual void DoApplyColorMapDynamics(IDictionary<int, int> colorMap,
			BrushCFIntervalMapper brushCFIntervalMapper, BrushDynamicsConverter brushDynamicsConverter, IDynamicsBinder brushDynamicsBinder)
		{
			// Each key becomes a single-value interval from the key to itself. For example, an
			// entry with key 3 covers exactly 3 and maps it to the 555-bit color stored as that
			// entry's value.
			foreach (var colorMapping in colorMap)
			{
				brushCFIntervalMapper.AddInterval(colorMapping.Key, colorMapping.Key,
					new BrushCF(ColorMapHelper.Convert555BitToColor(colorMapping.Value)));
			}
			// The mapper is attached to the converter before ApplyDynamics, so the binder is
			// applied with the full interval set.
			brushDynamicsConverter.BrushIntervalMapper = brushCFIntervalMapper;
			ApplyDynamics((BrushDynamicsBinder)brushDynamicsBinder);
		}

		/// <summary>
		/// The IAlphaNumericGUI check is made on ConvertedControl, not on the control argument.
		/// </summary>
		private void SetupPropertyOrLog(UIElement control, DependencyProperty dependencyProperty, int itemMaximum)
		{
			if (!(ConvertedControl is IAlphaNumericGUI))
			{
				return;
			}
			SetupDependencyPropertyOrLog((FrameworkElement)control, dependencyProperty, itemMaximum);
		}

		private string GetControllerName()
		{
			// The data item count is taken before the connection string lookup so that it can be
			// compared after the lookup.
			int itemCount = ConverterManager.ControllerConverterManager.DataItems.Count;
			// Substring(9) drops the first nine characters and throws if the string is shorter
			// than nine.
			string tagName = GetDataConnectionString(IDCommonConstants.ScreenTagIdcPropertyName).Substring(9);
			if (IsPropertyBinding(GetValue(IDCommonConstants.ScreenTagIdcPropertyName)))
			{
				int itemMaximum;
				if (int.TryParse(GetValue(PropertyNameProvider.DataItem), out itemMaximum))
				{
					// True when the DataItems collection has grown since the count was taken at
					// the start of this method.
					bool isTagRepeatOfSameScreen = ConverterManager.ControllerConverterManager.DataItems.Count > itemCount;
					return ConversionHelper.RenameOrCreateCopyOfStringTag(tagName, (short)itemMaximum, isTagRepeatOfSameScreen);
				}
			}
			return tagName;
		}

		private static bool IsPropertyBinding(string value)
		{
			// Matches values that contain PORK, PORD, PORI or PORB with bracketed digits, then at
			// least one more character, and end with "@color". For example, "PORD[12].x@color"
			// matches, but "PORD[12]@color" does not.
			Regex dynamicsPropertyPattern = new Regex(@"(PORK\[(\d)+\]|PORD\[(\d)+\]|PORI\[(\d)+\]|PORB\[(\d)+\]).+(@color)$");
			return dynamicsPropertyPattern.Match(value).Success;
		}

		private void TrySetupBackgroundDynamicForScaleAndNumericPanel()
		{
            // Uses the grandparent converter, not the direct parent; any other converter type
            // makes this a no-op.
            var parentConverter = ParentConverter.ParentConverter as RectangleConverter;

            if (parentConverter == null)
			{
				return;
			}

            // If the parent rectangle already has a Fill dynamic, the element is logged as a
            // conflict and no panel dynamic is added.
            if (HasDynamic(parentConverter, IDCommonConstants.FillPropertyName))
			{
				LogConversionSkippedDueToConflict(GetValue(PropertyNameProvider.SmallerZero), IDCommonConstants.FillPropertyName);
				return;
			}
			SetupBackgroundDynamicForScaleAndNumericPanel(parentConverter);
		}

        private void SetupBackgroundDynamicForScaleAndNumericPanel(RectangleConverter parentConverter)
        {
            var sourceRectangle = ConvertedControl as Rectangle;
            if (sourceRectangle == null)
            {
                return;
            }

            // Registers the expression under the SmallerZero name; BindExpression later refers to
            // it by that name.
            AddExpression(PropertyNameProvider.SmallerZero, PropertyNameProvider.ControllerItem0ValueReal, IDCommonConstants.AnalogScaleOrNumericPanelVisibility);
            int bevelEffectValue;
            Rectangle dynamicsRectangle;
            Rectangle substituteRectangle;

            // Convert.ToInt32 rounds to even, so a stroke thickness of 2.5 gives a bevel value of
            // 2.
            bevelEffectValue = System.Convert.ToInt32(sourceRectangle.StrokeThickness);
            ConversionHelper.SetBevelStyle(sourceRectangle, IDCommonConstants.AnalogScaleOrNumericPanelGradColor1, bevelEffectValue);
            // The source rectangle gets visibility value 0, and both copies below get 1.
            SetupBoolDynamic(sourceRectangle, BlinkProperties.VisibleDynamicsValueProperty, 0);

            //Non dynamic copy of the base rectangle
            {
                // The XAML save-and-parse round trip makes an independent copy. It happens after
                // the source is styled, so the copy starts from the styled source and then has its
                // own gradient applied.
                substituteRectangle = (Rectangle)System.Windows.Markup.XamlReader.Parse(System.Windows.Markup.XamlWriter.Save(sourceRectangle));
                ConverterApiService.AddControlToScreen(substituteRectangle);
                // The copy is placed at the parent converter's position, using the source
                // rectangle's size.
                ConverterApiService.LayoutControlOnScreen(substituteRectangle, parentConverter.Left, parentConverter.Top, sourceRectangle.Width, sourceRectangle.Height);
                ConversionHelper.SetBevelStyle(substituteRectangle, IDCommonConstants.AnalogScaleOrNumericPanelBaseGradColor, bevelEffectValue);
                SetupBoolDynamic(substituteRectangle, BlinkProperties.VisibleDynamicsValueProperty, 1);
            }

            //Dynamic copy of the base rectangle
            {
                dynamicsRectangle = (Rectangle)System.Windows.Markup.XamlReader.Parse(System.Windows.Markup.XamlWriter.Save(sourceRectangle));
                ConverterApiService.AddControlToScreen(dynamicsRectangle);
                ConverterApiService.LayoutControlOnScreen(dynamicsRectangle, parentConverter.Left, parentConverter.Top, sourceRectangle.Width, sourceRectangle.Height);
                ConversionHelper.SetBevelStyle(dynamicsRectangle, IDCommonConstants.AnalogScaleOrNumericPanelGradColor2, bevelEffectValue);
                SetupBoolDynamic(dynamicsRectangle, BlinkProperties.VisibleDynamicsValueProperty, 1);
                // Only this copy is bound to the SmallerZero expression, so its visibility follows
                // that expression while the substitute copy keeps its static setting.
                BindExpression(dynamicsRectangle, BlinkProperties.VisibleDynamicsValueProperty, PropertyNameProvider.SmallerZero);
            }
        }

		private void SetupControlColorDynamic(UIElement control)
		{
			// Looks up the dummy foreground property by name on this control; when it exists, it
			// is used without the extra value argument.
			DependencyProperty dependencyProperty = DependencyObjectExtensions.GetDependencyProperty(control, IDCommonConstants.DummyForegroundPropertyName);
			if (dependencyProperty != null)
			{
				SetupBoolDynamicWithExpression(dependencyProperty);
			}
			else
			{
				dependencyProperty = EnabledProperties.EnabledDynamicsValueProperty;
				if (dependencyProperty != null)
				{
					SetupBoolDynamicWithExpression(dependencyProperty, 1);
				}
				else
				{
					// Logs the skip using the ControlColor element value, not the name that failed
					// to resolve.
					LogConversionSkipped(GetValue(PropertyNameProvider.ControlColor));
				}
			}
		}

		private void SetupMinMaxLimits(UIElement control, string valuePropertyName)
		{
			// The imported Minimum or Maximum name is first mapped to the matching property name
			// on this control; if the property does not resolve, the method returns without
			// setting anything.
			string propertyName = MinMaxIdPropertyToIxProperty(control, valuePropertyName);
			DependencyProperty dependencyProperty;
			if (!TryGetDependencyProperty(control, propertyName, valuePropertyName, out dependencyProperty))
			{
				return;
			}
			MinMaxValue minMaxLimitSettings = DynamicsHelper.GetMinMaxLimitSettings((UIElement)control);
			// Any name other than Minimum takes the Max limit.
			SetupDependencyPropertyOrLog(control, dependencyProperty, (valuePropertyName == PropertyNameProvider.Minimum) ? minMaxLimitSettings.Min : minMaxLimitSettings.Max);
		}

		protected override string GenerateBlockSignalsScript(ScriptModule.ScriptModule scriptModule, IScriptOwner scriptOwner, string tag,
			out string methodName)
		{
			// ScriptHelper starts from the owner's existing script text, and the added methods are
			// appended to it.
			ScriptHelper scriptHelper = new ScriptHelper(scriptModule.Name, scriptOwner.ScriptText);
			string validScreenConversionHelperMethodScriptText = DynamicsHelper.GenerateAnalogBlockSignalsHelperScript(ConverterManager.ConverterRepository.BlockNumberToValidScreenNameDictionary);
			string blockSignalsScript = DynamicsHelper.GenerateAnalogBlockSignalsScript(tag, ConversionHelperFunctionNameProvider.ScreenCallOrCreateAndCallAnalogScreen);
			// The method name is the analog prefix plus the tag with every occurrence of the
			// pretag removed; it is returned through the out parameter.
			methodName = ConversionHelperFunctionNameProvider.AnalogMethodPrefix + tag.Replace(ConversionHelperFunctionNameProvider.AnalogMethodPretag, string.Empty);

			// The helper method takes one parameter, which pairs the old controller name with the
			// block number property.
			var paramterList = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>(ScreenControllerNameProvider.OldControllerName,PropertyNameProvider.BlockNumber)
			};

            scriptHelper.AddMethod(ConversionHelperFunctionNameProvider.ScreenCallOrCreateAndCallAnalogScreen, validScreenConversionHelperMethodScriptText, paramterList);
			scriptHelper.AddMethod(methodName, blockSignalsScript, null);

			return scriptHelper.ScriptText;
		}

		/// <summary>
		/// Generic version used for ObjectSize and ObjectWidth: it resolves the property by name,
		/// then sets the given value or logs the skip.
		/// </summary>
		private void SetupPropertyOrLog<T>(UIElement control, string idPropertyName, string propertyName, T value)
		{
			DependencyProperty dependencyProperty;
			if (!TryGetDependencyProperty(control, propertyName, idPropertyName, out dependencyProperty))
			{
				return;
			}
			SetupDependencyPropertyOrLog(control, dependencyProperty, value);
		}
	}
}
