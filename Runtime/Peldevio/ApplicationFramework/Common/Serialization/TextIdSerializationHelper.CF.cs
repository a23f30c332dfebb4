#region Using Directives

using System;
using System.Text.RegularExpressions;

using Peldevio.ApplicationFramework.Common.Serialization;

#endregion

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// Since MeadowCF cannot provide us any CF/ Compact framework specific implementation so we need to provide some CF specific implementation for TextIdSerializationHelper class.
    /// This class provide the CF specific implementation for a few member functions of TextIdSerializationHelper class which are desktop dependent.
    /// </summary>
    public class TextIdSerializationHelperCF
    {
        /// <summary>
        /// Generic Regex used to match any Formatted String (both Markup Extension based and Property Label managed).
        /// </summary>
        const string FormattedStringRegex = @"\{.*TextIDMarkupExtension(\d*)\}";

        /// <summary>
        /// CF specific implementation of TryGetTextIdFromTextIdFormattedString member function.
        /// </summary>
        public static bool TryGetTextIdFromTextIdFormattedString(string value, out uint textId)
        {
            textId = 0;

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            var match = Regex.Match(value.Replace(" ", ""), FormattedStringRegex);
            if (!match.Success)
            {
                return false;
            }

            textId = Convert.ToUInt32(match.Groups[1].Value);
        
            return true;
        }

        /// <summary>
        /// CF specific implementation of IsTextIdFormattedString member function.
        /// </summary>
        public static bool IsTextIdFormattedString(string value)
        {
            uint id;
            return TryGetTextIdFromTextIdFormattedString(value, out id);
        }
    }
}
