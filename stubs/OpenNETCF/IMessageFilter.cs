// Stand-in for OpenNETCF.Windows.Forms.IMessageFilter: a filter that sees each window message before it is dispatched.
namespace OpenNETCF.Windows.Forms
{
    public interface IMessageFilter
    {
        /// <summary>Returns true to stop the message from being dispatched.</summary>
        bool PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message m);
    }
}
