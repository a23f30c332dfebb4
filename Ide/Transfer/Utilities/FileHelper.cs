/*
 * Turns an absolute path into the folder part below a root, and lists every file under a folder
 * tree with subfolder files ahead of each folder's own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Transfer.Utilities
{
    public static class FileHelper
    {
        public static string GetRelativeFolderPath(string path, string rootPath, bool isPathWithFile)
        {
            int numberOfCharactersToBeCopied;
            if (isPathWithFile)
            {
                // Skips rootPath plus its separator and, for files, the file name and the
                // separator before it; root C:\A and path C:\A\B\f.txt give 12-4-5-2=1 character,
                // "B". rootPath must have no trailing separator.
                numberOfCharactersToBeCopied = path.Length - rootPath.Length - Path.GetFileName(path).Length - 2;
            }
            else
            {
                numberOfCharactersToBeCopied = path.Length - rootPath.Length - 1;
            }

            if (numberOfCharactersToBeCopied <= 0)
                return string.Empty;

            var fileName = new char[numberOfCharactersToBeCopied];
            path.CopyTo(rootPath.Length + 1, fileName, 0, numberOfCharactersToBeCopied);
            return new string(fileName);
        }

        public static string[] CreateArrayOfFiles(string outputPath)
        {
            var allFiles = new List<string>();
            allFiles = GetAllFilesFromSubfolders(outputPath, allFiles);
            return allFiles.ToArray();
        }

        private static List<string> GetAllFilesFromSubfolders(string myPath, List<string> fileList)
        {
            // Aggregate threads one list through the recursion, so each subfolder's files are
            // added before this folder's own.
            fileList = Directory.GetDirectories(myPath).Aggregate(fileList, (current, folder) => GetAllFilesFromSubfolders(folder, current));

            //add all files when folder loop is over
            var files = Directory.GetFiles(myPath);
            fileList.AddRange(files);

            return fileList;
        }
    }
}
