using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Driver formats of the generic driver configuration: a complex driver keeps its configuration
    /// in the project's "&lt;container name&gt;.otcfg" file, a discrete one keeps none.
    /// No code shows which <see cref="DriverFormat"/> values they are: each has a value of its own,
    /// after the enum's members.
    /// </summary>
    internal static class GenericDriverConfigs
    {
        internal static class eServerEnumConstants
        {
            public const DriverFormat COMPLEX = (DriverFormat)100;
            public const DriverFormat DISCRETE = (DriverFormat)101;
        }
    }
}
