/*
 * Global tag that groups data items and sub-items, where each sub-item carries an array index. It
 * holds a data type, initial, internal and trigger values, a trigger and poll group, array
 * settings and access rights. Rights are kept per name in a dictionary and can be looked up by
 * data item or by controller name, and AccessDenied reports refused access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;

namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// Represents a global data item.
  /// </summary>
  public interface IGlobalDataItem : IDataItemBase, IConnectableTag, IBasicTag
  {
    IList<IDataItem> DataItems { get; }

    /// <summary>
    /// Marked as editor-browsable only as an advanced member.
    /// </summary>
    [PeldevioBrowsable(false)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    BindingList<IGlobalDataSubItem> GlobalDataSubItems { get; }

    IGlobalDataSubItem this[int index] { get; }

    Dictionary<string, AccessRights> AccessRights { get; }

    AccessRights AccessRight { get; set; }

    IDataTrigger Trigger { get; set; }

    IPollGroup PollGroup { get; set; }

    bool NonVolatile { get; set; }

    bool IsQualityChanged { get; }

    /// <summary>
    /// Declared as short, so the array size cannot exceed 32767.
    /// </summary>
    short ArraySize { get; set; }

    bool PreventDuplicateEvents { get; set; }

    VariantValue[] Values { get; set; }

    VariantValue InitialValue { get; set; }

    VariantValue InternalValue { get; }

    VariantValue TriggerValue { get; }

    BEDATATYPE GlobalDataType { get; set; }

    string GlobalDataTypeFriendlyName { get; set; }

    bool IsSetupForDataExchange { get; }

    bool BatchWriteForDataExchange(object value);

    bool IsArrayTag { get; }

    bool IsArrayTagValid { get; }

    bool IsPublic { get; set; }

    /// <summary>
    /// Rights can be resolved from a data item here, or from a controller name in the next
    /// overload.
    /// </summary>
    AccessRights GetAccessRight(IDataItem dataItem);
    AccessRights GetAccessRight(string controllerName);

    event EventHandler AccessDenied;

    Guid ProjectGuid { get; }

    void Initialize(IGlobalDataItemMapping globalDataItemMapping);
  }
}
