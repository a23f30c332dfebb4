namespace Peldevio.ApplicationFramework.Resources
{
    /// <summary>
    /// Names of the runtime tools; the structured type service's texts (not in the sources: each stands as its own name).
    /// </summary>
    public static class Strings
    {
        public const string AlarmTool = "AlarmTool";

        public const string Label_BaseType = "Label_BaseType";

        public const string StructuredTypeService_HasSameTypeDefinitionErrorCode001 = "StructuredTypeService_HasSameTypeDefinitionErrorCode001";

        public const string StructuredTypeService_HasSameTypeDefinitionErrorCode002 = "StructuredTypeService_HasSameTypeDefinitionErrorCode002";

        public const string StructuredTypeService_HasSameTypeDefinitionErrorCode003 = "StructuredTypeService_HasSameTypeDefinitionErrorCode003";

        public const string StructuredTypeService_HasSameTypeDefinitionErrorCode004 = "StructuredTypeService_HasSameTypeDefinitionErrorCode004";

        public const string StructuredTypeService_HasSameTypeDefinitionErrorCode005 = "StructuredTypeService_HasSameTypeDefinitionErrorCode005";

        public const string StructuredTypeService_HasSameTypeDefinitionErrorCode009 = "StructuredTypeService_HasSameTypeDefinitionErrorCode009";

        public const string StructuredTypeService_HasSameTypeDefinitionErrorCode011 = "StructuredTypeService_HasSameTypeDefinitionErrorCode011";

        /// <summary>
        /// The OPC server browser's local host node: its text and image key (not in the sources: each stands as its own name).
        /// </summary>
        public static class StringsFileIde
        {
            public const string LocalHost = "LocalHost";

            public const string LocalIcon = "LocalIcon";
        }
    }
}
