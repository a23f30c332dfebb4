/*
 * Adds to a multi-action a condition made of a CodeDom binary operator and a string value, plus an
 * Always flag.
 */
using System.CodeDom;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IConditionAction : IMultiAction
    {
        #region Properties

        CodeBinaryOperatorType ConditionOperator { get; set; }
        string ConditionValue { get; set; }
        bool Always { get; set; }
                
        #endregion Properties
    }
}
