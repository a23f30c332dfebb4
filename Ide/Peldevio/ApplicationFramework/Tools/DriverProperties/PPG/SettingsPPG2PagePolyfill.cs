/*
 * Memberless COM-visible class with its own fixed GUID, implementing ISuppressPropertyPage and
 * exposing it as a COM source interface.
 */
namespace Peldevio.ApplicationFramework.Tools.DriverProperties.PPG;

using System;
using System.Runtime.InteropServices;

[ComVisible(true)]
[Guid("F3433772-749A-11D6-BC0B-0002A531389F")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(ISuppressPropertyPage))]
public sealed class SettingsPPG2PagePolyfill : ISuppressPropertyPage
{
}
