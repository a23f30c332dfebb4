// Stand-in for the hidden-resource accessor: the values it hides are not decoded, it hands back what it is given.
internal static class ResourceAccess
{
	internal static int GetInt(int id)
	{
		return id;
	}
}
