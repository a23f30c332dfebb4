/*
 * Import item that carries the merge action chosen for it.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IImportMergeInfo
  {
    MergeAction MergeAction { get; set; }
  }
}
