/*
 * Base contract of IRescoControl, exposing only a read-write Font.
 */
using System.Drawing;


namespace Peldevio.ApplicationFramework.Controls
{
	public interface IThirdPartyControl
	{
		Font Font 
		{ 
			get;
			set;
		}
	}
}
