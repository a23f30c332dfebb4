/*
 * Property-only attribute that gives a property a named group and an integer sort order.
 */
namespace Core.Controls.Api.Configuration
{
#region

using System;

#endregion

[AttributeUsage (AttributeTargets.Property)]
public sealed class DependentPropertyGroupAttribute : Attribute
{
#region Properties

	public string GroupName
	{
		get;
		set;
	}
	public int SortOrder
	{
		get;
		set;
	}

#endregion
}
}
