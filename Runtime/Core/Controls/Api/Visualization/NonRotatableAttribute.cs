/*
 * Marker attribute for classes; it carries no data, so only its presence counts.
 */
namespace Core.Controls.Api.Visualization
{

    [System.AttributeUsage(System.AttributeTargets.Class)]
public sealed class NonRotatableAttribute:System.Attribute
{


}

}
