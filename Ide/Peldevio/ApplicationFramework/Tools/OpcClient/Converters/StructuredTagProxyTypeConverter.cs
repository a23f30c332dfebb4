/*
 * Lets the designer serialize a structured tag proxy as a call to the StructuredTagProxyFactory
 * method named by its CreateMethodName. The base converter catches the InstanceDescriptor request
 * and calls the override below.
 */
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Proxies;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Converters
{
    public class StructuredTagProxyTypeConverter : CommonTagProxyTypeConverter<IStructuredTagProxy>
    {
        #region Protected Methods

        protected override InstanceDescriptor GetInstanceDescriptor(IStructuredTagProxy structuredTagProxy)
        {
            MethodInfo constructorInfo = typeof(StructuredTagProxyFactory).GetMethod(StructuredTagProxyFactory.CreateMethodName);
            object[] arguments = new object[] { structuredTagProxy.FullName };
            // Passing true marks the descriptor as complete, so the full name alone has to
            // recreate the proxy.
            return new InstanceDescriptor(constructorInfo, arguments, true);
        }
        #endregion
    }
}
