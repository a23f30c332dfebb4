/*
 * Holds the result of one conversion run: the rewritten script text plus the rules that reported a
 * change. ScriptRegexParser builds it after applying every rule, and callers read it to learn
 * whether anything was refactored.
 */
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
    internal class ScriptConversionChange
    {
        private readonly string _convertedScript;

        private readonly IList<IScriptConversionRule> _changedRules;

        public ScriptConversionChange(string convertedScript, IList<IScriptConversionRule> changedRules)
        {
            _convertedScript = convertedScript;
            _changedRules = changedRules;
        }

        public string ConvertedScript
        {
            get
            {
                return _convertedScript;
            }
        }

        public IList<IScriptConversionRule> ChangedRules
        {
            get
            {
                return _changedRules;
            }
        }

        /// <summary>
        /// False both when the list is null and when it is empty.
        /// </summary>
        public bool AnyRuleUsedForRefactoring
        {
            get { return ChangedRules != null && ChangedRules.Any(); }
        }
    }
}
