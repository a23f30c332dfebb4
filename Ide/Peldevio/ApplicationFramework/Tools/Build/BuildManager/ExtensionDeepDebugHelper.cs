/*
 * Prunes a products template XML document for deep debugging. Every root descendant whose Label
 * starts with "DAT_" is deleted unless an active extension names that label. Kept elements lose
 * the prefix instead. The result tells whether any prefixed element was seen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    internal static class ExtensionDeepDebugHelper
    {
        internal static bool DeepDebugHook(IEnumerable<IExtensionSupportsDeepDebugging> activeDeepDebuggingExtensions, XDocument productsTemplateContentAsXDocument)
        {
            bool foundAtLeastOneElementToRemove = false;
            // A set holds each excluded label once, even when several extensions name the same
            // one.
            HashSet<string> labelsToExcludeFromDeletion = new();

            foreach (IExtensionSupportsDeepDebugging activeDeepDebuggingExtension in activeDeepDebuggingExtensions)
            {
                labelsToExcludeFromDeletion.Add(activeDeepDebuggingExtension.LabelToExcludeFromDeletionInDeepDebug);
            }

            // Remove all elements by Label with a prefix beginning in DAT_ only if the labels is not in labelsToExcludeFromDeletion
            List<XElement> elementsWithLabelAttribute = productsTemplateContentAsXDocument.Root.Descendants().Where(e => e.Attributes("Label").Any(a => a.Value.StartsWith("DAT_"))).ToList();
            // The matches are copied into a list first, because removing elements while lazily
            // walking Descendants() would disturb that walk.
            foreach (XElement element in elementsWithLabelAttribute)
            {
                // The match uses the full label, prefix included. "DAT_Foo" is kept as "Foo" only
                // if some extension returns "DAT_Foo"; otherwise the element is removed.
                if (labelsToExcludeFromDeletion.Contains(element.Attribute("Label")?.Value))
                {
                    //Remove the DAT_ prefix from the kept element
                    element.Attribute("Label").Value = element.Attribute("Label").Value.Substring("DAT_".Length);
                }
                else
                {
                    element.Remove();
                }

                // Set for kept and removed elements alike, so the result is false only when no
                // label starts with "DAT_".
                foundAtLeastOneElementToRemove = true;
            }

            return foundAtLeastOneElementToRemove;
        }
    }
}
