/*
 * Checks an OPC UA node tree and keeps the reason for the latest failure in ValidationMessage,
 * ValidationSeverity and ResolveValidationAction. Validate runs three checks in a fixed order and
 * stops at the first one that fails, so only that check's messages are kept. The checks are: no
 * sibling names that differ only by letter case, the node itself is not an array, and no node in
 * the tree lacks a child that its base type defines. Each call clears the state left by the
 * previous call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcUa.Validators
{
    public class OpcUaNodeValidator : IOpcUaValidator
    {
        #region Fields
        /// <summary>
        /// Holds the messages of the latest Validate call only; the helpers add to it as they walk
        /// the tree.
        /// </summary>
        private readonly IList<string> validationMessage = new List<string>();
        #endregion

        #region Properties

        /// <summary>
        /// Distinct drops repeated messages before they are joined, since the recursive checks can
        /// add the same text more than once.
        /// </summary>
        public string ValidationMessage => validationMessage.Distinct().ToText();

        public ValidationSeverity ValidationSeverity { get; private set; }

        public ResolveValidationAction ResolveValidationAction { get; private set; }
        #endregion



        #region Methods
        public bool Validate(IOpcUaNode opcUaNode)
        {
            validationMessage.Clear();

            // This test is false only for null, so a null node throws InvalidCastException here.
            if (!(opcUaNode is IOpcUaNode))
            {
                throw new InvalidCastException(TextsIde.OnlySupportsValidationOf.CurrentCultureFormat(typeof(OpcUaNodeValidator), typeof(IOpcUaNode)));
            }
            // The result is reset before the checks, so a passing call never keeps the outcome of
            // an earlier failure.
            ResolveValidationAction = ResolveValidationAction.NoResolveAction;
            ValidationSeverity = ValidationSeverity.Okay;
            
            // A duplicate name gives Warning severity but is still resolved as an error, and
            // Validate returns false.
            if (!ValidateChildrenHaveUniqueNames(opcUaNode))
            {
                ValidationSeverity = ValidationSeverity.Warning;
                ResolveValidationAction = ResolveValidationAction.ResolveAsError;
                return false;
            }
            if (opcUaNode.IsArray)
            {
                ValidationSeverity = ValidationSeverity.Error;
                validationMessage.Add(TextsIde.IsOfUnsupportedType.CurrentCultureFormat(opcUaNode.NodeInfo.Identifier.ToString()));
                ResolveValidationAction = ResolveValidationAction.ResolveAsError;
                return false;
            }

            if (!ValidateChildrenHasBaseType(opcUaNode))
            {
                ValidationSeverity = ValidationSeverity.Error;
                return false;
            }

            return true;
        }

        private bool ValidateChildrenHaveUniqueNames(IOpcUaNode opcUaNode)
        {
            var validationResult = true;
            if (ContainsDuplicates(opcUaNode))
            {
                var nodeListing = opcUaNode.Children.FindDistinctDuplicates(node => node.Name);
                validationMessage.Add(Environment.NewLine + string.Format(TextsIde.NamesNotUniqueFormat, opcUaNode.Name) + nodeListing.ToText());
                validationResult = false;
            }

            // The non-short-circuit & walks every descendant even after a failure, so all
            // duplicate groups in the tree are reported.
            return validationResult & opcUaNode.Children.All(ValidateChildrenHaveUniqueNames);
        }


        /// <summary>
        /// Names are compared ignoring case, so "Temp" and "temp" under one parent count as
        /// duplicates.
        /// </summary>
        private static bool ContainsDuplicates(IOpcUaNode opcUaNode)
            => opcUaNode.Children.ContainsDuplicates(node => node.Name, new IgnoreCasingStringEqualityComparer());

        private bool ValidateChildrenHasBaseType(IOpcUaNode opcUaNode)
        {
            // Holds every node in the tree that is missing a child its base type defines.
            var childrenExceptOptional = GetAllChildrenOptional(opcUaNode).ToArray();
            if (childrenExceptOptional.IsNullOrEmpty())
            {
                return true;
            }

            validationMessage.Add(TextsIde.DoesNotImplementBaseType.CurrentCultureFormat(Environment.NewLine));

            for (var i = 0; i < childrenExceptOptional.Length; i++)
            {
                var optionalChild = childrenExceptOptional[i];

                // This holds because GetAllChildrenOptional adds a node only when its BaseType is
                // not null.
                Assert.IsTrue(optionalChild.BaseType != null, nameof(optionalChild.BaseType));
                validationMessage.Add(TextsIde.NodeIdBaseTypeListing.CurrentCultureFormat(optionalChild.Name, optionalChild.NodeInfo.Identifier.ToString(), optionalChild.BaseType.Name));
            }

            return false;
        }


        /// <summary>
        /// A node is reported when a child of its base type has no same-named child on the node.
        /// For example, base children {A, B} and node children {A} leave B unmatched, so the node
        /// is added. The walk then recurses depth-first into every child, parent before
        /// descendants.
        /// </summary>
        private IEnumerable<IOpcUaNode> GetAllChildrenOptional(IOpcUaNode opcUaNode)
        {
            var optionalChildren = new List<IOpcUaNode>();

            if (opcUaNode.BaseType != null)
            {
                var baseTypeChildren = opcUaNode.BaseType.Children;
                var nodeChildren = opcUaNode.Children;
                // Unlike the duplicate check, this name match is case-sensitive.
                if (baseTypeChildren.Except(nodeChildren, (a, b) => a.Name == b.Name, a => a.Name.GetHashCode()).Any())
                {
                    optionalChildren.Add(opcUaNode);
                }
            }

            foreach (var childNode in opcUaNode.Children)
            {
                optionalChildren.AddRange(GetAllChildrenOptional(childNode));
            }

            return optionalChildren;
        }

        #endregion
    }
}
