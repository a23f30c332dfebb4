namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Kind of property relation a build step resolves; None (0) means no precedence applies.
    /// </summary>
    public enum PropertyPrecedence
    {
        None = 0,
        AttachedProperty = 1,
        SameProperty = 2,
        MappedProperty = 3,

        // The names the WPF to CF code generator gives them: a property copied under its own
        // name, an attached property copied under its simple name, a mapped property.
        Base = SameProperty,
        Override = AttachedProperty,
        Mapped = MappedProperty,
    }
}
