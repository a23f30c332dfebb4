/*
 * Builds and inspects event handler script text using regular expressions. Derived classes supply
 * the patterns and the text of classes, signatures and methods. Parse fills a shared list of
 * non-private methods, and the one-argument GetCompatibleMethods filters that list by the event
 * delegate's parameter types. AddMethod makes sure a class exists, skips a method whose prototype
 * text is already present, and inserts the new text where the class-end pattern first matches.
 * ScriptMethod and ScriptVariable hold the parse results.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public abstract class ScriptGenerator
    {
        /// <summary>
        /// Cleared and refilled by each Parse, so results always reflect the most recently parsed
        /// script.
        /// </summary>
        private readonly List<ScriptMethod> _parsedMethods = new List<ScriptMethod>();


        /// <summary>
        /// Two tab characters, for derived generators to indent members.
        /// </summary>
        protected const string MemberIndentation = "\t\t";

        /// <summary>
        /// Parse reads the named groups PRIVATE, RETURNTYPE, METHODNAME and PARAMETERS from each
        /// match.
        /// </summary>
        protected abstract Regex MethodSignatureRule { get; }

        /// <summary>
        /// Applied to the PARAMETERS text. Each match must supply the PARAMTYPE and PARAMNAME
        /// groups.
        /// </summary>
        protected abstract Regex MethodParametersRule { get; }

        /// <summary>
        /// The index of the first match is where new methods are inserted.
        /// </summary>
        protected abstract Regex ClassEndRule { get; }

        #region Generate script

        public void CreateMethod(string accessModifier, string returnType, string methodName, IEnumerable<KeyValuePair<string, string>> parameters, string body, string className, ref string script)
        {
            string method;

            string methodSignature = this.GenerateMethodSignature(accessModifier, returnType, methodName, parameters);

            method = this.GenerateMethod(methodSignature, body);

            // AddMethod's result is not returned, so a caller cannot tell whether the method was
            // skipped.
            this.AddMethod(method, className, ref script);
        }

        public abstract string GenerateEventHandler(EventDescriptor eventDescriptor, string methodName, string methodBody = null);

        public abstract string GenerateMethodSignature(string accessModifier, string returnType, string name, IEnumerable<KeyValuePair<string, string>> parameters);

        public abstract string GenerateMethod(string methodSignature, string body);

        public abstract string GenerateClass(string name);

        /// <summary>
        /// 스크립트에 이벤트 핸들러를 추가한다. 스크립트에 클래스가 없을 경우, 자동으로 생성한다.
        /// </summary>
        public bool CreateEventHandler(EventDescriptor eventDescriptor, string methodName, string className, ref string script, string methodBody = null)
        {
            var method = this.GenerateEventHandler(eventDescriptor, methodName, methodBody);

            // False when no class could be created, no class end was found, or the same prototype
            // is already in the script.
            return this.AddMethod(method, className, ref script);

        }

        /// <summary>
        /// 일반 텍스트가 스크립트가 되도록 클래스를 추가한다
        /// </summary>
        public bool CreateClass(string name, ref string script)
        {
            // Any non-empty text, even whitespace only, counts as already holding a class and is
            // left untouched.
            if (!string.IsNullOrEmpty(script))
                return true;

            var classScript = this.GenerateClass(name);

            // If the derived generator yields blank class text, the script stays unchanged and
            // false is returned.
            if (string.IsNullOrWhiteSpace(classScript))
                return false;

            script = classScript;

            return true;
        }

        #endregion

        #region Script Parsing

        public IList<string> GetCompatibleMethods(EventDescriptor eventDescriptor, string script)
        {
            // Replaces the shared parse list as a side effect.
            this.Parse(script);
            return this.GetCompatibleMethods(eventDescriptor);
        }

        /// <summary>
        /// A method matches when its parameter count equals that of the delegate's Invoke and each
        /// parsed type text equals GetParameterTypeName of the parameter at the same position.
        /// Names and return type are ignored. For EventHandler the expected texts are System.Object
        /// and System.EventArgs, so a method parsed as (object sender, EventArgs e) matches only if
        /// a derived class maps names that way.
        /// </summary>
        public IList<string> GetCompatibleMethods(EventDescriptor eventDescriptor)
        {
            ParameterInfo[] eventParameters;

            bool hasSameParameters;

            var compatibleMethods = new List<string>();
            {
                // A delegate type's Invoke method carries the handler signature.
                var eventMethodInfo = eventDescriptor.EventType.GetMethod("Invoke");

                foreach (var method in this._parsedMethods)
                {
                    hasSameParameters = true;

                    eventParameters = eventMethodInfo.GetParameters();

                    if (method.Parameters.Count != eventParameters.Length)
                        continue;

                    for (var i = 0; i < eventParameters.Length; i++)
                    {
                        var parameterType = eventParameters[i];

                        if (method.Parameters[i].Type != GetParameterTypeName(parameterType.ParameterType))
                        {
                            hasSameParameters = false;
                            break;
                        }
                    }

                    if (hasSameParameters)
                        compatibleMethods.Add(method.Name);
                }
            }

            return compatibleMethods;
        }

        /// <summary>
        /// Methods are recorded in match order, and duplicate names are kept. A parameter is added
        /// only when both its name and type groups are non-empty.
        /// </summary>
        public void Parse(string script)
        {
            ScriptMethod parsedMethod = null;
            string paramString = string.Empty;

            this._parsedMethods.Clear();

            var methodMatch = this.MethodSignatureRule.Match(script);

            while (methodMatch.Success)
            {
                // Private 접근자가 Method Name에 포함되는 경우 무시
                if (methodMatch.Groups["PRIVATE"].Value.Contains("private"))
                {
                    methodMatch = methodMatch.NextMatch();
                    continue;
                }

                var returnType = methodMatch.Groups["RETURNTYPE"].Value;


                parsedMethod = new ScriptMethod(methodMatch.Groups["METHODNAME"].Value, returnType);
                paramString = methodMatch.Groups["PARAMETERS"].Value;

                if (paramString != string.Empty)
                {
                    var paramMatch = this.MethodParametersRule.Match(paramString);
                    while (paramMatch.Success)
                    {
                        var paramName = paramMatch.Groups["PARAMNAME"].Value;
                        var paramType = paramMatch.Groups["PARAMTYPE"].Value;

                        if (paramName != string.Empty)
                            if (paramType != string.Empty)
                                parsedMethod.AddParameter(paramType, paramName);

                        paramMatch = paramMatch.NextMatch();
                    }
                }

                this._parsedMethods.Add(parsedMethod);

                methodMatch = methodMatch.NextMatch();
            }
        }
        #endregion

        /// <summary>
        /// Returns -1 when the pattern finds no class end.
        /// </summary>
        private int FindClassEndPosition(string script)
        {
            var match = this.ClassEndRule.Match(script);

            if (match.Success)
                return match.Index;

            return -1;
        }

        /// <summary>
        /// Takes the text from the first space through the first ')' and searches the script for it
        /// exactly. For "public void A(object s)" the search text is " void A(object s)". It
        /// returns -1 when there is no space or the ')' comes before it. Any difference in spacing
        /// means no match.
        /// </summary>
        protected virtual int FindMethod(string method, string script)
        {
            var prototypeStartPos = method.IndexOf(" ");

            if (prototypeStartPos < 0)
                return -1;

            var prototypeEndPos = method.IndexOf(")");

            if (prototypeEndPos < prototypeStartPos)
                return -1;

            var methodPrototype = method.Substring(prototypeStartPos, prototypeEndPos - prototypeStartPos + 1);
            return script.IndexOf(methodPrototype);
        }

        protected bool AddMethod(string method, string className, ref string script)
        {
            // For empty text this may already have stored a new class before a later step returns
            // false.
            if (!this.CreateClass(className, ref script))
                return false;

            var classEndPos = this.FindClassEndPosition(script);

            if (classEndPos < 0)
                return false;

            if (this.FindMethod(method, script) >= 0)
                return false;

            // Inserting at the match index puts the method just before the text the class-end
            // pattern matched.
            script = script.Insert(classEndPos, method);

            return true;
        }

        protected virtual string GetParameterTypeName(Type parameterType)
        {
            // Compared as exact strings against the parsed parameter types.
            return parameterType.FullName;
        }

        protected CodeCompileUnit GenerateCompileUnit(string className)
        {
            // Builds a CodeDom unit with a fixed namespace, its imports and an empty partial
            // class, and returns it without rendering it.
            CodeCompileUnit cc = new CodeCompileUnit();

            CodeNamespace ns = new CodeNamespace("Peldevio.ApplicationFramework.Script");
            cc.Namespaces.Add(ns);

            CodeNamespaceImport import = new CodeNamespaceImport("System");
            ns.Imports.Add(import);

            import = new CodeNamespaceImport("System.Collections");
            ns.Imports.Add(import);

            import = new CodeNamespaceImport("System.Windows");
            ns.Imports.Add(import);

            import = new CodeNamespaceImport("System.Windows.Controls");
            ns.Imports.Add(import);

            import = new CodeNamespaceImport("System.Windows.Threading");
            ns.Imports.Add(import);

            import = new CodeNamespaceImport("System.Windows.Media");
            ns.Imports.Add(import);

            import = new CodeNamespaceImport("Peldevio.ApplicationFramework.Common");
            ns.Imports.Add(import);

            import = new CodeNamespaceImport("Peldevio.ApplicationFramework.Controls");
            ns.Imports.Add(import);

            CodeTypeDeclaration cd = new CodeTypeDeclaration(className);
            cd.IsPartial = true;
            ns.Types.Add(cd);

            return cc;
        }

    }

    /// <summary>
    /// 파싱된 스크립트 메소드를 저장
    /// </summary>
    public class ScriptMethod
    {
        private string _methodName;

        private readonly List<ScriptVariable> _methodParameters;

        private string _returnType;

        /// <summary>
        /// Parameters start empty and are added in source order. GetCompatibleMethods compares them
        /// by position.
        /// </summary>
        public ScriptMethod(string name, string returnType)
        {
            this._methodName = name;

            this._returnType = returnType;

            this._methodParameters = new List<ScriptVariable>();
        }


        public string Name
        {
            get { return this._methodName; }
            set { this._methodName = value; }
        }

        public string ReturnType
        {
            get { return this._returnType; }
            set { this._returnType = value; }
        }

        public List<ScriptVariable> Parameters
        {
            // Returns the live list, so changes made by callers change this method.
            get { return this._methodParameters; }
        }


        public void AddParameter(string type, string name)
        {
            ScriptVariable parameter = new ScriptVariable(type, name);
            this._methodParameters.Add(parameter);
        }
    }

    /// <summary>
    /// 스크립트 메소드에 파라미터를 저장 
    /// </summary>
    public class ScriptVariable
    {
        private string _type;

        private string _name;

        /// <summary>
        /// Both values are stored as the raw captured text.
        /// </summary>
        public ScriptVariable(string type, string name)
        {
            this._type = type;
            this._name = name;
        }

        public string Type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }
    }

}
