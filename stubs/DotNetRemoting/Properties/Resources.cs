// Stand-in for DotNetRemoting.Properties.Resources: the names of the connection settings a client is given through its indexer.
namespace DotNetRemoting.Properties
{
    public static class Resources
    {
        /// <summary>The setting holding the server's port.</summary>
        public static string LoginPortName
        {
            get { return "LoginPort"; }
        }

        /// <summary>The setting holding the server's host name or address (this machine when not set).</summary>
        public static string LoginAddressName
        {
            get { return "LoginAddress"; }
        }
    }
}
