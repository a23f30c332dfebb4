namespace Peldevio.ApplicationFramework.Tools.Expressions
{
	/// <summary>
	/// File and element names of the global expressions files.
	/// </summary>
	internal static class ExpressionsConstant
	{
		/// <summary>
		/// The user's expressions file in the common application data folder.
		/// </summary>
		public const string ExpressionXmlName = "ExpressionXmlName";

		/// <summary>
		/// The library (installed) expressions file in the common application data folder.
		/// </summary>
		public const string GlobalExpressionXmlName = "GlobalExpressionXmlName";

		public const string RootProject = "RootProject";

		/// <summary>
		/// The element each expression is written as.
		/// </summary>
		public const string ExpressionRoot = "ExpressionRoot";

		/// <summary>
		/// The element each expression is read from: the one it is written as.
		/// </summary>
		public const string RootElement = ExpressionRoot;

		public const string NameElement = "NameElement";
		public const string GroupElement = "GroupElement";
		public const string DescriptionElement = "DescriptionElement";
		public const string ScriptElement = "ScriptElement";
	}
}
