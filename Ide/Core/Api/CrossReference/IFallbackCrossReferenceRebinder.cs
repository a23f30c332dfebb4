namespace Core.Api.CrossReference
{
	/// <summary>
	/// The rebinder used when no registered <see cref="ICrossReferenceRebinder"/> accepts an item.
	/// </summary>
	public interface IFallbackCrossReferenceRebinder : ICrossReferenceRebinder
	{
	}
}
