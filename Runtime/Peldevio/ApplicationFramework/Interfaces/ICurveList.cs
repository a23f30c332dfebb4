namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Contains a list of curves.
    /// </summary>
    public interface ICurveList : ISortableBindingList, IList<ICurve>
    {
        /// <summary>
        /// Gets the curve with the specified name.
        /// </summary>
        ICurve this[string name] { get; }
    }
}
