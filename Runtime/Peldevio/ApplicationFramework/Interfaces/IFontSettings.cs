/*
 * Read-only font description made of a family, a pixel size and the bold, italic and underline
 * styles.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IFontSettings
	{
    string FamilyName { get; }
    int SizePixels { get; }
    bool Bold { get; }
    bool Italic { get; }
    bool Underline { get; }
	}
}
