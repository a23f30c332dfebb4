using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Peldevio.ApplicationFramework.Transfer
{
    public partial class IpSettingsStyle
    {
        // ReSharper disable once UnusedMember.Global
        public IpSettingsStyle() 
        {
        }
    }
}
