/*
 * Declares a check of a project items element against the filenames from previous merges. It
 * returns a bool and gives the offending filenames through an out list.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile.Commands
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface IObjectElementValidator
    {
        bool ValidateAllNonGroupsAreInResult(XElement projectItemsElement, IEnumerable<string> previousMergeFilenames, out IList<string> invalidFilenames);
    }
}
