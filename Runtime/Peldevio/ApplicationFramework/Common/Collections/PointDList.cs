using System.Collections.Generic;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    /// <summary>
    /// Collection class that supplies a list of PointD objects.
    /// </summary>
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.PointDListConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class PointDList : List<PointD>
    {
        /// <summary>
        /// Initializes a new instance of the PointDs class, that is empty and has the default initial capacity
        /// </summary>
        public PointDList()
        {}

        /// <summary>
        /// Initializes a new instance of the PointDs class, that is empty and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public PointDList(int capacity)
            : base(capacity)
        { }
        
        /// <summary>
        /// Initializes a new instance of the PointDs class, that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public PointDList(IEnumerable<PointD> collection)
            : base(collection)
        { }
    }
}
