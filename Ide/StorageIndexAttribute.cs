/*
 * Marks a storage property with index flags and a direction: the one-argument constructor sets
 * IsIndex from its flag, the second argument of the two-argument form sets IsPrimaryKey, and the
 * parameterless form leaves both false.
 */
using System;
using Transfer.Validation.StorageTable;
using Peldevio.ApplicationFramework.Storage.Common;

// ReSharper disable once CheckNamespace
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal sealed class StorageIndexAttribute : Attribute
{
    private readonly bool _isPrimaryKey;
    private readonly bool _isIndex;

    public StorageIndexAttribute()
    {
    }

    public StorageIndexAttribute(bool isPrimaryKey)
    {
        _isIndex = isPrimaryKey;
    }

    public StorageIndexAttribute(bool isPrimaryKey, bool isAscending) : this(isPrimaryKey)
    {
        _isPrimaryKey = isAscending;
    }

    public bool IsIndex => _isIndex;

    public bool IsPrimaryKey => _isPrimaryKey;

    public IndexDirection IndexDirection { get; set; }
}
