/*
 * Chooses the resource table for a type from the name of its defining assembly, replacing the base
 * helper's lookup.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Resources;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class LocalizationHelper : LocalizationHelperCF
    {
        protected override ResourceManager GetResourceManager(Type type)
        {
            var assemblyName = type.Assembly.GetName().Name;
            // The suffix test ignores case, so an assembly named "Foo.IDE" takes this branch and
            // gets TextsCF. A ".Runtime" name gets TextsIde, and any other name gets Texts.
            if (assemblyName.EndsWith(".Ide", StringComparison.InvariantCultureIgnoreCase))
            {
                return TextsCF.ResourceManager;
            }
            else if (assemblyName.EndsWith(".Runtime", StringComparison.InvariantCultureIgnoreCase))
            {
                return TextsIde.ResourceManager;
            }
            else
            {
                return Texts.ResourceManager;
            }
        }
    }
}
