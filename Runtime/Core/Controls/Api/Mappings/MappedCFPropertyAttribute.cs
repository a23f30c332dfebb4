/*
 * Repeatable, inherited attribute for classes and properties that pairs a source property name
 * with a target property name.
 */
namespace Core.Controls.Api.Mappings
{
#region

using System;

#endregion

[AttributeUsage (AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]

public sealed class MappedCFPropertyAttribute : Attribute
{
	private readonly string m_SourceProperty;
	private readonly string m_TargetProperty;

	/// <summary>
	/// With only a target given, SourceProperty becomes string.Empty rather than null.
	/// </summary>
	public MappedCFPropertyAttribute(string targetProperty)
		: this(string.Empty, targetProperty)
	{
	}

    public MappedCFPropertyAttribute(string sourceProperty, string targetProperty)
	{
		m_SourceProperty = sourceProperty;
		m_TargetProperty = targetProperty;
	}

	/// <summary>
	/// TypeId is the target name, so two instances that differ only in their source property count
	/// as duplicates where deduplication uses TypeId.
	/// </summary>
	public override object TypeId
	{
		get
		{
            return this.TargetProperty;
		}
	}

	public string SourceProperty
	{
		get
		{
			return m_SourceProperty;
		}
	}

	public string TargetProperty
	{
		get
		{
			return m_TargetProperty;
		}
	}
}

}
