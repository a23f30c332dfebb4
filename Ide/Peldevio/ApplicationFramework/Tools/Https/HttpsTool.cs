using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.Https
{
	/// <summary>
	/// Registers no services of its own; it only takes part in tool start-up through the base
	/// class.
	/// </summary>
	public sealed class HttpsTool : ToolBase
	{
		#region Construction + Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpsTool" /> class.
		/// </summary>
		public HttpsTool() : base()
		{
		}

		#endregion
	}
}
