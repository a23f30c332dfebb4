/*
 * Defines the kinds of script conversion rule and the interface through which each rule reports
 * its kind.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
    internal enum ScriptConversionType
    {
        ReplaceType,
        ReplaceObsoleteUsing,
        HintType,
        ReplaceExpression
    }

    internal interface IScriptConversionRule
    {
        ScriptConversionType ConversionType { get; }
    }
}
