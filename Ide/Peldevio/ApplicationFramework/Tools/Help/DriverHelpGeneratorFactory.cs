using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator;

namespace Peldevio.ApplicationFramework.Tools.Help
{
	/// <summary>
	/// Simple factory class for generating IDriverHelpGenerator objects.
	/// </summary>
	internal class DriverHelpGeneratorFactory : IDriverHelpGeneratorFactory
	{
		/// <summary>
		/// Method to get an instance of IDriverHelpGenerator
		/// </summary>
		/// <param name="driverFormat">The format of the driver - either MPD or GEN2</param>
		/// <returns>An instance of IDriverHelpGenerator</returns>
		public IDriverHelpGenerator GetDriverHelpGenerator( DriverFormat driverFormat )
		{
			// Each call returns a new generator for the format.
			if( driverFormat == DriverFormat.MPD )
			{
				return new MPDHelpGenerator();
			}
			else if( driverFormat == DriverFormat.GEN2 )
			{
				return new GEN2HelpGenerator();
			}

			// Any other format yields null, so callers must check the result.
			return null;
		}
	}
}
