using Transfer.Utilities;

/// <summary>
///     The inner properties of the device search panel
/// </summary>
internal class TargetFilter : ICloneable<TargetFilter>
{
	public string CompatibleTargetTypeName { get; set; }
	public string SearchKey { get; set; }
	public bool ShowOnlyCompatibleTargets { get; set; }

	/// <summary>
	/// Shallow copy; all members are strings or bools, so the clone shares nothing mutable.
	/// </summary>
	public TargetFilter Clone()
	{
		return (TargetFilter)MemberwiseClone();
	}
}
