using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer {
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	internal class Resource {
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.Resource", typeof(Resource).Assembly));

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static Bitmap routeCC_32x32 => (Bitmap)ResourceManager.GetObject("routeCC_32x32.png", resourceCulture);

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static Bitmap route_11x11 => (Bitmap)ResourceManager.GetObject("route_11x11.png", resourceCulture);

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static Bitmap route_16x16 => (Bitmap)ResourceManager.GetObject("route_16x16.png", resourceCulture);

		internal Resource() {
		}
	}
}
