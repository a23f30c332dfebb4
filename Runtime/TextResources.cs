// Stand-in for the hidden-string accessor: the strings it hides are not decoded, it hands back what it is given.
internal static class TextResources
{
	internal static string DecodeString(string text, int id)
	{
		return text;
	}
}
