/*
 * Wraps one script text and a C# script generator so that event handlers and void methods can be
 * added to a named class inside that text. Each Add call passes the text by reference, which lets
 * the generator rewrite it in place. Read ScriptText after the last call to get the combined
 * result.
 */
using Peldevio.ApplicationFramework.Tools.Script.Editor;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// This helper class serves to generate and add methods to scripts.
    /// </summary>
    public class ScriptHelper
    {
        /// <summary>
        /// Return type and access modifiers passed to the generator by AddMethod and
        /// AddPrivateMethod.
        /// </summary>
        private const string _returnTypeVoid = "void";
        private const string _methodPrivate = "private";
        private const string _methodPublic = "public";

        private readonly ScriptGenerator _scriptGenerator;

        private readonly string _className;
        /// <summary>
        /// Replaced by the generator on every Add call through ref.
        /// </summary>
        private string _scriptText;

        /// <summary>
        /// C-tor
        /// </summary>
        /// <param name="className">Name of the class.</param>
        /// <param name="body">The script text to work with</param>
        public ScriptHelper(string className, string body = null)
        {
            _scriptGenerator = new CSharpScriptGenerator();
            _className = className;
            // A null body is treated as an empty script.
            _scriptText = body == null ? string.Empty : body;
        }

        public bool AddEventHandler(System.ComponentModel.EventDescriptor eventDescriptor, string methodName, string methodBody)
        {
            // Returns the generator's result unchanged; GlobalDataItemScriptHelper hooks the event
            // only when this result is true.
            return _scriptGenerator.CreateEventHandler(eventDescriptor, methodName, _className, ref _scriptText, methodBody);
        }

        public void AddMethod(string methodName, string body, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            // Adds a public void method; parameters defaults to null and is passed through as is.
            _scriptGenerator.CreateMethod(_methodPublic, _returnTypeVoid, methodName, parameters, body, _className, ref _scriptText);
        }

        public void AddPrivateMethod(string methodName, string body, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            // Same as AddMethod, but with the private modifier.
            _scriptGenerator.CreateMethod(_methodPrivate, _returnTypeVoid, methodName, parameters, body, _className, ref _scriptText);
        }

        /// <summary>
        /// ScriptText
        /// </summary>
        public string ScriptText => _scriptText;
        
    }
}
