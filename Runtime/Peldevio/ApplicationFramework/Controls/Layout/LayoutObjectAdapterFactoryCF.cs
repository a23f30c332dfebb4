/*
 * Creates the layout adapter that fits an object's runtime type and is reached through a single
 * shared instance. Line is tested first, then BaseObject, then Control. A Line gets the line
 * adapter even if it would also pass one of the later tests. Any other type gets null.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Layout
{
    public class LayoutObjectAdapterFactoryCF : ILayoutObjectAdapterFactoryCF
    {
        /// <summary>
        /// A private constructor means only Instance creates the factory.
        /// </summary>
        private LayoutObjectAdapterFactoryCF()
        {
        }

        private static ILayoutObjectAdapterFactoryCF mInstance = null;
        public static ILayoutObjectAdapterFactoryCF Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (mInstance == null)
                {
                    mInstance = new LayoutObjectAdapterFactoryCF();
                }
                return mInstance;
            }
        }

        protected virtual ILayoutObjectAdapterCF GetLayoutObjectAdapter(object layoutObject)
        {
            var line = layoutObject as Line;
            if (null != line)
            {
                return new LayoutObjectAdapterLineCF((Line)layoutObject);
            }
            if (layoutObject is BaseObject)
            {
                return new LayoutObjectAdapterBaseObject((BaseObject)layoutObject);
            }
            if (layoutObject is Control)
            {
                return new LayoutObjectAdapterControl((Control)layoutObject);
            }
            // A null argument also ends here, because both `as` and `is` fail for null.
            return null;
        }
        #region ILayoutObjectAdapterFactoryCF Members

        /// <summary>
        /// The interface call forwards to the protected virtual method, which holds the type
        /// selection.
        /// </summary>
        ILayoutObjectAdapterCF ILayoutObjectAdapterFactoryCF.GetLayoutObjectAdapter(object c)
        {
            return GetLayoutObjectAdapter(c);
        }

        #endregion
    }
}
