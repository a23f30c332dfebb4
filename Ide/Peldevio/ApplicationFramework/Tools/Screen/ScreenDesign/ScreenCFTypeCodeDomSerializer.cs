/*
 * Builds the CodeDom class declaration for a screen designer, starting from what the base
 * TypeCodeDomSerializer produces. The declaration is always made partial. When the manager is a
 * DesignerSerializationManager and the root designer is an IScreenRootDesigner, the code adds
 * properties and event declarations for named child components, alias instances and a dispose
 * method. A final pass moves the Register calls for the on-screen-ready and on-template
 * properties, and the matching Initialize calls, out of InitializeComponent and into generated
 * raise methods. It then inserts a raise call and a states assignment back into
 * InitializeComponent. Every step writes through the single ICodeGenerationHelper created in
 * Serialize, which owns the declaration and its InitializeComponent method.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Core.Api.Service;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.Design;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.Screen.Alias;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Design.CodeGeneration;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// Subclasses can change property and dispose generation through the protected virtual members,
    /// but the notification rearrangement is private and always runs the same way.
    /// </summary>
    public class ScreenCFTypeCodeDomSerializer : TypeCodeDomSerializer
    {
        /// <summary>
        /// Family combined with Final yields protected, non-virtual members; every generated raise
        /// method is created with these attributes.
        /// </summary>
        private const MemberAttributes CONST_NotificationMethodAttributes = MemberAttributes.Family | MemberAttributes.Final;
        /// <summary>
        /// These names are compared by exact string equality: REGISTER_METHOD_NAME,
        /// INITIALIZE_METHOD_NAME and ADD_SCREEN_SCRIPTS_METHOD_NAME are matched against calls
        /// already in InitializeComponent, while the RAISE_ names become methods this serializer
        /// generates and calls.
        /// </summary>
        private static readonly string REGISTER_METHOD_NAME;
        private static readonly string ON_TEMPLATE_PROPERTY_NAME;
        private static readonly string ON_SCREEN_READY_PROPERTY_NAME;
        private static readonly string INITIALIZE_METHOD_NAME;
        private static readonly string RAISE_NOTIFICATIONS_METHOD_NAME;
        private static readonly string RAISE_ON_SCREEN_READY_METHOD_NAME;
        private static readonly string RAISE_ON_TEMPLATE_METHOD_NAME;
        private static readonly string ADD_SCREEN_SCRIPTS_METHOD_NAME;
        private static readonly string BACKGROUND_PROPERTY_NAME;
        /// <summary>
        /// The enum member name passed as the attribute argument, so the generated class and each
        /// raise method carry EditorBrowsable(Never) and stay out of editor completion lists.
        /// </summary>
        private static readonly string EDITOR_BROWSABLE = EditorBrowsableState.Never.ToString();
        /// <summary>
        /// Emitted verbatim as a snippet expression on the right of the states field assignment, so
        /// CodeDom does not check it; it must be valid source text in the generated language.
        /// </summary>
        private static readonly string STATES_INITIAL_VALUE;
        /// <summary>
        /// Public, non-virtual; used only for adapter properties whose adapter reports itself as
        /// publicly accessible.
        /// </summary>
        private const MemberAttributes CONST_PublicPropertyAttributes = MemberAttributes.Public | MemberAttributes.Final;

        /// <summary>
        /// Base serialization runs before the manager check, so callers with any manager type still
        /// get a partial declaration. The remaining steps need the DesignerSerializationManager's
        /// Container. The notification pass comes last because it rearranges statements that the
        /// base serializer already emitted into InitializeComponent.
        /// </summary>
        public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, ICollection members)
        {
            // The as-cast yields null for other IDesignerSerializationManager implementations,
            // which then receive only the base declaration.
            var serializationManager = manager as DesignerSerializationManager;

            var declaration = base.Serialize(manager, root, members);
            // Partial lets the generated declaration combine with another part of the same class
            // at compile time.
            declaration.IsPartial = true;
            if (serializationManager == null)
            {
                return declaration;
            }

            var designerHost = manager.GetService<IPeldevioDesignerHost>();
            // Only screens whose root designer implements IScreenRootDesigner get the additional
            // members.
            if (!(designerHost.RootDesigner is IScreenRootDesigner designer))
            {
                return declaration;
            }

            // The generator wraps the same declaration object, so everything the helper adds lands
            // in the instance that is returned below.
            var compileUnitGenerator = new CompileUnitGenerator(Ioc.ThisClassInstanceName, declaration, designerHost.RootComponent);
            ICodeGenerationHelper codeGenerationHelper = CodeGenerationHelperFactory.Create(compileUnitGenerator);

            codeGenerationHelper.AddCustomAttribute(declaration, typeof(EditorBrowsableAttribute), typeof(EditorBrowsableState), EDITOR_BROWSABLE);

            // Generates properties and event declarations for the child components before the root
            // component's own events are declared.
            CreateTemplateScreenAdapter(manager, serializationManager, designer, codeGenerationHelper);

            AddAliasInstance(compileUnitGenerator, serializationManager, designerHost);

            // The root component has no generated property, so its events are declared against the
            // ScreenAdapter property name instead.
            var rootElement = FindRootElement(designer, root as IComponent);
            if (rootElement != null)
            {
                AddEventDeclarations(manager, codeGenerationHelper, rootElement, nameof(IScreenWindow.ScreenAdapter));
            }

            AddDisposeMethod(codeGenerationHelper);

            // Without a template screen, renderMode keeps the enum's default value, and that value
            // still decides the base-call order of the two raise methods.
            var renderMode = default(RenderModes);
            var isTemplateScreen = designer.ScreenWindow != null && designer.ScreenWindow.TemplateScreen != null;
            if (isTemplateScreen)
            {
                renderMode = designer.ScreenWindow.TemplateScreen.RenderMode;
            }

            ManageTemplateScreenAdapter(codeGenerationHelper, renderMode, designer.ScreenWindow);

            return declaration;
        }

        /// <summary>
        /// All four statement lists are collected before any removal, so the Initialize lookups see
        /// the original InitializeComponent. Nothing happens when the base serializer produced no
        /// InitializeComponent method.
        /// </summary>
        private void ManageTemplateScreenAdapter(ICodeGenerationHelper codeGenerationHelper, RenderModes renderMode, IScreenWindow screenWindow)
        {
            var initializeComponent = codeGenerationHelper.InitializeComponent;
            if (initializeComponent == null)
            {
                return;
            }

            var onScreenReadyStatements = GetNotificationMethodStatements(initializeComponent, ON_SCREEN_READY_PROPERTY_NAME);

            var onTemplateStatements = GetNotificationMethodStatements(initializeComponent, ON_TEMPLATE_PROPERTY_NAME);

            var initializeStatements = GetInitializeStatements(initializeComponent);

            // Keeps only the Initialize calls whose target field was passed to a Register call of
            // the same notification. For example, if this._a is registered for on-template, the
            // Initialize call on this._a moves with it, while Initialize calls on unregistered
            // fields stay in InitializeComponent.
            var onScreenReadyInitializeStatements = GetStatementsOfRegisteredFields(initializeStatements, onScreenReadyStatements);
            var onTemplateInitializeStatements = GetStatementsOfRegisteredFields(initializeStatements, onTemplateStatements);

            codeGenerationHelper.RemoveCodeStatementsFromMethod(initializeComponent, onScreenReadyStatements);
            codeGenerationHelper.RemoveCodeStatementsFromMethod(initializeComponent, onTemplateStatements);
            codeGenerationHelper.RemoveCodeStatementsFromMethod(initializeComponent, onScreenReadyInitializeStatements);
            codeGenerationHelper.RemoveCodeStatementsFromMethod(initializeComponent, onTemplateInitializeStatements);

            // Only the on-screen-ready Register calls are reversed. Register A, B, C becomes C, B,
            // A in the generated method, while the on-template calls and both Initialize lists
            // keep their original order.
            onScreenReadyStatements.Reverse();

            AddOnTemplateNotificationMethods(codeGenerationHelper, onScreenReadyStatements, onScreenReadyInitializeStatements, onTemplateStatements, onTemplateInitializeStatements, renderMode);

            // Runs after the raise methods exist, placing the call to them back into
            // InitializeComponent.
            AddInitializationStatement(codeGenerationHelper);

            RemoveBackgroundFromDefaultTemplateInitialization(codeGenerationHelper, renderMode, screenWindow);
        }

        /// <summary>
        /// Acts only when the screen has a template screen and its own background is null or
        /// transparent. In that case the first assignment of the form
        /// this.&lt;BACKGROUND_PROPERTY_NAME&gt; = … is removed from InitializeComponent, so the
        /// generated code leaves the background unset. Any later matching assignment is kept.
        /// </summary>
        private void RemoveBackgroundFromDefaultTemplateInitialization(ICodeGenerationHelper codeGenerationHelper, RenderModes renderMode, IScreenWindow screenWindow)
        {
            if (screenWindow == null || !screenWindow.Background.IsNullOrTransparent())
            {
                return;
            }

            if (screenWindow.TemplateScreen == null)
            {
                return;
            }

            var templateScreenAdapterDefaultAssignStatement = codeGenerationHelper.InitializeComponent.Statements
                                                                            .OfType<CodeAssignStatement>()
                                                                            .Where(s => s.Left is CodePropertyReferenceExpression propertyReferenceExpression &&
                                                                                           propertyReferenceExpression.TargetObject is CodeThisReferenceExpression &&
                                                                                           propertyReferenceExpression.PropertyName == BACKGROUND_PROPERTY_NAME)
                                                                            .FirstOrDefault();

            if (templateScreenAdapterDefaultAssignStatement == null)
            {
                return;
            }

            codeGenerationHelper.RemoveCodeStatementsFromMethod(codeGenerationHelper.InitializeComponent, new List<CodeStatement>()
                                                                                                            {
                                                                                                                templateScreenAdapterDefaultAssignStatement
                                                                                                            });
        }

        private IScreenWindow FetchScreenWindow(ITemplateScreen templateScreen)
        {
            var projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null)
            {
                return null;
            }

            var result = projectItemFinder.GetProjectItem(templateScreen.Name);
            if (!(result is IDesignerProjectItem templateDesignerProjectItem))
            {
                return null;
            }

            if (!(templateDesignerProjectItem.DesignerHost.RootDesigner is IScreenRootDesigner designer))
            {
                return null;
            }

            return designer.ScreenWindow;
        }

        /// <summary>
        /// The type name prefixed with "States", e.g. type Screen1 gives StatesScreen1. The same
        /// name is used for the field declaration, its assignment in InitializeComponent and the
        /// condition snippet, so all three must come from these overloads.
        /// </summary>
        private static string GetStatesVariableName(CodeTypeDeclaration declaration)
        {
            return $"States{declaration.Name}";
        }

        /// <summary>
        /// Overloads let callers holding either a helper or a compile-unit generator obtain the
        /// identical name from the same declaration.
        /// </summary>
        internal static string GetStatesVariableName(ICodeGenerationHelper codeGenerationHelper)
        {
            return GetStatesVariableName(codeGenerationHelper.CodeTypeDeclaration);
        }

        internal static string GetStatesVariableName(ICompileUnitGenerator compileUnitGenerator)
        {
            return GetStatesVariableName(compileUnitGenerator.CodeTypeDeclaration);
        }

        /// <summary>
        /// Both new statements are inserted at the index of the last add-screen-scripts call,
        /// handed over as the raise-notifications call followed by the states assignment. When no
        /// such call exists, the index equals the statement count, which points past the last
        /// statement.
        /// </summary>
        private void AddInitializationStatement(ICodeGenerationHelper codeGenerationHelper)
        {
            var insertIndex = FindAddScreenScriptsStatement(codeGenerationHelper);

            var statesInitializationStatement = new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), GetStatesVariableName(codeGenerationHelper)),
                                                                        new CodeSnippetExpression(STATES_INITIAL_VALUE));
            var raiseNotificationsStatement = new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), RAISE_NOTIFICATIONS_METHOD_NAME));

            codeGenerationHelper.InsertCodeStatementsToMethod(codeGenerationHelper.InitializeComponent, insertIndex, new List<CodeStatement>()
                                                                                                                      {
                                                                                                                          raiseNotificationsStatement,
                                                                                                                          statesInitializationStatement
                                                                                                                      });
        }

        /// <summary>
        /// Scans from the end, so the last matching call wins. For example, with ten statements and
        /// matches at indices 3 and 7, the result is 7; with no match, the result is the count.
        /// </summary>
        private int FindAddScreenScriptsStatement(ICodeGenerationHelper codeGenerationHelper)
        {
            for (int i = codeGenerationHelper.InitializeComponent.Statements.Count - 1; i >= 0; i--)
            {
                if (!(codeGenerationHelper.InitializeComponent.Statements[i] is CodeExpressionStatement expressionStatement))
                {
                    continue;
                }

                if (!(expressionStatement.Expression is CodeMethodInvokeExpression methodInvokeExpression))
                {
                    continue;
                }

                if (methodInvokeExpression.Method.MethodName != ADD_SCREEN_SCRIPTS_METHOD_NAME)
                {
                    continue;
                }

                return i;
            }

            return codeGenerationHelper.InitializeComponent.Statements.Count;
        }

        /// <summary>
        /// Creates a parameterless method with the CodeDom default return type, marks it
        /// EditorBrowsable(Never) and adds it to the declaration at once. Callers then fill in its
        /// statements on an object that is already a member.
        /// </summary>
        private CodeMemberMethod CreateNotificationMethod(ICodeGenerationHelper codeGenerationHelper, string methodName, MemberAttributes attributes = MemberAttributes.Public | MemberAttributes.Override)
        {
            var notificationMethod = new CodeMemberMethod();
            notificationMethod.Name = methodName;
            codeGenerationHelper.AddCustomAttribute(notificationMethod, typeof(EditorBrowsableAttribute), typeof(EditorBrowsableState), EDITOR_BROWSABLE);
            notificationMethod.Attributes = attributes;
            codeGenerationHelper.CodeTypeDeclaration.Members.Add(notificationMethod);

            return notificationMethod;
        }

        /// <summary>
        /// Adds the states field, then the raise-notifications method, which returns immediately
        /// when the snippet condition holds and otherwise calls raise-on-screen-ready followed by
        /// raise-on-template. Under FlowMode, the on-screen-ready method calls its base first and
        /// the on-template method calls its base last; any other mode gives the reverse order.
        /// </summary>
        private void AddOnTemplateNotificationMethods(ICodeGenerationHelper codeGenerationHelper, List<CodeStatement> onScreenReadyStatements, List<CodeStatement> onScreenReadyInitializeStatements, List<CodeStatement> onTemplateStatements, List<CodeStatement> onTemplateInitializeStatements, RenderModes renderMode)
        {
            var statesVariableName = GetStatesVariableName(codeGenerationHelper);
            codeGenerationHelper.CodeTypeDeclaration.Members.Add(new CodeMemberField(typeof(bool), statesVariableName));

            var raiseNotificationsMethod = CreateNotificationMethod(codeGenerationHelper, RAISE_NOTIFICATIONS_METHOD_NAME, CONST_NotificationMethodAttributes);

            // Emitted as raw text, so the field name inside it must match the field declared
            // above, and STATE_ON_TEMPLATE must resolve in the generated class.
            var executeOnTemplateConditionExpression = new CodeSnippetExpression($"{statesVariableName}[STATE_ON_TEMPLATE]");
            var executeOnTemplateConditionStatement = new CodeConditionStatement(executeOnTemplateConditionExpression, new CodeMethodReturnStatement());

            raiseNotificationsMethod.Statements.Add(executeOnTemplateConditionStatement);
            raiseNotificationsMethod.Statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), RAISE_ON_SCREEN_READY_METHOD_NAME)));
            raiseNotificationsMethod.Statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), RAISE_ON_TEMPLATE_METHOD_NAME)));

            AddNotificationMethod(codeGenerationHelper, RAISE_ON_SCREEN_READY_METHOD_NAME, onScreenReadyStatements, onScreenReadyInitializeStatements, renderMode == RenderModes.FlowMode);
            AddNotificationMethod(codeGenerationHelper, RAISE_ON_TEMPLATE_METHOD_NAME, onTemplateStatements, onTemplateInitializeStatements, renderMode != RenderModes.FlowMode);
        }

        /// <summary>
        /// Emits a base call with the same method name, placed either first or last. In both cases
        /// the Register statements come before the Initialize statements. The added statements are
        /// the same objects just removed from InitializeComponent, so they are moved rather than
        /// duplicated.
        /// </summary>
        private void AddNotificationMethod(ICodeGenerationHelper codeGenerationHelper, string methodName, List<CodeStatement> firstMethodStatements, List<CodeStatement> secondMethodStatements, bool callBaseFirst)
        {
            var eventExpression = new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), methodName));
            var notificationMethod = CreateNotificationMethod(codeGenerationHelper, methodName, CONST_NotificationMethodAttributes);

            if (callBaseFirst)
            {
                notificationMethod.Statements.Add(eventExpression);
                notificationMethod.Statements.AddRange(firstMethodStatements.ToArray());
                notificationMethod.Statements.AddRange(secondMethodStatements.ToArray());
                return;
            }

            notificationMethod.Statements.AddRange(firstMethodStatements.ToArray());
            notificationMethod.Statements.AddRange(secondMethodStatements.ToArray());
            notificationMethod.Statements.Add(eventExpression);
        }

        /// <summary>
        /// Matches expression statements of the shape
        /// &lt;target&gt;.&lt;property&gt;.Register(...): the invoked method must be
        /// REGISTER_METHOD_NAME and its target a property reference named methodName. The object
        /// that owns the property is not checked.
        /// </summary>
        private List<CodeStatement> GetNotificationMethodStatements(CodeMemberMethod member, string methodName)
        {
            var methodNameToCheck = methodName;
            return member.Statements
                .OfType<CodeExpressionStatement>()
                .Where(a => a.Expression is CodeMethodInvokeExpression cmie &&
                            cmie.Method.TargetObject is CodePropertyReferenceExpression cpre &&
                            cmie.Method.MethodName == REGISTER_METHOD_NAME &&
                            cpre.PropertyName == methodNameToCheck)
                .AsEnumerable<CodeStatement>()
                .ToList();
        }

        /// <summary>
        /// Selects every expression statement invoking a method named INITIALIZE_METHOD_NAME,
        /// whatever the call target.
        /// </summary>
        private List<CodeStatement> GetInitializeStatements(CodeMemberMethod method)
        {
            return method.Statements
                                    .OfType<CodeExpressionStatement>()
                                    .Where(s => s.Expression is CodeMethodInvokeExpression invokeExpression && invokeExpression.Method.MethodName == INITIALIZE_METHOD_NAME)
                                    .AsEnumerable<CodeStatement>()
                                    .ToList();
        }

        /// <summary>
        /// Matching uses field names only, and the hash set makes duplicate registrations of a
        /// field harmless. The casts are unchecked. Each registration statement must pass a field
        /// reference as its first argument, and each Initialize call must target a cast of a field
        /// reference; any other shape throws.
        /// </summary>
        private List<CodeStatement> GetStatementsOfRegisteredFields(List<CodeStatement> statements, List<CodeStatement> registrationStatements)
        {
            var hashSet = new HashSet<string>(registrationStatements.Select(s =>
            {
                var invokeExpression = (CodeMethodInvokeExpression) ((CodeExpressionStatement) s).Expression;
                var registeredField = (CodeFieldReferenceExpression) invokeExpression.Parameters[0];
                return registeredField.FieldName;
            }));

            return statements.Where(s =>
            {
                var invokeExpression = (CodeMethodInvokeExpression) ((CodeExpressionStatement) s).Expression;
                return hashSet.Contains(((CodeFieldReferenceExpression) ((CodeCastExpression) invokeExpression.Method.TargetObject).Expression).FieldName);
            }).ToList();
        }

        /// <summary>
        /// Index 0 of the container's components is skipped. Components with no element of the same
        /// name in the designer are also skipped. The property name is the site name with the field
        /// prefix removed, and events are then declared against that property.
        /// </summary>
        private void CreateTemplateScreenAdapter(IDesignerSerializationManager manager, DesignerSerializationManager serializationManager, IScreenRootDesigner designer, ICodeGenerationHelper codeGenerationHelper)
        {
            var adapterService = manager.GetService(typeof(IComponentAdapterService)) as IAdapterService;
            for (var i = 1; i < serializationManager.Container.Components.Count; i++)
            {
                var component = serializationManager.Container.Components[i];
                var rootElement = FindRootElement(designer, component);
                if (rootElement == null)
                {
                    continue;
                }

                var propertyName = CodeGenerationHelper.RemoveFieldPrefix(component.Site.Name);
                CreateProperty(codeGenerationHelper, adapterService, component, propertyName);
                AddEventDeclarations(manager, codeGenerationHelper, rootElement, propertyName);
            }
        }

        /// <summary>
        /// The alias generator writes into the same compile-unit generator, and therefore into the
        /// same declaration.
        /// </summary>
        private static void AddAliasInstance(ICompileUnitGenerator compileUnitGenerator, DesignerSerializationManager serializationManager, IServiceProvider provider)
        {
            var generator = new ScreenAliasInstanceCodeGeneratorCF();
            generator.GenerateCode(compileUnitGenerator, serializationManager, provider);
        }

        /// <summary>
        /// Overridable hook so subclasses can change or suppress the generated dispose method.
        /// </summary>
        protected virtual void AddDisposeMethod(ICodeGenerationHelper codeGenerationHelper)
        {
            codeGenerationHelper.AddDisposeMethod();
        }

        /// <summary>
        /// Looks up the designer element by the component's site name, so renaming a site changes
        /// which element is found. Returns null when either argument is null.
        /// </summary>
        private static FrameworkElement FindRootElement(IScreenRootDesigner rootDesigner, IComponent component)
        {
            if (rootDesigner == null || component == null)
            {
                return null;
            }

            return rootDesigner.FindElementByName(component.Site.Name);
        }

        /// <summary>
        /// Gets the method that should be used to generate the initialization code for the root designer's <see cref="InitializeComponent"/> method.
        /// </summary>
        /// <param name="manager">The <see cref="IDesignerSerializationManager"/> for the designer.</param>
        /// <param name="declaration">The type declaration that is being generated.</param>
        /// <param name="value">The value for which we are generating code.</param>
        /// <returns>A <see cref="CodeMemberMethod" /> that will contain the generated initialization code.</returns>
        protected override CodeMemberMethod GetInitializeMethod(IDesignerSerializationManager manager, CodeTypeDeclaration declaration, object value)
        {
            // The constructor calling InitializeComponent is added before the method itself, so
            // every declaration serialized here gets both.
            Core.CodeGenerationUtilities.CodeGenerationHelper.AddConstructorWithInitializeComponentCall(declaration);
            return Core.CodeGenerationUtilities.CodeGenerationHelper.AddInitializeComponent(declaration);
        }

        /// <summary>
        /// Creates a property that abstracts the getter and setter of the adapted object.
        /// </summary>
        /// <param name="codeGenerationHelper">The <see cref="ICodeGenerationHelper" />.</param>
        /// <param name="adapterService">The <see cref="IAdapterService" />.</param>
        /// <param name="adaptedObject">The adaptee.</param>
        /// <param name="propertyName">The name portion of the field's name.</param>
        protected virtual void CreateProperty(ICodeGenerationHelper codeGenerationHelper, IAdapterService adapterService, object adaptedObject, string propertyName)
        {
            // Adds back the prefix that CreateTemplateScreenAdapter stripped, recovering the
            // backing field's name from the property name.
            var fieldName = CodeGenerationHelper.AddFieldPrefix(propertyName);

            // Components without an adapter fall back to a plain property over the field.
            if (!adapterService.TryCreateAdapter(adaptedObject, out IObjectCFAdapter adapter))
            {
                CreateStandardProperty(codeGenerationHelper, adaptedObject, propertyName, fieldName);
                return;
            }

            CreateAdapterProperty(codeGenerationHelper, adapter, propertyName, fieldName);
        }

        /// <summary>
        /// Creates the getter for the property. Generates code that needs to use an <see cref="IObjectCFAdapter" />implementation specific to the type of the adaptee.
        /// </summary>
        /// <param name="codeGenerationHelper">The <see cref="ICodeGenerationHelper" />.</param>
        /// <param name="objectAdapter">The adapter.</param>
        /// <param name="propertyName">The name portion of the field's name.</param>
        /// <param name="fieldName">The name of the field that contains the getter method.</param>
        protected virtual void CreateAdapterProperty(ICodeGenerationHelper codeGenerationHelper, IObjectCFAdapter objectAdapter, string propertyName, string fieldName)
        {
            // The adapter's runtime type is used both as the property type and as the generic type
            // argument of the getter call.
            var type = objectAdapter.GetType();

            var thisReferenceExpression = new CodeThisReferenceExpression();

            var getGenericInstanceExpression = new CodePropertyReferenceExpression(thisReferenceExpression, nameof(ScreenAdapterBase.GenericInstance));
            var getGenericInstanceExpressionMethodeRef = new CodeTypeReference(type);

            var getGenericInstanceMethodRef = new CodeMethodReferenceExpression(getGenericInstanceExpression, nameof(IScreenAdapterIoc.GetIoCImplementation), getGenericInstanceExpressionMethodeRef);
            var getGenericInstanceMethodParameter = new CodeFieldReferenceExpression(thisReferenceExpression, fieldName);
            // The generated getter reads return
            // this.GenericInstance.GetIoCImplementation<AdapterType>(this.<fieldName>).
            var getReturnStatement = new CodeMethodReturnStatement(new CodeMethodInvokeExpression(getGenericInstanceMethodRef, getGenericInstanceMethodParameter));

            var publicAccessibleAdapter = objectAdapter as IPublicAccessibleAdapter;

            // A setter is never generated, because the default CodeAssignStatement passed is null.
            // Public visibility needs both the IPublicAccessibleAdapter interface and
            // IsPublicAccessible; otherwise the helper's default attributes apply.
            if (publicAccessibleAdapter != null && publicAccessibleAdapter.IsPublicAccessible)
            {
                codeGenerationHelper.AddProperty(type, propertyName, getReturnStatement, default(CodeAssignStatement), CONST_PublicPropertyAttributes);
            }
            else
            {
                codeGenerationHelper.AddProperty(type, propertyName, getReturnStatement, default(CodeAssignStatement));
            }
        }

        /// <summary>
        /// Creates a simple property that returns a field.
        /// </summary>
        /// <param name="codeGenerationHelper">The <see cref="ICodeGenerationHelper" />.</param>
        /// <param name="adaptedObject">The adaptee.</param>
        /// <param name="propertyName">The name portion of the field's name.</param>
        /// <param name="fieldName">The name of the field that contains the getter method.</param>
        protected virtual void CreateStandardProperty(ICodeGenerationHelper codeGenerationHelper, object adaptedObject, string propertyName, string fieldName)
        {
            // The property type is the runtime type of the adapted object, not the declared type
            // of its field.
            codeGenerationHelper.AddProperty(adaptedObject.GetType(), propertyName, fieldName);
        }

        /// <summary>
        /// Iterates over the event descriptors and adds add and remove methods to the full designer object for handling those events.
        /// </summary>
        /// <param name="manager">The serialization manager.</param>
        /// <param name="codeGenerationHelper">The code generation helper.</param>
        /// <param name="eventObject">The eventObject that is being serialized.</param>
        /// <param name="propertyName">The property that provides the getter to the eventObject.</param>
        protected void AddEventDeclarations(IDesignerSerializationManager manager, ICodeGenerationHelper codeGenerationHelper, object eventObject, string propertyName)
        {
            // One declaration is added for each event the script service reports as hooked up on
            // the script object. The handler name is resolved from the original event object,
            // while the declared type is the script object's runtime type.
            var eventService = GetEventService(manager);
            var scriptObject = eventService.GetScriptObject(eventObject);
            foreach (EventDescriptor eventDescriptor in eventService.GetHookedUpEvents(scriptObject))
            {
                var eventHandlerMethodName = eventService.GetEventHandlerName(eventObject, eventDescriptor);
                codeGenerationHelper.AddEventDeclaration(propertyName, scriptObject.GetType(), eventDescriptor.Name, eventHandlerMethodName);
            }
        }

        private static IScriptEventService GetEventService(IServiceProvider serviceProvider)
        {
            // The as-cast gives null when the provider has no IScriptEventService registered.
            var service = serviceProvider.GetService(typeof(IScriptEventService)) as IScriptEventService;
            return service;
        }

        /// <summary>
        /// The field holding the language the multi language manager last applied, named like
        /// the states field: the type name prefixed with "MultiLanguageManager".
        /// </summary>
        internal static string GetMultiLanguageManagerFieldName(ICompileUnitGenerator compileUnitGenerator)
        {
            return $"MultiLanguageManager{compileUnitGenerator.CodeTypeDeclaration.Name}";
        }

        /// <summary>
        /// Same name as GetMultiLanguageManagerFieldName but prefixed with "this.", for use inside
        /// snippet text. Both must keep the same format to refer to the same field.
        /// </summary>
        internal static string GetMultiLanguageManagerFieldReference(ICodeGenerationHelper codeGenerationHelper)
        {
            return $"this.MultiLanguageManager{codeGenerationHelper.CodeTypeDeclaration.Name}";
        }
    }
}
