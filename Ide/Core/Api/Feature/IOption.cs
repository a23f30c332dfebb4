namespace Core.Api.Feature
{
	/// <summary>
	/// A feature that stands for an option: its name is the name of the setting it follows, so a
	/// caller can find the feature of a setting among the registered features.
	/// </summary>
	public interface IOption
	{
		string OptionName { get; }
	}
}
