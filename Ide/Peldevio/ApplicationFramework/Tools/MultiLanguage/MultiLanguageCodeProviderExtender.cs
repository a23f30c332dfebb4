/*
 * Generates, through CodeDom, the multi-language members of a designed screen, form or project
 * configuration type. AddCode is the entry point. It stores the service provider used to reach the
 * designer host, then adds ApplyResourcesOnForm, which creates a local resource manager for the
 * type and assigns each translated text to a control property. It also adds ApplyLanguage with an
 * explicit ISupportMultiLanguage implementation that calls it, optionally RefreshBindingsOnObjects
 * and ApplyLanguageInternal, and a constructor call to ApplyLanguageInternal. Text entries come
 * from the IDE multi-language service, filtered by designer name, and indexed entries become one
 * ApplyTexts call per object property. Property names are mapped through a XamlConverter against
 * the live designer element when one is found, and target platform checks choose which
 * initialization call and IsCachedDeactivated arguments are written.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.Design;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Xaml.Converter;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Design.CodeGeneration;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;

    internal sealed partial class MultiLanguageCodeProviderExtender : IExtenderProvider, ICodeGeneration
    {
        /// <summary>
        /// True when the current target's Id is the CF platform. It is read fresh from the target
        /// service on each access and throws InvalidOperationException when no target is selected,
        /// so every generation path that reads it needs a current target.
        /// </summary>
        private bool IsCeTarget
        {
            get
            {
                var targetService = ServiceContainerCF.GetService<ITargetService>();
                if (targetService.CurrentTarget == null)
                {
                    throw new InvalidOperationException(TextsIde.UnknownTarget);
                }
                return (targetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.CF);
            }
        }

        /// <summary>
        /// Cached converter, created on first use by the XamlConverter property below and reused
        /// for the life of this extender.
        /// </summary>
        private XamlConverter _xamlConverter;

        private XamlConverter XamlConverter
        {
            get
            {
                if (_xamlConverter == null)
                {
                    _xamlConverter = new XamlConverter();
                }

                return _xamlConverter;
            }
        }

        /// <summary>
        /// Resolves the root designer through the provider stored by AddCode, so it can only be
        /// used after AddCode has run. It yields null when the root designer is not an
        /// IScreenRootDesigner, and GetTargetObjectOrNull then skips property mapping.
        /// </summary>
        private IScreenRootDesigner ScreenRootDesigner
        {
            get
            {
                return ((IPeldevioDesignerHost)_serviceProvider.GetService(typeof(IPeldevioDesignerHost))).RootDesigner as
                    IScreenRootDesigner;
            }
        }

        /// <summary>
        /// Gates element lookup in GetTargetObjectOrNull. It is true when there is no target
        /// service or the target is CF, and false for any other target, so on other targets
        /// property names are emitted unmapped.
        /// </summary>
        private bool FontTemplatesEnabled
        {
            get
            {
                var targetService = ServiceContainerCF.GetService<ITargetService>();

                if (targetService == null)
                {
                    return true;
                }

                if (targetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.CF)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The names below are written as text into the generated code, so each must match a member
        /// that exists on the generated type, its base classes or the runtime resource manager.
        /// </summary>
        private const string RefreshBindingsOnObjectsMethodName = "RefreshBindingsOnObjects";

        /// <summary>
        /// Resolves to the same text as ApplyLanguageInternalMethodName. The generated
        /// ApplyLanguageInternal and the base call inside it both use this value.
        /// </summary>
        private static readonly Lazy<string> ApplyTextsMethodInternalName =
            new Lazy<string>(() => "ApplyLanguageInternal");

        private const string ApplyLanguageInternalMethodName = "ApplyLanguageInternal";
        private const string ApplyTextsMethodName = "ApplyLanguage";
        /// <summary>
        /// Name of the local variable declared in ApplyResourcesOnForm. Every GetText and
        /// ApplyTexts call built by CreateMethodInvokeExpression refers to that variable by this
        /// name.
        /// </summary>
        private const string ResourceManagerName = "resources";
        private static readonly Lazy<string> EditorBrowsableAttributeStateName = new Lazy<string>(() => EditorBrowsableState.Never.ToString());
        private const string GetTextMethodName = "GetText";
        private const string ApplyTextsResourceMethodName = "ApplyTexts";
        private const string ApplyTextsOnFormMethodName = "ApplyResourcesOnForm";
        private const string ApplyTextsOnWindowMethodName = "ApplyResourcesOnWindow";
        private const string IsCachedDeactivatedPropertyName = "IsCachedDeactivated";
        private const string ApplyLanguageFontMethodName = "ApplyLanguageFont";
        private const string GetCurrentLanguageMethodName = "GetCurrentLanguage()";
        private const string FontTemplatesEnabledPropertyName = "FontTemplatesEnabled()";

        /// <summary>
        /// Overwritten on every AddCode call and read by ScreenRootDesigner. It is null before the
        /// first generation.
        /// </summary>
        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Asks the serializer for the manager field's name, then checks whether the type
        /// declaration already holds a field with exactly that name. AddCode writes
        /// ApplyLanguageInternal only when this returns true.
        /// </summary>
        private bool HasMultiLanguageManagerField(ICompileUnitGenerator compileUnitGenerator)
        {
            string fieldName = ScreenCFTypeCodeDomSerializer.GetMultiLanguageManagerFieldName(compileUnitGenerator);

            return compileUnitGenerator.CodeTypeDeclaration.Members.OfType<CodeMemberField>()
                .FirstOrDefault(field => field.Name == fieldName) != null;
        }

        /// <summary>
        /// Emits a protected, non-virtual ApplyLanguageInternal that is hidden from editor
        /// browsing. Its body returns early when the manager field reference equals
        /// GetCurrentLanguage(); otherwise it calls base.ApplyLanguageInternal() and then
        /// this.RefreshBindingsOnObjects().
        /// </summary>
        private void AddApplyTextsMethodInternal(ICodeGenerationHelper codeGenerationHelper)
        {
            CodeMemberMethod method = new CodeMemberMethod()
            {
                Name = ApplyTextsMethodInternalName.Value,
                Attributes = MemberAttributes.Family | MemberAttributes.Final
            };

            string multiLanguageManagerFieldReference = ScreenCFTypeCodeDomSerializer.GetMultiLanguageManagerFieldReference(codeGenerationHelper);

            // The comparison is a raw snippet, so CodeDom emits it verbatim in the output language
            // without checking it.
            CodeConditionStatement codeConditionStatement =
                new CodeConditionStatement(
                    new CodeSnippetExpression(string.Format("{0} == GetCurrentLanguage()", multiLanguageManagerFieldReference)),
                    new CodeMethodReturnStatement());

            method.Statements.Add(codeConditionStatement);
            // The base implementation runs before the refresh, so RefreshBindingsOnObjects sees
            // whatever the base call applied.
            method.Statements.Add(
                new CodeExpressionStatement(
                    new CodeMethodInvokeExpression(
                        new CodeBaseReferenceExpression(),
                        ApplyTextsMethodInternalName.Value)));

            method.Statements.Add(new CodeExpressionStatement(
                new CodeMethodInvokeExpression(
                    new CodeThisReferenceExpression(),
                    RefreshBindingsOnObjectsMethodName)));

            codeGenerationHelper.AddCustomAttribute(method, typeof(EditorBrowsableAttribute),
                typeof(EditorBrowsableState), EditorBrowsableAttributeStateName.Value);
            codeGenerationHelper.CodeTypeDeclaration.Members.Add(method);
        }

        /// <summary>
        /// Adds a this.ApplyLanguageInternal() statement to the generated constructor, so texts are
        /// applied whenever an instance is built.
        /// </summary>
        private void AddApplyTextsMethod(ICodeGenerationHelper codeGenerationHelper)
        {
            CodeMethodInvokeExpression methodInvokeExpression = new CodeMethodInvokeExpression(
                new CodeThisReferenceExpression(), ApplyLanguageInternalMethodName);

            codeGenerationHelper.AddCodeToConstructor(methodInvokeExpression);
        }

        /// <summary>
        /// Builds ApplyLanguage and an explicit ISupportMultiLanguage.ApplyLanguage that forwards
        /// to it. Reflection on the designed object's runtime type looks only for a non-public
        /// ApplyLanguage. When one is found, the generated method is a protected override;
        /// otherwise it is public and non-virtual. Statement order is: the deactivation guard for
        /// Form or Screen, the IsCachedDeactivated call, ApplyLanguageInternal, the base call, and
        /// then RefreshBindingsOnObjects when bindings need refreshing.
        /// </summary>
        private void AddApplyTextsMethodToForm(ICompileUnitGenerator compileUnitGenerator, bool isApplyTextsCalledInConstructor)
        {
            var codeObjectType = compileUnitGenerator.CodeObject.GetType();
            bool isBaseClassImplemented = codeObjectType.GetMethod(ApplyTextsMethodName, System.Reflection.BindingFlags.NonPublic |
                                                                       System.Reflection.BindingFlags.Static |
                                                                       System.Reflection.BindingFlags.Instance) != null;

            // Create the apply texts method.
            CodeMemberMethod applyTextsMethod = new CodeMemberMethod()
            {
                Name = ApplyTextsMethodName,
                Attributes = isBaseClassImplemented ? (MemberAttributes.Family | MemberAttributes.Override) : (MemberAttributes.Public | MemberAttributes.Final),
                ReturnType = new CodeTypeReference(typeof(void))
            };

            // This is an exact type comparison, so subclasses of Form or Screen do not get the
            // early return on IScreen.IsCachedDeactivated.
            if (codeObjectType == typeof (Peldevio.ApplicationFramework.Controls.Controls.Form) ||
                codeObjectType == typeof (Screen))
            {
                AddApplyTextsExplicitly(applyTextsMethod);
            }

            // Listing the interface among the base types is what lets the explicit implementation
            // below compile.
            compileUnitGenerator.CodeTypeDeclaration.BaseTypes.Add(typeof(ISupportMultiLanguage));

            // Setting PrivateImplementationType makes this an explicit interface implementation,
            // so it does not clash with the class's own ApplyLanguage of the same name.
            CodeMemberMethod interfaceMethod = new CodeMemberMethod()
            {
                Name = ApplyTextsMethodName,
                PrivateImplementationType = new CodeTypeReference(typeof(ISupportMultiLanguage))
            };
            interfaceMethod.Statements.Add(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), ApplyTextsMethodName));

            ICodeGenerationHelper codeGenerationHelper = CodeGenerationHelperFactory.CreateHelper(compileUnitGenerator);

            codeGenerationHelper.AddCustomAttribute(interfaceMethod, typeof(EditorBrowsableAttribute),
                typeof(EditorBrowsableState), EditorBrowsableState.Never.ToString());
            codeGenerationHelper.AddMethod(interfaceMethod);

            bool isProjectConfiguration = compileUnitGenerator.CodeObject is IProjectConfiguration;

            // Anything implementing IScreen, the Screen type and project configurations get the
            // namespace import and the IsCachedDeactivated call. Project configurations get the
            // call without its third argument.
            if (compileUnitGenerator.CodeObject is IScreen || compileUnitGenerator.CodeObject is Screen || isProjectConfiguration)
            {
                compileUnitGenerator.AddImports(new[] { typeof (MultiLanguageCFExtension).Namespace });

                AddCachedDeactivatedPropertyImplicity(applyTextsMethod, isProjectConfiguration);
            }

            CodeThisReferenceExpression thisReferenceExpression = new CodeThisReferenceExpression();

            var dependencyResolverInvokeExpression = new CodeMethodInvokeExpression(
                thisReferenceExpression,
                ApplyLanguageInternalMethodName);

            // ApplyLanguageInternal is added after any deactivation statements and before the base
            // call.
            applyTextsMethod.Statements.Add(dependencyResolverInvokeExpression);

            if (isBaseClassImplemented)
            {
                applyTextsMethod.Statements.Add(new CodeMethodInvokeExpression(
                    new CodeBaseReferenceExpression(),
                    ApplyTextsMethodName));
            }

            // Only types whose settings require a binding refresh get this call. AddCode generates
            // RefreshBindingsOnObjects under the same condition, so the called method is generated
            // alongside it.
            if (isApplyTextsCalledInConstructor)
            {
                CodeMethodInvokeExpression resetLanguageSwitchedEventHandlerCountInvokeExpression = new CodeMethodInvokeExpression(
                    thisReferenceExpression,
                    RefreshBindingsOnObjectsMethodName);

                applyTextsMethod.Statements.Add(resetLanguageSwitchedEventHandlerCountInvokeExpression);
            }

            codeGenerationHelper.AddCustomAttribute(applyTextsMethod, typeof(EditorBrowsableAttribute),
                typeof(EditorBrowsableState), EditorBrowsableState.Never.ToString());

            codeGenerationHelper.AddMethod(applyTextsMethod);
        }

        /// <summary>
        /// Adds `if (((IScreen)this).IsCachedDeactivated) return;`, so a deactivated cached screen
        /// skips every later statement of ApplyLanguage. It must therefore be added before those
        /// statements.
        /// </summary>
        private void AddApplyTextsExplicitly(CodeMemberMethod applyTextsMethod)
        {
            CodeConditionStatement codeConditionStatement =
                new CodeConditionStatement(
                    new CodePropertyReferenceExpression(new CodeCastExpression(typeof(IScreen), new CodeThisReferenceExpression()), IsCachedDeactivatedPropertyName),
                    new CodeMethodReturnStatement());
            applyTextsMethod.Statements.Add(codeConditionStatement);
        }

        /// <summary>
        /// Emits a public RefreshBindingsOnObjects whose body comes from the settings object. When
        /// the settings list no objects, the method is empty.
        /// </summary>
        private void AddMultiLanguageExtenderMethods(ICodeGenerationHelper codeGenerationHelper, IMultiLanguageCodeProviderSettings codeProviderSettings)
        {
            CodeMemberMethod refreshBindingsMethodDeclaration = new CodeMemberMethod
            {
                Name = RefreshBindingsOnObjectsMethodName,
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                ReturnType = new CodeTypeReference(typeof (void))
            };

            AddRefreshBindingsOnObjectsMethod(codeProviderSettings, refreshBindingsMethodDeclaration);

            codeGenerationHelper.AddMethod(refreshBindingsMethodDeclaration);
        }

        private void AddRefreshBindingsOnObjectsMethod(IMultiLanguageCodeProviderSettings codeProviderSettings,
            CodeMemberMethod refreshBindingsMethodDeclaration)
        {
            CodeThisReferenceExpression thisReferenceExpression = new CodeThisReferenceExpression();

            // For each listed object name, emits
            // this.<RefreshBindingMethodName>(this.<objectName>). The name is used without the
            // field prefix, unlike in the text assignments.
            foreach (string objectName in codeProviderSettings.GetObjectsThatNeedRefreshedBindings())
            {
                CodeFieldReferenceExpression firstArgument = CreateCodeFieldReferenceExpression(objectName,
                    thisReferenceExpression, false);
                CodeMethodInvokeExpression methodInvoke = new CodeMethodInvokeExpression(thisReferenceExpression,
                    codeProviderSettings.RefreshBindingMethodName, firstArgument);
                refreshBindingsMethodDeclaration.Statements.Add(methodInvoke);
            }
        }

        /// <summary>
        /// Appends this.IsCachedDeactivated(this._pnlMemberContainer, this._cvsMemberContainer).
        /// this._loot is added as a third argument only when the target is not CF and the type is
        /// not a project configuration. The field names are written verbatim, so they must exist on
        /// the generated type or its bases.
        /// </summary>
        private void AddCachedDeactivatedPropertyImplicity(CodeMemberMethod codeMemberMethod,
            bool isInterfaceDefault)
        {
            CodeThisReferenceExpression thisReferenceExpression = new CodeThisReferenceExpression();
            CodeMethodInvokeExpression methodInvokeExpression = new CodeMethodInvokeExpression(thisReferenceExpression,
                "IsCachedDeactivated");

            methodInvokeExpression.Parameters.Add(
                new CodeFieldReferenceExpression(thisReferenceExpression, "_pnlMemberContainer"));
            methodInvokeExpression.Parameters.Add(
                new CodeFieldReferenceExpression(thisReferenceExpression, "_cvsMemberContainer"));

            // IsCeTarget throws when no target is selected, so this branch needs a current target.
            if (!IsCeTarget && !isInterfaceDefault)
            {
                methodInvokeExpression.Parameters.Add(new CodeFieldReferenceExpression(thisReferenceExpression, "_loot"));
            }

            codeMemberMethod.Statements.Add(methodInvokeExpression);
        }

        #region Methods for Apply Texts on Window

        /// <summary>
        /// Appends the component initialization call to ApplyResourcesOnForm:
        /// InitializeComponentsCF() on the CF target and InitializeComponent() elsewhere. It throws
        /// through IsCeTarget when no target is selected.
        /// </summary>
        private void AddResourceDeclarationOnWindowStatement(CodeMemberMethod resourcesOnWindowMethod)
        {
            CodeThisReferenceExpression thisReferenceExpression = new CodeThisReferenceExpression();
            CodeMethodInvokeExpression methodInvoke;

            if (IsCeTarget)
            {
                methodInvoke = new CodeMethodInvokeExpression(thisReferenceExpression,
                    "InitializeComponentsCF");
            }
            else
            {
                methodInvoke = new CodeMethodInvokeExpression(thisReferenceExpression,
                    "InitializeComponent");
            }
            resourcesOnWindowMethod.Statements.Add(methodInvoke);
        }

        #endregion

        #region Methods for Apply Texts on Form

        /// <summary>
        /// Adds the apply texts on form.
        /// </summary>
        /// <param name="compileUnitGenerator">The compile unit generator.</param>
        /// <param name="text">The text.</param>
        private void AddApplyTextsOnFormMethod(ICompileUnitGenerator compileUnitGenerator, string text)
        {
            // ApplyResourcesOnForm holds the resource manager local and every text statement, and
            // it is hidden from editor browsing like the other generated members.
            CodeMemberMethod codeMethod = new CodeMemberMethod()
            {
                Name = ApplyTextsOnFormMethodName,
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                ReturnType = new CodeTypeReference(typeof(void))
            };

            AddResourceDeclarationOnFormStatement(text, codeMethod);

            // For screens, the initialization call is appended after all text statements, so it
            // runs after the texts are set.
            if (compileUnitGenerator.CodeObject is IScreen || compileUnitGenerator.CodeObject is Screen)
            {
                AddResourceDeclarationOnWindowStatement(codeMethod);
            }

            ICodeGenerationHelper codeGenerationHelper = CodeGenerationHelperFactory.CreateHelper(compileUnitGenerator);

            codeGenerationHelper.AddCustomAttribute(codeMethod, typeof(EditorBrowsableAttribute),
                typeof(EditorBrowsableState), EditorBrowsableState.Never.ToString());
            codeGenerationHelper.AddMethod(codeMethod);
        }

        /// <summary>
        /// Creates the code statements that assign all texts.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="codeMethod">The method that stores the code.</param>
        private void AddResourceDeclarationOnFormStatement(string text, CodeMemberMethod codeMethod)
        {
            CodeThisReferenceExpression thisReferenceExpression = new CodeThisReferenceExpression();

            // text holds the generated type's name as passed by AddCode, so this emits typeof of
            // the type being generated.
            CodeExpression typeOfExpression = new CodeTypeOfExpression(text);

            // Create resource manager.
            CodeObjectCreateExpression resourceManagerObjectCreateExpression =
                new CodeObjectCreateExpression(typeof(MultiLanguageResourceManager), typeOfExpression);
            CodeVariableDeclarationStatement resourceManagerVariableDeclarationStatement =
                new CodeVariableDeclarationStatement(typeof(MultiLanguageResourceManager), ResourceManagerName, resourceManagerObjectCreateExpression);

            // The declaration must come before the three statement groups, which all reference the
            // local by name. The groups are emitted in this order: plain texts, text IDs, then
            // indexed properties.
            codeMethod.Statements.Add(resourceManagerVariableDeclarationStatement);

            AddApplyTextsForMultiLanguageTextsStatements(text, codeMethod, thisReferenceExpression);
            AddApplyTextsStatementsForMultiLanguageTextIDs(text, codeMethod, thisReferenceExpression);
            AddApplyTextsStatementsForIndexedProperties(text, codeMethod, thisReferenceExpression);
        }

        /// <summary>
        /// Returns the active items of the given designer whose runtime type is exactly
        /// resourceItemType, so derived item types are excluded. It returns an empty list when the
        /// IDE service is missing. The service must also implement IMultiLanguageServiceCF, or the
        /// cast throws. The query is lazy and reads the items only when enumerated.
        /// </summary>
        private IEnumerable<IDesignerResourceItem> FindAllResourceItemsForEnvironment(string text, Type resourceItemType)
        {
            var multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceIde>();
            if (multiLanguageService == null)
            {
                return new List<IDesignerResourceItem>(0);
            }

            return ((IMultiLanguageServiceCF)multiLanguageService).ResourceItems
                .Where(item => item.DesignerName == text && item.IsActive && item.GetType() == resourceItemType);
        }

        /// <summary>
        /// Unlike FindAllResourceItemsForEnvironment, this keeps inactive items and every item type
        /// and sorts them by Key. The indexed path uses the inactive entries to emit placeholder
        /// arguments.
        /// </summary>
        private IEnumerable<IDesignerResourceItem> FindAllResourceItemsForDesigner(string text)
        {
            var multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceIde>();
            if (multiLanguageService == null)
            {
                return new List<IDesignerResourceItem>(0);
            }

            return ((IMultiLanguageServiceCF)multiLanguageService).ResourceItems
                .OrderBy(item => item.Key)
                .Where(item => item.DesignerName == text);
        }

        private void AddApplyTextsForMultiLanguageTextsStatements(string text,
            CodeMemberMethod codeMethod, CodeThisReferenceExpression thisReferenceExpression)
        {
            // Names ending with PropertyPostfix are indexed entries handled by
            // AddApplyTextsStatementsForIndexedProperties, so they are left out here.
            var designerResourceItems = FindAllResourceItemsForEnvironment(text, typeof(DesignerResourceItem))
                .Where(
                 designerResourceItem =>
                    !designerResourceItem.PropertyName.EndsWith(DesignerResourceItem.PropertyPostfix));

            foreach (var item in designerResourceItems)
            {
                CodeExpression keyExpression = new CodePrimitiveExpression(item.Key);

                // Non-null reference values are turned into strings. A null value stays null and
                // still produces a statement, because only an empty string is skipped. For
                // example, ReferenceValue 5 emits GetText(key, "5"), while ReferenceValue "" emits
                // nothing.
                object referenceValue = item.ReferenceValue;
                if (item.ReferenceValue != null)
                {
                    referenceValue = item.ReferenceValue.ToString();
                }

                CodePrimitiveExpression referenceValueExpression = new CodePrimitiveExpression(referenceValue);
                if (!(referenceValueExpression.Value is string) || (string)referenceValueExpression.Value != string.Empty)
                {
                    // Emits this.<prefixed field>.<mapped property> = resources.GetText(key,
                    // referenceValue);.
                    CodePropertyReferenceExpression propertyReferenceExpression =
                        CreateCodePropertyReferenceExpression(item.ObjectName, item.PropertyName, thisReferenceExpression);

                    AssignValueToPropertyExpressionOrAddAsIs(codeMethod, propertyReferenceExpression, GetTextMethodName,
                        keyExpression, referenceValueExpression);
                }
            }
        }

        /// <summary>
        /// Same shape as the plain text path, but the GetText arguments are the item's TextID and
        /// DefaultText. An empty-string DefaultText suppresses the assignment, while a null
        /// DefaultText does not.
        /// </summary>
        private void AddApplyTextsStatementsForMultiLanguageTextIDs(string text,
            CodeMemberMethod codeMethod, CodeThisReferenceExpression thisReferenceExpression)
        {
            var textIDDesignerResourceItems = FindAllResourceItemsForEnvironment(text, typeof(TextIDDesignerResourceItem))
                .Where(designerResourceItem =>
                    !designerResourceItem.PropertyName.EndsWith(DesignerResourceItem.PropertyPostfix));
            foreach (var item in textIDDesignerResourceItems)
            {
                CodePrimitiveExpression textIDExpression = new CodePrimitiveExpression(((ITextIDDesignerResourceItem)item).TextID);
                CodePrimitiveExpression defaultTextExpression = new CodePrimitiveExpression(((ITextIDDesignerResourceItem)item).DefaultText);

                if (!(defaultTextExpression.Value is string) || (string)defaultTextExpression.Value != string.Empty)
                {
                    CodePropertyReferenceExpression propertyReferenceExpression =
                        CreateCodePropertyReferenceExpression(item.ObjectName, item.PropertyName, thisReferenceExpression);

                    AssignValueToPropertyExpressionOrAddAsIs(codeMethod, propertyReferenceExpression, GetTextMethodName,
                        textIDExpression, defaultTextExpression);
                }
            }
        }

        /// <summary>
        /// For each object and each of its indexed properties, emits one
        /// resources.ApplyTexts(this.&lt;field&gt;, "&lt;mapped property&gt;", values...)
        /// statement. The values follow set-index order.
        /// </summary>
        private void AddApplyTextsStatementsForIndexedProperties(string text,
            CodeMemberMethod codeMethod, CodeThisReferenceExpression thisReferenceExpression)
        {
            var resourceItems = FindAllResourceItemsForDesigner(text);

            foreach (var objectGroup in GroupResourceItemsByObject(resourceItems))
            {
                foreach (var propertyGroup in objectGroup)
                {
                    List<CodeExpression> parameters = new List<CodeExpression>();
                    string objectName = objectGroup.Key;
                    string propertyName = propertyGroup.Key;
                    string mappedPropertyName;

                    // For a property path, the mapped key is cut at its last
                    // PropertyIndexUsePostfix. The part before the cut is appended to the object
                    // name after a dot, and the text from one character past the cut becomes the
                    // property name.
                    if (IsPropertyReferencExpression(propertyName))
                    {
                        string mappedKey = GetMappedMultiLanguageKeyForXamlProperty(objectName, propertyName);
                        int separatorIndex = mappedKey.LastIndexOf(DesignerResourceItem.PropertyIndexUsePostfix);
                        string propertyPath = mappedKey.Remove(separatorIndex);
                        objectName = string.Format("{0}.{1}", objectName, propertyPath);
                        mappedPropertyName = mappedKey.Remove(0, separatorIndex + 1);
                    }
                    else
                    {
                        mappedPropertyName = GetMappedPropertyForXamlProperty(objectName, propertyName);
                    }

                    // Here the field prefix is added to the whole object name, including any path
                    // appended above.
                    CodeExpression fieldReferenceExpression = CreateCodeFieldReferenceExpression(objectName, thisReferenceExpression, true);
                    parameters.Add(fieldReferenceExpression);
                    parameters.Add(new CodePrimitiveExpression(mappedPropertyName));

                    // If any item in the group is a TextID item, every item in that group is
                    // passed as a TranslationValuePair. Otherwise each item contributes two plain
                    // arguments, key then reference value.
                    bool hasTextIDs = propertyGroup.OfType<TextIDDesignerResourceItem>().Any();

                    foreach (var item in propertyGroup)
                    {
                        if (hasTextIDs)
                        {
                            CodeExpression textIDExpression;
                            CodeExpression defaultTextExpression;

                            if (item is TextIDDesignerResourceItem)
                            {
                                textIDExpression = new CodePrimitiveExpression(((ITextIDDesignerResourceItem)item).TextID);
                                defaultTextExpression = new CodePrimitiveExpression(((ITextIDDesignerResourceItem)item).DefaultText);
                            }
                            else if (!(item as DesignerResourceItem).IsActive)
                            {
                                // Inactive items still add a pair, with both values null, so later
                                // set indexes keep their argument positions.
                                textIDExpression = new CodePrimitiveExpression(null);
                                defaultTextExpression = new CodePrimitiveExpression(null);
                            }
                            else
                            {
                                textIDExpression = new CodePrimitiveExpression(item.Key);
                                // ReferenceValue is passed as it is here, not converted to a
                                // string as in the plain text path.
                                defaultTextExpression = new CodePrimitiveExpression(item.ReferenceValue);
                            }

                            parameters.Add(new CodeObjectCreateExpression(new CodeTypeReference(typeof(TranslationValuePair)),
                                textIDExpression, defaultTextExpression));
                        }
                        else if (!(item as DesignerResourceItem).IsActive)
                        {
                            // Inactive items contribute two empty strings, which keeps the
                            // argument positions of the items after them.
                            parameters.Add(new CodePrimitiveExpression(string.Empty));
                            parameters.Add(new CodePrimitiveExpression(string.Empty));
                        }
                        else
                        {
                            parameters.Add(new CodePrimitiveExpression(item.Key));
                            parameters.Add(new CodePrimitiveExpression(item.ReferenceValue));
                        }
                    }

                    // Passing null as the property reference emits a bare ApplyTexts call instead
                    // of an assignment.
                    AssignValueToPropertyExpressionOrAddAsIs(codeMethod, null, ApplyTextsResourceMethodName, parameters.ToArray());
                }
            }
        }

        /// <summary>
        /// True when the name contains PropertyIndexUsePostfix. Such names are split into a member
        /// path and a property by the indexed-property path.
        /// </summary>
        private bool IsPropertyReferencExpression(string multiLanguageKey)
        {
            return multiLanguageKey.Contains(DesignerResourceItem.PropertyIndexUsePostfix);
        }

        /// <summary>
        /// Builds this.&lt;prefixed field&gt;.&lt;mapped property&gt;. The field reference takes
        /// the prefix through the default argument.
        /// </summary>
        private CodePropertyReferenceExpression CreateCodePropertyReferenceExpression(string objectName, string propertyName,
            CodeThisReferenceExpression thisReferenceExpression)
        {
            CodeFieldReferenceExpression fieldReferenceExpression = CreateCodeFieldReferenceExpression(objectName, thisReferenceExpression);

            string mappedProperty = GetMappedPropertyForXamlProperty(objectName, propertyName);

            CodePropertyReferenceExpression propertyReferenceExpression =
                new CodePropertyReferenceExpression(fieldReferenceExpression, mappedProperty);

            return propertyReferenceExpression;
        }

        /// <summary>
        /// addFieldPrefix defaults to true; only the RefreshBindingsOnObjects path passes false.
        /// </summary>
        private CodeFieldReferenceExpression CreateCodeFieldReferenceExpression(string objectName, CodeThisReferenceExpression thisReferenceExpression, bool addFieldPrefix=true)
        {
            string fieldName = addFieldPrefix ? CodeGenerationHelper.AddFieldPrefix(objectName) : objectName;

            CodeFieldReferenceExpression fieldReferenceExpression = new CodeFieldReferenceExpression(thisReferenceExpression, fieldName);
            return fieldReferenceExpression;
        }

        /// <summary>
        /// The call target is the local named by ResourceManagerName, so the expression is only
        /// valid inside ApplyResourcesOnForm after that local is declared.
        /// </summary>
        private CodeMethodInvokeExpression CreateMethodInvokeExpression(string methodName,
            params CodeExpression[] parameters)
        {
            CodeVariableReferenceExpression multiLanguageManagerReferenceExpression =
                new CodeVariableReferenceExpression(ResourceManagerName);

            CodeMethodInvokeExpression codeMethodInvokeExpression = new CodeMethodInvokeExpression(
                multiLanguageManagerReferenceExpression, methodName, parameters);
            return codeMethodInvokeExpression;
        }

        /// <summary>
        /// Wraps resources.&lt;methodName&gt;(args) in an assignment when a property is given and
        /// adds the call on its own otherwise. Statements are appended, so the order of calls sets
        /// the order of the output.
        /// </summary>
        private void AssignValueToPropertyExpressionOrAddAsIs(CodeMemberMethod codeMethod, CodePropertyReferenceExpression propertyReferenceExpression, string methodName,
            params CodeExpression[] codeExpressions)
        {
            CodeMethodInvokeExpression codeMethodInvokeExpression =
                CreateMethodInvokeExpression(methodName, codeExpressions.ToArray());

            if (propertyReferenceExpression != null)
            {
                CodeAssignStatement codeAssignStatement = new CodeAssignStatement(propertyReferenceExpression,
                    codeMethodInvokeExpression);
                codeMethod.Statements.Add(codeAssignStatement);
            }
            else
            {
                codeMethod.Statements.Add(codeMethodInvokeExpression);
            }
        }

        #endregion

        /// <summary>
        /// Keeps only indexed items, groups them by object name, and splits each object's items
        /// into property groups ordered by set index. The outer grouping is rebuilt by object name,
        /// so each of its elements is one property group. Objects keep the order in which they
        /// first appear in the Key-sorted input.
        /// </summary>
        private IEnumerable<IGrouping<string, IGrouping<string, IDesignerResourceItem>>> GroupResourceItemsByObject(IEnumerable<IDesignerResourceItem> resourceItems)
        {
            return from resourceItem in resourceItems
                   where resourceItem.PropertyName.EndsWith(DesignerResourceItem.PropertyPostfix)
                   group resourceItem by resourceItem.ObjectName into objectGroup
                   from propertyGroup in SortFromSetIndex(objectGroup)
                   group propertyGroup by objectGroup.Key;
        }

        /// <summary>
        /// Sort the property name after the set index.
        /// </summary>
        private IEnumerable<IGrouping<string, IDesignerResourceItem>> SortFromSetIndex(IEnumerable<IDesignerResourceItem> keys)
        {
            // OrderBy is stable and GroupBy keeps element order, so each property group lists its
            // items by ascending set index, with ties in incoming order. That order becomes the
            // argument order of ApplyTexts.
            return keys.OrderBy(GetSetIndexFromPropertyName).GroupBy(GetPropertyNameWithoutSetIndex);
        }

        private int GetSetIndexFromPropertyName(IDesignerResourceItem resourceItem)
        {
            return GetSetIndexFromPropertyName(resourceItem.PropertyName);
        }

        private string GetPropertyNameWithoutSetIndex(IDesignerResourceItem resourceItem)
        {
            return GetPropertyNameWithoutSetIndex(resourceItem.PropertyName);
        }

        /// <summary>
        /// Returns the PropertyName without the set index postfix.
        /// </summary>
        private string GetPropertyNameWithoutSetIndex(string propertyName)
        {
            // Names without the postfix are returned unchanged; otherwise everything from the last
            // PropertyIndexUsePostfix onward is removed.
            if (!propertyName.EndsWith(DesignerResourceItem.PropertyPostfix))
            {
                return propertyName;
            }

            return propertyName.Remove(propertyName.LastIndexOf(DesignerResourceItem.PropertyIndexUsePostfix));
        }

        private int GetSetIndexFromPropertyName(string propertyName)
        {
            // Names without the postfix sort as index 0. For an indexed name, everything from the
            // last PropertyPostfix is cut. The remainder is then taken from one character past the
            // last PropertyIndexPostfix, an offset measured on the full name, and that text is
            // parsed as a number.
            if (!propertyName.EndsWith(DesignerResourceItem.PropertyPostfix))
            {
                return 0;
            }

            string beforeIndex = propertyName.Remove(propertyName.LastIndexOf(DesignerResourceItem.PropertyPostfix));
            beforeIndex = beforeIndex.Substring(propertyName.LastIndexOf(DesignerResourceItem.PropertyIndexPostfix) + 1);

            // Non-numeric text yields 0 through the caught FormatException. Only that exception is
            // caught, so a number outside the Int16 range raises OverflowException.
            try
            {
                return Convert.ToInt16(beforeIndex);              
            }
            catch (FormatException)
            {
                return 0;
            }          
        }

        /// <summary>
        /// Maps a designer property name to the name the XamlConverter gives for the live element's
        /// runtime type. It returns the name unchanged when no element is found, including on
        /// non-CF targets or without a screen root designer, or when no mapping exists.
        /// </summary>
        private string GetMappedPropertyForXamlProperty(string objectName, string propertyName)
        {
            var targetObject = GetTargetObjectOrNull(objectName);

            // if can't find the control (what's unlikely to happen) we will use the property name from the design
            if (targetObject == null)
            {
                return propertyName;
            }

            string mappedPropertyValue;
            if (XamlConverter.GetMappedProperty(targetObject.GetType(), propertyName, out mappedPropertyValue))
            {
                return mappedPropertyValue;
            }

            return propertyName;
        }

        /// <summary>
        /// Splits the key on PropertyIndexUsePostfix and maps each segment separately, keeping any
        /// suffix the helper splits off after the property name. The segments are then rejoined
        /// with dots. The key is returned unchanged when no element is found.
        /// </summary>
        private string GetMappedMultiLanguageKeyForXamlProperty(string objectName, string multiLanguageKey)
        {
            var targetObject = GetTargetObjectOrNull(objectName);

            // if can't find the control (what's unlikely to happen) we will use the property name from the design
            if (targetObject == null)
            {
                return multiLanguageKey;
            }

            var setIndexStrings = multiLanguageKey.Split(DesignerResourceItem.PropertyIndexUsePostfix);
            var setIndexes = new string[setIndexStrings.Length];
            string propertyNameWithoutIndex, beforeIndex, afterIndex;
            string propertyName = string.Empty;

            for (int i = 0; i < setIndexStrings.Length; i++)
            {
                string setIndexString = setIndexStrings[i];
                // When the helper cannot split a segment, the whole segment is treated as the
                // property name.
                if (!PropertyNameHelper.GetPropertyName(setIndexString, out beforeIndex, out afterIndex, out propertyNameWithoutIndex))
                {
                    beforeIndex = setIndexString;
                }

                setIndexes[i] = beforeIndex;
                string mappedPropertyValue;
                // Every segment is mapped against the root element's type, not the type of the
                // nested property.
                if (XamlConverter.GetMappedProperty(targetObject.GetType(), beforeIndex, out mappedPropertyValue))
                {
                    setIndexes[i] = mappedPropertyValue;
                }

                if (!string.IsNullOrEmpty(afterIndex))
                {
                    setIndexes[i] += afterIndex;
                }
            }

            // Split always returns at least one element, so the first segment is never missing.
            // For example, segments A, B and C with no mappings rejoin as "A.B.C".
            propertyName = setIndexes.FirstOrDefault();

            for (int i = 1; i < setIndexes.Length; i++)
            {
                propertyName += string.Format(".{0}", setIndexes[i]);
            }

            return propertyName;
        }

        /// <summary>
        /// Returns null when there is no screen root designer or FontTemplatesEnabled is false.
        /// Otherwise it looks the element up by the prefixed field name, and that lookup may itself
        /// return null.
        /// </summary>
        private FrameworkElement GetTargetObjectOrNull(string objectName)
        {
            if (ScreenRootDesigner == null)
            {
                return null;
            }
            if (!FontTemplatesEnabled)
            {
                return null;
            }
            string fieldName = CodeGenerationHelper.AddFieldPrefix(objectName);
            return ScreenRootDesigner.FindElementByName(fieldName);
        }

        #region IExtenderProvider Member

        /// <summary>
        /// The extender is offered only for objects that implement IScreen.
        /// </summary>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            return extendee is IScreen;
        }

        #endregion


        /// <summary>
        /// Writes the designed type's multi language code: the texts of its designer (the type's
        /// name) applied in ApplyResourcesOnForm, the ApplyLanguage method calling them, the
        /// binding refresh its settings ask for, and the call from the constructor.
        /// </summary>
        private void AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider serviceProvider)
        {
            // Stored first because ScreenRootDesigner, which the property mapping in the following
            // steps uses, reads it.
            _serviceProvider = serviceProvider;

            ICodeGenerationHelper codeGenerationHelper = CodeGenerationHelperFactory.CreateHelper(compileUnitGenerator);
            var codeProviderSettings = compileUnitGenerator.CodeObject as IMultiLanguageCodeProviderSettings;
            // The settings are optional: when the designed object does not implement
            // IMultiLanguageCodeProviderSettings, no binding refresh is generated.
            bool isApplyTextsCalledInConstructor = codeProviderSettings != null && codeProviderSettings.IsRefreshBindingsRequired;

            // The type declaration's name serves both as the designer name that filters resource
            // items and as the typeof argument of the resource manager.
            AddApplyTextsOnFormMethod(compileUnitGenerator, compileUnitGenerator.CodeTypeDeclaration.Name);
            AddApplyTextsMethodToForm(compileUnitGenerator, isApplyTextsCalledInConstructor);

            if (isApplyTextsCalledInConstructor)
            {
                AddMultiLanguageExtenderMethods(codeGenerationHelper, codeProviderSettings);
            }

            // ApplyLanguageInternal is written only when the manager field exists, because its
            // early return compares that field.
            if (HasMultiLanguageManagerField(compileUnitGenerator))
            {
                AddApplyTextsMethodInternal(codeGenerationHelper);
            }

            // Runs in every case, so the constructor calls ApplyLanguageInternal even when this
            // class did not generate that method.
            AddApplyTextsMethod(codeGenerationHelper);
        }

        #region ICodeGeneration Member

        /// <summary>
        /// Explicit entry point for the code generation pipeline; it forwards to the private
        /// AddCode.
        /// </summary>
        void ICodeGeneration.AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider serviceProvider)
        {
            AddCode(compileUnitGenerator, serviceProvider);
        }

        #endregion
    }
}
