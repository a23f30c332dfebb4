/*
 * Declares a canvas that carries a readable and settable screen name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITemplateCanvas
    {
        string ScreenName { get; set; }
    }
}
