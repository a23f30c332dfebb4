namespace GUID
{
	/// <summary>
	/// Messages for checks that fail only through a programming mistake.
	/// </summary>
	internal static class Resources
	{
		internal const string Message_ProgrammingMistake = "This is a programming mistake";
		internal const string IThinkYourDoingItWrong = "The final checkpoint action is missing";
	}
}
