using System;
using System.IO;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The UrlValidator Class implements methods to validate URLs. 
    /// </summary>
    public static class UrlValidator
    {
        private const string DesignDownloadsDirectory = @"\Downloads\";

        private const string FileSchemaPrefix = "://";
        private const string FileHttpSchemaPrefix = "http://";
        private const string FileURISchema = "file://";

        /// <summary>
        /// Value of about:blank url.
        /// </summary>
        private const string AboutBlankUrl = "about:blank";

        /// <summary>
        /// Checks whether given URL is valid. If not, returns about:blank.
        /// </summary>
        /// <param name="url">URL of source string.</param>
        /// <param name="useProjectFilesAsSource">if set to <c>true</c> use project files as source.</param>
        /// <param name="useExternalCFcardAsSource">if set to <c>true</c> use external CF card as source.</param>
        /// <returns>Corrected URL string.</returns>
        public static string CheckAndCorrectUrl(string url, bool useProjectFilesAsSource, bool useExternalCFcardAsSource)
        {
            if (string.IsNullOrEmpty(url) || url == AboutBlankUrl)
            {
                return AboutBlankUrl;
            }

            if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
            {
                url = GetDownloadedUrl(url, useProjectFilesAsSource, useExternalCFcardAsSource);
            }

            if (!url.Contains(FileSchemaPrefix))
            {
                url = FileSchemaPrefix + url;
            }

            return IsUriValid(url) ? url : AboutBlankUrl;
        }

        /// <summary>
        /// Returns the url of the local file when it exists, otherwise searches a downloaded copy.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="useProjectFilesAsSource">if set to <c>true</c> [use project files as source].</param>
        /// <param name="useExternalCFcardAsSource">if set to <c>true</c>  use external CF card for SD card as source.</param>
        /// <returns>Returns the url of the existing or downloaded file, or the original url when it is not valid.</returns>
        private static string GetDownloadedUrl(string url, bool useProjectFilesAsSource, bool useExternalCFcardAsSource)
        {
            var fileUrl = !IsFileUri(url) ? FileSchemaPrefix + url : url;

            if (!IsUriValid(fileUrl))
            {
                return url;
            }

            var localFilePath = new Uri(fileUrl).LocalPath;

            if (File.Exists(localFilePath))
            {
                url = fileUrl;
            }
            else
            {
                url = GetDownloadedUrl(url, localFilePath, useProjectFilesAsSource, useExternalCFcardAsSource);
            }

            return url;
        }

        /// <summary>
        /// Searches a downloaded url.
        /// </summary>
        /// <param name="url">The url to the file.</param>
        /// <param name="localFilePath">The local file path.</param>
        /// <param name="useProjectFilesAsSource">if set to <c>true</c> use project files as source.</param>
        /// <param name="useExternalCFcardAsSource">if set to <c>true</c> use external CF card as source.</param>
        /// <returns>url to downloaded file; about:blank for a file url that cannot be found, the original url otherwise</returns>
        private static string GetDownloadedUrl(string url, string localFilePath, bool useProjectFilesAsSource, bool useExternalCFcardAsSource)
        {
            try
            {
                // remove leading backslashes
                var fileName = localFilePath.TrimStart(new[] { '\\' });

                // remove trailing backslashes
                fileName = fileName.TrimEnd(new[] { '\\' });

                if (useProjectFilesAsSource || !useExternalCFcardAsSource)
                {
                    // First try downloaded html pages in desktop beh
                    var projectPath = Path.Combine(PeldevioApplication.StartupPath, DesignDownloadsDirectory);
                    var pathToFile = Path.Combine(projectPath, fileName);
                    if (File.Exists(pathToFile))
                    {
                        url = FileURISchema + pathToFile;
                        return url;
                    }
                }

                if (useExternalCFcardAsSource)
                {
                    // Then search in EXT directory
                    var externalCFCardPath = Path.Combine(TerminalHelper.ExternalStorageCardPath, fileName);
                    if (File.Exists(externalCFCardPath))
                    {
                        url = FileURISchema + externalCFCardPath;
                        return url;
                    }
                }
            }

            catch
            {
            }

            return IsFileUri(url) ? AboutBlankUrl : url;
        }

        /// <summary>
        /// Checks whether given URL is valid. If not, returns about:blank.
        /// </summary>
        /// <param name="url">URL of source string.</param>
        /// <param name="useProjectFilesAsSource">if set to <c>true</c> use project files as source.</param>
        /// <param name="useExternalCFcardAsSource">if set to <c>true</c> use external CF card as source.</param>
        /// <returns>Corrected URL string.</returns>
        public static Uri CheckAndCorrectUrl(Uri url, bool useProjectFilesAsSource, bool useExternalCFcardAsSource)
        {
            return url == null ? new Uri(AboutBlankUrl) : new Uri(CheckAndCorrectUrl(url.ToString(), useProjectFilesAsSource, useExternalCFcardAsSource));
        }

        public static string CheckAndCorrectMediaRuntimeUrl(string url, bool useProjectFilesAsSource, bool useExternalCFcardAsSource)
        {
            return CheckAndCorrectMediaRuntimeUrl(url, PeldevioApplication.StartupPath, useProjectFilesAsSource, useExternalCFcardAsSource);
        }

        public static string CheckAndCorrectMediaRuntimeUrl(string url, string projectPath, bool useProjectFilesAsSource, bool useExternalCFcardAsSource)
        {
            if (File.Exists(url) && IsUriValid(url))
            {
                return url;
            }

            try
            {
                var fileName = Path.GetFileName(url);
                if (string.IsNullOrEmpty(fileName))
                {
                    return string.Empty;
                }

                if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode || useProjectFilesAsSource || !useExternalCFcardAsSource)
                {
                    // First try downloaded mp3 files in desktop beh
                    var fileToFind = Path.Combine(Path.Combine(projectPath, DesignDownloadsDirectory), fileName);
                    if (File.Exists(fileToFind))
                    {
                        return fileToFind;
                    }
                }

                // Then search in CF multimedia directory
                if (useExternalCFcardAsSource)
                {
                    var cfMultimediaPath = Path.Combine(TerminalHelper.ExternalStorageCardPath, fileName);
                    if (File.Exists(cfMultimediaPath))
                    {
                        return cfMultimediaPath;
                    }
                }
            }

            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Validate the URI.
        /// </summary>
        /// <param name="url">The url to validate.</param>
        /// <returns>True when URI valid, false otherwise.</returns>
        public static bool IsUriValid(Uri url)
        {
            return url == null ? false : IsUriValid(url.ToString());
        }

        /// <summary>
        /// Validate the URI.
        /// </summary>
        /// <param name="url">The urls to validate.</param>
        /// <returns>True when URI valid, false otherwise.</returns>
        public static bool IsUriValid(string url)
        {
            try
            {
                new Uri(url);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Check given URL is blank.
        /// </summary>
        /// <param name="url">URL to query.</param>
        /// <returns>True if URL is blank, otherwise false.</returns>
        public static bool IsBlankUrl(string url)
        {
            return url.Equals(AboutBlankUrl);
        }

        public static bool IsFileUri(string url)
        {
            return url.ToLower().Contains(FileURISchema);
        }

        /// <summary>
        /// Returns the row string (unchanged) if it can be converted into a valid uri, otherwise null.
        /// </summary>
        /// <param name="uriString">uri as string</param>
        /// <returns>null when uriString is no valid uri, <paramref name="uriString"/> otherwise</returns>
        public static Uri GetValidUri(string uriString)
        {
            return IsUriValid(uriString) ? new Uri(uriString) : null;
        }
    

        /// <summary>
        /// The form of an address shown to the user: a local file (file://...) as its file name,
        /// any other address as it is.
        /// </summary>
        public static string GetLocalFileShortPath(string url)
        {
            if (string.IsNullOrEmpty(url) || !IsFileUri(url) || !IsUriValid(url))
            {
                return url;
            }

            return Path.GetFileName(new Uri(url).LocalPath);
        }
    }
}
