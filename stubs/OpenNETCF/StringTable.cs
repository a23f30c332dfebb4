// Stand-in for OpenNETCF.Globalization.StringTable as the callers use it: a look-up of hidden (encoded) strings. No decoding is done here: the string comes back as it was given.
namespace OpenNETCF.Globalization
{
    public static class StringTable
    {
        public static string GetString(string value, int key, int offset)
        {
            return value;
        }
    }
}
