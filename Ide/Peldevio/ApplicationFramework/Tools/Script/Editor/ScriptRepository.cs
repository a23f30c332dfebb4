/*
 * Filters the code-completion lists that the base C# repository builds for the script editor.
 * Members are kept or hidden by reflection: property access checks, namespace-prefix rules,
 * EditorBrowsable attributes on members and on method-invocation syntax nodes, and the current
 * target platform. A type that carries IntellisenseTypeAttribute has its replacement type's
 * members listed instead. Default assemblies are extended with libraries named in resource
 * strings. The namespaces exported by project-referenced assemblies are collected lazily on first
 * need and kept for the repository's lifetime; they decide whether main-assembly members stay
 * visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.ProjectTarget;
using System.IO;
using Core.Api.Utilities;
using QWhale.Syntax;
using QWhale.Syntax.CodeCompletion;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public class ScriptRepository : CsRepository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (ScriptRepository));
        private readonly ILazy<ITargetService> targetService;
        private readonly ILazy<IProjectManager> projectManager;
        /// <summary>
        /// Built on first access only, which reads projectManager.Value.Project, so a project must
        /// be loaded by the time the first main-assembly member is checked.
        /// </summary>
        private readonly Lazy<HashSet<string>> namespacesToLookInto;

        /// <summary>
        /// Resolves both services lazily from the service container so they are fetched only when
        /// first used.
        /// </summary>
        public ScriptRepository(bool caseSensitive, ISyntaxTree syntaxTree) : this(caseSensitive, syntaxTree, ServiceContainerCF.GetServiceLazy<ITargetService>(), ServiceContainerCF.GetServiceLazy <IProjectManager>())
        {
        }

        public ScriptRepository(bool caseSensitive, ISyntaxTree syntaxTree, ILazy<ITargetService> targetService, ILazy<IProjectManager> projectManager) : base(caseSensitive, syntaxTree)
        {
            this.targetService = targetService;
            this.projectManager = projectManager;
            namespacesToLookInto = new Lazy<HashSet<string> >(() => NamespacesAccessibleInProject());
        }

        protected override void FillMember(IListMembers members, ISyntaxNode node, string filter, CodeCompletionScope scope)
        {
            // A node inside a method invocation whose EditorBrowsable attribute is anything other
            // than Always contributes nothing.
            if(IsEditorBrowsable(node)==false) return;

            base.FillMember(members, node, filter, scope);
        }

        protected override bool IsScopeValid(CodeCompletionScope scope, ISyntaxNode node)
        {
            // For an invocation whose Arg0 names AnimationProcedureScope or OnClickScope while the
            // current scope lacks that flag, the scope is rejected before the base check runs.
            if (node.NodeType == (int) NetNodeType.MethodInvocation)
            {
                if (HasParticularScopeAttribute(CodeCompletionScope.AnimationProcedureScope, node, scope) ||
                    HasParticularScopeAttribute(CodeCompletionScope.OnClickScope, node, scope))
                    return false;
            }

            return base.IsScopeValid(scope, node);
        }

        protected override void FillTypeMembers(IListMembers members, Type type, CodeCompletionScope scope)
        {
            // A null result means the type has no replacement, so the original type is listed.
            Type t = GetReplacedType(type);
            if (t != null)
                type = t;

            base.FillTypeMembers(members, type, scope);
        }

        private static Type GetReplacedType(Type type)
        {
            // SingleOrDefault throws InvalidOperationException if the type carries more than one
            // IntellisenseTypeAttribute; inherited attributes are ignored.
            var intellisenseTypeAttribute = type.GetCustomAttributes(typeof(IntellisenseTypeAttribute), false).SingleOrDefault() as IntellisenseTypeAttribute;
            if (intellisenseTypeAttribute == null)
                return null;

            return intellisenseTypeAttribute.ReplacementType;
        }

        protected override void FillMember(IListMembers members, MemberInfo info, string name, CodeCompletionScope scope)
        {
            if (info == null)
                return;

            if (IsPublicMember(info) == false)
                return;

            if(IsUnreferencedMainAssemblyMember(info))
                return;

            if(IsComponentInterfaceMember(info))
                return;

            // Members outside the UI namespace whose type namespace starts with the
            // ExcludeHasFullUserOptionsEditor prefix, and that are not marked EditorBrowsable
            // Always, fall into the first branch. There they are hidden on Windows targets, hidden
            // under the PropertyEditorBrowsableDefault prefix, and kept only under the base
            // prefix. Example: WindowsCE target, no attribute, base prefix, not the property
            // prefix gives a shown member. Every other member is shown only if it has no
            // EditorBrowsable attribute or one set to Always.
            if (IsTypeFromUIAssembly(info) == false &&
                ((ExcludeHasFullUserOptionsEditor(info) && IsPropertyOfEditorBrowsableDefault(info, EditorBrowsableState.Always) == false) || IsComponentInterfaceMember(info)))
            {
                if (CurrentTarget.Id == TargetPlatform.Windows)
                    return;

                if (IsPropertyOfEditorBrowsableDefault(info))
                    return;

                if (IsTypeFromBaseAssembly(info) == false)
                    return;
            }
            else if(IsEditorBrowsableOrIgnored(info) == false)
                return;

            // A FileNotFoundException raised while the base fills the member only logs a warning
            // and skips this member, so the rest of the list is still built.
            try
            {
                base.FillMember(members, info, name, scope);
            }
            catch (FileNotFoundException ex)
            {
                Log.Warn(string.Format(ScriptResources.BindingMarkersFailed, info.DeclaringType, info.Name, ex.GetNestedMessageTexts()));
            }
        }
        
        protected override void FillBaseTypeMembers(IListMembers members, IList<ISyntaxNode> types, ISyntaxNode node, string filter, CodeCompletionScope scope, ref int selIndex)
        {
            // The node-level EditorBrowsable check applies only when the scope has no
            // InvocationScope bit.
            if ((scope & CodeCompletionScope.InvocationScope) == 0)
            {
                if(IsEditorBrowsable(node) == false) return;                
            }
            
            base.FillBaseTypeMembers(members, types, node, filter, scope, ref selIndex);
        }

        protected override bool IsPublicMember(MemberInfo member)
        {
            try
            {
                if (member is PropertyInfo)
                {
                    // A property counts as public only if its reflected type exposes a public
                    // instance property of that name; public static properties therefore fail this
                    // test. AmbiguousMatchException, as from overloaded indexers, is swallowed and
                    // yields false.
                    return (member.ReflectedType.GetProperty(member.Name, BindingFlags.Public | BindingFlags.Instance) != null);
                }
                else
                    return (base.IsPublicMember(member));
            }
            catch (Exception)
            { }
            return false;
        }
        
        protected override bool IsProtectedMember(MemberInfo member)
        {
            PropertyInfo getAccessMethod;
            try
            {
                if (member is PropertyInfo)
                {
                    // Looks for a public instance property first, then a non-public one; finding
                    // either returns true, and any reflection exception yields false.
                    getAccessMethod = member.ReflectedType.GetProperty(member.Name, BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
                    if (getAccessMethod == null)
                        getAccessMethod = member.ReflectedType.GetProperty(member.Name, BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic);
                    if (getAccessMethod == null)
                        return (false);
                    return (getAccessMethod != null);
                }
                else
                    return (base.IsProtectedMember(member));
            }
            catch (Exception)
            { }
            return false;
        }

        protected override bool IsPrivateMember(MemberInfo member)
        {
            try
            {
                if (member is PropertyInfo)
                {
                    // True when a non-public instance property with this name exists; exceptions
                    // yield false.
                    return (member.ReflectedType.GetProperty(member.Name, BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic) != null);
                }
                else
                    return (base.IsPrivateMember(member));
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// Returns true only when an attribute named Arg0 has a value equal to the scope's name,
        /// ignoring case, and the current scope lacks that flag. Example: Arg0 "onclickscope" with
        /// Currscope missing OnClickScope gives true.
        /// </summary>
        private bool HasParticularScopeAttribute(CodeCompletionScope scope, ISyntaxNode memberInvocation, CodeCompletionScope Currscope)
        {
            foreach (var att in memberInvocation.Attributes)
	        {                                
                if(att.Name==NetNodeType.Arg0.ToString())
                    if((string.Compare(att.Value.ToString(), scope.ToString(), true)==0))
                       if ((Currscope & scope) == 0)
                            return (true);
            }
            return (false);
        }

        #region Assembly Checking

        private static bool IsComponentInterfaceMember(MemberInfo info)
        {
            // Compares the reflected type exactly, so members reached through a type that merely
            // implements these interfaces are not matched.
            var uiTypes = new [] {typeof(System.ComponentModel.IComponent), typeof(System.ComponentModel.INotifyPropertyChanged), typeof(IDisposable), };
            foreach (var uiType in uiTypes)
            {
                if (info.ReflectedType == uiType)
                    return (true);
            }
            return false;
        }

        /// <summary>
        /// Hides members whose namespace starts with the CCIDE prefix unless a project-referenced
        /// assembly exports that namespace. A null type or namespace is never hidden. The first
        /// call builds the lazy namespace set.
        /// </summary>
        private bool IsUnreferencedMainAssemblyMember(MemberInfo member)
        {
            if (member.ReflectedType == null) return false;
            if (member.ReflectedType.Namespace == null) return false;
            string nameSpace = member.ReflectedType.Namespace;
            if (namespacesToLookInto.Value.Contains(nameSpace)) return false;
            return nameSpace.StartsWith(ApplicationTypes.CCIDENamespace);
        }

        private bool IsTypeFromUIAssembly(MemberInfo member)
        {
            if (member.ReflectedType == null) return false;
            if (member.ReflectedType.Namespace == null) return false;
            return member.ReflectedType.Namespace.StartsWith(ApplicationTypes.UINamespace);
        }

        private bool IsTypeFromBaseAssembly(MemberInfo member)
        {
            if (member.ReflectedType == null) return false;
            if (member.ReflectedType.Namespace == null) return false;
            
            return member.ReflectedType.Namespace.StartsWith(ApplicationTypes.BaseNamespace);
        }
        
        /// <summary>
        /// Despite sharing a name with the attribute overload below, this one tests only the
        /// reflected type's namespace prefix.
        /// </summary>
        private bool IsPropertyOfEditorBrowsableDefault(MemberInfo memberInfo)
        {
            if(memberInfo.ReflectedType == null) return false;
            if(memberInfo.ReflectedType.Namespace == null) return false;
            
            return memberInfo.ReflectedType.Namespace.StartsWith(ApplicationTypes.PropertyEditorBrowsableDefault);
        }

        private bool ExcludeHasFullUserOptionsEditor(MemberInfo memberInfo)
        {
            if (memberInfo.ReflectedType == null) return false;
            if (memberInfo.ReflectedType.Namespace == null) return false;

            return memberInfo.ReflectedType.Namespace.StartsWith(ApplicationTypes.ExcludeHasFullUserOptionsEditor);
        }

        #endregion

        #region Custom EditorBrowsableAttribute Checking

        /// <summary>
        /// Checks "EditorBrowsable" custom attributes.
        /// </summary>
        private bool IsEditorBrowsable(ISyntaxNode node)
        {            
            // Walks up to the nearest method invocation; a node outside any invocation is
            // browsable.
            var netNode = node.GetParent(NetNodeType.MethodInvocation);
            if (netNode == null)
                return true;

            ISyntaxNode editorBrowsableAttribute = netNode.GetChildWhoseTypeIs(NetNodeType.AttributeListInBrackets).
                                                          GetChildWhoseTypeIs(NetNodeType.Attribute).
                                                          GetChildWhoseTypeIs(NetNodeType.TypeName, typeof (EditorBrowsableAttribute).FullName).
                                                          GetChildWhoseTypeIs(NetNodeType.AttributeArguments).
                                                          GetChildWhoseTypeIs(NetNodeType.Argument);
            // No EditorBrowsable argument on the invocation means browsable; only the argument
            // name Always keeps it, so Never or Advanced hide it.
            if(editorBrowsableAttribute == null)
                return true;

            if(editorBrowsableAttribute.Name == EditorBrowsableState.Always.ToString())
                return true;

            return false;
        }

        private bool IsEditorBrowsableOrIgnored(MemberInfo member)
        {            
            // Only the first attribute is read, including inherited ones; a member with none is
            // treated as browsable.
            var editorBrowsableList = member.GetCustomAttributes(typeof (EditorBrowsableAttribute), true) as EditorBrowsableAttribute[];
            if (editorBrowsableList.Length == 0) return true;
            var editorBrowsable = editorBrowsableList[0];
            return (editorBrowsable.State == EditorBrowsableState.Always);
        }

        private bool IsPropertyOfEditorBrowsableDefault(MemberInfo member, EditorBrowsableState state)
        {
            // Unlike the method above, a missing attribute returns false, so a call asking for
            // Always treats an unmarked member as not Always.
            var editorBrowsableList = member.GetCustomAttributes(typeof(EditorBrowsableAttribute), true) as EditorBrowsableAttribute[];
            if (editorBrowsableList.Length == 0) return false;
            var editorBrowsable = editorBrowsableList[0];
            return (editorBrowsable.State == state);
        }

        #endregion

        /// <summary>
        /// Base assemblies are registered first, then the configured libraries.
        /// </summary>
        public override void RegisterDefaultAssemblies()
        {
            base.RegisterDefaultAssemblies();
            RegisterLibraries();
        }

        private void RegisterLibraries()
        {
            try
            {
                // A name ending in .dll, ignoring case, is loaded from the startup folder; any
                // other name must match an already loaded assembly's simple name, ignoring case,
                // and unmatched names are skipped. One exception stops all remaining names, then
                // is logged and reported through the message box service if available.
                foreach (string assemblyName in AssemblyNames)
                {
                    string extension = Path.GetExtension(assemblyName);
                    Assembly assembly;
                    if (string.IsNullOrEmpty(extension) == false && string.Compare(extension, ".dll", true) == 0)
                        assembly = Assembly.LoadFrom(Path.Combine(PeldevioApplication.StartupPath, assemblyName));
                    else
                        assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name.Equals(assemblyName, StringComparison.CurrentCultureIgnoreCase));
                    if (assembly != null)
                        RegisterAssembly(assembly);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to Load Assembly ", ex);
                var messageBox = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                if (messageBox != null)
                    messageBox.Show(TextsIde.FailedToAddDependentAssembliesToScriptEditor);
            }
        }

        private HashSet<string> NamespacesAccessibleInProject()
        {
            return new HashSet<string>(NamespacesFromReferencedAssemblies());
        }

        private IEnumerable<string> NamespacesFromReferencedAssemblies()
        {
            var namespaces = new List<string>();
            // A registered assembly counts as referenced when its Location equals a reference's
            // FilePath as an exact string match; the HashSet built from this list removes
            // duplicate namespaces across assemblies.
            var references = projectManager.Value.Project.ReferencedAssemblies.ToList();
            foreach (Assembly assembly in Assemblies.Where(a => references.Any(r => r.FilePath == a.Location)))
            {
                namespaces.AddRange(assembly.GetExportedTypes().Select(name => name.Namespace).Distinct());
            }
            return namespaces;
        }

        private List<string> AssemblyNames
        {
            get
            {
                // Rebuilt on each read from the resource strings: the basic list always, plus the
                // second list only for WindowsCE targets.
                var namespaces = new List<string>();
                namespaces.AddRange(BasicNamespaces);
                if (CurrentTarget.Id == TargetPlatform.WindowsCE)
                {
                    namespaces.AddRange(BaseAdDuNamespaces);
                }
                return namespaces;
            }
        }

        private ITarget CurrentTarget
        {
            // Reads the target service on every access, so a change of target is seen by the next
            // filter call.
            get { return targetService.Value.CurrentTarget; }
        }

        private static string[] BaseAdDuNamespaces
        {
            get { return ExtractNamespaceFromDefinitionString(ScriptResources.NamespacesNonLaptopAssemblies); }
        }

        private static string[] BasicNamespaces
        {
            get { return ExtractNamespaceFromDefinitionString(ScriptResources.NamespacesBaseAssemblies); }
        }

        private static string[] ExtractNamespaceFromDefinitionString(string namespaceDefinitionString)
        {
            // Splits on semicolons and newlines, trims, and drops entries that are empty after
            // trimming. Example: "A; B;; C" gives A, B, C.
            return namespaceDefinitionString.Split(new[] { ";", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(namespaceString => namespaceString.Trim()).Where(n => string.IsNullOrEmpty(n) == false).ToArray();
        }
    }
}
