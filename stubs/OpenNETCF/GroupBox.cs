// Stand-in for OpenNETCF.Windows.Forms.GroupBox: the Compact Framework's group box, here the desktop Windows Forms group box.
namespace OpenNETCF.Windows.Forms
{
    public class GroupBox : System.Windows.Forms.GroupBox
    {
    }
}
