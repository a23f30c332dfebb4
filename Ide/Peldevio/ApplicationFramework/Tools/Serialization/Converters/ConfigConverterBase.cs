namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Holds the project guid a configuration converter writes into the elements it converts.
    /// </summary>
    public abstract class ConfigConverterBase
    {
        /// <summary>
        /// The guid added to the converted elements' dependency.
        /// </summary>
        protected readonly string m_Guid;

        /// <summary>
        /// Initializes a new instance of the ConfigConverterBase class.
        /// </summary>
        protected ConfigConverterBase(string guid)
        {
            m_Guid = guid;
        }
    }
}
