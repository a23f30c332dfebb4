using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Xml;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract SerializedObjectComponentCreator implements; the members its callers use.
    /// </summary>
    public interface ISerializedObjectComponentCreator
    {
        IDesignerLoaderHost DesignerHost { get; }
        bool AllowChangeName { get; }
        void FireComponentCreated(IComponent newComponent);
        object CreateNewInstanceObject(XmlNode node, Type type, string siteName, Func<XmlNode, Type, object> deserializeWithInstanceDescriptor, CultureInfo serializationCulture);
    }
}
