/*
 * Holds precomputed XAML element names for action-related types and small helpers that find action
 * method info elements, rename an action and its method, and append a parameter. The static
 * constructor builds each name once, pairing either the action namespace with the tools assembly
 * or the interfaces namespace with the interfaces assembly, and the read-only properties hand
 * those names to the converters. The helpers edit the passed elements in place and save nothing,
 * so writing the document back is the caller's job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal static class XamlActionHelper
    {
        #region Constants

        /// <summary>
        /// Plain type and attribute names shared with other converters, used where a bare local
        /// name is enough rather than a full XAML name.
        /// </summary>
        internal const string ActionTypeName = "Action";
        internal const string MultiActionTypeName = "MultiAction";
        internal const string MultiActionActionsTypeName = "MultiAction.Actions";
        internal const string ActionMethodInfoTypeName = "ActionMethodInfo";
        internal const string NameAttributeName = "Name";
        internal const string ObjectNameAttributeName = "ObjectName";
        internal const string ReferenceTypeAttributeName = "ReferenceType";
        internal const string ActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";
        internal const string ToolsAssemblyName = "Tools";
        internal const string ActionParameterInfoTypeName = "ActionParameterInfo";

        /// <summary>
        /// Namespace and assembly of the interfaces types, used only to build the names below.
        /// </summary>
        private const string InterfacesNamespace = "Peldevio.ApplicationFramework.Interfaces";
        private const string InterfacesAssemblyName = "Interfaces";
        private const string ActionParameterInfoListTypeName = "ActionParameterInfoList";
        private const string ActionPropertiesActionsTypeName = "ActionProperties.Actions";
        private const string ActionListTypeName = "ActionList";
        private const string ActionActionMethodInfoTypeName = "Action.ActionMethodInfo";
        private const string MultiActionActionMethodInfoTypeName = "MultiAction.ActionMethodInfo";

        #endregion

        #region Fields

        /// <summary>
        /// Each field is assigned once in the static constructor and read through the matching
        /// property, so every caller compares against the same XName instance.
        /// </summary>
        private static readonly XName actionPropertiesActionsName;
        private static readonly XName actionListName;
        private static readonly XName actionParameterInfoName;
        private static readonly XName actionName;
        private static readonly XName actionMethodInfoName;
        private static readonly XName actionMethodInfoInActionName;
        private static readonly XName actionMethodInfoInMultiActionName;
        private static readonly XName multiActionName;
        private static readonly XName actionParameterInfoListName;
        private static readonly XName actionParameterInfoListInMethodInfoName;
        #endregion

        #region Properties

        public static XName ActionPropertiesActionsName => actionPropertiesActionsName;

        public static XName ActionListName => actionListName;

        internal static XName ActionName => actionName;

        internal static XName ActionParameterInfoName => actionParameterInfoName;

        internal static XName ActionMethodInfoName => actionMethodInfoName;

        internal static XName ActionMethodInfoInActionName => actionMethodInfoInActionName;

        internal static XName ActionMethodInfoInMultiActionName => actionMethodInfoInMultiActionName;

        internal static XName MultiActionName => multiActionName;

        internal static XName ActionParameterInfoListName => actionParameterInfoListName;

        internal static XName ActionParameterInfoListInMethodInfoName => actionParameterInfoListInMethodInfoName;

        #endregion

        #region Methods

        /// <summary>
        /// Runs before the first use of any static member, so the properties never return an unset
        /// name.
        /// </summary>
        static XamlActionHelper()
        {
            actionPropertiesActionsName = XamlConverter.GetFullXamlTypeName(ActionNamespace, ToolsAssemblyName, "ActionProperties.Actions");
            actionListName = XamlConverter.GetFullXamlTypeName(InterfacesNamespace, InterfacesAssemblyName, "ActionList");
            actionName = XamlConverter.GetFullXamlTypeName(InterfacesNamespace, InterfacesAssemblyName, "Action");
            actionParameterInfoName = XamlConverter.GetFullXamlTypeName(InterfacesNamespace, InterfacesAssemblyName, "ActionParameterInfo");
            actionMethodInfoName = XamlConverter.GetFullXamlTypeName(ActionNamespace, ToolsAssemblyName, "ActionMethodInfo");
            actionMethodInfoInActionName = XamlConverter.GetFullXamlTypeName(ActionNamespace, ToolsAssemblyName, "Action.ActionMethodInfo");
            actionMethodInfoInMultiActionName = XamlConverter.GetFullXamlTypeName(ActionNamespace, ToolsAssemblyName, "MultiAction.ActionMethodInfo");
            multiActionName = XamlConverter.GetFullXamlTypeName(ActionNamespace, ToolsAssemblyName, "MultiAction");
            actionParameterInfoListName = XamlConverter.GetFullXamlTypeName(InterfacesNamespace, InterfacesAssemblyName, "ActionParameterInfoList");
            // A property-element style name, the owning type followed by the property, naming the
            // element that wraps a method info's parameters; AddActionParameter depends on it.
            actionParameterInfoListInMethodInfoName = XamlConverter.GetFullXamlTypeName(ActionNamespace, ToolsAssemblyName, "ActionMethodInfo.ActionParameterInfo");
        }

        /// <summary>
        /// The result is a deferred LINQ to XML query: it searches the whole tree at each
        /// enumeration, at any depth, so callers that add or remove elements while looping should
        /// copy it to a list first.
        /// </summary>
        public static IEnumerable<XElement> GetActionList(XDocument document)
        {
            return document.Descendants(actionMethodInfoName);
        }

        /// <summary>
        /// Expects a Name attribute on the action element and at least one descendant method
        /// info element; otherwise a NullReferenceException or InvalidOperationException is thrown.
        /// </summary>
        public static void ChangeActionMethodName(XElement xActionElement, string actionMethodPath, string methodName)
        {
            // The action element keeps the full method path, while its method info gets only the
            // bare method name.
            xActionElement.Attribute("Name").Value = actionMethodPath;

            // Only the first method info in document order is renamed; later ones, for example
            // under nested actions, keep their old names.
            var xMethod = xActionElement.Descendants(actionMethodInfoName).First();
            xMethod.Attribute("Name").Value = methodName;
        }

        /// <summary>
        /// Throws InvalidOperationException when there is no parameter wrapper element or when the
        /// wrapper has no child element to receive the parameter.
        /// </summary>
        public static void AddActionParameter(XElement xActionElement, XElement xActionParameter)
        {
            // The parameter is appended as the last child of the list inside the first parameter
            // info property element, so its order follows any existing parameters.
            var xParameterList = xActionElement.Descendants(actionParameterInfoListInMethodInfoName).Elements().First();
            xParameterList.Add(xActionParameter);
        }

        #endregion
    }
}
