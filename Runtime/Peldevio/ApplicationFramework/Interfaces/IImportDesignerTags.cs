/*
 * Supplies the tags to import as a list of strings.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IImportDesignerTags
  {
    IList<string> GetTags();
  }
}
