namespace Peldevio.ApplicationFramework.Tools.Serialization;

internal static class XmlSerializationConstants
{
    /// <summary>
    /// INCLUDES_TAG and INCLUDE_TAG hold their own field names, so renaming either field changes
    /// the tag text written to and expected in documents.
    /// </summary>
    public static readonly string INCLUDES_TAG = nameof(INCLUDES_TAG);
    public const string OBJECT_TAG = "Object";
    public const string INSTANCE_DESCRIPTOR_TAG = "InstanceDescriptor";
    public const string PROPERTY_TAG = "Property";
    public static readonly string INCLUDE_TAG = nameof(INCLUDE_TAG);

    /// <summary>
    /// The type attribute of an "Object" element, as the object serializer writes it (the type's full name first).
    /// </summary>
    public const string DefaultTypeConverterAttribute = "type";

    /// <summary>
    /// Names no other code reads or writes: each holds its own name.
    /// </summary>
    public const string XamlElementHierarchy = nameof(XamlElementHierarchy);
    public const string XamlPeldevioObjectTags = nameof(XamlPeldevioObjectTags);
    public const string XamlPeldevioObjectTagFormat = nameof(XamlPeldevioObjectTagFormat);
    public const string TagFolder = nameof(TagFolder);
    public const string Variable = nameof(Variable);
    public const string IsVirtualKeyboardEnabledTagName_Old = nameof(IsVirtualKeyboardEnabledTagName_Old);
    public const string IsVirtualKeyboardEnabledTagName_New = nameof(IsVirtualKeyboardEnabledTagName_New);
    public const string XAMLPeldevioButtonInstanceElement = nameof(XAMLPeldevioButtonInstanceElement);
    public const string XAMLPresentationClassNamespacePrefix = nameof(XAMLPresentationClassNamespacePrefix);
    public const string PeldevioApplicationFrameworkClassNamespace = nameof(PeldevioApplicationFrameworkClassNamespace);
    public const string XAMLActionAttribute = nameof(XAMLActionAttribute);
    public const string XamlPeldevioLoginActionAttribute = nameof(XamlPeldevioLoginActionAttribute);
    public const string XamlPeldevioLoginActionValue = nameof(XamlPeldevioLoginActionValue);
    public const string EngineFileName = nameof(EngineFileName);
    public const string ValueTag = nameof(ValueTag);
    public const string ValueType = nameof(ValueType);
    public const string EngineObject = nameof(EngineObject);
    public const string TagContainer = nameof(TagContainer);
    public const string StaticTagFolder = nameof(StaticTagFolder);
    public const string Tag = nameof(Tag);
    public const string StandardTag = nameof(StandardTag);
    public const string StandardTagRecord = nameof(StandardTagRecord);
    public const string AlarmBrief = nameof(AlarmBrief);
    public const string AlarmFull = nameof(AlarmFull);
    public const string OwnerValue = nameof(OwnerValue);
    public const string OwnerTesterValue = nameof(OwnerTesterValue);
    public const string StandardTagValue = nameof(StandardTagValue);
    public const string NullStringKey = nameof(NullStringKey);
    public const string DefaultTagNamePattern = nameof(DefaultTagNamePattern);
    public const string ReplaceWithUnderscore = nameof(ReplaceWithUnderscore);
    // The attributes the project manager reads a project file's types from; no code writes them, so their own names stand.
    public const string TypeOpenTag = nameof(TypeOpenTag);
    public const string ObjectTypeInfoOpenTag = nameof(ObjectTypeInfoOpenTag);
    // The CAN controller converters' names. The XML Schema instance namespace is the one the
    // backup action converters read; xsi:type's local name is "type"; no code shows the others,
    // so each holds its own name.
    public const string XsiSchemaInstanceNS = "http://www.w3.org/2001/XMLSchema-instance";
    public const string XSI_TYPE = "type";
    public const string Xmlns = nameof(Xmlns);
    public const string UserAction = nameof(UserAction);
    public const string UserActionType = nameof(UserActionType);
    public const string ControllerName = nameof(ControllerName);
    public const string USER_ACTION_FILE_NAME = nameof(USER_ACTION_FILE_NAME);
    public const string IO_ACTION = nameof(IO_ACTION);
    public const string CONTROLLER = nameof(CONTROLLER);
    public const string CONTROLLER_FILE_NAME = nameof(CONTROLLER_FILE_NAME);
    public const string CONTROLLER_TIME_FORMAT = nameof(CONTROLLER_TIME_FORMAT);
    public const string FILE_TIME_STAMP = nameof(FILE_TIME_STAMP);
    public const string FILE_LENGTH = nameof(FILE_LENGTH);
    public const string TYPE = nameof(TYPE);
    public const string BrowseName = nameof(BrowseName);
    public const string Arguments = nameof(Arguments);
    public const string TableType = nameof(TableType);
    public const string ExpectedHandlerId = nameof(ExpectedHandlerId);
    public const string ExpectedHandlerType = nameof(ExpectedHandlerType);
    // The project file's reference names the conversion reference helper reads; no code shows
    // them, so each holds its own name.
    public const string TypeAttributeName = nameof(TypeAttributeName);
    public const string PathAttributeName = nameof(PathAttributeName);
    public const string DesignerFileExtension = nameof(DesignerFileExtension);
    public const string ScreenFileExtension = nameof(ScreenFileExtension);
}
