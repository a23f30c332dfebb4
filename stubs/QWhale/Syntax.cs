// Stand-in for QWhale.Syntax (QWhale syntax parsing, not served): syntax nodes and trees, the parser options and the lexer contract the editors hand text to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace QWhale.Syntax
{
    [Flags]
    public enum SyntaxOptions
    {
        None = 0,
        CaseSensitive = 1,
        CodeCompletion = 2,
        QuickInfoTips = 4,
        FormatCase = 8,
        Outline = 16
    }

    /// <summary>Kinds of node in a .NET language syntax tree.</summary>
    public enum NetNodeType
    {
        Unit,
        Namespace,
        Class,
        Method,
        MethodInvocation,
        AttributeListInBrackets,
        Attribute,
        AttributeArguments,
        Argument,
        TypeName,
        Identifier,
        Arg0
    }

    public interface ISyntaxAttribute
    {
        string Name { get; }
        object Value { get; }
    }

    public interface ISyntaxNode
    {
        string Name { get; set; }
        int NodeType { get; set; }
        ISyntaxNode Parent { get; }
        /// <summary>The child nodes; null on a leaf.</summary>
        IList<ISyntaxNode> ChildList { get; }
        /// <summary>The child nodes; empty on a leaf.</summary>
        IList<ISyntaxNode> Childs { get; }
        IList<ISyntaxAttribute> Attributes { get; }
        ISyntaxNode GetParent(NetNodeType nodeType);
        ISyntaxNode GetChildWhoseTypeIs(NetNodeType nodeType);
        ISyntaxNode GetChildWhoseTypeIs(NetNodeType nodeType, string name);
        ISyntaxNode AddChild(string name, NetNodeType nodeType);
    }

    public interface ISyntaxTree
    {
        ISyntaxNode Root { get; }
        void Clear();
    }

    public class SyntaxAttribute : ISyntaxAttribute
    {
        public SyntaxAttribute(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class SyntaxNode : ISyntaxNode
    {
        private List<ISyntaxNode> childList;

        public SyntaxNode(string name, int nodeType, ISyntaxNode parent = null)
        {
            Name = name;
            NodeType = nodeType;
            Parent = parent;
        }

        public string Name { get; set; }

        public int NodeType { get; set; }

        public ISyntaxNode Parent { get; }

        public IList<ISyntaxNode> ChildList
        {
            get { return childList; }
        }

        public IList<ISyntaxNode> Childs
        {
            get { return (IList<ISyntaxNode>)childList ?? new ISyntaxNode[0]; }
        }

        public IList<ISyntaxAttribute> Attributes { get; } = new List<ISyntaxAttribute>();

        public ISyntaxNode GetParent(NetNodeType nodeType)
        {
            var node = Parent;
            while (node != null && node.NodeType != (int)nodeType)
            {
                node = node.Parent;
            }

            return node;
        }

        public ISyntaxNode GetChildWhoseTypeIs(NetNodeType nodeType)
        {
            return Childs.FirstOrDefault(c => c.NodeType == (int)nodeType);
        }

        public ISyntaxNode GetChildWhoseTypeIs(NetNodeType nodeType, string name)
        {
            return Childs.FirstOrDefault(c => c.NodeType == (int)nodeType && c.Name == name);
        }

        public ISyntaxNode AddChild(string name, NetNodeType nodeType)
        {
            var child = new SyntaxNode(name, (int)nodeType, this);
            (childList ?? (childList = new List<ISyntaxNode>())).Add(child);
            return child;
        }
    }

    public class SyntaxTree : ISyntaxTree
    {
        public SyntaxTree(string name = "")
        {
            Root = new SyntaxNode(name, (int)NetNodeType.Unit);
        }

        public ISyntaxNode Root { get; private set; }

        public void Clear()
        {
            Root = new SyntaxNode(Root.Name, Root.NodeType);
        }
    }

    /// <summary>The lines of a text, as the lexers and text sources share them.</summary>
    public interface IStrings : IList<string>
    {
        string Text { get; set; }
    }

    public class StringList : List<string>, IStrings
    {
        public string Text
        {
            get { return string.Join(Environment.NewLine, this); }
            set
            {
                Clear();
                AddRange((value ?? string.Empty).Replace("\r\n", "\n").Split('\n'));
            }
        }
    }

    /// <summary>A lexer: splits the text it is given into tokens.</summary>
    public interface ILexer
    {
        int DefaultState { get; set; }
        SyntaxOptions Options { get; set; }
        IList<Token> Tokenize(string text);
    }

    /// <summary>A lexer that also parses its text into a syntax tree.</summary>
    public interface IParser : ILexer
    {
        IStrings Strings { get; set; }
        ISyntaxTree SyntaxTree { get; }
    }

    public enum TokenKind
    {
        Whitespace,
        Identifier,
        Symbol
    }

    public struct Token
    {
        public Token(TokenKind kind, int start, int length)
        {
            Kind = kind;
            Start = start;
            Length = length;
        }

        public TokenKind Kind { get; }
        public int Start { get; }
        public int Length { get; }
    }
}
