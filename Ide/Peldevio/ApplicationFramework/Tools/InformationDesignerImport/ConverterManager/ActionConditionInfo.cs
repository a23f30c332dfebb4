/*
 * Pairs a CodeDom binary operator with a string value, together forming the condition attached to
 * an action.
 */
using System.CodeDom;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class ActionConditionInfo
    {
        public CodeBinaryOperatorType ConditionOperator { get; set; }
        public string ConditionValue { get; set; }
    }
}
