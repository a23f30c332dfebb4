// Stands in for the lookup of the code's hidden numbers: no table is in the sources, so each call hands back what it is given.

/// <summary>
/// Resolves the hidden numbers of the runtime tools. No table is held: the given number comes back.
/// </summary>
internal static class aj
{
    public static int qb(int value)
    {
        return value;
    }
}
