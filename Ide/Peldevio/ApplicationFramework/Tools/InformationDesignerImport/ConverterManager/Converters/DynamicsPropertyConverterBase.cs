/*
 * Maps one dynamic property from the imported designer XML onto an already converted WPF control.
 * Convert takes the control from the grandparent converter and continues only when it is an
 * IGroup; otherwise it logs a skipped-dynamic warning. Subclasses use the helpers to register
 * named expressions, bind them to the converter of an existing binding, apply a DynamicsBinder fed
 * by the tag's data connection, and map min/max property names. The PropertyName field, set in
 * SetAdditionalProperties, is read by the log enrich handler registered in
 * ConstructManagerDecorator, so log messages name the dynamic. SetBlockSignals writes a script
 * into a shared script module and attaches a tap action that calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Bindings;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;
using CoreIde.Api.Actions.Taps;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;

using TrendViewer = Peldevio.ApplicationFramework.Controls.Trend.TrendViewer;

public partial class DynamicsPropertyConverterBase : ConverterBase
{
    /// <summary>
    /// Every call to CreateBlockSignalsAction looks up or creates the module by this one name, so
    /// all generated block-signals scripts go into the same module.
    /// </summary>
    public const string BlockSignalsScriptModuleName = "ScriptModule_BlockSignals";

    protected const string BlockSignalsMethodPrefix = "Screen_Navigation";

    protected const string DifferentThanZeroExpressionName = "Different_than_zero";
    protected const string DifferentThanZeroExpressionDescription = "Returns 1 if the value is different than 0, returning 0 otherwise.";
    /// <summary>
    /// The script is evaluated with the bound value as "value": for example, 5 gives 1 and 0 gives
    /// 0.
    /// </summary>
    protected const string DifferentThanZeroExpressionScript = "(value != 0) ? 1 : 0";

    protected const string DifferentThanZeroOrOneExpressionName = "Different_than_zero_or_one";
    protected const string DifferentThanZeroOrOneExpressionDescription = "Returns 1 if the value is different than 0 or 1, returning 0 otherwise.";
    /// <summary>
    /// For example, 2 gives 1, while 0 and 1 both give 0.
    /// </summary>
    protected const string DifferentThanZeroOrOneExpressionScript = "(value != 0 && value != 1) ? 1 : 0";

    /// <summary>
    /// Format: AnalogProperty.PropertyName.Value or DigitalProperty.PropertyName.Value
    /// </summary>
    protected const string DynamicPropertiesXpath = ".//AnalogProperty[PropertyName='{0}']|.//DigitalProperty[PropertyName='{0}']";

    protected const int DefaultOffForEmptyDynamicValue = 0;
    protected const int DefaultOnForEmptyDynamicValue = 1;

    protected const int DefaultNumberOfCharactersInDesigner = 5;
    protected const int DefaultOutlineThicknessInDesigner = 1;
    protected const int DefaultDecimalsInDesigner = 2;

    protected readonly int InformationDesignerBlinkFrequency = 1000;

    // used for logging purposes only, does not affect concept
    private string PropertyName = Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Undefined;

    public DynamicsPropertyConverterBase()
    { }

    public DynamicsPropertyConverterBase(Core.Api.Utilities.ILazy<IConverterManager> converterManager, Core.Api.Utilities.ILazy<IConverterApiService> converterApiService) : base(converterManager, converterApiService)
    { }

    public override void Convert(XmlNode xmlNode)
    {
        // The control comes from the grandparent converter, not the direct parent, so the dynamic
        // attaches to that converter's converted control.
        ConvertedControl = ParentConverter.ParentConverter.ConvertedControl;

        // Only IGroup controls take dynamics here; any other control gets a warning naming the
        // dynamic instead.
        if (ConvertedControl is IGroup)
        {
            base.Convert(xmlNode);
        }
        else
        {
            // The name is read from the passed node rather than from the field, which is only
            // filled in SetAdditionalProperties.
            LogConversionSkipped(GetValue(ConverterTagConstants.PropertyName, true, xmlNode));
        }
    }

    protected override void SetAdditionalProperties(UIElement control)
    {
        base.SetAdditionalProperties(control);

        // Without this tag the field keeps its Undefined text, and the log enrich handler shows
        // that text.
        if (IsValueAvailable(ConverterTagConstants.PropertyName))
        {
            PropertyName = GetValue(ConverterTagConstants.PropertyName, true);
        }
    }

    /// <summary>
    /// Translate unconverted dynamic to logger
    /// </summary>
    protected void LogConversionSkipped(string propertyName)
    {
        // First() throws when the grandparent converter's type has no ElementConverterAttribute.
        // The attribute's FilterString selects how the property name is translated for that
        // element kind.
        var parentAttribute = (ElementConverterAttribute)ParentConverter.ParentConverter.GetType().GetCustomAttributes(typeof(ElementConverterAttribute), false).First();
        ConverterManager.ImportLogger.LogWarning(String.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.InformationDesignerImportDidNotImportDynamic, UnconvertedDynamicTranslator.GetTranslation(propertyName, parentAttribute.FilterString), ElementHelper.GetDesignerName(ConvertedObject)));
    }

    /// <summary>
    /// Translate unconverted dynamic to logger. Additionally, will include the second conflicting dynamic.
    /// </summary>
    /// <param name="propertyName">The property name will be translated and added to the log message</param>
    protected void LogConversionSkippedDueToConflict(string propertyName, string conflictingReason)
    {
        var parentAttribute = (ElementConverterAttribute)ParentConverter.ParentConverter.GetType().GetCustomAttributes(typeof(ElementConverterAttribute), false).First();
        // Unlike LogConversionSkipped, this uses the object's display name rather than its
        // designer name and passes conflictingReason as a third format argument.
        ConverterManager.ImportLogger.LogWarning(String.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.InformationDesignerImportDidNotImportDynamicDueToConflicting, UnconvertedDynamicTranslator.GetTranslation(propertyName, parentAttribute.FilterString), ElementHelper.GetDisplayName(ConvertedObject), conflictingReason));
    }

    protected void SetupBoolDynamicWithExpression(DependencyProperty dependencyProperty, int trueValue = 1)
    {
        // With no control there is nothing to bind; subclasses may override the hook to log this
        // case.
        if (ConvertedControl == null)
        {
            LogSetupBoolDynamicWithExpressionError();
            return;
        }

        // The invert expression is registered, or reused if one with that name already exists, so
        // the name set on the converter refers to a real expression.
        AddExpression(Constants.InvertExpressionName, Constants.InvertExpressionDescription, Constants.InvertExpressionScript);

        // This order matters because BindExpression reads the converter from the binding already
        // on this property. If there is no binding, GetExpressionConverter returns null and
        // assigning ExpressionName throws a NullReferenceException.
        SetupBoolDynamic(ConvertedControl, dependencyProperty, trueValue);
        BindExpression(ConvertedControl, dependencyProperty, Constants.InvertExpressionName);
    }

    /// <summary>
    /// Empty hook that is called when SetupBoolDynamicWithExpression finds no converted control.
    /// </summary>
    protected virtual void LogSetupBoolDynamicWithExpressionError()
    {
    }

    protected void SetupBackgroundDynamic()
    {
        // The grandparent converter supplies the colour dependency property; for any other
        // converter type the call silently does nothing.
        if (ParentConverter.ParentConverter is not GraphicsControlConverter converter)
        {
            return;
        }

        SetupBrushDynamic(converter.BackgroundColorDependencyProperty);
    }

    protected void SetupForegroundDynamic()
    {
        if (ParentConverter.ParentConverter is not GraphicsControlConverter converter)
        {
            return;
        }

        SetupBrushDynamic(converter.ForegroundColorDependencyProperty);
    }

    protected void ApplyDynamics<T>(T binder) where T : DynamicsBinder
    {
        // The source is built from the PropertyName tag's data connection string. Apply takes a
        // list, so the single binder is wrapped in one.
        binder.Source = DataItemBindingSourceDescription.Create(GetDataConnectionString(ConverterTagConstants.PropertyName));
        DynamicsBinder.Apply(new List<T> { binder });
    }

    protected bool HasDynamic(ConverterBase converter, string property)
    {
        // The query runs on the given converter's node, so a caller can check for a dynamic on a
        // converter other than this one. The result is true when at least one analog or digital
        // property with that name is found.
        var dynamicPropertyNodes = converter.XmlNode.SelectNodes(String.Format(DynamicPropertiesXpath, property));
        return dynamicPropertyNodes != null && dynamicPropertyNodes.Count > 0;
    }

    protected IExpression AddExpression(string name, string description, string expressionString)
    {
        var propertyName = name;

        var expressionManager = AddExpressionDesigner();
        // The match is by name only: an existing expression is returned unchanged even if its
        // description or script differ from the arguments.
        var expression = expressionManager.Expressions.FirstOrDefault(e => e.Name == propertyName);

        if (expression == null)
        {
            expression = CreateExpression(propertyName, description, expressionString);
            expressionManager.Expressions.Add(expression);
        }

        return expression;
    }

    protected IExpression AddExpressionWithUniqueExpressionString(string name, string expressionString, string description)
    {
        // The repository maps script text to expression name across the import, so identical
        // scripts share one expression. For example, the first call with "(value != 0) ? 1 : 0"
        // and name "X" creates a unique name from "X"; later calls with the same script reuse that
        // name whatever name they pass. Note that the parameter order here is expressionString
        // then description, the reverse of AddExpression.
        if (ConverterManager.ConverterRepository.ExpressionStringNameDictionary.TryGetValue(expressionString, out var expressionName) == false)
        {
            expressionName = NameCreationHelper.CreateUniqueExpressionName(name);
            ConverterManager.ConverterRepository.ExpressionStringNameDictionary.Add(expressionString, expressionName);
        }

        return AddExpression(expressionName, description, expressionString);
    }

    protected void BindExpression(DependencyObject dependencyObject, DependencyProperty dependencyProperty, string expressionName)
    {
        var expressionConverter = GetExpressionConverter(dependencyObject, dependencyProperty);
        expressionConverter.ExpressionName = expressionName;
    }

    /// <summary>
    /// For a maximum ID property this returns the control's minimum name; for any other property it
    /// returns the maximum name. For example, MaxValueProperty on a TrendViewer gives
    /// ValueScaleMinimumProperty's name, and a CircularMeter always gives an empty string.
    /// </summary>
    protected string MinMaxIdPropertyToIxProperty(UIElement control, string propertyName)
    {
        if (control is CircularMeter)
        {
            return string.Empty;
        }

        if (control is AnalogNumericFX)
        {
            if (propertyName == ConverterTagConstants.MaxValueProperty)
            {
                return AnalogNumericFX.MinValueProperty.Name;
            }

            return AnalogNumericFX.MaxValueProperty.Name;
        }

        if (control is TrendViewer)
        {
            if (propertyName == ConverterTagConstants.MaxValueProperty)
            {
                return TrendViewer.ValueScaleMinimumProperty.Name;
            }

            return TrendViewer.ValueScaleMaximumProperty.Name;
        }

        // bar graph
        if (propertyName == ConverterTagConstants.MaxValueProperty)
        {
            return LinearMeter.MinimumProperty.Name;
        }

        return LinearMeter.MaximumProperty.Name;
    }

    protected override ConverterManagerDecorator ConstructManagerDecorator(ConverterManagerDecorator decorator)
    {
        base.ConstructManagerDecorator(decorator);

        // Every message passing through this decorator's logger is extended by the handler with
        // the element name and the dynamic property.
        decorator.LoggerDecorator.AddMessageEnrichHandler(LogMessageEnrichHandler);

        return decorator;
    }

    private static IExpressionConverter GetExpressionConverter(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
    {
        // Each step is null-conditional, so a missing service, binder or binding, or a converter
        // of another type, gives null instead of throwing.
        var binder = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IPropertyBinderFactory>()?.GetPropertyBinder(dependencyObject) as IPropertyBinderWpf;
        var bindingExpression = binder?.GetBinding(dependencyObject, dependencyProperty) as BindingExpression;
        var binding = bindingExpression?.ParentBinding;
        return binding?.Converter as IExpressionConverter;
    }

    /// <summary>
    /// Tries to retrieve the dependency property based on <paramref name="iXPropertyName"/>, returns true if the property was found, returns false otherwise.
    /// </summary>
    /// <param name="iDPropertyName">The InformationDesigner property name to be shown on the conversion log</param>
    protected bool TryGetDependencyProperty(UIElement control, string iXPropertyName, string iDPropertyName, out DependencyProperty result, bool logConversionSkippedIfFailed = true)
    {
        // lookup the dependency property on the used IX type
        result = control.GetDependencyProperty(iXPropertyName);

        // notify the user that the value couldn't be converted
        if (result == null)
        {
            // Passing false lets a caller probe for a property without producing a warning.
            if (logConversionSkippedIfFailed)
            {
                LogConversionSkipped(iDPropertyName);
            }

            return false;
        }

        return true;
    }

    private string LogMessageEnrichHandler(string importedElementName)
    {
        var parentAttribute = (ElementConverterAttribute)ParentConverter.ParentConverter.GetType().GetCustomAttributes(typeof(ElementConverterAttribute), false).First();
        // This reads the PropertyName field, so messages logged before SetAdditionalProperties
        // fills it show the Undefined text.
        var translatedPropertyName = UnconvertedDynamicTranslator.GetTranslation(PropertyName, parentAttribute.FilterString);

        // The result is the element name, then the delimiter, then the DynamicProperty text
        // formatted with the translated name.
        return String.Format("{0}{1}{2}", importedElementName, ConversionLogMessageConstants.Delimiter, String.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.DynamicProperty, translatedPropertyName));
    }

    /// <summary>
    /// Creates a Blocksignals event
    /// </summary>
    protected void SetBlockSignals(FrameworkElement element)
    {
        var actionMethodInfo = CreateBlockSignalsAction();
        // Null here covers any failed step: a missing service, a module that can't be resolved, or
        // a module that isn't a script owner.
        if (actionMethodInfo == null)
        {
            ConverterManager.ImportLogger.LogError(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.InformationDesignerFailedToCreateBlockSignal);
            return;
        }

        ConverterApiService.CreateAndAddAction(element, TapGesture.TapActionName, actionMethodInfo);
    }

    private ActionMethodInfo CreateBlockSignalsAction()
    {
        // The module is created or fetched by name, then re-resolved through the global reference
        // service; the action targets the resolved object's name.
        var screenModule = NameCreationHelper.GetOrCreateDesignerItem<Tools.ScriptModule.ScriptModule>(ProjectManager, BlockSignalsScriptModuleName);

        if (Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.GlobalReference.IGlobalReferenceService>() is not { } globalReferenceService)
        {
            return null;
        }

        screenModule = globalReferenceService.GetObject<Tools.ScriptModule.ScriptModule>(screenModule.Name);

        if (screenModule == null)
        {
            return null;
        }

        var projectItemFinder = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
        var screenModuleAsIScriptOwner = projectItemFinder?.GetProjectItem(screenModule) as IScriptOwner;

        if (screenModuleAsIScriptOwner == null)
        {
            return null;
        }

        var tag = GetDataConnectionString(ConverterTagConstants.PropertyName);
        // ScriptText is replaced by whatever GenerateBlockSignalsScript returns. The base version
        // returns empty text and an empty method name, so a subclass must override it to produce a
        // working action.
        screenModuleAsIScriptOwner.ScriptText = GenerateBlockSignalsScript(screenModule, screenModuleAsIScriptOwner, tag, out var methodName);

        // Substring(11) drops the first 11 characters of the connection string and throws if the
        // string is shorter than that.
        var global = ConversionHelper.GetTagWithGlobalDataItemProperties(tag.Substring(11));
        if (global != null)
        {
            // When a matching global tag is found it is set always active; when none is found, the
            // action is still returned.
            global.AlwaysActive = true;
        }

        // The event name matches the one SetBlockSignals uses, so a tap on the element calls
        // methodName on the module.
        return new ActionMethodInfo() { ObjectName = screenModule.Name, Name = methodName, EventName = CoreIde.Api.Actions.Taps.TapGesture.TapActionName };
    }

    /// <summary>
    /// Subclasses must return the full module script and set methodName to the method that the tap
    /// action should call.
    /// </summary>
    protected virtual string GenerateBlockSignalsScript(Tools.ScriptModule.ScriptModule scriptModule, IScriptOwner scriptOwner, string tag, out string methodName)
    {
        methodName = String.Empty;
        return String.Empty;
    }

    /// <summary>
    /// Because this is empty by default, SetupBackgroundDynamic and SetupForegroundDynamic have no
    /// effect unless a subclass overrides it.
    /// </summary>
    protected virtual void SetupBrushDynamic(DependencyProperty dependencyProperty)
    {

    }
}
