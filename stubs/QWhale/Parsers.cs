// Stand-in for the QWhale lexers/parsers (QWhale.Syntax.Parsers.CsParser, QWhale.Syntax.XmlParser; not served): a token loop with overridable lexing steps, and for C# the outline of classes and methods plus the completion repository it fills.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using QWhale.Syntax.CodeCompletion;

namespace QWhale.Syntax
{
    /// <summary>Splits text into whitespace, identifier and symbol tokens; subclasses change how each is read.</summary>
    public abstract class SyntaxParser : Component, IParser
    {
        protected string source = string.Empty;
        protected int currentPos;
        private IStrings strings;
        private readonly SyntaxTree syntaxTree = new SyntaxTree();

        public int DefaultState { get; set; }

        public SyntaxOptions Options { get; set; }

        public virtual bool CaseSensitive
        {
            get { return (Options & SyntaxOptions.CaseSensitive) != 0; }
        }

        public IStrings Strings
        {
            get { return strings; }
            set { strings = value; }
        }

        public ISyntaxTree SyntaxTree
        {
            get { return syntaxTree; }
        }

        public IList<Token> Tokenize(string text)
        {
            source = text ?? string.Empty;
            currentPos = 0;
            var tokens = new List<Token>();
            while (currentPos < source.Length)
            {
                var start = currentPos;
                var kind = char.IsWhiteSpace(source[currentPos]) ? LexWhitespace() : LexSymbol();
                if (currentPos == start)
                {
                    currentPos++;
                }

                tokens.Add(new Token((TokenKind)kind, start, currentPos - start));
            }

            return tokens;
        }

        protected virtual int LexWhitespace()
        {
            while (currentPos < source.Length && char.IsWhiteSpace(source[currentPos]))
            {
                currentPos++;
            }

            return (int)TokenKind.Whitespace;
        }

        protected virtual int LexSymbol()
        {
            var ch = source[currentPos];
            if (ch == '_' || (ch < 128 && char.IsLetter(ch)))
            {
                return LexIdentifier();
            }

            currentPos++;
            return (int)TokenKind.Symbol;
        }

        protected int LexIdentifier()
        {
            LexIdent();
            return (int)TokenKind.Identifier;
        }

        /// <summary>Reads an identifier starting at the current position.</summary>
        protected virtual void LexIdent()
        {
            currentPos++;
            while (currentPos < source.Length && (source[currentPos] == '_' || (source[currentPos] < 128 && char.IsLetterOrDigit(source[currentPos]))))
            {
                currentPos++;
            }
        }
    }

    public class XmlParser : SyntaxParser
    {
        /// <summary>The schema the XML is highlighted and completed against.</summary>
        public string XmlScheme { get; set; }
    }
}

namespace QWhale.Syntax.Parsers
{
    public class CsParser : SyntaxParser
    {
        private static readonly Regex ClassRule = new Regex(@"\b(?:class|struct|interface)\s+(\w+)", RegexOptions.Compiled);
        private static readonly Regex MethodRule = new Regex(@"\b[\w<>\[\],]+\s+(\w+)\s*\([^)]*\)\s*\{", RegexOptions.Compiled);
        private IReflectionRepository completionRepository;
        private readonly Dictionary<string, System.DateTime> registeredFiles = new Dictionary<string, System.DateTime>();
        private int updateCount;

        public override bool CaseSensitive
        {
            get { return true; }
        }

        /// <summary>The types, members and code files code completion looks in; made on first use.</summary>
        public IReflectionRepository CompletionRepository
        {
            get
            {
                if (completionRepository == null)
                {
                    completionRepository = InternalCreateRepository();
                    completionRepository.RegisterDefaultAssemblies();
                }

                return completionRepository;
            }
        }

        protected virtual IReflectionRepository InternalCreateRepository()
        {
            return new CsRepository(CaseSensitive, SyntaxTree);
        }

        public virtual int BeginUpdate()
        {
            return ++updateCount;
        }

        public virtual int EndUpdate()
        {
            return updateCount > 0 ? --updateCount : 0;
        }

        public void RegisterAssembly(Assembly assembly)
        {
            CompletionRepository.RegisterAssembly(assembly);
        }

        public void UnregisterAssembly(Assembly assembly, bool removeTypes)
        {
            CompletionRepository.UnregisterAssembly(assembly);
        }

        /// <summary>Unregisters the registered assembly loaded from the given file.</summary>
        public void UnregisterAssembly(string fileName, bool removeTypes)
        {
            foreach (var assembly in new List<Assembly>(CompletionRepository.Assemblies))
            {
                if (!assembly.IsDynamic && string.Equals(assembly.Location, Path.GetFullPath(fileName), System.StringComparison.OrdinalIgnoreCase))
                {
                    UnregisterAssembly(assembly, removeTypes);
                }
            }
        }

        /// <summary>
        /// Parses a code file into a syntax tree named after its path (its classes and their
        /// methods) and registers it; an unchanged file is parsed again only when forced.
        /// </summary>
        public void RegisterCodeFile(string filePath, bool forceRegister)
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            var lastWrite = File.GetLastWriteTimeUtc(filePath);
            if (!forceRegister && registeredFiles.TryGetValue(filePath, out var registered) && registered == lastWrite)
            {
                return;
            }

            registeredFiles[filePath] = lastWrite;
            foreach (var old in new List<ISyntaxTree>(CompletionRepository.SyntaxTrees))
            {
                if (old.Root.Name == filePath)
                {
                    CompletionRepository.UnregisterSyntaxTree(old);
                }
            }

            CompletionRepository.RegisterSyntaxTree(Parse(filePath, File.ReadAllText(filePath)));
        }

        private static ISyntaxTree Parse(string name, string text)
        {
            var tree = new SyntaxTree(name);
            var classes = ClassRule.Matches(text);
            for (var i = 0; i < classes.Count; i++)
            {
                var classNode = tree.Root.AddChild(classes[i].Groups[1].Value, NetNodeType.Class);
                var end = i + 1 < classes.Count ? classes[i + 1].Index : text.Length;
                foreach (Match method in MethodRule.Matches(text.Substring(classes[i].Index, end - classes[i].Index)))
                {
                    classNode.AddChild(method.Groups[1].Value, NetNodeType.Method);
                }
            }

            return tree;
        }
    }
}
