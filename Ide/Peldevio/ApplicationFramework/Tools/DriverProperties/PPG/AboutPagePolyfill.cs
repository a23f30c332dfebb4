/*
 * Empty COM-visible class with a fixed GUID that implements ISuppressPropertyPage and exposes it
 * as its COM source interface, with no members of its own.
 */
namespace Peldevio.ApplicationFramework.Tools.DriverProperties.PPG;

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Core.Api.Service;


[ComVisible(true)]
[Guid("979F085E-5334-11D5-BB84-00609763D82E")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(ISuppressPropertyPage))]
public sealed class AboutPagePolyfill : ISuppressPropertyPage
{
}
