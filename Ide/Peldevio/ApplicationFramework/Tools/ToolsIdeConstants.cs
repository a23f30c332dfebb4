using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Values the IDE's alarm server and data logger tools share. The thumbnail takes the size the
    /// other designer items' thumbnails use; no code shows the tool name or the validator's message,
    /// so those stand as the members are named.
    /// </summary>
    internal static class ToolsIdeConstants
    {
        public const string ALARM_SERVER_TOOL_NAME = nameof(ALARM_SERVER_TOOL_NAME);

        public static readonly int DataLoggerThumbnailWidth = ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width;

        public static readonly int DataLoggerThumbnailHeight = ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Height;

        public const string DataLoggerValidatorErrorMessage = nameof(DataLoggerValidatorErrorMessage);
    }
}
