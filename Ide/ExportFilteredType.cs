/*
 * Presents a wrapped type to reflection with extra MEF Export and ExportMetadata attributes built
 * from the PeldevioExport attributes declared directly on it. Both GetCustomAttributes overloads
 * take the base result and pass it to AddCustomAllAttributes. That method grows the array and
 * appends the cached built attributes that match the requested type. IsDefined answers from the
 * same cache. The cache is filled lazily on first access through likeModule, and an empty cache
 * leaves the type reporting only its real attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Core.Api.DI;
using Core.Utilities.Assertion;

/// <summary>
/// Wraps a type so reflection also reports MEF Export and ExportMetadata attributes built from its
/// PeldevioExport markers; types without markers behave like the plain type.
/// </summary>
internal class ExportFilteredType: TypeDelegator
{
    public ExportFilteredType(System.Type type)
        : base(type)
    {
    }

    public override object[] GetCustomAttributes(bool inherit)
    {
        object[] custom;
        
        var attributes = base.GetCustomAttributes(inherit);
        custom = attributes;
        AddCustomAllAttributes(null, ref custom);

        return custom;
    }

    public override object[] GetCustomAttributes(Type attributeType, bool inherit)
    {
        object[] custom;

        var attributes = base.GetCustomAttributes(attributeType, inherit);
        custom = attributes;
        AddCustomAllAttributes(attributeType, ref custom);

        return custom;
    }

    public override bool IsDefined(Type attributeType, bool inherit)
    {
        var attrType = attributeType;
        Assert.IsNotNull(attrType, "argument attributeType is null : IsDefined");

        var isDefined = base.IsDefined(attributeType, inherit);
        var defined = isDefined;
        // Only a request for ExportAttribute, ExportMetadataAttribute or one of their base types
        // can be answered by the built set; e.g. IsDefined(typeof(ExportAttribute)) on a type with
        // no real Export but a marker with a contract name returns true.
        if (!defined && (attributeType.IsAssignableFrom(typeof (ExportAttribute)) ||
            attributeType.IsAssignableFrom(typeof (ExportMetadataAttribute))))
        {
            defined = likeModule;
        }

        return defined;
    }

    private void AddCustomAllAttributes(Type attributeType, ref object[] attributes)
    {
        if (!likeModule)
        {
            return;
        }

        // A null attributeType means all attributes were requested; otherwise each kind is
        // appended only when the requested type can hold it, so asking for ExportMetadataAttribute
        // never brings in ExportAttribute instances.
        if (attributeType == null || attributeType.IsAssignableFrom(typeof (ExportAttribute)))
        {
            AddCustomAttributes<ExportAttribute>(attributeType, ref attributes);
        }

        if (attributeType == null ||
            attributeType.IsAssignableFrom(typeof (ExportMetadataAttribute)))
        {
            AddCustomAttributes<ExportMetadataAttribute>(attributeType, ref attributes);
        }
    }

    private void AddCustomAttributes<T>(Type attributeType, ref object[] attributes)
    {
        // Any and Count each enumerate this query over the cached array, and they agree because
        // the cache is assigned only while it is null.
        var customAttributes = _customAttributes.OfType<T>();
        if (!customAttributes.Any())
        {
            return;
        }

        // New items go after the existing ones: e.g. two real attributes plus three built exports
        // give a length-five array with the exports at indices 2 to 4.
        var upperBound = AdjustArray(ref attributes, customAttributes.Count(), attributeType);

        foreach (var customAttribute in customAttributes)
        {
            attributes[upperBound] = customAttribute;
            upperBound++;
        }
    }

    private static int AdjustArray(ref object[] attributes, int attributesToAdd, Type attributeType)
    {
        var upperBound = attributes.Length;
        var attributesLength = attributes.Length + attributesToAdd;

        // With a requested type, the new array's element type is that type; the cast to object[]
        // holds through reference-array covariance, and a null type falls back to a plain object
        // array.
        var tempContainer = (attributeType != null
            ? System.Array.CreateInstance(attributeType, attributesLength)
            : new object[attributesLength]) as object[];

        attributes.CopyTo(tempContainer, (0));
        attributes = tempContainer;
        return upperBound;
    }

    private bool likeModule
    {
        get
        {
            // Computed once: unmarked types store an empty array, so later calls skip the lookup
            // for them too.
            if (_customAttributes == null)
            {
                _customAttributes = GetMEFAttributes().ToArray();
            }

            return _customAttributes.Length > 0;
        }
    }


    private IEnumerable<Attribute> GetMEFAttributes()
    {
        // Reads markers from the wrapped type through typeImpl, without inheritance, so this
        // class's own overrides are not involved.
        var exportAttributes = typeImpl.GetCustomAttributes(typeof (PeldevioExportAttribute), false) as PeldevioExportAttribute[];

        if (exportAttributes == null || exportAttributes.Length == 0)
        {
            yield break;
        }

        var metas = new Dictionary<string, object>();

        foreach (var exportAttribute in exportAttributes)
        {
            // A marker with neither a contract name nor a contract type produces no
            // ExportAttribute, but its metadata is still emitted.
            if (!string.IsNullOrEmpty(exportAttribute.ContractName) || exportAttribute.ContractType != null)
            {
                var attr = new ExportAttribute(exportAttribute.ContractName, exportAttribute.ContractType);

                yield return attr;
            }

            // The dictionary is reused for every marker, so clearing it keeps one marker's
            // metadata from being emitted again under the next.
            metas.Clear();

            exportAttribute.AddMetadata(metas);

            foreach (var keyValuePair in metas)
            {
                // Each metadata entry takes the IsMultiple flag of the marker that supplied it.
                var metaAttr = new ExportMetadataAttribute(keyValuePair.Key, keyValuePair.Value)
                {
                    IsMultiple = exportAttribute.IsMultiple
                };

                yield return metaAttr;
            }
        }
    }

    private Attribute[] _customAttributes;
}
