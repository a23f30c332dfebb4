namespace Peldevio.ApplicationFramework.Tools.DriverProperties.PPG;

using System.Runtime.InteropServices;

/// <summary>
/// The COM interface the driver property page polyfills expose so the driver's property sheet
/// leaves out the page they stand for; it has no members.
/// </summary>
[ComVisible(true)]
public interface ISuppressPropertyPage
{
}
