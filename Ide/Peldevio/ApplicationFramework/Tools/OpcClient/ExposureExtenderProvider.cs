/*
 * Tracks, per global data item, whether it is exposed through the project's OPC UA server, and
 * generates a class implementing ITagExposure into a compile unit that answers the same question
 * by tag name. GetIsExposed returns a stored flag or derives one from the server root component's
 * exposure option, then stores it through SetIsExposed. The shared dictionary drives the
 * TagDeleted subscription: it is attached when the first entry is added and detached when the last
 * is removed or on Dispose. ICodeGeneration.AddCode reads the same exposure option to choose
 * between a constant answer and a generated list of names.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.CSharp;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.CodeGeneration;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// An <see cref="IExtenderProvider"/> that adds the IsExposed property to the
    /// standard set of properties for a members of type <see cref="IGlobalDataItem"/>
    /// (which includes symbols [variables and tags] and devices).
    /// </summary>
    [ProvideProperty("IsExposed", typeof(IGlobalDataItem))]
    public sealed class ExposureExtenderProvider : ICodeGeneration, IExtenderProvider, IDisposable
    {
        #region Constants
        /// <summary>
        /// Name of the IsExposed property.
        /// </summary>
        public const string IsExposedPropertyName = "IsExposed";
        /// <summary>
        /// Used both as the name of the generated static field and as the variable that the
        /// generated Contains call refers to, so the two always match.
        /// </summary>
        private const string DifferentlyExposedTags = nameof(DifferentlyExposedTags);
        #endregion

        #region Fields
        /// <summary>
        /// Stored flags per item. The dictionary passed to the constructor is kept as is. Whether
        /// it is empty decides whether the TagDeleted handler is attached.
        /// </summary>
        private readonly Dictionary<IGlobalDataItem, bool> m_ExposedItems;
        /// <summary>
        /// Services are resolved on first use of Value, not at construction.
        /// </summary>
        private readonly ILazy<IOpcUaServerServiceIde> m_OpcUaServerServiceIde;
        private readonly ILazy<IProjectItemFinder> m_ProjectItemFinder;
        private readonly ILazy<ITagChangedNotificationServiceCF> m_TagChangedNotificationService;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates an instance of <see cref="ExposureExtenderProvider"/>.
        /// </summary>
        public ExposureExtenderProvider() : this(new Dictionary<IGlobalDataItem, bool>(),
            ServiceContainerCF.GetServiceLazy<ITagChangedNotificationServiceCF>(),
            ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
            ServiceContainerCF.GetServiceLazy<IOpcUaServerServiceIde>())
        {
        }

        /// <summary>
        /// Takes its dependencies as arguments instead of resolving them from ServiceContainerCF,
        /// which the parameterless constructor does.
        /// </summary>
        public ExposureExtenderProvider(Dictionary<IGlobalDataItem, bool> tagsExposed,
            ILazy<ITagChangedNotificationServiceCF> tagChangedNotificationServiceCF, ILazy<IProjectItemFinder>
                projectItemFinder, ILazy<IOpcUaServerServiceIde> opcUaServerServiceIde)
        {
            m_ExposedItems = tagsExposed;
            m_ProjectItemFinder = projectItemFinder;
            m_TagChangedNotificationService = tagChangedNotificationServiceCF;
            m_OpcUaServerServiceIde = opcUaServerServiceIde;
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Looks up the project on every access and takes the first matching item. The result is
        /// null if the finder is unavailable, no such item exists, or its contained object is not a
        /// root component.
        /// </summary>
        private IOpcUaServerRootComponent OpcUaServerRootComponent => m_ProjectItemFinder.Value?.GetProjectItems(typeof(IOpcUaServerRootComponent))
            .FirstOrDefault()?.ContainedObject as IOpcUaServerRootComponent;

        /// <summary>
        /// Without a root component this is false.
        /// </summary>
        private bool IsExposedByDefault => OpcUaServerRootComponent?.ExposureDefaultValue == OpcUaServerTagExposureDefaultValue.Exposed;

        /// <summary>
        /// Without a root component the option falls back to ReadOnly.
        /// </summary>
        private OpcUaServerTagExposureOption ExposureOption => OpcUaServerRootComponent?.ExposureOption ?? OpcUaServerTagExposureOption.ReadOnly;
        #endregion

        #region IExtenderProvider Members
        /// <see cref="IExtenderProvider.CanExtend"/>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            // Check for the interfaces since the subject type may have links and individual device
            // browser types (not just ISymbolicAddress) and we want to extend all of them.

            return extendee is IGlobalDataItem;
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Gets the value of an extended property on a specific object.
        /// </summary>
        /// <param name="globalDataItem">The object to get the extended property for.</param>
        /// <param name="propertyName">The name of the extended property to get.</param>
        public static object GetExtendedPropertyValue(IGlobalDataItem globalDataItem, string propertyName)
        {
            // The collection includes properties added by extender providers such as IsExposed. If
            // no property has the given name, the indexer yields null and the following GetValue
            // call throws.
            PropertyDescriptor property = TypeDescriptor.GetProperties(globalDataItem)[propertyName];

            return property.GetValue(globalDataItem);
        }

        /// <summary>
        /// Sets the value of an extended property on a specific object.
        /// </summary>
        /// <param name="globalDataItem">The object to set the extended property for.</param>
        /// <param name="propertyName">The name of the extended property to set.</param>
        /// <param name="value">The new value of the extended property on the specific object.</param>
        public static void SetExtendedPropertyValue(IGlobalDataItem globalDataItem, string propertyName, object value)
        {
            // Resolves the property the same way as GetExtendedPropertyValue, so an unknown name
            // fails the same way.
            PropertyDescriptor property = TypeDescriptor.GetProperties(globalDataItem)[propertyName];

            property.SetValue(globalDataItem, value);
        }

        /// <summary>
        /// Hidden from the property grid but serialized to the designer file; its pair with
        /// SetIsExposed backs the IsExposed property declared by ProvideProperty.
        /// </summary>
        [Browsable(false)]
        [DisplayName(IsExposedPropertyName)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        // ^ Serialize to Designer.cs file.
        public bool GetIsExposed(IGlobalDataItem dataItem)
        {
            // A stored flag always wins over the root component's current option.
            if (m_ExposedItems.ContainsKey(dataItem))
                return m_ExposedItems[dataItem];

            bool isExposedValue;
            // With NoAccess, the item follows the root component's default value. ReadOnly gives
            // false and FullAccess gives true, whatever the default value is.
            switch (ExposureOption)
            {
                case OpcUaServerTagExposureOption.NoAccess:
                    isExposedValue = IsExposedByDefault;
                    break;
                case OpcUaServerTagExposureOption.ReadOnly:
                    isExposedValue = false;
                    break;
                case OpcUaServerTagExposureOption.FullAccess:
                    isExposedValue = true;
                    break;
                default:
                    throw new ArgumentException("Unexpected errormessage");
            }

            // The derived value is stored, so it stays fixed for this item. For example, read
            // under FullAccess it becomes true, and a later switch to ReadOnly still returns true
            // here. The first store also attaches the TagDeleted handler.
            SetIsExposed(dataItem, isExposedValue);
            return isExposedValue;
        }

        /// <summary>
        /// Sets the value of the IsExposed extended property for the specified IGlobalDataItem.
        /// </summary>
        /// <param name="dataItem">The IGlobalDataItem for which to set the IsExposed property.</param>
        /// <param name="isExposed">True to set the IsExposed property to; otherwise, false.  A null value will remove the extended property from the dictionary.</param>
        public void SetIsExposed(IGlobalDataItem dataItem, bool? isExposed)
        {
            // A null item is ignored rather than stored as a key.
            if (dataItem == null)
                return;

            if (isExposed != null)
            {
                // Subscribes only on the transition from empty to non-empty, so the handler is
                // attached once no matter how many items are stored.
                if (!m_ExposedItems.Any())
                    SubscribeToTagDeleted();
                m_ExposedItems[dataItem] = (bool)isExposed;
            }
            else
            {
                // Removing the last entry detaches the handler, which pairs with the subscription
                // made on the first insert.
                m_ExposedItems.Remove(dataItem);
                if (!m_ExposedItems.Any())
                    UnsubscribeFromTagDeleted();
            }
        }
        #endregion

        /// <summary>
        /// Declares a type named ExposureExtenderProvider implementing ITagExposure, hidden from
        /// editor completion through EditorBrowsable(Never). It has one public
        /// GetIsExposed(IBasicTag tag) method returning bool. The method body is left empty, and
        /// callers fill it through the out reference after the type is already in the namespace.
        /// </summary>
        private static void CreateExposureType(ICompileUnitGenerator compileUnit, out CodeMemberMethod method, out CodeTypeDeclaration typeDeclaration)
        {
            typeDeclaration = new CodeTypeDeclaration("ExposureExtenderProvider");
            method = new CodeMemberMethod
            {
                Name = "GetIsExposed",
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                Parameters = {new CodeParameterDeclarationExpression(typeof(IBasicTag), "tag")},
                ReturnType = new CodeTypeReference(typeof(bool))
            };
            typeDeclaration.BaseTypes.Add(typeof(ITagExposure));
            compileUnit.Namespace.Types.Add(typeDeclaration);
            CodeAttributeDeclaration attribute = new CodeAttributeDeclaration(
                new CodeTypeReference(typeof(EditorBrowsableAttribute)),
                new CodeAttributeArgument(new CodePropertyReferenceExpression(
                    new CodeTypeReferenceExpression(typeof(EditorBrowsableState)),
                    "Never")));
            typeDeclaration.CustomAttributes.Add(attribute);
            typeDeclaration.Members.Add(method);
        }

        /// <summary>
        /// The generated method ignores the tag and returns the constant.
        /// </summary>
        private static void AddConstantExposure(ICompileUnitGenerator compileUnit, bool isExposed)
        {
            CreateExposureType(compileUnit, out var cm, out var ctd);
            cm.Statements.Add(new CodeMethodReturnStatement(new CodePrimitiveExpression(isExposed)));
        }

        private void SubscribeToTagDeleted()
        {
            m_TagChangedNotificationService.Value.TagDeleted += OnTagDeleted;
        }

        private void OnTagDeleted(object sender, TagChangedEventArgs e)
        {
            // Drops a deleted item's flag, which may also detach this handler if it was the last
            // entry.
            SetIsExposed(e.GlobalDataItem, null);
        }

        private void UnsubscribeFromTagDeleted()
        {
            m_TagChangedNotificationService.Value.TagDeleted -= OnTagDeleted;
        }

        /// <summary>
        /// Generates a static list of names that hold one exposure value (listedValue). The
        /// generated method returns listedValue for names in the list and the opposite value for
        /// every other name, including tags that were never stored.
        /// </summary>
        private void AddDifferentlyExposedTags(ICompileUnitGenerator compileUnit)
        {
            CreateExposureType(compileUnit, out var mainMethod, out var mainType);
            Microsoft.CSharp.CSharpCodeProvider cSharpCodeProvider = new CSharpCodeProvider();
            CodeGeneratorOptions cgo = new CodeGeneratorOptions()
            {
                IndentString = "    ",
                BracingStyle = "C"
            };
            CodeTypeReference genericListType = new CodeTypeReference(typeof(List<string>).FullName);
            CodeMemberField fld = new CodeMemberField()
            {
                Name = DifferentlyExposedTags,
                Type = genericListType,
                Attributes = MemberAttributes.Static | MemberAttributes.Public
            };
            StringWriter sw = new StringWriter();
            CodeObjectCreateExpression o = new CodeObjectCreateExpression(genericListType);
            cSharpCodeProvider.GenerateCodeFromExpression(o, sw, cgo);

            string init = sw.ToString();
            // Drops the closing parenthesis of the generated "new List<string>()" text, leaving
            // "new System.Collections.Generic.List<string>(" so the array initializer built below
            // can be appended as the constructor argument.
            init = init.Substring(0, init.Length - 1);

            // Lists whichever value is held by fewer stored items. Example: five items with the
            // default true and two of them true gives 2 < round(2.5) = 3, so true is listed with
            // two names. With four items split two and two, 2 < 2 is false, so the non-default
            // value is listed. An empty dictionary lists the non-default value with no names, and
            // every tag then gets the default.
            bool listedValue = m_ExposedItems.Count(HasDefaultExposure) < Math.Round(m_ExposedItems.Count / 2m, MidpointRounding.AwayFromZero)
                ? IsExposedByDefault
                : IsExposedByDefault == false;

            // Builds text such as new String[] { "A", "B", } with item names inserted verbatim.
            // The trailing comma before the brace is valid in a C# array initializer.
            StringBuilder expr = new StringBuilder("new String[] { ");
            foreach (var d in m_ExposedItems)
            {
                var value = d.Value;
                if (value.Equals(listedValue))
                {
                    expr.Append("\"");
                    expr.Append(d.Key.Name);
                    expr.Append("\", ");
                }
            }

            // Closes the array initializer and the List constructor call left open above.
            expr.Append("})");
            init += expr;

            // The snippet is emitted as raw text into the field's initializer.
            fld.InitExpression = new CodeSnippetExpression(init);
            CodeVariableReferenceExpression cvrTypeList = new CodeVariableReferenceExpression(DifferentlyExposedTags);
            // The generated condition is DifferentlyExposedTags.Contains(tag.Name), so matching is
            // by name only.
            var conditionExpression = new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(cvrTypeList, "Contains"), new CodeExpression[] { new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("tag"), "Name") });
            var success = new CodeMethodReturnStatement(new CodePrimitiveExpression(listedValue));
            var failure = new CodeMethodReturnStatement(new CodePrimitiveExpression(listedValue == false));
            CodeConditionStatement condition = new CodeConditionStatement(conditionExpression, new CodeStatement[] { success }, new CodeStatement[] { failure });
            mainMethod.Statements.Add(condition);
            mainType.Members.Add(fld);
        }

        /// <see cref="ICodeGeneration.AddCode"/>
        void ICodeGeneration.AddCode(ICompileUnitGenerator compileUnit, IServiceProvider serviceProvider)
        {
            // Adds no code when the project has no OPC UA server enabled.
            if (m_OpcUaServerServiceIde.Value.IsOpcUaServerEnabledInProject() == false)
                return;

            // The service provider must be an IDesignerHost, otherwise the cast throws. Code is
            // added only for a root component with this class name.
            if (((IDesignerHost)serviceProvider).RootComponentClassName != "ExposureExtenderProvider")
                return;

            // Uses the same option mapping as GetIsExposed: only NoAccess depends on per-item
            // flags, while ReadOnly and FullAccess produce a constant for every tag.
            switch (ExposureOption)
            {
                case OpcUaServerTagExposureOption.NoAccess:
                    AddDifferentlyExposedTags(compileUnit);
                    return;
                case OpcUaServerTagExposureOption.ReadOnly:
                    AddConstantExposure(compileUnit, false);
                    return;
                case OpcUaServerTagExposureOption.FullAccess:
                    AddConstantExposure(compileUnit, true);
                    return;
                default:
                    throw new ArgumentException("Unexpected errormessage");
            }
        }

        /// <summary>
        /// Releases all resources used by the <see cref="ExposureExtenderProvider"/> object.
        /// </summary>
        public void Dispose()
        {
            // Detaches the handler even if it was never attached.
            UnsubscribeFromTagDeleted();
        }

        /// <summary>
        /// Predicate for the Count in AddDifferentlyExposedTags. It re-reads IsExposedByDefault,
        /// and so the project, for each item.
        /// </summary>
        private bool HasDefaultExposure(KeyValuePair<IGlobalDataItem, bool> item)
        {
            return item.Value == IsExposedByDefault;
        }
    }
}
