using System.Windows;

namespace Peldevio.ApplicationFramework.Common.HarrisStyleDialog
{
    /// <summary>
    /// HarrisContentTemplate.xaml 的互動邏輯
    /// </summary>
    public class HarrisContentTemplate : ResourceDictionary
    {
    }
}
