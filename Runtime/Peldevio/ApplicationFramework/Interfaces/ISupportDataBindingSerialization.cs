namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface identifies a Tool which supports serialization of any data bindings made within
    /// the target tool.
    /// </summary>
    public interface ISupportDataBindingSerialization
    {
        /// <summary>
        /// Gets the flag which indicates whether to serialize data bindings.
        /// </summary>
        bool SerializeDataBindings { get; }
    }
}
