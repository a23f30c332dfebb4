// Stand-in for Rebex.Licensing: holds the library's licence key; the stand-in itself needs none.
namespace Rebex
{
    public static class Licensing
    {
        public static string Key { get; set; }
    }
}
