namespace Core.Component.Api.CodeGeneration
{
    #region Using Statements

    #endregion

    /// <summary>
    ///     Implemented by a CustomTypeCodeDomSerializer to flag whether or not data binding serialization should be performed.
    /// </summary>
    public interface ISupportDataBindingSerialization
    {
        /// <summary>
        ///     Returns whether or not data binding serialization should be performed.
        /// </summary>
        bool SerializeDataBindings { get; }
    }
}
