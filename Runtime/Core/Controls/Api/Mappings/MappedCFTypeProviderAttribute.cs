/*
 * Class attribute, allowed once and not inherited, that records a provider type and asserts at
 * construction that it implements IMappedCFTypeProvider.
 */
namespace Core.Controls.Api.Mappings {
using System;
using Utilities.Assertion;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]

public sealed class MappedCFTypeProviderAttribute : Attribute
{
	private readonly Type m_ProviderType;

	public MappedCFTypeProviderAttribute(Type providerType)
	{
		// A null providerType fails this check, because IsAssignableFrom returns false for null.
		Assert.IsTrue(typeof(IMappedCFTypeProvider).IsAssignableFrom(providerType), "The condition cannot be false");

		m_ProviderType = providerType;
	}

	public Type ProviderType
	{
		get
		{
			return m_ProviderType;
		}
	}
}

}
