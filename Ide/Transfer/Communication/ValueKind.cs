namespace Transfer.Communication
{
    /// <summary>
    /// How a value is written into a command element.
    /// </summary>
    public enum ValueKind
    {
        Attribute,
        Xml
    }
}
