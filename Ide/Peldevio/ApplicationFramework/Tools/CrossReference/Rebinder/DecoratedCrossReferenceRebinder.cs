/*
 * Rewrites decorated cross references in place by reading and writing a string property through
 * reflection. The two helpers cover the two shapes a stored name can take: either the whole value
 * equals the old name, or the value is a dotted path that starts with it.
 */
using System.Reflection;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    internal partial class DecoratedCrossReferenceRebinder : ICrossReferenceRebinder
    {
        #region Implemented Interfaces
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            return crossReferenceItem is Peldevio.ApplicationFramework.Interfaces.IDecoratedCrossReferenceItem;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            // A null target fails before any reflection runs. The helper is called with oldName
            // before newName.
            if (target == null)
            {
                return false;
            }

            return RebindCrossReferenceItem(target, oldName, newName);
        }
        #endregion

        #region Private class methods
        private bool RebindExactMatch(object target, PropertyInfo targetProperty, string oldName, string newName)
        {
            // The != test is ordinal string equality. A non-string value reads as null and so
            // fails for any non-null oldName.
            if (targetProperty.GetValue(target, null) as string != oldName)
            {
                return false;
            }

            targetProperty.SetValue(target, newName, null);
            return true;
        }

        private bool RebindWithPropertyPathPrefix(object target, PropertyInfo targetProperty, string oldName, string newName)
        {
            string path = targetProperty.GetValue(target, null) as string;
            
            // Example: oldName Tank1 and value Tank1.Level leave the remaining path .Level, so
            // newName Tank2 gives Tank2.Level. Tank10.Level does not match because the dot is
            // required, and a bare Tank1 does not match either.
            if (path == null || !path.StartsWith(oldName + "."))
            {
                return false;
            }

            string remainingPath = path.Remove(0, oldName.Length);
            targetProperty.SetValue(target, newName + remainingPath, null);
            return true;
        }
        #endregion
    }
}
