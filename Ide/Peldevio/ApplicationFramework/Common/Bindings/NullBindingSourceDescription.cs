/*
 * Holds one shared binding source description built with three empty strings and false; the
 * private constructor makes Instance the only way to get it.
 */
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Common.Bindings
{
	public class NullBindingSourceDescription : BindingSourceDescription
	{
		public static NullBindingSourceDescription Instance { 
			get {
				return instance;
			}
		}

		NullBindingSourceDescription()
			: base(string.Empty, string.Empty, string.Empty, false)
		{
		}

		private static readonly NullBindingSourceDescription instance = new NullBindingSourceDescription(); 
	}
}
