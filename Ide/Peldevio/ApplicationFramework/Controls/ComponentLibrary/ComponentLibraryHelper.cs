/*
 * Decides from a file name's extension whether the file is a component library; only "zip" counts.
 * The file's extension is lower-cased before comparing, so the listed extensions must be lower
 * case.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Resources;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary
{
    public static class ComponentLibraryHelper
    {
        static readonly string[] _libraryFileType = new string[] { "zip" };

        public static bool IsFileType(string fileName, string[] fileExtensions)
        {
            // The extension's dot is trimmed and the text lower-cased, so "Lib.ZIP" becomes "zip"
            // and matches.
            var extension = Path.GetExtension(fileName).Trim('.').ToLowerInvariant();
            return fileExtensions.Any(x => x == extension);
        }

        /// <summary>
        /// Check file type is zip
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsComponentLibraryFile(string fileName)
        {
            return IsFileType(fileName, _libraryFileType);
        }
    }
}
