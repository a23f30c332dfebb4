/*
 * Import item that exposes only its read-only full name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IImportInfo
  {
    string FullName { get; }
  }
}
