using System;

namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Constants that deal with the serialization of project item instances.
    /// Every distinct thing comes in two forms, a UPPERCASE_CONSTANT, and a MemberNamedConstant.
    /// </summary>
    public class SerializerConstants
    {
        /// <summary>
        /// The application namespace
        /// </summary>
        public const string PrimitiveValueAttributeName = "primitive.value";
        /// <summary>
        /// Site name 
        /// </summary>
        public const string SiteNameAttributeName = "Site.Name";
        /// <summary>
        /// The application namespace
        /// </summary>
        public const string ProjectNamespace = "urn:Peldevio.ApplicationFramework.Project";
        /// <summary>
        /// The serializer namespace
        /// </summary>
        public const string SerializerNamespace = "urn:Peldevio.ApplicationFramework.Serializer";
        /// <summary>
        /// The processing instruction peldevio target name
        /// </summary>
        public const string ProcessingInstructionPeldevioTargetName = "peldevio";
        /// <summary>
        /// Name of the processing instruction peldevio version
        /// </summary>
        public const string ProcessingInstructionPeldevioVersionName = "version";
        /// <summary>
        /// Version of the converter
        /// </summary>
        public const string ProcessingInstructionLastConverterVersionName = "LastConverterVersion";
        /// <summary>
        /// The root element name
        /// </summary>
        public const string RootElementName = "PeldevioItem";
        /// <summary>
        /// The object element name
        /// </summary>
        public const string ObjectElementName = "Object";
        /// <summary>
        /// The value element name
        /// </summary>
        public const string ValueElementName = "Value";
        /// <summary>
        /// The events element name
        /// </summary>
        public const string EventsElementName = "Events";
        /// <summary>
        /// The event element name
        /// </summary>
        public const string EventElementName = "Event";
        /// <summary>
        /// The name attribute name
        /// </summary>
        public const string NameAttributeName = "Name";
        /// <summary>
        /// The event handler attribute name
        /// </summary>
        public const string EventHandlerAttributeName = "EventHandler";
        /// <summary>
        /// The designer type name attribute name
        /// </summary>
        public const string DesignerTypeNameAttributeName = "DesignerTypeName";
        /// <summary>
        /// The field prefix
        /// </summary>
        public const string FieldPrefix = "m_";
        /// <summary>
        /// The parameter element name
        /// </summary>
        public const string ParameterElementName = "Parameter";
        /// <summary>
        /// The DataItems element name
        /// </summary>
        public const string DataItemsElementName = "DataItems";
        /// <summary>
        /// The GlobalDataItems element name
        /// </summary>
        public const string GlobalDataItemsElementName = "GlobalDataItems";
        /// <summary>
        /// The GlobalDataSubItems element name
        /// </summary>
        public const string GlobalDataSubItemsElementName = "GlobalDataSubItems";
        /// <summary>
        /// The name of the XML element, that holds the access rights
        /// </summary>
        public const string AccessRightsElementName = "AccessRights";
    }
}
