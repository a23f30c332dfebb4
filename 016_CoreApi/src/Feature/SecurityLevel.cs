namespace Core.Api.Feature
{
    /// <summary>
    /// Declared order is High, Low, None, so numeric comparisons run opposite to strength.
    /// </summary>
    public enum SecurityLevel
    {
        High,
        Low,
        None,
        Plus
    }
}
