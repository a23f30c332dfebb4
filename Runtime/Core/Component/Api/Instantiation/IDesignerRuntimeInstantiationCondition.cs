/*
 * Contract for a true-or-false check that is given a designer name.
 */
namespace Core.Component.Api.Instantiation
{
    #region Using Statements

    #endregion

    public interface IDesignerRuntimeInstantiationCondition
    {
        bool IsFulfilled(string designerName);
    }
}
