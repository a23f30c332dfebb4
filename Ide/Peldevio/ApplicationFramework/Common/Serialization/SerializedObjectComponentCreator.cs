using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using INameCreationService = Peldevio.ApplicationFramework.Interfaces.INameCreationService;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// Hosts the rules for creating components on the IDE.
    /// </summary>
    public class SerializedObjectComponentCreator : ISerializedObjectComponentCreator
    {
        private readonly Action<object, ComponentCreatedEventArgs> _onComponentCreatedAction;
        private const string LENGTH_ATTRIBUTE_NAME = "arrayLength";
        private readonly IDesignerLoaderHost _designerHost;
        private readonly bool _allowChangeName;

        /// <summary>
        /// <see cref="ISerializedObjectComponentCreator.DesignerHost"/>
        /// </summary>
        public IDesignerLoaderHost DesignerHost
        {
            get { return _designerHost; }
        }

        /// <summary>
        /// <see cref="ISerializedObjectComponentCreator.AllowChangeName"/>
        /// </summary>
        public bool AllowChangeName
        {
            get { return _allowChangeName; }
        }

        /// <summary>
        /// Constructs a new object creator.
        /// </summary>
        /// <param name="designerHost">The serializers designer host. This is only used for
        /// OpenGroup. You can pass null when you build up a light deserializer.</param>
        /// <param name="allowChangeName">Determines if the use of the INameCreationService
        /// interface is allowed. Is used for unnamed objects if they have a property of the
        /// name "Name" so that the name can be set corectly while adding components.</param>
        /// <param name="onComponentCreatedAction">Override to customize behavior of when a component
        /// is created. OpenGroup passes in an action that adds the created components to the
        /// open group and enables them.</param>
        public SerializedObjectComponentCreator(IDesignerLoaderHost designerHost = null, bool allowChangeName = false, Action<object, ComponentCreatedEventArgs> onComponentCreatedAction = null)
        {
            _designerHost = designerHost;
            _allowChangeName = allowChangeName;
            _onComponentCreatedAction = onComponentCreatedAction;
        }

        /// <summary>
        /// Returns the name creation service. This service is used to generate unique
        /// names when the object to be serialized has a name property.
        /// </summary>
        private INameCreationService NameCreationService
        {
            get
            {
                if (DesignerHost != null)
                {
                    return DesignerHost.GetService(typeof(INameCreationService)) as INameCreationService;
                }
                return null;
            }
        }

        /// <summary>
        /// Fires the ComponentCreated event to call the specified onComponentCreatedAction.
        /// </summary>
        public void FireComponentCreated(IComponent newComponent)
        {
            if (_onComponentCreatedAction != null)
            {
                if (newComponent != null)
                {
                    _onComponentCreatedAction(this, new ComponentCreatedEventArgs(newComponent));
                }
            }
        }

        /// <summary>
        /// This method is called by the deserialize method of the XDocumentSerializer,
        /// when the implicit objects are created.
        /// </summary>
        /// <remarks>
        /// Handle with care: This method is also called on light deserialization!
        /// </remarks>
        /// <param name="node">The object to deserialize.</param>
        /// <param name="type">The type of the object to create.</param>
        /// <returns>The created object.</returns>
        public object CreateNewInstanceObject(XmlNode node, Type type, string siteName, Func<XmlNode, Type, object> deserializeWithInstanceDescriptor, CultureInfo serializationCulture)
        {
            // The descriptor-based deserialization is tried first. Every later branch only fills
            // in or adjusts its result.
            var result = deserializeWithInstanceDescriptor(node, type);

            var component = result as IComponent;
            if (DesignerHost != null)
            {
                if (component != null)
                {
                    // The component is sited under the stored name before any rename. If names may
                    // change and the stored name clashes, the Name property is set to a generated
                    // one.
                    DesignerHost.Container.Add(component, siteName);
                    siteName = SetPropertyToValueIfPropertyExists("Name", siteName, result);
                }
                else if (RequiresSite(type))
                {
                    // A component type that is not marked to serialize without a site is created
                    // through the designer host. This keeps it sited and tracked by the designer.
                    result = CreateNewInstanceFromType(type, siteName);
                }
            }

            // This fallback also runs during light deserialization, when there is no designer
            // host. It needs a public parameterless constructor, or for arrays, the length
            // attribute.
            if (result == null)
            {
                if (type.IsArray)
                {
                    XmlAttribute attribute = node.Attributes[LENGTH_ATTRIBUTE_NAME, ApplicationVariables.PROJECT_NAMESPACE];
                    if (null == attribute)
                        throw new InvalidDataException("Array dimension information not found.");

                    // The length is parsed with the serialization culture, not the current one.
                    // For example, "3" gives a three-element array of the element type.
                    int length = int.Parse(attribute.Value, serializationCulture);
                    result = Array.CreateInstance(type.GetElementType(), length);
                }
                else
                {
                    result = Activator.CreateInstance(type);
                }
            }

            // When the designer's root object is returned, the object held by the current project
            // item is used in its place. This only happens if that service is registered.
            if (result is MarshalByRefObject && DesignerHost != null && DesignerHost.RootComponent == result)
            {
                var designerProjectItemService =
                    DesignerHost.GetService(typeof(IDesignerProjectItemService)) as IDesignerProjectItemService;

                if (designerProjectItemService != null)
                    result = ((IProjectItem)designerProjectItemService.Instance).ContainedObject;
            }

            return result;
        }

        /// <summary>
        /// CreateNewInstanceFromType this method checks for the presence of a siteName and when
        /// it is not set, it will call CreateComponent on IDesignerHost without a siteName.
        /// </summary>
        /// <remarks>
        /// Warning!
        /// Is never used for light deserializations (i.e. retrieving a C# interface).
        /// </remarks>
        /// <param name="type">The type to create a new instance from.</param>
        /// <param name="siteName">The sitename for the new instance.</param>
        /// <returns>The created component.</returns>
        private object CreateNewInstanceFromType(Type type, string siteName)
        {
            System.ComponentModel.IComponent component = null;
            var designer = DesignerHost;
            if (designer != null)
            {
                // With no site name the host picks a default name. Otherwise the name may first be
                // replaced with a unique one before the component is created.
                if (string.IsNullOrEmpty(siteName))
                {
                    component = DesignerHost.CreateComponent(type);
                }
                else
                {
                    siteName = SetPropertyToValueIfPropertyExists("Name", siteName);
                    component = DesignerHost.CreateComponent(type, siteName);
                }
            }
            return component;
        }

        /// <summary>
        /// SetPropertyToValueIfPropertyExists
        /// When name changes are allowed and the passed value is not a unique and valid name,
        /// a new name is created and, if the object has the passed property, set to it.
        /// </summary>
        /// <param name="propertyName">The property to set the value for.</param>
        /// <param name="value">The new value.</param>
        /// <param name="result">The object to operate on.</param>
        /// <returns>The new value.</returns>
        private string SetPropertyToValueIfPropertyExists(string propertyName, string value, object result = null)
        {
            var designer = DesignerHost;
            if (designer != null)
            {
                string uniqueName = string.Empty;
                // The name is only checked when renaming is allowed. If it is, the designer host
                // is expected to provide INameCreationService, or NameCreationService is null
                // here.
                if (AllowChangeName && !NameCreationService.IsUniqueAndValidName(value, DesignerHost.Container, ref uniqueName))
                {
                    value = NameCreationService.CreateName(DesignerHost.Container, value);
                    // A rename is only written back when a target object is given and it has a
                    // public property of that name. The new name is always returned to the caller.
                    if (result != null)
                    {
                        var nameProperty = result.GetType().GetProperty(propertyName);
                        if (nameProperty != null)
                            nameProperty.SetValue(result, value, null);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Components opt out of siting with the attribute, which is also looked up on base
        /// classes.
        /// </summary>
        private static bool RequiresSite(Type type)
            => typeof(IComponent).IsAssignableFrom(type) &&
               type.GetCustomAttributes(typeof(ComponentSerializationWithoutSiteAttribute), true).Length == 0;
    }
}
