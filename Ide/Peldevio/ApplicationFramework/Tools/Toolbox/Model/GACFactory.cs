/*
 * Returns a new GAC instance behind the IGAC interface.
 */
namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
    public class GACFactory
    {
        public IGAC CreateGAC()
        {
            return new GAC();
        }
    }
}
