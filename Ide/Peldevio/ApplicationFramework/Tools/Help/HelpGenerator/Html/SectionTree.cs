/*
 * Builds a tree of Section objects from a map of keys to nesting levels, then renders it to HTML
 * and plain text. The constructor walks the map in its enumeration order, expands each key through
 * HtmlReplace, skips keys that IsValueSetting matches against String.Empty together with the
 * deeper keys after them, parses each remaining setting into a Section with ExpressionParser, and
 * attaches it by level. Process must run before Html and FullText hold anything.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html
{
    internal sealed class SectionTree
    {
        private readonly SettingsDictionary _settingsDictionary;
        private readonly ExpressionParser _expressionParser;
        private readonly List<Section> _sections  ;
        private string _fullText;
        private string _html;

        public SectionTree(Dictionary<string, int> metaKeyWordMap, SettingsDictionary settingsDictionary, FilePathCache cache,
            HtmlReplace htmlReplace)
        {
            _settingsDictionary = settingsDictionary;
            _sections = new List<Section>();
            _expressionParser = new ExpressionParser(_settingsDictionary,cache,htmlReplace);

            Section previousSection = null;
            int previousLevel = 0;
            // Level of the last skipped key; following deeper keys are skipped as its descendants,
            // and the first key at that level or shallower resets it. Example: levels 0, 1, 2, 1
            // with the first level-1 key skipped drop the level-2 key and keep the last one.
            int maxLevel = int.MaxValue;
            foreach (string unprocessedKey in metaKeyWordMap.Keys)
            {
                // The expanded key is used for the skip check and for the new section.
                string currentKey = htmlReplace.ReplaceWithContent(unprocessedKey, _settingsDictionary);
                // The level is looked up with the original key, which is always in the map.
                int currentLevel = metaKeyWordMap[unprocessedKey];
                if (currentLevel > maxLevel)
                {
                    continue;
                }
                maxLevel = int.MaxValue;

                // The buildingblock text is removed only for the skip check.
                string key = currentKey.Replace("buildingblock", String.Empty);
                if (settingsDictionary.ContainsKey(key) && settingsDictionary.IsValueSetting(key, String.Empty)) 
                {
                    maxLevel = currentLevel;
                    continue;
                }

                Section currentSection = CreateSection(currentKey);

                // Level 0 starts a new top-level section; any other level is placed relative to
                // the previous section.
                if (currentLevel == 0 )
                {
                    previousSection = currentSection;
                    _sections.Add(previousSection);
                    previousLevel = currentLevel;
                }
                else
                {
                    previousSection = AddSection(previousSection, currentSection, previousLevel, currentLevel);
                    previousLevel = currentLevel;
                }
            }
        }

        /// <summary>
        /// Null until Process runs.
        /// </summary>
        public string FullText
        {
            get { return _fullText; }
            private set { _fullText = value; }
        }

        public string Html
        {
            get { return _html; }
            private set { _html = value; }
        }

        // this processes all the sections and turns them into a mass of HTML
        public void Process()
        {
            // Only top-level sections are checked here.
            RemoveEmptySections();

            // We can't use 1 generator per section since that could lead to duplicate keyword errors if the same content is in 2 sections
            var metaKeyWordMap = new Dictionary<string, int>();

            var html = new System.Text.StringBuilder();
            var fullText = new System.Text.StringBuilder();
            foreach (Section section in _sections)
            {
                html.Append(section.GetTree(metaKeyWordMap));
                fullText.Append(section.GetSum());
            }

            Html = html.ToString();
            FullText = fullText.ToString();
        }

        private Section CreateSection(string key)
        {
            Section currentSection = new Section(key, String.Empty);

            // The value is read under the key without the meta| prefix.
            string valueKey = key.Replace("meta|", String.Empty);
            string value = _settingsDictionary.GetValue(valueKey);
            currentSection = _expressionParser.Parse(value, currentSection);
            return currentSection;
        }

        /// <summary>
        /// Same level merges into the previous section's parent, any deeper level merges into the
        /// previous section, and a shallower level climbs one parent per call. Example: previous
        /// level 3 and current 1 recurse to the level-1 ancestor and merge into its level-0 parent.
        /// The Merge result becomes the next previous section.
        /// </summary>
        private static Section AddSection(Section previousSection, Section currentSection, int previousLevel, int currentLevel)
        {
            if (currentLevel == previousLevel)
            {
                return previousSection.Parent.Merge(currentSection);
            }
            if (currentLevel > previousLevel)
            {
                return previousSection.Merge(currentSection);
            }
            if (currentLevel < previousLevel)
            {
                return AddSection(previousSection.Parent, currentSection, previousLevel - 1, currentLevel);
            }
            return null;
        }

        /// <summary>
        /// removes all sections that are empty
        /// </summary>
        private void RemoveEmptySections()
        {
            _sections.RemoveAll((x) => x.IsEmpty());
        }
    }
}
