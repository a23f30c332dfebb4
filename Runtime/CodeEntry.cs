/// <summary>
/// Pairs an integer code with its length in two mutable public fields.
/// </summary>
internal struct CodeEntry
{
	public int Code;
	public int Length;
}
