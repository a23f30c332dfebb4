namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
	/// <summary>
	/// A scripting conversion rule for converting IntelliSense expressions, such as from "(EBits_1)Bits_1.IntegerFormat" to "(EBits)Bits_1.IntegerFormat"
	/// </summary>
	internal class HintTypeConversionRule : NamespaceConversionRule
	{
		public HintTypeConversionRule(string fromClrNamespace, string fromAssembly, 
			string toClrNamespace, string toAssembly) : base(fromClrNamespace, fromAssembly, toClrNamespace, toAssembly)
		{ }
		
		/// <summary>
		/// Keeps the base namespace and assembly mapping and only reports HintType, so it is
		/// handled as an IntelliSense type hint.
		/// </summary>
		public override ScriptConversionType ConversionType => ScriptConversionType.HintType;
	}
}
