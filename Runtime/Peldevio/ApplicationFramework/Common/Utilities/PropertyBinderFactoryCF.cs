/*
 * Picks a property binder for an object by its runtime type, and only objects that implement
 * IBindableComponent get one.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;


namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class PropertyBinderFactoryCF
    {

        #region --- Public / static methods -----------------------------

        public static IPropertyBinder GetPropertyBinder(object bindingObject)
        {


            switch (bindingObject)
            {
                // A null argument matches no type pattern, so it falls through to default and gets
                // null. Each match returns a new binder instance, and the bound variable is not
                // used.
                case IBindableComponent bindableComponent:
                    return new ComponentPropertyBinderCF();

                default:
                    return null;
            }
        }

        #endregion
    }
}
