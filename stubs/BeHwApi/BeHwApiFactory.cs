// Stand-in for BeHwApiProvider.BeHwApiFactory: hands out the hardware API of the machine, here the desktop one.
namespace BeHwApiProvider
{
    public class BeHwApiFactory
    {
        public IBeHwApi Create()
        {
            return new DesktopBeHwApi();
        }
    }
}
