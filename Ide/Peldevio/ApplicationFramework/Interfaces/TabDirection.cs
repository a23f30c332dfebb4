/*
 * Declares tab order direction as a sign: Down is -1 and Up is 1.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
	public enum TabDirection
	{
		Down = -1,
        Up = 1
	}
}
