namespace Peldevio.ApplicationFramework.Tools.DriverProperties;

/// <summary>
/// Shows the property sheet of a controller (data source container).
/// </summary>
public interface IDriverPropertiesService
{
	/// <summary>
	/// Shows the sheet of the given container; a positive timeout limits how long it stays open.
	/// </summary>
	void Show(object dataSourceContainerObject, int timeoutInMilliseconds);
}
