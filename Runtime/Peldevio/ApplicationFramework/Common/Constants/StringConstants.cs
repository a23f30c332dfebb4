namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Names of the tag properties that items bound to a tag follow.
    /// </summary>
    public static class StringConstants
    {
        public const string DataTypeProperty = "DataType";
        public const string ConnectionModeRuntimeProperty = "ConnectionModeRuntime";
    }
}
