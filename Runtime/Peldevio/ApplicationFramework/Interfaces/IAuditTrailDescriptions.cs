/*
 * Maps a numeric value to a description text for audit entries.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAuditTrailDescriptions
    {
        string GetDescription(double value);
    }
}
