/*
 * Produces C# source text for the script editor: a whole script class, event handler stubs, and
 * script method signatures and bodies. GenerateClass turns the CodeDom compile unit returned by
 * GenerateCompileUnit into text with CSharpCodeProvider, strips what a cleanup regex matches, and
 * prepends a fixed block of using directives. The other generators build text by plain string
 * concatenation; event handler parameter lists are read by reflection from the event delegate's
 * Invoke method. Three static regexes, built on first use, describe method signatures, parameter
 * pairs and the class's closing brace in script text.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Text;
using System.ComponentModel;
using Microsoft.CSharp;
using CSharpCodeProvider = Microsoft.CSharp.CSharpCodeProvider;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public class CSharpScriptGenerator : ScriptGenerator
    {
        /// <summary>
        /// Static, so each regex is compiled once on the first read of its property and then shared
        /// by every instance.
        /// </summary>
        private static Regex methodSignatureRule;
        private static Regex methodParametersRule;
        private static Regex classEndRule;


        protected override Regex MethodSignatureRule
        {
            get
            {
                if (methodSignatureRule == null)
                {
                    // A return type, the method name and the parameter list followed by an opening
                    // brace, so calls (which end in ';' or sit in an expression) are skipped.
                    methodSignatureRule = new Regex(@"(?<RETURNTYPE>[\w.]+(?:<[\w.,\s]+>)?(?:\[\])?)\s+(?<METHODNAME>\w+)\s*\((?<PARAMETERS>[^()]*)\)\s*\{", RegexOptions.Compiled);
                }
                return methodSignatureRule;
            }
        }

        protected override Regex MethodParametersRule
        {
            get
            {
                if (methodParametersRule == null)
                {
                    // One "type name" pair of a parameter list, e.g. "System.EventArgs e".
                    methodParametersRule = new Regex(@"(?<PARAMTYPE>[\w.]+(?:<[\w.,\s]+>)?(?:\[\])?)\s+(?<PARAMNAME>\w+)", RegexOptions.Compiled);
                }
                return methodParametersRule;
            }
        }

        protected override Regex ClassEndRule
        {
            get
            {
                if (classEndRule == null)
                {
                    // The class's closing brace: the script class sits in a namespace, so it is the
                    // brace followed by just one more (the namespace's) up to the end.
                    classEndRule = new Regex(@"}(?=[^}]*}[^}]*$)", RegexOptions.Compiled);
                }
                return classEndRule;

            }
        }


        public override string GenerateClass(string name)
        {
            // A null compile unit yields an empty string rather than an exception.
            CodeCompileUnit compileUnit = this.GenerateCompileUnit(name);
            if (compileUnit == null)
            {
                return string.Empty;
            }
            // "C" bracing puts each opening brace on its own line, members are separated by blank
            // lines, and each indent level is a single space.
            CodeGeneratorOptions options = new CodeGeneratorOptions
            {
                BlankLinesBetweenMembers = true,
                BracingStyle = "C",
                ElseOnClosing = false,
                IndentString = " "
            };

            string code;
            using (StringWriter writer = new StringWriter())
            {
                CSharpCodeProvider csharpCodeProvider = new CSharpCodeProvider();
                csharpCodeProvider.GenerateCodeFromCompileUnit(compileUnit, writer, options);

                // Done on the raw generator output, before the using block is placed in front of
                // it.
                code = RemoveNoNullableAndTopNamespace(writer.ToString());
            }
            code = AddUsingAndNamespace(code);
            return code;
        }

        private string AddUsingAndNamespace(string code)
        {
            string usingLines = string.Format("using Peldevio.ApplicationFramework.BuiltInFunctions;{0}using static Peldevio.ApplicationFramework.BuiltInFunctions.Functions;{0}using Peldevio.ApplicationFramework.Interfaces;{0}using Peldevio.ApplicationFramework.Common;{0}using Peldevio.ApplicationFramework.PackageMetadata;{0}using System.Linq;", Environment.NewLine);
            // The last using has no line break after it, so the generated text continues on the
            // same line.
            return code.Insert(0, usingLines);
        }

        private string RemoveNoNullableAndTopNamespace(string code)
        {
            // With Multiline, ^ matches at every line start, so a "#nullable restore" plus its
            // carriage return, or a "namespace X{" header followed by CRLF, is removed wherever it
            // begins a line.
            return Regex.Replace(code, "^(#nullable restore)\r\n*?|^(namespace [a-zA-Z0-9.]+){(\r\n)", string.Empty, RegexOptions.Multiline);
        }

        public override string GenerateEventHandler(EventDescriptor eventDescriptor, string methodName, string methodBody = null)
        {
            string eventHandlerArgs = GetEventHandlerArgs(eventDescriptor);
            // For EventHandler and "OnClick" this gives "private void OnClick(System.Object
            // sender, System.EventArgs e)".
            string eventMethodSignature = string.Concat("private void ", methodName, "(", eventHandlerArgs, ")");
            var methodCodeBuilder = new StringBuilder();

            methodCodeBuilder.AppendLine();
            methodCodeBuilder.AppendLine("\t");
            methodCodeBuilder.AppendLine("\t" + eventMethodSignature);
            methodCodeBuilder.AppendLine("{");
            // A null body is concatenated as empty, leaving a line holding only a tab.
            methodCodeBuilder.AppendLine("\t" + methodBody);
            methodCodeBuilder.Append("}");

            return methodCodeBuilder.ToString();
        }

        public override string GenerateMethodSignature(string accessModifier, string returnType, string name, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            var methodSignature = String.Concat(accessModifier, " ", returnType, " ", name);
            // Null parameters (not an empty list) select the default event signature with an
            // IScriptPluginSendEventParam argument.
            if (parameters == null)
            {
                return methodSignature + "(" + $"{ScriptPluginSendEventParam.SenderParamName}, IScriptPluginSendEventParam e" + ")";
            }
            // Key is written as the type and Value as the name, e.g. ("int", "count") gives "int
            // count".
            var paramsList = parameters.Select(p => p.Key + " " + p.Value);
            var paramsBody = string.Join(", ", paramsList);
            if (paramsBody == null) paramsBody = "";
            // The sender parameter always comes first; with an empty list it stands alone.
            return methodSignature + "(" + $"{ScriptPluginSendEventParam.SenderParamName}" + (paramsBody.Length > 0 ? ", " : "") + paramsBody + ")";
        }

        public override string GenerateMethod(string methodSignature, string body)
        {
            // Marks the method with the [ScriptMethod] attribute and places signature, braces and
            // body on separate lines.
            return String.Concat("[ScriptMethod]", Environment.NewLine, methodSignature, Environment.NewLine, "{", Environment.NewLine, body, Environment.NewLine, "}");
        }

        private string GetEventHandlerArgs(EventDescriptor eventDescriptor)
        {
            // Every event type is a delegate, and its Invoke method carries the handler's
            // parameter list.
            ParameterInfo[] parameters = eventDescriptor.EventType.GetMethod("Invoke").GetParameters();
            int writtenCount = 0;
            var stringBuilder = new StringBuilder();
            foreach (ParameterInfo parameterInfo in parameters)
            {
                string parameterTypeName = GetParameterTypeName(parameterInfo.ParameterType);
                stringBuilder.AppendFormat("{0} {1}", parameterTypeName, parameterInfo.Name);
                writtenCount++;
                // Adds the separator only between entries, so no trailing ", " follows the last
                // parameter.
                if (writtenCount < parameters.Length)
                {
                    stringBuilder.Append(", ");
                }
            }
            return stringBuilder.ToString();
        }

        protected override string GetParameterTypeName(Type parameterType)
        {
            Type[] genericArguments = parameterType.GetGenericArguments();
            if (genericArguments.Length == 0)
            {
                return parameterType.FullName;
            }
            // Generic names are rebuilt, since FullName holds a backtick arity and bracketed
            // assembly-qualified arguments.
            var stringBuilder = new StringBuilder(parameterType.FullName);
            int aritySuffixIndex = parameterType.FullName.LastIndexOf('`');
            if (aritySuffixIndex > 0)
            {
                // For EventHandler<MyArgs>, "System.EventHandler`1[[...]]" is cut at the backtick
                // to "System.EventHandler".
                stringBuilder.Remove(aritySuffixIndex, stringBuilder.Length - aritySuffixIndex);
            }
            stringBuilder.Append('<');
            // Only the first generic argument is written, by its short Name without namespace, so
            // the example above becomes "System.EventHandler<MyArgs>".
            stringBuilder.Append(genericArguments[0].Name);
            stringBuilder.Append('>');
            return stringBuilder.ToString();
        }

    }
}
