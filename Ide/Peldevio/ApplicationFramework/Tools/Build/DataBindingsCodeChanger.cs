using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Moves the statements of InitializeComponent that add data bindings
    /// (<c>component.DataBindings.Add(...)</c>) to the end of the method, so every binding is
    /// added after all other initialisation of the components.
    /// </summary>
    internal sealed class DataBindingsCodeChanger
    {
        private const string DataBindingsPropertyName = "DataBindings";

        /// <summary>
        /// Tells for a component whether its binding statements are moved.
        /// </summary>
        private readonly Func<object, bool> m_MovesBindingsOf;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataBindingsCodeChanger"/> class.
        /// </summary>
        /// <param name="movesBindingsOf">Tells for a component whether its binding statements are moved.</param>
        public DataBindingsCodeChanger(Func<object, bool> movesBindingsOf)
        {
            m_MovesBindingsOf = movesBindingsOf;
        }

        /// <summary>
        /// Moves the binding statements of InitializeComponent to its end, in their order.
        /// </summary>
        /// <param name="codeGenerationHelper">Interface to the generated code for the designer host.</param>
        /// <param name="moveReferencedVariables">
        /// True to move with them the declarations of the local variables the binding statements
        /// take as arguments (such as a binding's data source created for it), placed before them.
        /// </param>
        public void MoveDataBindings(ICodeGenerationHelper codeGenerationHelper, bool moveReferencedVariables)
        {
            CodeMemberMethod initializationMethod = codeGenerationHelper.InitializeComponent;
            if (initializationMethod == null)
            {
                return;
            }

            IComponent rootComponent = codeGenerationHelper.CodeObject as IComponent;
            var bindingStatements = new List<CodeStatement>();
            var referencedVariables = new HashSet<string>();
            foreach (CodeStatement statement in initializationMethod.Statements)
            {
                var invokeExpression = (statement as CodeExpressionStatement)?.Expression as CodeMethodInvokeExpression;
                var dataBindingsExpression = invokeExpression?.Method.TargetObject as CodePropertyReferenceExpression;
                if (dataBindingsExpression == null || dataBindingsExpression.PropertyName != DataBindingsPropertyName
                    || !m_MovesBindingsOf(GetComponent(rootComponent, dataBindingsExpression.TargetObject)))
                {
                    continue;
                }

                bindingStatements.Add(statement);
                if (moveReferencedVariables)
                {
                    codeGenerationHelper.FindVariableReferencesInParameters(invokeExpression.Parameters, referencedVariables);
                }
            }

            if (bindingStatements.Count == 0)
            {
                return;
            }

            // Taken in the method's order, so each moved declaration stays before its use.
            List<CodeStatement> movedStatements = initializationMethod.Statements.Cast<CodeStatement>()
                .Where(statement => bindingStatements.Contains(statement)
                    || (statement is CodeVariableDeclarationStatement declaration && referencedVariables.Contains(declaration.Name)))
                .ToList();
            codeGenerationHelper.RemoveCodeStatementsFromMethod(initializationMethod, movedStatements);
            codeGenerationHelper.AddCodeStatementsToMethod(initializationMethod, movedStatements);
        }

        /// <summary>
        /// Gets the component a statement's target expression names: the root component for
        /// <c>this</c>, else the component of the root's container with the field's or variable's name.
        /// </summary>
        private static object GetComponent(IComponent rootComponent, CodeExpression targetExpression)
        {
            if (targetExpression is CodeThisReferenceExpression)
            {
                return rootComponent;
            }

            string name = (targetExpression as CodeFieldReferenceExpression)?.FieldName ?? (targetExpression as CodeVariableReferenceExpression)?.VariableName;
            if (name == null)
            {
                return null;
            }

            return rootComponent?.Site?.Container?.Components[name];
        }
    }
}
