/*
 * Marker adapter for no object; IsNotNull reports false for it.
 */
namespace Peldevio.ApplicationFramework.Controls.Script
{
	public class NullAdapter : ObjectCFAdapter
	{
	}

}
