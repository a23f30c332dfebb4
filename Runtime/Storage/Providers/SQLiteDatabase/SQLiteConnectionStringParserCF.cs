/*
 * Looks up a keyword in a semicolon-separated key=value string: ParseString builds a dictionary of
 * pairs, which GetKeywordValue copies into a case-insensitive dictionary for the lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Storage.Providers.SQLiteDatabase
{
  public static class SQLiteConnectionStringParserCF
  {
    const char SemiColon = ';';
    const char EqualSign = '=';

    public static string GetKeywordValue(string keyword, string connectionString)
    {
      if (string.IsNullOrEmpty(keyword))
        throw new ArgumentException(ResourceStringDecoder.Decode("WA1YQ+yqArlCY", 62978), ResourceStringDecoder.Decode("qnqb41UNmC4=", 58697));

      if (string.IsNullOrEmpty(connectionString))
        throw new ArgumentException(ResourceStringDecoder.Decode("JzI71b1No=", 58659), ResourceStringDecoder.Decode("0Y9A4ZMX6", 57871));

      IDictionary<string, string> parameters = new Dictionary<string, string>(ParseString(connectionString),
        StringComparer.OrdinalIgnoreCase);

      // Passing the keyword through RemoveWhiteSpaces, as each pair is, keeps its form matching
      // the stored keys.
      string key = keyword.RemoveWhiteSpaces();
      if (parameters.ContainsKey(key))
        return parameters[key];

      return string.Empty;
    }

    static IDictionary<string, string> ParseString(string appSettingConnectionString)
    {
      var preparedStr = appSettingConnectionString.Trim();

      // Without this, "a=1;" would leave an empty last segment with no '=', and pair[1] would
      // throw.
      if (preparedStr.Last() == SemiColon)
        preparedStr = preparedStr.Substring(0, preparedStr.Length - 1);

      // For example, "Version=3" splits into key "Version" and value "3".
      return preparedStr.
        Split(SemiColon).
        Select(pair => pair.Trim().RemoveWhiteSpaces()).
        Select(pair => pair.Split(EqualSign)).
        ToDictionary(pair => pair[0], pair => pair[1]);
    }
  }
}
