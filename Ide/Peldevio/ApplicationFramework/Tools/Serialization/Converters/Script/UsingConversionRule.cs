namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
	/// <summary>
	/// A scripting conversion rule for converting "using" directive namespaces.
	/// </summary>
	internal class UsingConversionRule : IScriptConversionRule
	{
		/// <summary>
		/// Encapsulates a scripting rule for converting fromNamespace to toNamespace.
		/// </summary>
		/// <param name="fromNamespace">The namespace we want to convert from.</param>
		/// <param name="toNamespace">The namespace we want to convert to.</param>
		public UsingConversionRule(string fromNamespace, string toNamespace)
		{
			// Both values are stored as given; the rule holds no matching logic of its own.
			NamespaceBefore = fromNamespace;
			NamespaceAfter = toNamespace;
		}

		/// <summary>
		/// Gets the namespace we want to convert from.
		/// </summary>
		public string NamespaceBefore { get; }

		/// <summary>
		/// Gets the namespace we want to convert to.
		/// </summary>
		public string NamespaceAfter { get; }

		/// <summary>
		/// Virtual so derived rules can report another conversion type while reusing these
		/// namespace properties.
		/// </summary>
		public virtual ScriptConversionType ConversionType => ScriptConversionType.ReplaceObsoleteUsing;
	}
}
