/*
 * Exposes a single decoded resource string, decoding it anew on each call.
 */
namespace Storage.Providers.SQLiteDatabase
{
  public static class SQLiteDatabaseReadOnlyParameter
  {
    public static string GetReadOnlyParameter()
    {
      return global::ResourceStringDecoder.Decode("", 62975);
    }
  }
}
