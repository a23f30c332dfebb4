/*
 * Turns the actions configured on designer objects into CodeDOM. For each action it builds a
 * private handler method taking (object sender, EventArgs e), wires that method to the object's
 * event in InitializeComponent, and fills the handler body with statements that call the action
 * method. The public AddActions entry points feed the private AddActions, which settles the event
 * name and its declaring type (remapped on Windows CE targets unless the type opts out).
 * AddCodeToInvokeAction then recurses through condition and multi actions down to
 * AddCodeToInvokeActionInternal, which builds the call target, the argument list, an optional
 * audit trail call and the final method call. Services come from ServiceContainerCF, some through
 * lazy wrappers held in static fields.
 */
using Core.Api.Actions.Interfaces;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.CodeGenerationUtilities;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Xaml.Converter;
using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Bindings;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using IAction = Core.Api.Actions.Interfaces.IAction;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Extension class of ICodeGenerationHelper
    /// </summary>
    public static partial class CodeGenerationHelperExtensions
    {
        /// <summary>
        /// Parameter names of every generated handler method. CreateEventDelegateMethod declares
        /// them as (object sender, EventArgs e), and the generated adapter code refers to the event
        /// args by the literal "e", so these have to stay in step.
        /// </summary>
        private const string eventArgsName = "e";
        private const string senderName = "sender";
        private const string senderAdapterName = "senderAdapter";
        // No code shows these two values, so each stands as its own name.
        private const string StaticScreenCodeAccessPostfix = "StaticScreenCodeAccessPostfix";
        private const string CodePrefix = "CodePrefix";

        /// <summary>
        /// Looked up again on each access through GetServiceSafe; the private AddActions treats a
        /// null result as a reason to generate nothing for any action.
        /// </summary>
        private static IEventMapperService EventMapperService
        {
            get
            {
                return ServiceContainerCF.GetServiceSafe<IEventMapperService>();
            }
        }

        /// <summary>
        /// Read fresh on each access and dereferenced directly, unlike EventMapperService, so a
        /// missing target service fails here. It only decides whether Windows CE event remapping
        /// applies.
        /// </summary>
        private static Core.Api.ProjectTarget.ITarget CurrentTarget
        {
            get
            {
                return ServiceContainerCF.GetService<Core.Api.ProjectTarget.ITargetService>().CurrentTarget;
            }
        }

        /// <summary>
        /// Resolved through a lazy wrapper and read only by GetBoundDataItemName, where a null
        /// binder yields an empty name.
        /// </summary>
        private static readonly ILazy<IPropertyBinderFactory> propertyBinderFactorySvc = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();

        /// <summary>
        /// May be null; IsAuditTrailToBeSuppressed checks both this value and its AuditTrail before
        /// it reads the suppressed action names.
        /// </summary>
        private static IAuditTrailService AuditTrailService
        {
            get { return auditTrailSvc.Value; }
        }
        private static readonly ILazy<IAuditTrailService> auditTrailSvc = ServiceContainerCF.GetServiceLazy<IAuditTrailService>();

        /// <summary>
        /// Adds actions
        /// </summary>
        /// <param name="codeGenerationHelper">ICodeGenerationHelper to work with</param>
        /// <param name="objectName">object name</param>
        /// <param name="actionObject">actionObject</param>
        /// <param name="actions">Actions</param>
        [DebuggerStepThrough]
        public static void AddActions(this ICodeGenerationHelper codeGenerationHelper,
            string objectName, object actionObject, ActionList actions)
        {
            // Passing null as the property path selects the private overload and attaches the
            // handler directly to the named field, not to an object below it.
            AddActions(codeGenerationHelper, objectName, actionObject, actions, null);
        }

        /// <summary>
        /// Adds actions
        /// </summary>
        /// <param name="codeGenerationHelper">ICodeGenerationHelper to work with</param>
        /// <param name="objectName">object name</param>
        /// <param name="actionObject">actionObject</param>
        public static void AddActions(this ICodeGenerationHelper codeGenerationHelper,
            string objectName, object actionObject)
        {
            // A container supplies several action groups, each with its own target object, action
            // list and property path. A plain object has a single list read through
            // ActionLinkHelper.
            IActionContainer actionContainer = actionObject as IActionContainer;

            if (actionContainer != null)
            {
                // Each supplier's handler is attached to the object reached by walking its
                // property path below objectName. For example, "button1" with path "Style.Border"
                // makes AddEventDeclaration attach to this.button1.Style.Border.
                foreach (IActionSupplierInfo actionInfo in actionContainer.GetActions())
                    AddActions(codeGenerationHelper, objectName, actionInfo.TargetObject, actionInfo.Actions, actionInfo.PropertyPath);
            }
            else
            {
                var actionList = ActionLinkHelper.GetActionList(actionObject);

                // Objects without a linked action list produce no code.
                if (actionList == null) return;

                AddActions(codeGenerationHelper, objectName, actionObject, actionList);
            }
        }

        private static void AddActions(ICodeGenerationHelper codeGenerationHelper,
            string objectName, object actionObject, ActionList actions, string propertyPath = null)
        {
            // Without an event mapper service the whole list is skipped, on every target platform.
            if (EventMapperService == null)
                return;

            foreach (var action in actions)
            {
                // destinationType starts as the sender's own type and only changes when Windows CE
                // remapping succeeds. The event name starts as the one stored in the action's
                // method info.
                Type sourceType = actionObject.GetType();
                string eventMappedName = action.ActionMethodInfo.EventName;
                Type destinationType = sourceType;
                // Type.GetInterface(string) matches by interface name, so any implemented
                // interface with that name exempts the type from remapping.
                bool lacksInterface = sourceType.GetInterface("IEventMappingExcluded") == null;

                // On Windows CE targets the event and its declaring type are replaced by mapped
                // ones. If no mapping is found, the action is skipped entirely, so no handler,
                // wiring or body is emitted for it.
                if (CurrentTarget.Id == TargetPlatform.WindowsCE && lacksInterface)
                {
                    if (!TryGetEventMapping(sourceType, ref destinationType, ref eventMappedName, EventMapperService))
                        continue;
                }

                // The name is computed here and again inside CreateEventDelegateMethod from the
                // same inputs, so the attach statement and the method agree. The body statements
                // are written into createEventDelegateMethod.Statements after the method has been
                // handed to AddMethod.
                string createEventDelegatemethodName = CreateEventDelegateMethodName(objectName, action, propertyPath);
                CodeMemberMethod createEventDelegateMethod = CreateEventDelegateMethod(objectName, action, propertyPath);
                AddEventDeclaration(codeGenerationHelper, objectName, destinationType, eventMappedName, createEventDelegatemethodName, propertyPath);
                codeGenerationHelper.AddMethod(createEventDelegateMethod);
                AddCodeToInvokeAction(codeGenerationHelper, action, objectName, destinationType, eventMappedName, actionObject, createEventDelegateMethod.Statements);
            }
        }

        private static void AddCodeToInvokeAction(ICodeGenerationHelper codeGenerationHelper, IAction action,
            string objectName, Type senderType, string eventMappedName, object senderObject, CodeStatementCollection statementCollection)
        {
            // Composite actions recurse. Condition actions push their children into the true
            // branch of a new if statement, and multi actions write their children into the same
            // collection in order, so nesting of any depth ends in AddCodeToInvokeActionInternal.
            if (action is IConditionAction conditionAction)
            {
                AddCodeToInvokeConditionActions(codeGenerationHelper, conditionAction, objectName, senderType, eventMappedName, senderObject, statementCollection);
                return;
            }
            if (action is IMultiAction multiAction)
            {
                AddCodeToInvokeMultiAction(codeGenerationHelper, multiAction, objectName, senderType, eventMappedName, senderObject, statementCollection);
                return;
            }
            AddCodeToInvokeActionInternal(codeGenerationHelper, action, objectName, senderType, eventMappedName, senderObject, statementCollection);
        }

        private static void AddCodeToInvokeMultiAction(ICodeGenerationHelper codeGenerationHelper, IMultiAction multiAction,
            string objectName, Type senderType, string eventMappedName, object senderObject, CodeStatementCollection statementCollection)
        {
            // Children are emitted in list order into the same collection, so the generated
            // handler calls them one after another.
            foreach (var action in multiAction.Actions)
            {
                AddCodeToInvokeAction(codeGenerationHelper, action, objectName, senderType, eventMappedName, senderObject, statementCollection);
            }
        }

        private static void AddCodeToInvokeConditionActions(ICodeGenerationHelper codeGenerationHelper, IConditionAction conditionActions,
            string objectName, Type senderType, string eventMappedName, object senderObject, CodeStatementCollection statementCollection)
        {
            // Condition actions are only honoured on global data items. For any other sender,
            // neither the condition nor any of its child actions is emitted.
            IGlobalDataItem globalDataItem = senderObject as IGlobalDataItem;
            if (globalDataItem == null) return;

            // Either the true branch of the new if statement or, for the no-condition case, the
            // outer collection itself.
            CodeStatementCollection trueStatementCollection = AddCodeConditionStatement(conditionActions, statementCollection, globalDataItem);

            foreach (var action in conditionActions.Actions)
            {
                AddCodeToInvokeAction(codeGenerationHelper, action, objectName, senderType, eventMappedName, senderObject, trueStatementCollection);
            }
        }

        /// <summary>
        /// Adds code conditional statement of action
        /// </summary>
        /// <param name="conditionAction">condition action</param>
        /// <param name="defaultCondStatements">Conditional statements</param>
        /// <param name="item">bool type data item</param>
        /// <returns>Conditioned CodeStatememntCollection</returns>
        private static CodeStatementCollection AddCodeConditionStatement(IConditionAction conditionAction,
            CodeStatementCollection defaultCondStatements, IGlobalDataItem item)
        {
            // The Modulus operator is treated as having no condition: the outer collection is
            // returned and no if statement is added, so child actions run unconditionally.
            if (conditionAction.ConditionOperator == CodeBinaryOperatorType.Modulus)
            {
                return defaultCondStatements;
            }

            // The left operand is emitted as the raw text "_globalDataItem." followed by the
            // item's full name. For example, FullName "Line1.Speed" gives
            // _globalDataItem.Line1.Speed.
            CodeExpression firstCondParameter = new CodeTypeReferenceExpression(
                string.Format("{0}.{1}", "_globalDataItem", item.FullName));

            // The condition value is emitted verbatim as a variable reference, so a stored value
            // of 5 appears as 5 and text appears without quotes.
            CodeExpression secondCondParameter = new CodeVariableReferenceExpression(conditionAction.ConditionValue);

            Type conditionType = item.GlobalDataTypeOrDataTypeIfDefault.ConvertFromBEDATATYPE();

            // For bool and string items the right operand is wrapped in a Convert.ChangeType cast.
            // For example, a bool item with value true gives (bool)Convert.ChangeType(true,
            // typeof(bool), _formatProvider).
            if (conditionType == typeof(bool) || conditionType == typeof(string))
            {
                secondCondParameter = CreateVariableCast(conditionType, secondCondParameter);
            }

            // The true branch starts empty; callers fill it through the returned TrueStatements
            // collection.
            CodeConditionStatement condAction = new CodeConditionStatement(
                new CodeBinaryOperatorExpression(firstCondParameter, conditionAction.ConditionOperator, secondCondParameter)
                , new CodeStatement[0]);

            defaultCondStatements.Add(condAction);

            return condAction.TrueStatements;
        }

        /// <summary>
        /// Emits (T)Convert.ChangeType(expression, typeof(T), _formatProvider). _formatProvider is
        /// written only as a name, so it must resolve in the generated class.
        /// </summary>
        private static CodeExpression CreateVariableCast(Type conditionType, CodeExpression expression)
        {
            var castType = new CodeTypeReference(conditionType);
            var convertClassType = new CodeTypeReferenceExpression(typeof(Convert));
            var codeMethodReferenceExpression = new CodeMethodReferenceExpression(convertClassType,
                "ChangeType");
            var codeExpressions = new CodeExpression[3];
            codeExpressions[0] = expression;
            codeExpressions[1] = new CodeTypeOfExpression(new CodeTypeReference(conditionType));
            codeExpressions[2] = new CodeArgumentReferenceExpression("_formatProvider");

            var changeTypeExpression =
                new CodeMethodInvokeExpression(codeMethodReferenceExpression,
                    codeExpressions);
            return new CodeCastExpression(castType, changeTypeExpression);
        }

        private static bool TryGetEventMapping(Type sourceType, ref Type destinationType, ref string eventMappedName,
            IEventMapperService eventMapperService)
        {
            // The event is looked up through TypeDescriptor by the action's event name. If the
            // sender type has no such event, the action is skipped.
            EventDescriptor evt = TypeDescriptor.GetEvents(sourceType)[eventMappedName];
            if (evt == null)
            {
                return false;
            }

            // On a false result after this line the ref arguments may already be partly updated.
            // The caller then skips the action, so those values are discarded.
            eventMappedName = eventMapperService.GetMappedEvent(sourceType, evt);
            if (string.IsNullOrEmpty(eventMappedName))
            {
                return false;
            }

            var converter = new XamlConverter();

            // The mapped type is the one AddEventDeclaration later searches for the mapped event
            // by reflection.
            destinationType = converter.GetMappedType(sourceType);
            if (destinationType == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Generates Action call method and adds it to CodeStatementCollection
        /// </summary>
        private static void AddCodeToInvokeActionInternal(ICodeGenerationHelper codeGenerationHelper, IAction action,
            string objectName, Type senderType, string eventMappedName, object senderObject, CodeStatementCollection methodStatements)
        {
            // Invalid method info produces no statements, not even the audit trail call.
            if (!action.ActionMethodInfo.IsValid)
            {
                return;
            }

            // A null target (an MDI container action whose sender is bound to no data item) skips
            // the whole action, including its audit trail call.
            var senderExpression = GetSenderExpression(action, senderObject);
            if (senderExpression == null)
            {
                return;
            }

            // The guard is chosen by comparing the event name with these two strings. When either
            // matches, the handler first emits if (this.ExecuteGeneratedActionMethodSafe(...))
            // return;, so it can stop before any later statement runs.
            if (eventMappedName == "KeyEventArgs" || eventMappedName == "MouseEventArgs")
            {
                AddTryCatch(methodStatements);
            }

            // The argument list is built before the recipe step because AddRecipeFieldNameCode
            // receives it. The expression it returns is later passed to the audit trail call.
            var parameterExpressions = GetParameterExpressionsListOfActionMethod(action);
            var paramExpRecipeFieldName = default(CodeExpression);
            if (RecipeCodeGenerationHelperExtensions.IsRecipeFieldNameParameterRequired(action))
            {
                paramExpRecipeFieldName = RecipeCodeGenerationHelperExtensions.AddRecipeFieldNameCode(action, methodStatements, senderExpression, parameterExpressions);
            }

            // The audit trail call is emitted before the action call, after the guard and any
            // recipe code, so the log entry precedes the invocation in the generated handler.
            AddCodeToFillLogDataItemParameters(codeGenerationHelper, objectName, senderType, eventMappedName, senderObject, paramExpRecipeFieldName, action, methodStatements);

            // Emitted once per action, however many parameters are script objects. The adapter
            // variable is filled from the handler's e argument before the action call reads it.
            if (action.ActionMethodInfo.ActionParameterInfo.Any(ipInfo => typeof(IScriptObject).IsAssignableFrom(ipInfo.ParameterType)))
            {
                // object Parmater1_Adapter = null;
                methodStatements.Add(new CodeVariableDeclarationStatement(typeof(IObjectCFAdapter).FullName,
                    ParameterAndReturnNames.ParameterNames.adapter.ToString(), new CodePrimitiveExpression(null)));

                // this.AddParameterAdapter(e, out Parmater1_Adapter);
                methodStatements.Add(new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "AddParameterAdapter"),
                    string.Empty,
                    new CodeVariableReferenceExpression("e"),
                    new CodeDirectionExpression(FieldDirection.Out, new CodeVariableReferenceExpression(ParameterAndReturnNames.ParameterNames.adapter.ToString()))));
            }

            // Custom actions, and MDI container actions bound to a local property, get two
            // trailing arguments: this and the class name as a string literal. These follow every
            // argument from the parameter infos.
            if (IsParameterCodeExpressionRequired(action, senderObject))
            {
                var actionInMethodName = GetActionMethodClassName(codeGenerationHelper, action.ActionMethodInfo);
                // For an MDI container action, GetActionMethodClassName returns the method info's
                // ObjectName. When that is empty, the name of the sender's bound data item is
                // used.
                if (string.IsNullOrEmpty(actionInMethodName) && action.ActionMethodInfo.ReferenceType == ReferenceType.MdiContainer)
                {
                    actionInMethodName = GetBoundDataItemName(senderObject);
                }
                parameterExpressions.Add(new CodeThisReferenceExpression());
                parameterExpressions.Add(new CodePrimitiveExpression(actionInMethodName));
            }

            // The final statement is target.MethodName(args...), where the target comes from
            // GetSenderExpression and the name is the action method info's Name.
            var codeMethodInvokeExpression =
                new CodeMethodInvokeExpression(senderExpression, action.ActionMethodInfo.Name,
                    parameterExpressions.ToArray());
            methodStatements.Add(codeMethodInvokeExpression);
        }

        private static void AddTryCatch(CodeStatementCollection statementCollection)
        {
            // The two snippets are inserted as raw text arguments. The statement returns from the
            // handler when ExecuteGeneratedActionMethodSafe returns true and continues otherwise;
            // no try or catch block is generated here.
            CodeExpression[] expression = new CodeExpression[2]
            {
                new CodeSnippetExpression("System.Diagnostics.DebuggerNonUserCodeAttribute()"),
                new CodeSnippetExpression("System.CodeDom.Compiler.GeneratedCodeAttribute(\"Tools.ToolsIde")
            };

            CodeMethodInvokeExpression invokeExpression = new CodeMethodInvokeExpression(
                new CodeMethodReferenceExpression(new CodeThisReferenceExpression(), "ExecuteGeneratedActionMethodSafe"), expression);
            CodeStatement[] trueStatements = new CodeStatement[1]
            {
                new CodeMethodReturnStatement()
            };
            CodeConditionStatement conditionStatement = new CodeConditionStatement(invokeExpression, trueStatements);

            statementCollection.Add(conditionStatement);
        }

        private static void AddCodeToFillLogDataItemParameters(ICodeGenerationHelper codeGenerationHelper, String objectName,
            Type senderType, string eventMappedName, object senderObject, CodeExpression paramExpRecipeFieldName,
            Core.Api.Actions.Interfaces.IAction action, CodeStatementCollection statementCollection)
        {
            string actionName = action.Name;
            // Suppression is decided from attributes on the sender type and the event, and from
            // the service's list of suppressed action names.
            if (IsAuditTrailToBeSuppressed(senderType, eventMappedName, actionName))
                return;

            string auditTrailDescription = string.Empty;

            // Only FrameworkElement senders can carry an audit trail description; every other
            // sender logs an empty string.
            var frameworkElement = senderObject as FrameworkElement;
            if (frameworkElement != null)
            {
                auditTrailDescription = AuditTrailProperties.GetAuditTrailDescription(frameworkElement);
            }

            IActionMethodInfo actionMethodInfo = action.ActionMethodInfo;
            string actionInMethodName = GetActionMethodClassName(codeGenerationHelper, actionMethodInfo);

            CodeMethodInvokeExpression methodLog;

            // Without explicit audit trail, a static
            // AuditTrailManager.AuditTrail.LogActionAsString call is built. With it, the target
            // object's own PenDataLog-prefixed method is called; for example, method "Open" gives
            // PenDataLogOpen(objectName, event, action, description).
            if (!actionMethodInfo.ExplicitAuditTrail)
            {
                // The object path is a fallback fifth argument used only when no recipe field
                // expression exists. If both are missing, the call has five arguments instead of
                // six.
                if (paramExpRecipeFieldName == null && !string.IsNullOrEmpty(actionMethodInfo.ObjectPath))
                    paramExpRecipeFieldName = new CodePrimitiveExpression(actionMethodInfo.ObjectPath);

                var paramList =
                    from CodeExpression expression in CreateAuditTrailPopertyList(objectName, eventMappedName, actionName, actionInMethodName, paramExpRecipeFieldName, auditTrailDescription)
                    select expression;

                var methodLogExp = new CodePropertyReferenceExpression(new CodeTypeReferenceExpression("AuditTrailManager"), "AuditTrail");
                methodLog = new CodeMethodInvokeExpression(methodLogExp, "LogActionAsString", paramList.ToArray());
            }
            else
            {
                var methodArgs = new CodeExpression[]
                {
                    new CodePrimitiveExpression(objectName),
                    new CodePrimitiveExpression(eventMappedName),
                    new CodePrimitiveExpression(actionName),
                    new CodePrimitiveExpression(auditTrailDescription)
                };
                // The target is built again from the same inputs as the action call, so the log
                // method and the action method are called on the same object expression.
                methodLog = new CodeMethodInvokeExpression(GetSenderExpression(action, senderObject), "PenDataLog" + actionMethodInfo.Name, methodArgs);
            }

            statementCollection.Add(methodLog);
        }

        /// <summary>
        /// Gets the parameter list for every apect
        /// </summary>
        /// <param name="objectName">ObjectName</param>
        /// <param name="eventMappedName">Event mapped name</param>
        /// <param name="actionName">Action name</param>
        /// <param name="actionInMethodName">Action in Method Name</param>
        /// <param name="strRecipeFieldExp">Recipe Fieldname</param>
        /// <param name="auditTrailDescription">AuditTrail Description</param>
        /// <returns></returns>
        private static IEnumerable<CodeExpression> CreateAuditTrailPopertyList(string objectName, string eventMappedName, string actionName, string actionInMethodName, CodeExpression strRecipeFieldExp,
            string auditTrailDescription)
        {

            // The order here is the argument order of the generated call. The optional recipe or
            // object path expression goes between the class name and the description.
            yield return new CodePrimitiveExpression(objectName);
            yield return new CodePrimitiveExpression(eventMappedName);
            yield return new CodePrimitiveExpression(actionName);
            yield return new CodePrimitiveExpression(actionInMethodName);
            if (strRecipeFieldExp != null)
                yield return strRecipeFieldExp;
            yield return new CodePrimitiveExpression(auditTrailDescription);
        }

        /// <summary>
        /// This method gets the Action Method name.
        /// Returns an empty string for CoreCF actions and
        /// the CodeTypeDeclaration name for application actions.
        /// </summary>
        private static string GetActionMethodClassName(ICodeGenerationHelper codeGenerationHelper, IActionMethodInfo actionMethodInfo)
        {
            // Any other reference type, such as Screen, Custom, FunctionKey or MdiContainer,
            // returns the method info's ObjectName, which may be empty.
            if (actionMethodInfo.ReferenceType == ReferenceType.CoreCF)
                return string.Empty;

            if (actionMethodInfo.ReferenceType == ReferenceType.Application)
                return codeGenerationHelper.CodeTypeDeclaration.Name;

            return actionMethodInfo.ObjectName;
        }

        /// <summary>
        /// Checks whether the owner and its name are to be added to the parameter list of the action method.
        /// </summary>
        /// <param name="action">The Action</param>
        /// <param name="senderObject">The sender object</param>
        /// <returns>True/False</returns>
        private static bool IsParameterCodeExpressionRequired(IAction action, object senderObject)
        {
            // Custom actions always take the extra arguments. MDI container actions take them only
            // when the sender is bound to a local property, and every other reference type never
            // does.
            if (action.ActionMethodInfo.ReferenceType != ReferenceType.Custom)
            {
                if (action.ActionMethodInfo.ReferenceType == ReferenceType.MdiContainer)
                    return IsBoundToLocalProperty(senderObject);

                return false;
            }

            return true;
        }

        private static CodeExpression GetSenderExpression(IAction action, object senderObject)
        {
            CodeExpression expression;

            // Except for Application, which calls on this, each case builds a type reference from
            // composed text. For example, a synchronous Screen action on "Screen1" gives
            // StaticScreenCodeAccessPostfix + "Screen1", and an asynchronous one adds CodePrefix
            // in front.
            switch (action.ActionMethodInfo.ReferenceType)
            {
                case ReferenceType.MdiContainer:

                    // The container is found through the sender's data binding. An unbound sender
                    // yields an empty name and a null result, which makes the caller skip the
                    // action.
                    var mdiContainerName = GetBoundDataItemName(senderObject);
                    if (string.IsNullOrEmpty(mdiContainerName))
                        return null;

                    // A local property binding refers to the name directly; any other binding
                    // prefixes it with StaticScreenCodeAccessPostfix.
                    var referenceName = IsBoundToLocalProperty(senderObject) ? mdiContainerName : StaticScreenCodeAccessPostfix + mdiContainerName;
                    expression = new CodeTypeReferenceExpression(referenceName);
                    break;

                case ReferenceType.Application:
                    expression = new CodeThisReferenceExpression();
                    break;

                case ReferenceType.Screen:
                    expression = new CodeTypeReferenceExpression((action.ActionMethodInfo.IsAsync ? CodePrefix : "") +
                        StaticScreenCodeAccessPostfix + action.ActionMethodInfo.ObjectName);
                    break;

                case ReferenceType.CoreCF:
                    // create statement i.e ServiceContainerCF.GetService<ScriptFileServiceCF>()
                    expression = new CodeTypeReferenceExpression(
                        typeof(ServiceContainerCF).FullName + StaticScreenCodeAccessPostfix + action.ActionMethodInfo.ObjectName);
                    break;

                case ReferenceType.FunctionKey:
                    string referencedName;
                    // A function key sender with a parent name indexes _functionKeys twice with
                    // that parent name and appends ObjectName directly to the result. Otherwise
                    // ObjectName alone is used.
                    if (senderObject is IFunctionKey && !string.IsNullOrEmpty(action.ActionMethodInfo.ObjectParentName))
                        referencedName = "_functionKeys[\"" + action.ActionMethodInfo.ObjectParentName + "\"][\"" + action.ActionMethodInfo.ObjectParentName + "\"]" + action.ActionMethodInfo.ObjectName;
                    else
                        referencedName = action.ActionMethodInfo.ObjectName;

                    // The async prefix is applied last, so it goes in front of the whole composed
                    // reference, including any _functionKeys indexing.
                    if (action.ActionMethodInfo.IsAsync)
                        referencedName = CodePrefix + referencedName;

                    expression = new CodeTypeReferenceExpression(referencedName);
                    break;

                case ReferenceType.Custom:
                    expression = new CodeTypeReferenceExpression(action.ActionMethodInfo.ObjectName);
                    break;

                default:
                    // Any other reference type throws, which stops generation for the whole
                    // AddActions call, not just for this action.
                    throw new ArgumentException("Action Reference type not supported");
            }

            // Every case that does not return early passes through the object path provider, which
            // may wrap the expression.
            return PassObjectPathProviderStatementExpression(expression, action.ActionMethodInfo);
        }

        /// <summary>
        /// Get parameter expression of the action method
        /// </summary>
        private static List<CodeExpression> GetParameterExpressionsListOfActionMethod(IAction action)
        {
            // Parameter infos are grouped by their nullable Position in ascending order. The null
            // group sorts first, so unpositioned arguments are appended in declaration order
            // before positioned groups are inserted. For example, A(null), B(null), C(0) gives [A,
            // B], then C is inserted at 0, giving [C, A, B].
            var parameterExpression = new List<CodeExpression>();

            foreach (var actionParameterInfoGroup in
                from IActionParameterInfo actionParameterInfo in action.ActionMethodInfo.ActionParameterInfo
                group actionParameterInfo by actionParameterInfo.Position into g
                orderby g.Key
                select g)
            {
                // Parameters whose expression is null are dropped, and a group left empty adds
                // nothing.
                var parameterStatements = (from IActionParameterInfo actionParameterInfo in actionParameterInfoGroup
                                           select CreateParameterCodeExpression(actionParameterInfo)).Where(param => param != null).ToList();

                if (!parameterStatements.Any())
                {
                    continue;
                }

                if (actionParameterInfoGroup.Key == null)
                {
                    parameterExpression.AddRange(parameterStatements);
                }
                else
                {
                    int? position = actionParameterInfoGroup.Key;
                    // The position must lie from 0 to one less than the number of declared
                    // parameter infos. It is then clamped to the current list length: with 3
                    // infos, position 2 and a list of 1, the group is appended at index 1.
                    if (position < 0 || position >= action.ActionMethodInfo.ActionParameterInfo.Count)
                    {
                        throw new ArgumentException(string.Format("In order to insert parameters at position {0}, the action {1} must have at least so many parameters.",
                            position,
                            string.Join("/", actionParameterInfoGroup.Select(x => x.ParameterName))));
                    }

                    if (position > parameterExpression.Count)
                    {
                        position = parameterExpression.Count;
                    }
                    parameterExpression.InsertRange(position.Value, parameterStatements);
                }
            }

            return parameterExpression;
        }

        /// <summary>
        /// Creates right parameter to pass to the action method.
        /// </summary>
        private static CodeExpression CreateParameterCodeExpression(IActionParameterInfo actionParameterInfo)
        {
            // A tag name takes precedence over any stored value. Script tag types get the data
            // item itself, local names get a property of this, and other global names get the
            // item's GlobalProperty.
            if (!string.IsNullOrWhiteSpace(actionParameterInfo.TagName))
            {
                // Check if we are looking for Either global data item, local data item or formula item. Both are derived from IScriptTag
                if (typeof(IScriptTag).IsAssignableFrom(actionParameterInfo.ParameterType))
                {
                    // Script tag parameters must name a global or formula item; a local item name
                    // throws and stops generation.
                    if (actionParameterInfo.TagName.StartsWith(Constants.LocalDataItemIntroducer))
                        throw new ArgumentException("Invalid script tag.");

                    return CreateCodeForGlobalOrFormulaDataItemAcess(actionParameterInfo.TagName);
                }

                if (actionParameterInfo.TagName.StartsWith(Constants.LocalDataItemIntroducer))
                {
                    // Local properties starts with @. Remove it:
                    return new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), actionParameterInfo.TagName.Substring(1));
                }

                // Global tag name stored in variable so find the value using property GlobalProperty
                return new CodePropertyReferenceExpression(CreateCodeForGlobalOrFormulaDataItemAcess(actionParameterInfo.TagName), "GlobalProperty");
            }

            // Script objects are read from the adapter variable that AddCodeToInvokeActionInternal
            // declares for actions with such parameters.
            if (typeof(IScriptObject).IsAssignableFrom(actionParameterInfo.ParameterType))
            {
                // return adapter from function AddParameterAdapter or ScriptObject
                return new CodeCastExpression(typeof(IScriptObject), new CodeVariableReferenceExpression("__adapter__"));
            }

            // Primitive and string values become literals; a null string value becomes a null
            // literal.
            if (actionParameterInfo.ParameterType.IsPrimitive || actionParameterInfo.ParameterType == typeof(string))
                return new CodePrimitiveExpression(actionParameterInfo.Value);

            // A Point becomes new Point(X, Y). A null value returns null, so the parameter is
            // dropped from the argument list.
            if (actionParameterInfo.ParameterType == typeof(System.Drawing.Point))
            {
                if (actionParameterInfo.Value == null)
                    return null;

                return new CodeObjectCreateExpression(actionParameterInfo.ParameterType, new CodePrimitiveExpression(((System.Drawing.Point)actionParameterInfo.Value).X), new CodePrimitiveExpression(((System.Drawing.Point)actionParameterInfo.Value).Y));
            }
            // A VariantValue is unwrapped to its inner value; any other stored object is used as
            // is, and either one is emitted as a literal.
            if (actionParameterInfo.ParameterType == typeof(VariantValue))
            {
                object parameterObjectValue;
                var parameterValue = actionParameterInfo.Value as VariantValue;
                if (parameterValue != null)
                    parameterObjectValue = parameterValue.Value;
                else
                    parameterObjectValue = actionParameterInfo.Value;

                return new CodePrimitiveExpression(parameterObjectValue);
            }

            // Emitted as the type's ToString text followed by the value's name, for example
            // SomeNamespace.SomeEnum.Member.
            if (actionParameterInfo.ParameterType.IsEnum)
                return new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(actionParameterInfo.ParameterType.ToString()), actionParameterInfo.Value.ToString());

            // The CodeGenerationNull marker emits an explicit null literal that is kept in the
            // argument list, unlike a plain null value, which is dropped.
            if (actionParameterInfo.Value is CodeGenerationNull)
                return new CodePrimitiveExpression(null);

            // Any other non-null value becomes new T("text"), using the value's ToString output,
            // so the generated code relies on T having a constructor that takes one string.
            if (actionParameterInfo.Value != null)
            {
                var paramType = actionParameterInfo.ParameterType;

                return new CodeObjectCreateExpression(paramType, new CodePrimitiveExpression(actionParameterInfo.Value.ToString()));
            }

            // With no tag and no value, the parameter is omitted from the generated call.
            return null;
        }

        /// <summary>
        /// Used both to choose the MDI container target text and to decide whether the extra this
        /// and class name arguments are added.
        /// </summary>
        private static bool IsBoundToLocalProperty(object obj)
        {
            return GetBindingSourceDescription(obj) is LocalPropertyBindingSourceDescription;
        }

        private static BindingSourceDescription GetBindingSourceDescription(object obj)
        {
            // The binding is read through the design-time binder for the object's default
            // property. Anything that is not a DependencyObject, or has no binder, yields null and
            // counts as not locally bound.
            var dependencyObject = obj as DependencyObject;
            if (dependencyObject == null)
                return null;

            IDesignTimePropertyBinder propertyBinder = DesignTimePropertyBinderFactory.GetPropertyBinder(obj);
            if (propertyBinder == null)
                return null;

            return propertyBinder.GetBindingSourceDescription(obj, dependencyObject.GetDefaultProperty());
        }

        private static string GetBoundDataItemName(object obj)
        {
            // The runtime binder factory service resolves the name here, unlike
            // GetBindingSourceDescription, which uses the design-time binder.
            IPropertyBinder propertyBinder = propertyBinderFactorySvc.Value.GetPropertyBinder(obj);
            return propertyBinder != null ? propertyBinder.GetBoundDataItemName(obj) : string.Empty;
        }

        private static CodePropertyReferenceExpression CreateCodeForGlobalOrFormulaDataItemAcess(string dataItemName)
        {
            // Emits Globals.Tags.Instance.<dataItemName>, with the name inserted as written, dots
            // included.
            return new CodePropertyReferenceExpression(
                new CodePropertyReferenceExpression(
                    new CodeTypeReferenceExpression(string.Format("{0}.{1}", "Globals", "Tags")), "Instance"),
                dataItemName);
        }

        /// <summary>
        /// Hooks the handler method up to the event of the named field (or of the object at the property path
        /// below it) in InitializeComponent.
        /// </summary>
        public static void AddEventDeclaration(this ICodeGenerationHelper codeGenerationHelper, string objectName, Type objectType, string eventName, string eventHandlerMethodName, string propertyPath = null)
        {
            // The owner starts as this.objectName, and each dot-separated segment of the path adds
            // a property access. The result is a statement such as this.button1.Click += new
            // EventHandler(this._button1_Click_EventHandler) in InitializeComponent.
            CodeExpression eventOwner = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), objectName);
            if (!string.IsNullOrEmpty(propertyPath))
            {
                foreach (var propertyName in propertyPath.Split('.'))
                {
                    eventOwner = new CodePropertyReferenceExpression(eventOwner, propertyName);
                }
            }

            // The event is looked up on the possibly remapped type. If reflection finds no event
            // of that name, the delegate type falls back to EventHandler.
            EventInfo eventInfo = objectType.GetEvent(eventName);
            var handlerType = new CodeTypeReference(eventInfo != null ? eventInfo.EventHandlerType : typeof(EventHandler));
            codeGenerationHelper.AddCodeToInitializeComponent(new CodeAttachEventStatement(eventOwner, eventName,
                new CodeDelegateCreateExpression(handlerType, new CodeThisReferenceExpression(), eventHandlerMethodName)));
        }

        /// <summary>
        /// Creates the empty handler method (sender, e) that the action code is written into.
        /// </summary>
        private static CodeMemberMethod CreateEventDelegateMethod(string objectName, Core.Api.Actions.Interfaces.IAction action, string propertyPath = null)
        {
            // The signature is always (object, EventArgs), whatever the real event's argument
            // type; the body starts empty and is filled by AddCodeToInvokeAction.
            var method = new CodeMemberMethod
            {
                Name = CreateEventDelegateMethodName(objectName, action, propertyPath),
                Attributes = MemberAttributes.Private | MemberAttributes.Final,
                ReturnType = new CodeTypeReference(typeof(void))
            };
            method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(object), senderName));
            method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(EventArgs), eventArgsName));
            return method;
        }

        private static string CreateEventDelegateMethodName(string objectName, Core.Api.Actions.Interfaces.IAction action, string propertyPath = null)
        {
            // Only a null path selects the short form. For example, "button1" with
            // EventDeclaration "Click" gives _button1_Click_EventHandler, while a path adds its
            // cleaned text as a middle segment.
            if (propertyPath != null)
            {
                var nameCreationService = ServiceContainerCF.GetService<INameCreationService>();
                var adjustPath = nameCreationService.RemoveIllegalCharactersInName(propertyPath);

                return string.Format("_{0}_{1}_{2}_EventHandler", objectName, adjustPath, action.ActionMethodInfo.EventDeclaration);
            }
            return string.Format("_{0}_{1}_EventHandler", objectName, action.ActionMethodInfo.EventDeclaration);
        }

        /// <summary>
        /// Check whether AuditTrail should be Suppressed/ turned off for this action
        /// </summary>
        /// <param name="senderType">sender object type</param>
        /// <param name="eventName">Event Name</param>
        /// <param name="action">Name of the action</param>
        /// <returns></returns>
        private static bool IsAuditTrailToBeSuppressed(Type senderType, string eventName, string action)
        {
            // The checks run in order: an attribute on the sender type suppresses logging at once.
            // An event missing from the type then means no suppression, even if the action's name
            // is in the suppressed list. After that come the list of names and the event's own
            // attribute.
            if (!SuppressAuditTrailloggingIsEmpty(senderType.GetCustomAttributes(typeof(Peldevio.ApplicationFramework.Attributes.SuppressAuditTrailloggingAttribute), true)))
                return true;

            EventInfo eventInfo = senderType.GetEvent(eventName);
            if (eventInfo == null)
            {
                return false;
            }

            //Check whether the given action name is present in the suppressed log action list
            if (AuditTrailService != null)
            {
                if (AuditTrailService.AuditTrail != null)
                {
                    foreach (string notToLog in AuditTrailService.AuditTrail.SuppressedLogActionNameList)
                    {
                        if (notToLog == action)
                        {
                            return true;
                        }
                    }
                }
            }
            
            return !SuppressAuditTrailloggingIsEmpty(eventInfo.GetCustomAttributes(typeof(Peldevio.ApplicationFramework.Attributes.SuppressAuditTrailloggingAttribute), true));
        
        }

        private static bool SuppressAuditTrailloggingIsEmpty(object[] suppressAuditTrailLoggingAttributes)
        {
            // Counts as present only when exactly one attribute is found; none, or several, count
            // as empty.
            if (suppressAuditTrailLoggingAttributes != null && suppressAuditTrailLoggingAttributes.Length == 1)
                return false;

            return true;
        }

        private static CodeExpression PassObjectPathProviderStatementExpression(CodeExpression codeExpression, IActionMethodInfo actionMethodInfo)
        {
            // A new provider instance is created on each call, so providers keep no state between
            // actions.
            IActionObjectPathProvider objectPathProvider = GetActionObjectPathProviderObject(actionMethodInfo);
            return objectPathProvider.UsePathProvider(actionMethodInfo.ObjectName, actionMethodInfo.ObjectPath) ?
                objectPathProvider.CreateExpression(codeExpression, actionMethodInfo.ObjectName, actionMethodInfo.ObjectPath) : codeExpression;
        }

        private static IActionObjectPathProvider GetActionObjectPathProviderObject(IActionMethodInfo actionMethodInfo)
        {
            // A named provider type is resolved with throwOnError set, so a name that cannot be
            // resolved throws. Activator needs the type to have a public parameterless
            // constructor.
            return string.IsNullOrEmpty(actionMethodInfo.ObjectPathProvider) ?
                new DefaultActionObjectPathProvider() : (IActionObjectPathProvider)Activator.CreateInstance(Type.GetType(actionMethodInfo.ObjectPathProvider, true));
        }

    }
}
