namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the position of an element in the information designer.
    /// </summary>
    public enum InformationDesignerElementPosition
    {
        /// <summary>
        /// No position given (the import reads an unknown or empty value as this).
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// The values number the positions in rows, top to bottom and left to right.
        /// </summary>
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MidLeft = 3,
        MidCenter = 4,
        /// <summary>
        /// Fill sits between MidCenter and MidRight, so the number does not follow the grid order.
        /// </summary>
        Fill = 5,
        MidRight = 6,
        LowerLeft = 7,
        LowerCenter = 8,
        LowerRight = 9
    }
}
