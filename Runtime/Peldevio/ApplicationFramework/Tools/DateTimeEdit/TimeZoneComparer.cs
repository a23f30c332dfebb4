/*
 * Sorts time zone display names by the UTC offset read from them, and uses an invariant-culture
 * string comparison to break ties between names with equal offsets.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
    public class TimeZoneComparer
        : Comparer<string>
    {
        public override int Compare(string nameOne, string nameTwo)
        {
            //First compare based on offset
            var result = TimeSpan.Compare(ExtractTimeZoneInfoOffset(nameOne), ExtractTimeZoneInfoOffset(nameTwo));

            if (result != 0)
            {
                return result;
            }

            //Must use StringComparison.InvariantCulture when comparing strings that belong to multiple languages such as performing a string sort.
            return String.Compare(nameOne, nameTwo, StringComparison.InvariantCulture);
        }

        private TimeSpan ExtractTimeZoneInfoOffset(string name)
        {
            if (!string.IsNullOrEmpty(name) && name.Length > 4)
            {
                if ((name[4] == '+') || (name[4] == '-'))
                {
                    // The sign is kept for negative offsets only. In "(UTC-05:00) X", index 4 is
                    // '-' and "-05:00" is parsed. In "(UTC+05:30) Y", the '+' is skipped and
                    // "05:30" is parsed.
                    int startIndex = (name[4] == '-') ? 4 : 5;
                    int charCount = (name[4] == '-') ? 6 : 5;
                    return TimeSpan.Parse(name.Substring(startIndex, charCount));
                }    
            }

            // Null, short or unsigned names, such as "(UTC) Z", sort as offset zero.
            return TimeSpan.Zero;
        }
    }
}
