/// <summary>
/// Pairs two strings as a key whose Equals and GetHashCode both depend on First and Second, so two
/// keys with equal strings match in hashed collections.
/// </summary>
internal class ItemKey
{
	private string first;

	private string second;

	public string First
	{
		get
		{
			return this.first;
		}
		set
		{
			this.first = value;
		}
	}

	public string Second
	{
		get
		{
			return this.second;
		}
		set
		{
			this.second = value;
		}
	}

	public override bool Equals(object obj)
	{
		ItemKey other = obj as ItemKey;
		if (other == null)
		{
			return false;
		}
		return other.First == this.First && other.Second == this.Second;
	}

	public override int GetHashCode()
	{
		return this.First.GetHashCode() ^ this.Second.GetHashCode();
	}
}
