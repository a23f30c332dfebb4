/// <summary>
/// Attribute to mark a parameter whose value is expected not to be null.
/// </summary>
internal sealed class NotNullAttribute : System.Attribute
{
}
