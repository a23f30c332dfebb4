/*
 * Selects the identifier that XML merging uses from all exported IXmlExtensionIdentifier parts.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;

[Export(typeof(IXmlExtensionIdentifierProvider))]
internal class XmlExtensionIdentifierProvider : IXmlExtensionIdentifierProvider
{
    private readonly IEnumerable<IXmlExtensionIdentifier> identifiers;

    [ImportingConstructor]
    public XmlExtensionIdentifierProvider(
        [ImportMany] IEnumerable<IXmlExtensionIdentifier> identifiers)
    {
        this.identifiers = identifiers;
    }

    public IXmlExtensionIdentifier GetExtensionIdentifier()
    {
        // First throws when no identifier is exported. When several are exported, the choice
        // depends on the order in which MEF supplies them.
        return this.identifiers.First();
    }
}
