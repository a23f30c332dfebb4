/*
 * Service over expressions that exposes the editable list and its manager, the global and
 * user-global lists, and the group names. It also adds, edits and deletes expressions and saves or
 * deletes global ones.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IExpressionsService
	{
    IExpressionManager ExpressionManager { get; set; }
    IExtendedBindingList<IExpression> Expressions { get; }
    IList<IExpression> AllGlobalExpressions { get; }
    IList<IExpression> UserGlobalExpressions { get; }
    IList<string> ExpressionGroups { get; }

    IList<string> LibraryExpressionGroups { get; }

    void AddExpression(IExpression expression);
    /// <summary>
    /// Removes an expression by its name, whereas DeleteGlobalExpression takes the expression
    /// object.
    /// </summary>
    void DeleteExpression(string expressionName);
    void EditExpression(IExpression oldExpression, IExpression newExpression);
    void EditExpressionScript(IExpression editedExpression);
    void DeleteGlobalExpression(IExpression expression);
    void SaveGlobalExpression(IExpression expression);
	}
}
