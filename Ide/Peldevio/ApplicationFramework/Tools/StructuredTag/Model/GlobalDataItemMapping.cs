/*
 * Makes a named mapping inside a structured type act as a global data item by borrowing its data
 * settings from the type definition. On first use of any delegated property, it looks up the
 * member whose name equals this mapping's Name in the type given by TypeName, then in that type's
 * base types, and caches the result in a Lazy. Name and AccessRight come from the mapping itself.
 * Data type, size, scaling, expressions, poll group and trigger come from the found member. As a
 * proxy source and value it reports one fixed zero value, raises no change events and ignores
 * writes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Model.TypeConverters;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Model
{
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.StructuredTag.Model.TypeConverters.GlobalDataItemMappingTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class GlobalDataItemMapping : GlobalDataItemMappingCF, IGlobalDataItemBase, IDataItemProxySource, IValue
    {
        /// <summary>
        /// Fetched from the service container once per instance, at construction.
        /// </summary>
        private readonly IStructuredTypeService m_StructuredTypeService;
        /// <summary>
        /// Caches the member found by RetrieveGlobalDataItemBase. The lookup runs on the first read
        /// of Value, so TypeName and Name must be set before then, and later changes to them are
        /// not seen.
        /// </summary>
        private readonly Lazy<IGlobalDataItemBase> m_GlobalDataItemBase;

        public GlobalDataItemMapping() : this(null)
        {
        }

        public GlobalDataItemMapping(string name) : base(name)
        {
            m_StructuredTypeService = Core.Api.Service.ServiceContainerCF.GetService<IStructuredTypeService>();
            m_GlobalDataItemBase = new Lazy<IGlobalDataItemBase>(RetrieveGlobalDataItemBase);
        }

        /// <summary>
        /// Retrieves global data item base.
        /// For a tag proxy name the matching property is looked up from type defined by property TypeName.
        /// If not found a recursion through base types is executed to find proxy name in base types tags.
        /// </summary>
        private IGlobalDataItemBase RetrieveGlobalDataItemBase()
        {
            // Example: with TypeName "Motor" and Name "Speed", if Motor has no member named Speed
            // but its base type "Device" does, the first pass misses, typeName becomes "Device",
            // and the second pass returns Device's member.
            string typeName = TypeName;
            while (typeName != null)
            {
                IStructuredTypeRootComponent structuredType = m_StructuredTypeService.GetType(typeName);

                // A member matched by name must implement IGlobalDataItemBase, or the explicit
                // cast throws InvalidCastException. Only a missing member yields null and moves
                // the search on.
                IGlobalDataItemBase globalDataItemBase = (IGlobalDataItemBase)structuredType.Members.FirstOrDefault(member => member.Name == Name);
                if (globalDataItemBase != null)
                    return globalDataItemBase;

                // Reaching this point means this level has no such member, so a named base type is
                // needed to continue; the asserts flag a chain that ends without a match.
                Assert.IsNotNull(structuredType.BaseType, "StructuredType has no base type defined.");
                Assert.IsNotNull(structuredType.BaseType.TypeName, "StructuredType has no base type defined.");
                typeName = structuredType.BaseType.TypeName;
            }
            // Reached when TypeName is null before the search starts.
            return null;
        }

        private Interop.DataSource.BEDATATYPE GetGlobalDataTypeOrDataTypeIfDefault()
        {
            return m_GlobalDataItemBase.Value.GlobalDataTypeOrDataTypeIfDefault;
        }

        #region IGlobalDataItemBase

        /// <summary>
        /// Names the structured type searched first; only the lazy lookup reads it.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public string TypeName { get; set; }

        string IGlobalDataItemBase.Name
        {
            // Identity values come from the mapping itself, so reading them needs no type lookup.
            get { return base.Name;  }
        }

        AccessRights IGlobalDataItemBase.AccessRight
        {
            get { return base.AccessRight; }
        }

        Interop.DataSource.BEDATATYPE IGlobalDataItemBase.DataType
        {
            // Each delegated property forces the lazy lookup on first access and then reads the
            // cached member.
            get { return m_GlobalDataItemBase.Value.DataType; }
        }

        Interop.DataSource.BEDATATYPE IGlobalDataItemBase.GlobalDataTypeOrDataTypeIfDefault
        {
            get { return GetGlobalDataTypeOrDataTypeIfDefault(); }
        }

        short IGlobalDataItemBase.Size
        {
            get { return m_GlobalDataItemBase.Value.Size; }
        }

        double IGlobalDataItemBase.Offset
        {
            get { return m_GlobalDataItemBase.Value.Offset; }
        }

        double IGlobalDataItemBase.Gain
        {
            get { return m_GlobalDataItemBase.Value.Gain; }
        }

        string IGlobalDataItemBase.ReadExpression
        {
            get { return m_GlobalDataItemBase.Value.ReadExpression; }
        }

        string IGlobalDataItemBase.WriteExpression
        {
            get { return m_GlobalDataItemBase.Value.WriteExpression; }
        }

        bool IGlobalDataItemBase.LogToAuditTrail
        {
            get { return m_GlobalDataItemBase.Value.LogToAuditTrail; }
        }

        bool IGlobalDataItemBase.AlwaysActive
        {
            get { return m_GlobalDataItemBase.Value.AlwaysActive; }
        }

        IPollGroup IGlobalDataItemBase.PollGroup
        {
            get { return m_GlobalDataItemBase.Value.PollGroup; }
        }

        IDataTrigger IGlobalDataItemBase.Trigger
        {
            get { return m_GlobalDataItemBase.Value.Trigger; }
        }

        #endregion

        #region IDataItemProxySource

        string IDataItemProxySource.Name
        {
            get { return base.Name; }
        }

        VariantValue[] IDataItemProxySource.Values
        {
            get
            {
                // Builds a new one-element array holding zero on each read. The setter discards
                // assigned values, so this proxy carries no live data.
                return new VariantValue[] { new VariantValue((object)0) };
            }
            set { }
        }

        Interop.DataSource.BEDATATYPE IDataItemProxySource.GlobalDataTypeOrDataTypeIfDefault
        {
            get { return GetGlobalDataTypeOrDataTypeIfDefault(); }
        }

        bool IDataItemProxySource.IsQualityChanged
        {
            get { return false; }
        }

        short IDataItemProxySource.ArraySize
        {
            // Matches the single element returned by Values.
            get { return 1; }
        }

        #endregion

        #region IValue

        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            // Handlers are neither stored nor invoked, which fits the fixed value below.
            add { }
            remove { }
        }

        object IValue.Value
        {
            get { return new VariantValue((object)0); }
            set { }
        }

        #endregion
    }
}
