/*
 * Lets the designer serialize a data item proxy as a call to a factory method on
 * DataItemProxyFactory that takes only the proxy's full name.
 */
using System;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Converters
{
    public class DataItemProxyTypeConverter : CommonTagProxyTypeConverter<IDataItemProxy>
    {
        #region Protected methods

        protected override InstanceDescriptor GetInstanceDescriptor(IDataItemProxy dataItem)
        {
            Type type = typeof(DataItemProxyFactory);
            // A RealtimeDataItemProxy uses the method named by
            // RealtimeDataItemProxyFactory.CreateMethodName, and any other proxy uses the one
            // named by DataLogDataItemProxyFactory.CreateMethodName; both are looked up on
            // DataItemProxyFactory.
            MethodInfo constructorInfo = dataItem is RealtimeDataItemProxy ? type.GetMethod(RealtimeDataItemProxyFactory.CreateMethodName) : type.GetMethod(DataLogDataItemProxyFactory.CreateMethodName);
            object[] arguments = new object[] {dataItem.FullName};
            return new InstanceDescriptor(constructorInfo, arguments, true);
        }

        #endregion
    }
}
