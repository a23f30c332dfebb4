namespace Core.Utilities.CoreService
{
	/// <summary>
	/// Marks a service of the core itself: the service container resolves lazily registered core services
	/// even before resolving other lazy services is allowed.
	/// </summary>
	public interface ICoreService
	{
	}
}
