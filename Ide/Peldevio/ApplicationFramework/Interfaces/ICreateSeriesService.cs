using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for performing A&D of series of objects.
    /// </summary>
    public interface ICreateSeriesService
    {
        /// <summary>
        /// Performs A&D of series of objects.
        /// </summary>
        /// <param name="column">Number of column.</param>
        /// <param name="row">Number of rows.</param>
        /// <param name="horizontalSpacing">Horizontal spacing (in pixels?).</param>
        /// <param name="verticalSpacing">Vertical spacing (in pixels?).</param>
        /// <param name="addressIncrement">Address increment.</param> 
        /// <param name="isVerticalDir">True if rows are added from top to down, false if added from bottom to top.</param>
        void CreateSeriesOfObjects(int column, int row, int horizontalSpacing, int verticalSpacing, int addressIncrement, bool isVerticalDir);

        /// <summary>
        /// Create a series of tags.
        /// </summary>
        /// <param name="nbrOfTags">Number of tags to create.</param>
        /// <param name="addessIncrement">Address increment.</param>
        /// <returns>A list of tagnames.</returns>
        IList<string> CreateSeriesOfTags(int nbrOfTags, int addessIncrement);

        /// <summary>
        /// The data item that the series operations read from, set by the caller beforehand.
        /// </summary>
        IGlobalDataItem CurrentDataItem { get; set; }

        /// <summary>
        /// Copies settings from one global data item to another, for use when each tag in a series
        /// is created.
        /// </summary>
        void CopyGlobalDataItemProperties(IGlobalDataItem fromGlobalDataItem, IGlobalDataItem toGlobalDataItem);
    }
}
