using System;
using System.CodeDom;
using System.Linq;
using System.Text;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    /// <summary>
    /// The CF code of a function key's security: the runtime's function key manager grants a key through its
    /// security service, which reads the key's groups from the manager's own security extender, so the
    /// generated manager's InitializeComponent stores them there:
    /// <c>this.SecurityExtender.SetSecurityGroupsRequired(this.F1, SecurityGroups.A|SecurityGroups.B);</c>
    /// A key without groups gets no code (the extender answers None for it).
    /// </summary>
    internal static class FunctionKeyCodeGeneration
    {
        private const string SecurityExtenderPropertyName = "SecurityExtender";

        public static void GenerateCodeAsCF(this IFunctionKey functionKey, ICodeGenerationHelper codeGenerationHelper, SecurityGroups securityGroups)
        {
            if (securityGroups == SecurityGroups.None)
                return;

            var thisReference = new CodeThisReferenceExpression();
            var securityExtender = new CodePropertyReferenceExpression(thisReference, SecurityExtenderPropertyName);
            var setSecurityGroups = new CodeMethodInvokeExpression(securityExtender, nameof(ISecurityExtenderCF.SetSecurityGroupsRequired),
                new CodeFieldReferenceExpression(thisReference, functionKey.Site.Name),
                new CodeSnippetExpression(GetSecurityGroupsList(securityGroups)));

            codeGenerationHelper.AddCodeToInitializeComponent(setSecurityGroups);
        }

        /// <summary>
        /// Each named group the value holds, as "SecurityGroups.A|SecurityGroups.B" (the form the CF code
        /// generator writes for a button's groups); the names are read from the enum, one per value.
        /// </summary>
        private static string GetSecurityGroupsList(SecurityGroups securityGroups)
        {
            var expression = new StringBuilder();
            foreach (var group in Enum.GetValues(typeof(SecurityGroups)).Cast<SecurityGroups>().Distinct())
            {
                if (group == SecurityGroups.None || (securityGroups & group) != group)
                    continue;
                if (expression.Length > 0)
                    expression.Append('|');
                expression.AppendFormat("{0}.{1}", typeof(SecurityGroups).Name, Enum.GetName(typeof(SecurityGroups), group));
            }

            return expression.ToString();
        }
    }
}
