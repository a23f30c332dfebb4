/*
 * Saves a variation built from a WPF FrameworkElement.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITemplateService
    {

        void SaveVariation(FrameworkElement element);
    }
}
