using Core.Controls.Api.Mappings;

using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Implementation of <see cref="System.Collections.ObjectModel.Collection{T}"/>
    /// for <see cref="StringInterval"/>.
    /// </summary>
    [MappedCFType(typeof(StringIntervalListCF))]
    public class StringIntervalList : SortableBindingList<StringInterval>
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public StringIntervalList()
        {
        }
        #endregion //Constructors
    }
}
