/*
 * Init-only summary of a server probe, filled once through an object initializer.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	public sealed class ServerProbeResult
	{
		public int NodeCount { get; init; }
		public int DepthReached { get; init; }
		public bool Capped { get; init; }
		public int EffectiveBatchSize { get; init; }
	}
}
