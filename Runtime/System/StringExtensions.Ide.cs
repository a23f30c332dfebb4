// The members of the IDE sources' repeat of System.StringExtensions (left out of Ide) that the runtime's other StringExtensions files do not hold, as that repeat writes them (OrDefaultPropertyIfNull's assertion is Core.Utilities.Assertion's).
using System.IO;
using System.Text.RegularExpressions;

namespace System
{
  public static partial class StringExtensions
  {
    /// <summary>
    /// performs a string.Contains with the given string comparison StringComparison
    /// </summary>
    public static bool Contains(this string source, string toCheck, StringComparison stringComparison)
    {
      // Throws on a null source or toCheck; an empty toCheck always returns true.
      return source.IndexOf(toCheck, stringComparison) >= 0;
    }

    /// <summary> 
    /// Does the string contain a certain char? 
    /// </summary> 
    public static bool Contains(this string stringToSearch, params char[] characters)
    {
      // make sure we have a string to search through and that we have characters to search for 
      if (stringToSearch != null && characters != null && characters.Length > 0)
      {
        // look through each character in the array that was passed in 
        foreach (char c in characters)
        {
          // if the character is in the string we are searching through, return true 
          if (stringToSearch.IndexOf(c) != -1)
            return true;
        }
      }

      // if we got this far then we did not return true in the above code 
      // meaning a string was not passed in to search through or the 
      // array of characters to search for was null or empty 
      return false;
    }

    /// <summary>
    /// Converts first letter of string to upper case.
    /// </summary>
    public static string UppercaseFirst(this string s)
    {
      if (string.IsNullOrEmpty(s))
        return string.Empty;
      char[] a = s.ToCharArray();
      // Only the first character changes, e.g. "value" becomes "Value"; the rest keeps its casing.
      a[0] = char.ToUpper(a[0]);
      return new string(a);
    }

    /// <summary>
    /// Replaces first occurance of string.
    /// </summary>
    /// <param name="s">String instance.</param>
    /// <param name="oldValue">Old string value.</param>
    /// <param name="newValue">New value.</param>
    /// <returns>new value</returns>
    public static string ReplaceFirstOccurrence(this string s, string oldValue, string newValue)
    {
      // Culture-sensitive matching, so the found text may differ in length from oldValue in rare
      // cases.
      var index = s.IndexOf(oldValue, StringComparison.InvariantCulture);
      if (index < 0)
        return s;
      return s.Remove(index, oldValue.Length).Insert(index, newValue);
    }

    public static string TakeLeft(this string text, int numberOfCharacters)
    {
      if (text == null)
        return String.Empty;

      // Shorter text comes back whole, e.g. TakeLeft("abc", 5) gives "abc"; a negative count
      // throws.
      if (text.Length < numberOfCharacters)
        return text;

      return text.Substring(0, numberOfCharacters);
    }

    public static string TakeRight(this string text, int numberOfCharacters)
    {
      if (text == null)
        return String.Empty;

      if (text.Length < numberOfCharacters)
        return text;

      // Takes the last characters, e.g. TakeRight("12345", 2) gives "45".
      return text.Substring(text.Length - numberOfCharacters, numberOfCharacters);
    }

    public static bool AllDigits(this string text)
    {
      if (text != null)
      {
        for (int i = 0; i < text.Length; i++)
        {
          byte digit;
          // Each character is parsed alone, so only 0-9 pass; an empty string returns true.
          if (!Byte.TryParse(text[i].ToString(), out digit))
            return false;
        }
        
        return true;
      }
      return false;
    }

    public static bool IsValidRootedPath(this string text)
    {
      // Accepts drive paths such as "C:\dir\file.txt" with letters, digits or underscore segments;
      // a new Regex is built on every call, and null throws.
      var regex = new Regex(@"^(?i)[a-z]:(\\([\w](\\|\.(?![\\.])|$)*)+|\\\\\S+)$");
      return regex.IsMatch(text);
    }

    public static bool IsValidDestinationPath(this string text)
    {
      if(string.IsNullOrEmpty(text))
        return false;
      
      // The regex runs first so unsupported forms are rejected before the framework path checks.
      if(!text.IsValidRootedPath())
        return false;
      try
      {
        if(!Path.IsPathRooted(text))
          return false;

        // Called only for the exceptions it throws on invalid characters, length or format.
        Path.GetFullPath(text);
      }
      catch (ArgumentException ex)
      {
        return false;
      }
      catch (System.IO.PathTooLongException ex)
      {
        return false;
      }
      catch (NotSupportedException ex)
      {
        return false;
      }
      return true;
    }

    public static string TypeNameFromAssemblyFullName(this string assemblyFullname)
    {
      // Returns everything before the first comma, e.g. "A.B, Asm" gives "A.B"; no comma throws.
      return assemblyFullname.Substring(0, assemblyFullname.IndexOf(','));
    }

    /// <summary>
    /// Checks if string is null or empty
    /// </summary>
    public static bool IsNullOrEmpty(this string value)
    {
      return String.IsNullOrEmpty(value);
    }

    public static string OrDefaultPropertyIfNull(this string propertyName, Object target)
    {
      Core.Utilities.Assertion.Assert.IsNotNull(target, "target.SetupFaultsAndEventsControl() Setting properties.");
      // Only null falls back to the target's default property; an empty name is kept.
      if (propertyName ==  null)
        propertyName = target.GetDefaultProperty();     
      return propertyName;
    }
  }
}
