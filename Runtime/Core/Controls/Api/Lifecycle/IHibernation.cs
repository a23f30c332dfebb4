/*
 * Contract with one callback for deactivation and one for reactivation.
 */
namespace Core.Controls.Api.Lifecycle
{
	public interface IHibernation
	{
		void OnDeactivated();

		void OnActivated();
	}
}
