namespace Storage.Common
{
    /// <summary>
    /// Index direction of a column
    /// </summary>
    public enum IndexDirection
    {
        /// <summary>
        /// no index
        /// </summary>
        None,

        /// <summary>
        /// ascending index
        /// </summary>
        Asc,

        /// <summary>
        /// descending index
        /// </summary>
        Desc
    }
}
