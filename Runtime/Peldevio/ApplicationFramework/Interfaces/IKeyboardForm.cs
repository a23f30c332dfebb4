/*
 * On-screen keyboard window that shows a full or a numeric layout, or hides.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IKeyboardForm
	{
    void ShowFull();
    void ShowNumeric();
    void Hide();
	}
}
