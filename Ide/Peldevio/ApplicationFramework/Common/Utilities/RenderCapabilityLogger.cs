/*
 * Writes pixel shader 2.0 support and the WPF rendering tier to a log4net logger at info level,
 * one line per check.
 */
using System.Windows.Media;
using log4net;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Provides the Log method to log information about RenderCapabilities.
	/// </summary>
    public static class RenderCapabilityLogger
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RenderCapabilityLogger));
            
		/// <summary>
		/// Log information about RenderCapabilities.
		/// </summary>
        public static void Log()
        {
            LogPixelShader(2, 0);
            LogPixelShader(2, 0);

			// Tier keeps the rendering tier in its high-order word, so shifting right by 16 bits
			// logs it as 0, 1 or 2.
			log.InfoFormat("RenderCapability.Tier: {0}", RenderCapability.Tier >> 16);
        }

        private static void LogPixelShader(short major, short minor)
        {
            if (RenderCapability.IsPixelShaderVersionSupported(major, 0) == false)
            {
                log.InfoFormat("PixelShader {0}.{1} not supported", major, minor);
                return;
            }

            log.InfoFormat("PixelShader {0}.{1} supported", major, minor);
        }
    }
}
