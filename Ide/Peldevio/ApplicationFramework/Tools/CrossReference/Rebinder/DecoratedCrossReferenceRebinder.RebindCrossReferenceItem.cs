using System.Reflection;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    internal partial class DecoratedCrossReferenceRebinder
    {
        /// <summary>
        /// Renames the reference in every property of the target that DataConnectionStringCrossReferenceFinder
        /// records (the properties marked with DataConnectionNameAttribute): a value equal to the old name, or
        /// a path that starts with it.
        /// </summary>
        private bool RebindCrossReferenceItem(object target, string oldName, string newName)
        {
            bool rebound = false;
            foreach (PropertyInfo property in target.GetType().GetProperties())
            {
                if (property.GetCustomAttributes(typeof(DataConnectionNameAttribute), true).Length == 0)
                {
                    continue;
                }

                if (RebindExactMatch(target, property, oldName, newName) || RebindWithPropertyPathPrefix(target, property, oldName, newName))
                {
                    rebound = true;
                }
            }

            return rebound;
        }
    }
}
