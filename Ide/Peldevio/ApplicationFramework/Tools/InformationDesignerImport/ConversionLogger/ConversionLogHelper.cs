/*
 * Writes the conversion log as an HTML page and drops the stylesheet, script and icon files that
 * page links to into an Includes folder beside it. WriteLogToFile creates the target directory,
 * writes the include files, then writes the page built by CreateLogContent. GetLogMessageItem and
 * CreateLogMessageItem turn one LogEntry into a list item. They choose a title fragment by level,
 * append a running number from the shared messageCounter array, and close with the escaped message
 * text. Because that array is static, numbering carries across calls until it is reset.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger.Resources;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    /// <summary>
    /// Class provides methods for writing log file
    /// </summary>
    internal static partial class ConversionLogHelper
    {
        /// <summary>
        /// Page start up to the opening of the message list; it carries placeholder tokens in
        /// double braces for the timestamp and for the all, error, warning and info counts shown on
        /// the tabs.
        /// </summary>
        private const string LogLIstHeader = @"<!DOCTYPE html>
        <html>
            <head>
                <link rel=""stylesheet"" type=""text/css"" href=""Includes/conversionLog.css"">
            </head>
            <body>
            <div class=""header"">
                <div id=""headTitle"">
                    <h3>Log messages</h3>
                </div>
                <div id=""dateAndTime"">
                    <h3>{{DATETIME}}</h3>
                </div>
            </div>
            <div class=""tabs_container"">
                <div class=""tab"" id=""Tab_All"" onclick=""openLog(event, 'All')"">
                    <span id=""tab_content"">
                        <span id=""tab_icon"">
                            <img class=""tab_img"" id=""Tab_All_Icon"" src=""Includes\All-messages-white-icon.svg"">
                        </span>
                        <span id=""tab_text"">
                            All ({{NumberOfLogEntries}})
                        </span>
                    </span>
                </div>
                <div class=""tab"" id=""Tab_Errors"" onclick=""openLog(event, 'Errors')"">
                    <span id=""tab_content"">
                        <span id=""tab_icon"">
                            <img class=""tab_img"" id=""Tab_Errors_Icon"" src=""Includes\Error-white-icon.svg"">
                        </span>
                        <span id=""tab_text"">
                            Errors ({{NumberOfErrors}})
                        </span>
                    </span>
                </div>
                <div class=""tab"" id=""Tab_Warnings"" onclick=""openLog(event, 'Warnings')"">
                    <span id=""tab_content"">
                        <span id=""tab_icon"">
                            <img class=""tab_img"" id=""Tab_Warnings_Icon"" src=""Includes\Warning-white-icon.svg"">
                        </span>
                        <span id=""tab_text"">
                            Warnings ({{NumberOfWarnings}})
                        </span>
                    </span>
                </div>
                <div class=""tab"" id=""Tab_Info"" onclick=""openLog(event, 'Info')"">
                    <span id=""tab_content"">
                        <span id=""tab_icon"">
                            <img class=""tab_img"" id=""Tab_Info_Icon"" src=""Includes\Info-white-icon.svg"">
                        </span>
                        <span id=""tab_text"">
                            Info ({{NumberOfInfos}})
                            </span>
                        </span>
                    </div>
                </div>
                <ul id=""messageList"">";

        /// <summary>
        /// Closes the list opened at the end of the header and loads the script that handles the
        /// tab clicks.
        /// </summary>
        private const string LogListFooter = @"</ul>
                <script src=""Includes/conversionLog.js"">
                </script>
            </body>
        </html> ";

        /// <summary>
        /// Each level fragment sets the li id to the tab name passed to openLog (Info, Warnings,
        /// Errors), so the tabs can filter items by that id. The h3 title is left open so the item
        /// number can follow the word.
        /// </summary>
        private const string LogInfoMessageItem = @"<li id=""Info"" class=""message"">
        <div id=""message_container"">
            <div id=""message_icon"">
                <img src=""Includes\info-icon-small.svg"">
            </div>
            <div id=""message_text"">
                <h3 id=""message_title"">Information ";

        private const string LogWarningMessageItem = @"<li id=""Warnings"" class=""message"">
        <div id=""message_container"">
            <div id=""message_icon"">
                <img src=""Includes\warning-icon-small.svg"">
            </div>
            <div id=""message_text"">
                <h3 id=""message_title"">Warning ";

        private const string LogErrorMessageItem = @"<li id=""Errors"" class=""message"">
        <div id=""message_container"">
            <div id=""message_icon"">
                <img src=""Includes\error-icon-small.svg"">
            </div>
            <div id=""message_text"">
                <h3 id=""message_title"">Error ";

        /// <summary>
        /// Closes the title h3 and opens the details div that receives the message text.
        /// </summary>
        private const string LogInfoWarningErrorMessageItem1 = @"</h3>
        <br/>
        <div id=""message_details"">";

        /// <summary>
        /// Closes the details div, the two enclosing divs and the list item.
        /// </summary>
        private const string LogInfoWarningErrorMessageItem2 = @"</div>
                </div>
            </div>
        </li>";

        /// <summary>
        /// Per-level item counters indexed by the integer value of LogEntryLevel; it must hold a
        /// slot for every level before CreateLogMessageItem runs.
        /// </summary>
        private static int[] messageCounter;

        /// <summary>
        /// Save all log entries in a separate file
        /// </summary>
        /// <param name="logFilePath">The file path of log file</param>
        /// <param name="logPerformer">Log performer.</param>
        public static void WriteLogToFile(string logFilePath, IConversionLogger logPerformer)
        {
            // Directory.CreateDirectory builds every missing level of the path and does nothing if
            // the folder already exists.
            var directory = Path.GetDirectoryName(logFilePath);
            Directory.CreateDirectory(directory);
            // The include files go next to the log so the relative Includes links in the page
            // resolve.
            AddIncludeFilesDirectory(directory);

            // Overwrites any existing log at this path.
            File.WriteAllText(logFilePath, CreateLogContent(logPerformer));
        }

        /// <summary>
        /// Add the directory with include files (.css, .js, .svg) containing the log layout 
        /// in same path like the log file
        /// </summary>
        /// <param name="directory"></param>
        private static void AddIncludeFilesDirectory(string directory)
        {
            string includePath = Path.Combine(directory, Constants.IncludesMessages);
            Directory.CreateDirectory(includePath);

            // Writes the header and footer text from the resource set, not from the constants in
            // this class.
            File.WriteAllText(Path.Combine(includePath, Constants.LogFooterMessage), LogResources.LogListFooter);
            File.WriteAllText(Path.Combine(includePath, Constants.LogHeaderMessage), LogResources.LogListHeader);
            // Each icon is written as raw bytes; existing files with these names are overwritten.
            File.WriteAllBytes(Path.Combine(includePath, Constants.AllMessages), LogResources.All_messages_white_icon);
            File.WriteAllBytes(Path.Combine(includePath, Constants.ErrorIcon), LogResources.Error_icon_small);
            File.WriteAllBytes(Path.Combine(includePath, Constants.ErrorWhite), LogResources.Error_white_icon);
            File.WriteAllBytes(Path.Combine(includePath, Constants.InfoIcon), LogResources.Info_icon_small);
            File.WriteAllBytes(Path.Combine(includePath, Constants.InfoWhite), LogResources.Info_white_icon);
            File.WriteAllBytes(Path.Combine(includePath, Constants.WarningIcon), LogResources.Warning_icon_small);
            File.WriteAllBytes(Path.Combine(includePath, Constants.WarningWhite), LogResources.Warning_white_icon);
            File.WriteAllBytes(Path.Combine(includePath, Constants.ConversionTitleImage), LogResources.Conversion_title_img_1);
        }

        /// <summary>
        /// Parse log message of each log entry into html content.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        private static string GetLogMessageItem(LogEntry entry)
        {
            string logMessageItem;
            switch (entry.Level)
            {
                case LogEntryLevel.Information:
                    logMessageItem = CreateLogMessageItem(LogInfoMessageItem, entry);
                    break;
                case LogEntryLevel.Warning:
                    logMessageItem = CreateLogMessageItem(LogWarningMessageItem, entry);
                    break;
                case LogEntryLevel.Error:
                    logMessageItem = CreateLogMessageItem(LogErrorMessageItem, entry);
                    break;
                default:
                    // Any level outside Information, Warning and Error stops the whole log build
                    // with an exception.
                    throw new ArgumentException(Constants.UnknownLogEntryLevel);
            }
            return logMessageItem;
        }

        private static string CreateLogMessageItem(string logMessageItem, LogEntry log)
        {
            var builder = new StringBuilder();
            builder.Append(logMessageItem);
            // The number shown is the counter value before incrementing, so items of one level are
            // numbered in order from whatever value the slot starts at.
            builder.Append(messageCounter[(int)log.Level]);
            messageCounter[(int)log.Level]++;
            builder.Append(LogInfoWarningErrorMessageItem1);
            // Encoding keeps message text from being read as markup, so "a<b" is shown literally
            // as "a&lt;b".
            builder.Append(HttpUtility.HtmlEncode(GetMessageContent(log)));
            builder.Append(LogInfoWarningErrorMessageItem2);

            return builder.ToString();
        }

        private static string GetMessageContent(LogEntry log)
        {
            // For Screen "Main" and Message "Bad value", the result is "Main (Bad value)"; a null,
            // empty or whitespace-only Screen yields the message alone.
            return string.IsNullOrWhiteSpace(log.Screen) ? log.Message : $"{log.Screen} ({log.Message})";
        }
    }
}
