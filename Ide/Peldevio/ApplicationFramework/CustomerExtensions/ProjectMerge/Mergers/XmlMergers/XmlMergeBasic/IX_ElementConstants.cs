using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    /// <summary>
    /// The element and attribute names of a designer file as the project's serializer writes them
    /// (SerializerConstants): the root element, its object element and the name attribute. The
    /// collection item element and the assertion message are named nowhere else and keep their own
    /// names.
    /// </summary>
    public static class IX_ElementConstants
    {
        public const string Root = SerializerConstants.RootElementName;
        public const string RootIObject = SerializerConstants.ObjectElementName;
        public const string AttributeName = SerializerConstants.NameAttributeName;
        public const string Group = "Group";
        public const string AssertMsgExtensionNotExist = "AssertMsgExtensionNotExist";
    }
}
