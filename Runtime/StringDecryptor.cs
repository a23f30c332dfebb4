// Stand-in for the hidden-string accessor: the strings it hides are not decoded, it hands back what it is given.
internal static class StringDecryptor
{
	internal static string DecryptString(string text, int id)
	{
		return text;
	}
}
