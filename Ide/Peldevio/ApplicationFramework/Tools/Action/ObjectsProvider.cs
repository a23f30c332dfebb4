using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// Names the action renamer matches action parameters against.
    /// </summary>
    public static class ObjectsProvider
    {
        /// <summary>
        /// Older way of naming a tag in an action parameter: script object name, a dot, tag name.
        /// </summary>
        public const string ObsoleteUserDefinedFmt = "{0}.{1}";

        /// <summary>
        /// Script object the older tag names were reached through (four characters, so
        /// "Tags." is the five-character prefix the renamer strips).
        /// </summary>
        public const string ObsoleteScriptObjectName = "Tags";

        /// <summary>
        /// Parameter of a database action holding the file name.
        /// </summary>
        public const string FileNameParameter = ActionConstants.DatabaseActionFileName;

        /// <summary>
        /// Parameter of a database action holding the table name.
        /// </summary>
        public const string TableNameParameter = ActionConstants.DatabaseActionTableName;
    }
}
