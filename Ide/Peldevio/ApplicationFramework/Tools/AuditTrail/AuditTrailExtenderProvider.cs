/*
 * Keeps a list of string intervals for each global data item as the designer's
 * AuditTrailDescription property, and turns those lists into generated code.
 * SetAuditTrailDescription and GetAuditTrailDescription write to and read from one shared
 * dictionary. At code generation, AddCode walks that dictionary and
 * GenerateAuditTrailDescriptionsClass emits one class per entry. Each class implements
 * IAuditTrailDescriptions, and its GetDescription(double value) maps a value to text. The method
 * body is either a single constant return, or one if statement per interval from
 * GenerateConditional followed by a final return of string.Empty. All generated string.Empty
 * returns reuse one lazily built expression.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Core.Component.Api.CodeGeneration;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// Provides the custom string intervals design to the IGlobalDataItem.
    /// </summary>
    [ProvideProperty("AuditTrailDescription", typeof(IGlobalDataItem))]
    internal sealed class AuditTrailExtenderProvider : IExtenderProvider, ICodeGeneration
    {
        #region Constants

        public const string AuditTrailDescriptionPropertyName = "AuditTrailDescription";

        #endregion

        #region Fields

        /// <summary>
        /// Only items that have a non-null list appear as keys, so every entry here yields exactly
        /// one generated class.
        /// </summary>
        private readonly Dictionary<IGlobalDataItem, List<StringInterval>> m_StringIntervals;

        #endregion

        #region Constructor

        public AuditTrailExtenderProvider()
        {
            m_StringIntervals = new Dictionary<IGlobalDataItem, List<StringInterval>>();
        }

        #endregion

        #region Public Methods

        [Browsable(false)]
        [DisplayName(AuditTrailDescriptionPropertyName)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<StringInterval> GetAuditTrailDescription(IGlobalDataItem dataItem)
        {
            // Leaves result null for an item with no entry, so the designer gets null rather than
            // an empty list.
            m_StringIntervals.TryGetValue(dataItem, out var result);
            return result;
        }

        public void SetAuditTrailDescription(IGlobalDataItem dataItem, List<StringInterval> stringIntervals)
        {
            // Setting the property to null drops the item entirely, so AddCode emits no class for
            // it.
            if (stringIntervals == null)
            {
                m_StringIntervals.Remove(dataItem);
            }
            else
            {
                // Replaces any earlier list and keeps the caller's list object, so later edits to
                // that same list are seen at code generation.
                m_StringIntervals[dataItem] = stringIntervals;
            }
        }

        #endregion

        #region Protected Methods

        private bool CanExtend(object extendee)
        {
            return extendee is IGlobalDataItem;
        }

        private void AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider serviceProvider)
        {
            foreach (var dataItemDescriptions in m_StringIntervals)
            {
                // The generated class name is the prefix constant followed by the data item's
                // Name.
                GenerateAuditTrailDescriptionsClass(compileUnitGenerator, dataItemDescriptions.Key.Name,
                    dataItemDescriptions.Value);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Built on first use, then the same object is returned for every string.Empty return in
        /// every generated method.
        /// </summary>
        private CodePropertyReferenceExpression StringEmptyPropertyExpression
        {
            get
            {
                if (m_StringEmptyPropertyExpression == null)
                {
                    var stringTypeReferenceExpression = new CodeTypeReferenceExpression(typeof(string));
                    m_StringEmptyPropertyExpression
                        = new CodePropertyReferenceExpression(stringTypeReferenceExpression, "Empty");
                }

                return m_StringEmptyPropertyExpression;
            }
        }

        private CodePropertyReferenceExpression m_StringEmptyPropertyExpression;

        /// <summary>
        /// An empty list does not count as static because its Count is not 1, so no conditions are
        /// emitted and GetDescription returns string.Empty for every value.
        /// </summary>
        private void GenerateAuditTrailDescriptionsClass(ICompileUnitGenerator compileUnitGenerator, string dataItemName, List<StringInterval> stringIntervals)
        {
            var codeTypeDeclaration
                = new CodeTypeDeclaration($"{StringConstants.AuditTrailDescriptionsClassNamePrefix}{dataItemName}");
            codeTypeDeclaration.BaseTypes.Add(typeof(IAuditTrailDescriptions));

            var codeAttributeArgument =
                new CodeAttributeArgument(new CodePropertyReferenceExpression(
                    new CodeTypeReferenceExpression(typeof(EditorBrowsableState)), "Advanced"));
            var editorBrowsableAttribute =
                new CodeAttributeDeclaration(new CodeTypeReference(typeof(EditorBrowsableAttribute)), codeAttributeArgument);
            codeTypeDeclaration.CustomAttributes.Add(editorBrowsableAttribute);

            var codeMemberMethod = new CodeMemberMethod();
            codeMemberMethod.Name = nameof(IAuditTrailDescriptions.GetDescription);
            codeMemberMethod.ReturnType = new CodeTypeReference(typeof(string));
            // Public and Final make the generated GetDescription a public, non-virtual member.
            codeMemberMethod.Attributes = MemberAttributes.Public | MemberAttributes.Final;
            codeMemberMethod.Parameters.Add(new CodeParameterDeclarationExpression(typeof(double), "value"));
            codeTypeDeclaration.Members.Add(codeMemberMethod);
            compileUnitGenerator.Namespace.Types.Add(codeTypeDeclaration);

            // Must match the parameter name declared for GetDescription above, since the
            // conditions refer to the parameter only by this name.
            var ifStatementCondition = new CodeVariableReferenceExpression("value");
            var returnStatement = new CodeMethodReturnStatement();

            // A single interval from 0 to 1, as the description page stores static text, means one fixed text for every
            // value, so no range checks are emitted.
            if (!ContainsOnlyStaticDescription(stringIntervals))
            {
                // Conditions are emitted in list order, so among overlapping intervals the first
                // one wins: with [0,10] then [5,20], the value 7 returns the first interval's
                // text.
                foreach (var stringInterval in stringIntervals)
                {
                    GenerateConditional(codeMemberMethod, ifStatementCondition, stringInterval);
                }

                // Reached only when no interval matched, for example 25 with intervals [0,10] and
                // [11,20].
                returnStatement.Expression = StringEmptyPropertyExpression;
            }
            else
            {
                // Emits the single interval's text as a literal, returned for every input value.
                returnStatement.Expression = new CodePrimitiveExpression(stringIntervals[0].Value);
            }

            codeMemberMethod.Statements.Add(returnStatement);
        }

        private void GenerateConditional(CodeMemberMethod codeMemberMethod, CodeVariableReferenceExpression variableReferenceExpression,
            StringInterval stringInterval)
        {
            CodeBinaryOperatorExpression ifCondition = null;
            var startPrimitive = new CodePrimitiveExpression(stringInterval.Start);

            // A zero-width interval returns its text for its one value.
            if (stringInterval.Start == stringInterval.End)
            {
                // This is exact double equality, so Start 5 and End 5 returns its text only for
                // 5.0.
                ifCondition = new CodeBinaryOperatorExpression(variableReferenceExpression,
                    CodeBinaryOperatorType.ValueEquality, startPrimitive);
            }
            else
            {
                var endPrimitive = new CodePrimitiveExpression(stringInterval.End);
                var startIfCondition = new CodeBinaryOperatorExpression(variableReferenceExpression,
                    CodeBinaryOperatorType.GreaterThanOrEqual, startPrimitive);
                var endIfCondition = new CodeBinaryOperatorExpression(variableReferenceExpression,
                    CodeBinaryOperatorType.LessThanOrEqual, endPrimitive);

                // The condition matches values inside [Start, End], as the runtime's interval
                // mapper finds an interval: Start 10 and End 20 returns for 15 but not for 5 or 25.
                ifCondition = new CodeBinaryOperatorExpression(startIfCondition, CodeBinaryOperatorType.BooleanAnd, endIfCondition);
            }

            var codeConditionStatement = new CodeConditionStatement(ifCondition);
            var returnStatement = new CodeMethodReturnStatement();

            // Null or empty text is emitted as string.Empty, so a matching branch never returns
            // null.
            if (string.IsNullOrEmpty(stringInterval.Value))
            {
                returnStatement.Expression = StringEmptyPropertyExpression;
            }
            else
            {
                returnStatement.Expression = new CodePrimitiveExpression(stringInterval.Value);
            }

            codeConditionStatement.TrueStatements.Add(returnStatement);
            // Each interval adds its own top-level if statement, so the final return that the
            // caller appends comes after all of them.
            codeMemberMethod.Statements.Add(codeConditionStatement);
        }
        /// <summary>
        /// True only for exactly one interval with Start 0 and End 1. An interval [0,1] with text
        /// Open becomes a plain return of Open, while [0,2], or two intervals, still get range
        /// checks.
        /// </summary>
        public static bool ContainsOnlyStaticDescription(List<StringInterval> stringIntervals)
        {
            if (stringIntervals.Count == 1
                && stringIntervals[0].Start == 0
                && stringIntervals[0].End == 1)
            {
                return true;
            }

            return false;
        }


        #endregion
        #region Implementation

        /// <summary>
        /// The explicit interface members forward to the private implementations, which keeps
        /// CanExtend and AddCode off the class's public surface.
        /// </summary>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            return CanExtend(extendee);
        }

        void ICodeGeneration.AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider serviceProvider)
        {
            AddCode(compileUnitGenerator, serviceProvider);
        }

        #endregion
    }
}
