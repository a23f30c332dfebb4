namespace Core.Api.Tools
{
	/// <summary>
	/// A tool of the designer, which only runs where the features it belongs to are accessible.
	/// </summary>
	public interface IToolIde : ITool
	{
		/// <summary>
		/// Registers the tool's access control points.
		/// </summary>
		void RegisterFeatureAccess();

		/// <summary>
		/// True when the tool's features are accessible.
		/// </summary>
		bool HasAccess { get; }
	}
}
