namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation
{
    /// <summary>
    /// Where a structured type or member comes from.
    /// </summary>
    public enum StructuredSourceType
    {
        Engine,
        OPCUA
    }
}
