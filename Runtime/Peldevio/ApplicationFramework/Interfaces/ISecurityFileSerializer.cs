/*
 * Saves a list of security users to an XML file path and loads such a list back.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISecurityFileSerializer
    {
        void Save(string xmlFilePath, IList<ISecurityUser> users);

        IList<ISecurityUser> Load(string xmlFilePath);
    }
}
