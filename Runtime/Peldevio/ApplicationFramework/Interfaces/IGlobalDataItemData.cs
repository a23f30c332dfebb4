/*
 * Adds a per-data-item access lookup and flags for internal non-volatile storage and data exchange
 * to the base settings.
 */
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IGlobalDataItemData : IGlobalDataItemBase
  {
    AccessRights GetAccessRight(IDataItem dataItem);
    bool IsInternalNonVolatile { get; }
    bool IsSetupForDataExchange { get; }
  }
}
