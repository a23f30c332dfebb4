/*
 * Exposes a collection of expressions as an extended binding list.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IExpressionManager
	{
		IExtendedBindingList<IExpression> Expressions { get; }
	}
}
