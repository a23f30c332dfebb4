/*
 * Parses the expressions uniqueAttributes and tags with an ExpressionParser bound to the given
 * settings, cache and replacer, each into a new empty Section.
 */
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html
{
    internal sealed class SettingsParser
    {
        private readonly FilePathCache _cache;
        private readonly HtmlReplace _htmlReplace;

        public SettingsParser(FilePathCache cache, HtmlReplace htmlReplace)
        {
            _cache = cache;
            _htmlReplace = htmlReplace;
        }

        public void Process(SettingsDictionary parsedXmlStrings)
        {
            var expressionParser = new ExpressionParser(parsedXmlStrings, _cache,_htmlReplace);
            // Neither returned Section is kept, so only what Parse changes elsewhere remains after
            // Process.
            expressionParser.Parse("uniqueAttributes", new Section("", ""));
            expressionParser.Parse("tags", new Section("", ""));
        }
    }
}
