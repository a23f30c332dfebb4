/*
 * Generates code that ties each alias definition of a Screen to a dependency property.
 * GenerateBackingFieldPropertyPair registers a dependency property of the alias's data type under
 * the screen's name. GenerateIfInvokeExpression builds a call that passes that property and the
 * alias name to SetAliasName on the generated instance. Both methods take the name from the
 * helper's current code object, which must be a Screen.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.Screen.Alias
{
    using System;
    using System.CodeDom;
    using Core.CodeGenerationUtilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
    using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;
    using Peldevio.ApplicationFramework.Controls.Screen.Alias;

    internal sealed class ScreenAliasInstanceCodeGenerator : ScreenAliasInstanceCodeGeneratorBase
    {
        protected override bool IsInstantiable(object codeObject)
        {
            // Only Screen code objects qualify for this generator.
            return codeObject is Screen;
        }

        protected override void GenerateBackingFieldPropertyPair(
            ICodeGenerationHelper codeGenerationHelper,
            AliasDefinition aliasDefinition)
        {
            string instanceName = this.getInstanceName(codeGenerationHelper);
            // The data type is kept as a type name string and resolved here with Type.GetType.
            var type = Type.GetType(aliasDefinition.DataType);

            codeGenerationHelper.AddDependencyProperty(
                instanceName,
                type,
                aliasDefinition.GetDependencyPropertyName(),
                aliasDefinition.Name);
        }

        protected override CodeMethodInvokeExpression GenerateIfInvokeExpression(
            ICodeGenerationHelper codeGenerationHelper,
            AliasDefinition aliasDefinition)
        {
            // A static field reference on the type named after the screen, not on an instance:
            // ScreenName.PropertyName.
            var fieldRef = new CodeFieldReferenceExpression(
                new CodeTypeReferenceExpression(this.getInstanceName(codeGenerationHelper)),
                aliasDefinition.GetDependencyPropertyName());
            // Emitted as raw snippet text, so the alias name appears in source exactly as ToQuoted
            // returns it.
            var aliasName = new CodeSnippetExpression(aliasDefinition.Name.ToQuoted());

            var setAliasNameRef = new CodeMethodReferenceExpression(
                new CodeThisReferenceExpression(),
                "SetAliasName");

            // The resulting statement reads this.SetAliasName(ScreenName.PropertyName, quoted
            // alias name).
            return new CodeMethodInvokeExpression(setAliasNameRef, fieldRef, aliasName);
        }

        private string getInstanceName(ICodeGenerationHelper codeGenerationHelper)
        {
            // Fails with the given message rather than returning null when the helper's code
            // object is not a Screen.
            var screen = Assert.CastNotNull<Screen>(codeGenerationHelper.CodeObject, "The code object is not a screen");
            return screen.Name;
        }
    }
}
