/*
 * Applies alias generation only to Form code objects. Each definition becomes a property with a
 * notifying setter and a backing field, typed from the definition's DataType string, and
 * GetAliasInstance is filled with one this.OnNotifyPropertyChanged(...) call per definition.
 */
using System;
using System.CodeDom;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Tools.Build.Screen.Alias
{
    internal class ScreenAliasInstanceCodeGeneratorCF : ScreenAliasInstanceCodeGeneratorBase
    {
        protected override bool IsInstantiable(object codeObject)
        {
            return codeObject is Form;
        }

        protected override void GenerateBackingFieldPropertyPair(ICodeGenerationHelper helper, AliasDefinition defintion)
        {
            // Type.GetType returns null when the DataType string names a type it cannot resolve
            // from the calling assembly or mscorlib without an assembly-qualified name.
            helper.AddNotificationPropertyWithBackingField(Type.GetType(defintion.DataType), defintion.Name);
        }

        protected override CodeMethodInvokeExpression GenerateIfInvokeExpression(ICodeGenerationHelper helper,
                                                                                 AliasDefinition aliasDefinition)
        {
            string propertyName = aliasDefinition.Name;

            // The result of ToQuoted is emitted verbatim as a snippet, so the generated argument
            // text is exactly what that call returns for the alias name.
            CodeSnippetExpression conditionStmt = new CodeSnippetExpression(propertyName.ToQuoted());

            CodeMethodReferenceExpression mthdRefExpr =
                new CodeMethodReferenceExpression(new CodeThisReferenceExpression(), "OnNotifyPropertyChanged");

            CodeMethodInvokeExpression invkExpr = new CodeMethodInvokeExpression(mthdRefExpr, conditionStmt);

            return invkExpr;
        }
    }
}
