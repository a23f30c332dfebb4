namespace Peldevio.ApplicationFramework.Storage.Common
{
    /// <summary>
    /// Naming of generated fields.
    /// </summary>
    public static class Field
    {
        /// <summary>
        /// Prefix of a generated field's name (the code generator's "m_").
        /// </summary>
        public const string FieldPrefix = "m_";
    }
}
