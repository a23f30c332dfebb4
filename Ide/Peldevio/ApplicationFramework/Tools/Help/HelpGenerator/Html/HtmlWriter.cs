/*
 * Builds the single HTML help page. Heading lines from the getting-started module become a
 * title-to-level map that drives a SectionTree. The tree's HTML and its brand-substituted,
 * image-tracked full text then fill two markers in the layout template. The page goes through
 * placeholder and branding replacement and is written as htmlhelp.html in the target directory,
 * after which default files are copied. Write throws FileNotFoundException unless the path cache
 * knows both the layout and the module file.
 */
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html
{
    internal sealed class HtmlWriter
    {
        private const string LayoutPath = "layout.txt";

        private const string DefaultOutputfile = "htmlhelp.html";
        
        /// <summary>
        /// Width of one indentation level in leading whitespace characters.
        /// </summary>
        private const int CHARS_PER_ITEM = 4;

        private readonly FilePathCache _pathCache;

        private readonly HtmlReplace _replace;
        
        private readonly BrandXmlParser _brandParser;

        public HtmlWriter(FilePathCache pathCache, HtmlReplace replace)
        {
            _pathCache = pathCache;
            _replace = replace;
            _brandParser = new BrandXmlParser(_pathCache);
        }

        public void Write(SettingsDictionary settings)
        {
            if (!_pathCache.ContainsFile(SharedResource.LayoutFile, settings) ||
                !_pathCache.ContainsFile(SharedResource.GettingStartedModule, settings))
            {
                throw new FileNotFoundException("Missing source file!");
            }

            var sectionTree = new SectionTree(
                GetAdvancedSections(SharedResource.GettingStartedModule, settings), settings, _pathCache, _replace);

            var fileHandler = new FileHandler(settings, _pathCache);
            sectionTree.Process();
            string layout = File.ReadAllText(_pathCache.GetPath(SharedResource.LayoutFile, settings));
            var sourceList = _replace.ReplaceWithSettings(sectionTree.FullText, _brandParser.Process(SharedResource.BrandHelpPathKey, settings));
            sourceList = fileHandler.TrackImages(sourceList);
            layout = layout.Replace(Constants.Layout.Sum, sectionTree.Html);
            layout = layout.Replace(Constants.Layout.AdvancedList, sourceList);
            // Placeholder replacement runs after both markers are filled, so placeholders inside
            // the inserted section HTML are replaced too, provided the page contains "Brand".
            layout = _replace.ReplaceWithContent(layout, settings);
            layout = _replace.ReplaceWithSettings(layout, _brandParser.Process(SharedResource.BrandingPropertiesFile, settings));

            File.WriteAllText(Path.Combine(settings[Constants.TargetDir], DefaultOutputfile), layout);
            fileHandler.CopyDefaultfiles();
        }

        private Dictionary<string, int> GetAdvancedSections(string filename, SettingsDictionary settings)
        {
            string sectionFile = _pathCache.GetPath(filename, settings);
            var advancedTitles = new Dictionary<string, int>();

            var lineArray = File.ReadAllLines(sectionFile);
            for (int i = 0; i < lineArray.Length; ++i)
            {
                string line = lineArray[i];
                // Blank and whitespace-only lines are skipped, so GetLevel only ever sees lines
                // with visible text.
                if (line.Trim().Equals(String.Empty))
                    continue;
                int level = GetLevel(line);
                
                // Titles are compared after trimming, so the same heading at two indent levels
                // still counts as a duplicate and throws.
                if (advancedTitles.ContainsKey(line.Trim()))
                    throw new InvalidOperationException(String.Format("Multiple definitions of {0} in agh_links.txt", line.Trim()));

                advancedTitles.Add(_replace.ReplaceWithContent(line.Trim(), settings), level);
            }
            return advancedTitles;
        }

        private static int GetLevel(string line)
        {
            if (line.Length < CHARS_PER_ITEM)
                return 0;

            int i = 0;
            // Stops at the first non-whitespace character, which always exists because blank lines
            // are filtered by the caller.
            while (Char.IsWhiteSpace(line[i]))
                ++i;

            // Leading whitespace shorter than one level counts as none.
            if (i < CHARS_PER_ITEM)
                i = 0;

            // Rounds down to a whole number of levels. For example, 10 leading spaces become 8,
            // giving level 2. Every 0xA0 anywhere in the line then adds one more: 4 spaces plus
            // one 0xA0 gives i = 5, rounded to 4, so the level is 1 + 1 = 2.
            i -= i % CHARS_PER_ITEM;

            // non standard whitespace (0xA0)
            int length = line.Count(c => c == 160);

            // count as one
            return ((i / CHARS_PER_ITEM) + length);
        }
    }
}
