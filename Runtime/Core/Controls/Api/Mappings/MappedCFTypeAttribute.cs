/*
 * Class attribute, allowed once and not inherited, that stores the Type passed to its constructor
 * and returns it as MappedCFType, unchanged even when null.
 */
namespace Core.Controls.Api.Mappings
{
using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class MappedCFTypeAttribute : Attribute
{
    private readonly Type m_MappedCFType;

    public MappedCFTypeAttribute(Type mappedCFType)
    {
        this.m_MappedCFType = mappedCFType;
    }

    public Type MappedCFType
    {
        get
        {
            return this.m_MappedCFType;
        }
    }
}

}
