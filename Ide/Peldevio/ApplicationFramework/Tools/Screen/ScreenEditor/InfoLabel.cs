/*
 * Declares a Label subtype that adds no members or behavior of its own.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    public class InfoLabel : Label
    {
    }
}
