/*
 * Storage load levels, ordered from Normal (0) to Critical (3).
 */
namespace Peldevio.ApplicationFramework.Tools.Storage
{
  public enum StorageLoad
  {
    Normal,
    AboveNormal,
    High,
    Critical
  }
}
