/*
 * A List<string> under its own type name, whose constructor creates an empty list.
 */
using System.Collections.Generic;


namespace Peldevio.ApplicationFramework.Common.Collections
{
    public class UrlList : List<string>
    {
        #region Constructor

        public UrlList()
        {
        }

        #endregion
    }
}
