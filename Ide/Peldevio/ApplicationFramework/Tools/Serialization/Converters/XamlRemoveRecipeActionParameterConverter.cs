/*
 * Finds every ActionMethodInfo element in the document and clears the children of those that pass
 * several checks in a row. To pass, an element must carry one of three recipe-related
 * ParameterName values, and its first ActionParameterInfo descendant must have the
 * RecipeActionParameter type string and the name recipeActionParameter. Failing any check skips
 * that element. The result tells the caller whether anything was changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Removes the content of actions with parameter type RecipeActionParameter.
    /// </summary>
    [XmlConverterVersion("2.38.1662")]
    public class XamlRemoveRecipeActionParameterConverter : XamlConverter
    {
        private const string ActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";
        private const string ToolsAssemblyName = "Tools";

        private const string ActionMethodInfo = "ActionMethodInfo";
        private const string ActionParameterInfo = "ActionParameterInfo";

        /// <inheritdoc />
        protected override bool ConvertXaml(XDocument document)
        {
            var actionMethodInfos = document.Descendants(GetFullXamlTypeName(ToolsAssemblyName, ActionNamespace, ActionMethodInfo));
            return UpdateParameterInActionMethodInfo(actionMethodInfos);
        }

        #region Private Methods

        /// <summary>
        /// Returns true when at least one element was cleared and false when none matched,
        /// including when the sequence is empty.
        /// </summary>
        private static bool UpdateParameterInActionMethodInfo(IEnumerable<XElement> actionMethodInfos)
        {
            bool isActionUpdate = false;
            foreach (var actionMethodInfo in actionMethodInfos)
            {
                // ParameterName is read from the ActionMethodInfo element itself, not from a
                // parameter, and an element without it is skipped.
                var nameAttr = actionMethodInfo.Attribute("ParameterName");
                if (nameAttr == null)
                {
                    continue;
                }

                // The match is exact and case-sensitive, so only these three names get past the
                // switch. The default continue moves on to the next element of the foreach.
                switch (nameAttr.Value)
                {
                    case "MachineName":
                    case "RecipeName":
                    case "RecipeGroup":
                        break;
                    default:
                        continue;
                }

                var actionParameterInfoName = GetFullXamlTypeName(ToolsAssemblyName, ActionNamespace, ActionParameterInfo);
                // Only the first ActionParameterInfo under the method is examined, so any later
                // parameter info elements never affect the result.
                var actionParameterInfo = actionMethodInfo.Descendants(actionParameterInfoName).FirstOrDefault();
                if (actionParameterInfo == null)
                {
                    continue;
                }

                var parameterTypeStringAttrib = actionParameterInfo.Attribute("ParameterTypeString");
                if (parameterTypeStringAttrib == null)
                {
                    continue;
                }

                // This is an exact ordinal comparison with the whole string, including the
                // assembly part and no space after the comma, so other spellings of the same type
                // are not matched.
                if(parameterTypeStringAttrib.Value != "Peldevio.ApplicationFramework.Tools.ActionParameters.RecipeActionParameter,Tools")
                {
                    continue;
                }

                var parameterNameAttrib = actionParameterInfo.Attribute("ParameterName");
                if (parameterNameAttrib == null)
                {
                    continue;
                }

                if (parameterNameAttrib.Value != "recipeActionParameter")
                {
                    continue;
                }

                // Remove entire action.
                actionMethodInfo.RemoveNodes();
                // RemoveNodes clears the child nodes, such as the parameter list, while the
                // ActionMethodInfo element and its attributes stay in the document.
                isActionUpdate = true;
            }

            return isActionUpdate;
        }

        #endregion Private Methods
    }
}
