namespace Peldevio.ApplicationFramework.Attributes
{
	/// <summary>
	/// Attribute which mark is used to denote that a certain construct should not be translated
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class Untranslatable : System.Attribute
	{
	}
}
