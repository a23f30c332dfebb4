// The member of System.StringExtensions that the driver file info and the driver converters call and no part holds.
namespace System
{
  public static partial class StringExtensions
  {
    /// <summary>
    /// Replaces every occurrence of oldValue, compared without case, by newValue.
    /// </summary>
    public static string ReplaceCaseInsensitive(this string source, string oldValue, string newValue)
    {
      return Text.RegularExpressions.Regex.Replace(source, Text.RegularExpressions.Regex.Escape(oldValue), (newValue ?? string.Empty).Replace("$", "$$"), Text.RegularExpressions.RegexOptions.IgnoreCase);
    }
  }
}
