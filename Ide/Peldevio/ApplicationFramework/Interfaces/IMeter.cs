/*
 * Describes a meter's range by minimum and maximum, with major and minor tick counts.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMeter
    {
        double Minimum { get; set; }
        double Maximum { get; set; }
        int MajorTickCount { get; set; }
        int MinorTickCount { get; set; }      
    }
}
