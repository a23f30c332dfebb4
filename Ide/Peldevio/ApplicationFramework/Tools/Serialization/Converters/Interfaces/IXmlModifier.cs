/*
 * Contract for changing a control element's type and namespace in an XML document, returning a
 * bool result.
 */
using System;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Interfaces
{
    internal interface IXmlModifier
    {
        bool ChangeElementTypeAndRemoveUnusedNamespaceDeclaration(string controlName, string oldNamespaceArg, string newNamespaceArg, Type type, XDocument xDocument);
    }
}
