/*
 * Remembers the path FileHelper.DoFileCheck finds for each file key, until Clear empties the
 * cache. ContainsFile fills it and turns a FileNotFoundException into false; GetPath calls
 * ContainsFile on a miss and throws when the file cannot be found. Only found paths are stored, so
 * a missing file is checked again on each call.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html;
using System;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
    internal sealed class FilePathCache
    {
        private readonly HtmlReplace _htmlReplace;
        private readonly Dictionary<string, string> _fileKeyValue = new Dictionary<string, string>();

        public FilePathCache(HtmlReplace htmlReplace)
        {
            _htmlReplace = htmlReplace;
        }

        public string GetPath(string fileKey, SettingsDictionary settingsDictionary, bool shouldBranded = true)
        {
            // The key is checked here and read below as given, so the cache
            // is used in a case-sensitive way.
            if (!_fileKeyValue.ContainsKey(fileKey))
            {
                if (!ContainsFile(fileKey, settingsDictionary, shouldBranded))
                {
                    throw new System.IO.FileNotFoundException("This file does not exist in the input directory.", fileKey);
                }
            }
            return _fileKeyValue[fileKey];
        }

        public bool ContainsFile(string fileKey, SettingsDictionary settingsDictionary, bool shouldBranded=true)
        {
            // A cached key returns true without looking at shouldBranded or the settings, so the
            // first successful lookup decides the path all later calls get.
            if (_fileKeyValue.ContainsKey(fileKey))
            {
                return true;
            }
            // A new FileHelper is built on each miss from the settings passed to this call.
            var fileHelp = new FileHelper(settingsDictionary,_htmlReplace);
            try
            {
                string path = fileHelp.DoFileCheck(fileKey, shouldBranded);
                _fileKeyValue.Add(fileKey, path);
                return true;

            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        public void Clear()
        {
            _fileKeyValue.Clear();
        }
    }
}
