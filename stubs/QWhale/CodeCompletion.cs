// Stand-in for QWhale.Syntax.CodeCompletion (QWhale code completion, not served): the repository of assemblies and parsed code files that lists the members offered at a point in the code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QWhale.Syntax.CodeCompletion
{
    [Flags]
    public enum CodeCompletionScope
    {
        None = 0,
        InvocationScope = 1,
        AnimationProcedureScope = 2,
        OnClickScope = 4,
        StaticScope = 8
    }

    /// <summary>The members listed for code completion: a name and what it stands for.</summary>
    public interface IListMembers : IList<KeyValuePair<string, object>>
    {
        void Add(string name, object info);
    }

    public class ListMembers : List<KeyValuePair<string, object>>, IListMembers
    {
        public void Add(string name, object info)
        {
            Add(new KeyValuePair<string, object>(name, info));
        }
    }

    public interface IReflectionRepository
    {
        ICollection<ISyntaxTree> SyntaxTrees { get; }
        IList<Assembly> Assemblies { get; }
        void RegisterSyntaxTree(ISyntaxTree syntaxTree);
        void UnregisterSyntaxTree(ISyntaxTree syntaxTree);
        void RegisterAssembly(Assembly assembly);
        void UnregisterAssembly(Assembly assembly);
        void RegisterDefaultAssemblies();
        void FillMembers(IListMembers members, Type type, CodeCompletionScope scope);
        void FillMembers(IListMembers members, ISyntaxNode node, string filter, CodeCompletionScope scope);
    }

    public class CsRepository : IReflectionRepository
    {
        private readonly List<ISyntaxTree> syntaxTrees = new List<ISyntaxTree>();
        private readonly List<Assembly> assemblies = new List<Assembly>();

        public CsRepository(bool caseSensitive, ISyntaxTree syntaxTree)
        {
            CaseSensitive = caseSensitive;
            syntaxTrees.Add(syntaxTree);
        }

        public bool CaseSensitive { get; }

        public ICollection<ISyntaxTree> SyntaxTrees
        {
            get { return syntaxTrees; }
        }

        public IList<Assembly> Assemblies
        {
            get { return assemblies; }
        }

        public void RegisterSyntaxTree(ISyntaxTree syntaxTree)
        {
            if (!syntaxTrees.Contains(syntaxTree))
            {
                syntaxTrees.Add(syntaxTree);
            }
        }

        public void UnregisterSyntaxTree(ISyntaxTree syntaxTree)
        {
            syntaxTrees.Remove(syntaxTree);
        }

        public void RegisterAssembly(Assembly assembly)
        {
            if (assembly != null && !assemblies.Contains(assembly))
            {
                assemblies.Add(assembly);
            }
        }

        public void UnregisterAssembly(Assembly assembly)
        {
            assemblies.Remove(assembly);
        }

        public virtual void RegisterDefaultAssemblies()
        {
            RegisterAssembly(typeof(object).Assembly);
            RegisterAssembly(typeof(Uri).Assembly);
        }

        /// <summary>Lists the members of a type for completion after "expression.".</summary>
        public void FillMembers(IListMembers members, Type type, CodeCompletionScope scope)
        {
            FillTypeMembers(members, type, scope);
        }

        /// <summary>Lists the members of a parsed type (and what it derives from) whose names start with the filter.</summary>
        public void FillMembers(IListMembers members, ISyntaxNode node, string filter, CodeCompletionScope scope)
        {
            var selIndex = -1;
            var baseTypes = syntaxTrees.SelectMany(t => t.Root.Childs).Where(c => c != node && node.Attributes.Any(a => Equals(a.Value, c.Name))).ToList();
            foreach (var child in node.Childs)
            {
                if (IsScopeValid(scope, child))
                {
                    FillMember(members, child, filter, scope);
                }
            }

            FillBaseTypeMembers(members, baseTypes, node, filter, scope, ref selIndex);
        }

        protected virtual void FillMember(IListMembers members, ISyntaxNode node, string filter, CodeCompletionScope scope)
        {
            if (string.IsNullOrEmpty(filter) || node.Name.StartsWith(filter, CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
            {
                members.Add(node.Name, node);
            }
        }

        protected virtual bool IsScopeValid(CodeCompletionScope scope, ISyntaxNode node)
        {
            return true;
        }

        protected virtual void FillTypeMembers(IListMembers members, Type type, CodeCompletionScope scope)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | ((scope & CodeCompletionScope.StaticScope) != 0 ? BindingFlags.Static : BindingFlags.Instance);
            foreach (var info in type.GetMembers(flags).Where(m => !(m is MethodInfo method && method.IsSpecialName) && !(m is ConstructorInfo)))
            {
                FillMember(members, info, info.Name, scope);
            }
        }

        protected virtual void FillMember(IListMembers members, MemberInfo info, string name, CodeCompletionScope scope)
        {
            if (IsPublicMember(info) && !members.Any(m => m.Key == name))
            {
                members.Add(name, info);
            }
        }

        protected virtual void FillBaseTypeMembers(IListMembers members, IList<ISyntaxNode> types, ISyntaxNode node, string filter, CodeCompletionScope scope, ref int selIndex)
        {
            foreach (var type in types)
            {
                foreach (var child in type.Childs)
                {
                    FillMember(members, child, filter, scope);
                }
            }

            selIndex = members.Count > 0 ? 0 : -1;
        }

        protected virtual bool IsPublicMember(MemberInfo member)
        {
            switch (member)
            {
                case MethodBase method: return method.IsPublic;
                case FieldInfo field: return field.IsPublic;
                case PropertyInfo property: return property.GetGetMethod() != null || property.GetSetMethod() != null;
                case EventInfo eventInfo: return eventInfo.GetAddMethod() != null;
                case Type type: return type.IsPublic || type.IsNestedPublic;
                default: return false;
            }
        }

        protected virtual bool IsProtectedMember(MemberInfo member)
        {
            switch (member)
            {
                case MethodBase method: return method.IsFamily || method.IsFamilyOrAssembly;
                case FieldInfo field: return field.IsFamily || field.IsFamilyOrAssembly;
                case Type type: return type.IsNestedFamily;
                default: return false;
            }
        }

        protected virtual bool IsPrivateMember(MemberInfo member)
        {
            switch (member)
            {
                case MethodBase method: return method.IsPrivate;
                case FieldInfo field: return field.IsPrivate;
                case Type type: return type.IsNestedPrivate;
                default: return false;
            }
        }
    }
}
