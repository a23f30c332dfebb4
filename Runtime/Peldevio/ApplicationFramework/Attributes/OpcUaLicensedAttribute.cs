namespace Peldevio.ApplicationFramework.Attributes
{
	using System;

	/// <summary>
	/// Denotes whether or not the current version of Peldevio is OPC UA licensed
	/// </summary>
	public sealed class OpcUaLicensedAttribute : Attribute
	{
	}
}
