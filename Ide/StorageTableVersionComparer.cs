/*
 * Decides whether two table version records denote the same table, with flags that add or invert
 * checks on name, schema version and design-time data version; by default it matches by Guid plus
 * name and requires equal schema versions. The hash uses only the Guid, or the name when there is
 * no Guid, and every mode requires that value to match, so hash-based LINQ operators and
 * collections stay consistent with Equals.
 */
using System;
using System.Collections.Generic;
using Transfer.Validation.StorageTable;

internal sealed class StorageTableVersionComparer : IEqualityComparer<IStorageTableVersion>
{
    private readonly bool _checkSchema;
    private readonly bool _isNegative;
    private readonly bool _checkDesignTime;
    private readonly bool _isNegativeDesignTime;
    private readonly bool _compareNameWithGuid;
    private readonly bool _isNegativeName;

    public StorageTableVersionComparer(bool checkSchema = true, bool isNegative = false, bool checkDesignTime = false, bool isNegativeDesignTime = false, bool compareNameWithGuid = true, bool isNegativeName = false)
    {
        _checkSchema = checkSchema;
        _isNegative = isNegative;
        _checkDesignTime = checkDesignTime;
        _isNegativeDesignTime = isNegativeDesignTime;
        _compareNameWithGuid = compareNameWithGuid;
        _isNegativeName = isNegativeName;
    }

    private bool InternalEquals(IStorageTableVersion x, IStorageTableVersion y)
    {
        bool toBeReturned;
        // x's Guid picks the branch; a pair where only one side has a Guid is never equal.
        if (x.Guid != null)
        {
            toBeReturned = x.Guid.Equals(y.Guid);
            if (_compareNameWithGuid)
            {
                // With _isNegativeName the Guids must match but the names must differ, e.g. the
                // same Guid with names Orders and Orders2 counts as equal.
                toBeReturned = toBeReturned && (_isNegativeName
                    ? !x.Name.Equals(y.Name)
                    : x.Name.Equals(y.Name));
            }  
        }
        else
        {
            // Without a Guid only the name identifies the table, so inverted name mode can never
            // match here; x.Name must be non-null or Equals throws.
            toBeReturned = !_isNegativeName && y.Guid == null && x.Name.Equals(y.Name);
        }
        
        if (_checkSchema)
        {
            // _isNegative flips the schema test: schema 3 against 4 then passes and 3 against 3
            // fails.
            toBeReturned = toBeReturned &&
                           (_isNegative ? x.SchemaVersionNumber != y.SchemaVersionNumber : x.SchemaVersionNumber == y.SchemaVersionNumber);
        }

        if (_checkDesignTime)
        {
            toBeReturned = toBeReturned && (_isNegativeDesignTime ? x.DesignDataVersion != y.DesignDataVersion : x.DesignDataVersion == y.DesignDataVersion);
        }
        
        return toBeReturned;
    }
    
    private static int InternalGetHashCode(IStorageTableVersion obj)
    {
        switch (obj.Guid)
        {
            case Guid g:
                return g.GetHashCode();
            default:
                return obj.Name.GetHashCode();
        }
    }

    bool IEqualityComparer<IStorageTableVersion>.Equals(IStorageTableVersion x, IStorageTableVersion y)
    {
        return InternalEquals(x, y);
    }

    int IEqualityComparer<IStorageTableVersion>.GetHashCode(IStorageTableVersion obj)
    {
        return InternalGetHashCode(obj);
    }
}
