/*
 * String helpers: a negated IndexOf containment test, and a line break inserted after the first
 * space at or beyond a given position.
 */
using System;

internal static partial class StringExtensions
{
    public static bool NotContains(this string sourceString, string targetString, StringComparison stringComparison)
    {
        return sourceString.IndexOf(targetString, stringComparison) < 0;
    }

    public static string InsertLineBreakAfter(this string inputString, int indexBeforeNewLine)
    {
        var index = inputString.Length;
        if (index <= indexBeforeNewLine)
        {
            return inputString;
        }

        // Example: for "hello world" with 3, the space is found at 5, so the newline goes in at 6,
        // right after it.
        index = inputString.IndexOf(' ', indexBeforeNewLine) + 1;
        return inputString.Insert(index, Environment.NewLine);
    }
}
