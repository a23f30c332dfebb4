namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    /// <summary>
    /// Used to represent that the parameter value wasn't found in the request
    /// and therefore won't be passed to the delegate.  This allows custom 
    /// default values to be set for parameters
    /// </summary>
    public class Missing
    {
        public static object Value = new object();
    }
}
