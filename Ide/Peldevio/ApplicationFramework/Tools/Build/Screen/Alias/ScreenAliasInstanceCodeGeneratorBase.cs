/*
 * Adds alias members to the class generated for a screen, using the alias configuration of the
 * designer's root Screen component. GenerateCode first asks the subclass through IsInstantiable
 * whether the code object takes alias members, then creates one code generation helper that
 * receives all new members. With it, GenerateCode adds a field and property pair for each alias
 * definition, then a GetAllAliasInstances method built from the configured instances, then a
 * GetAliasInstance method. Subclasses decide the gate, the shape of each property, and the
 * statement emitted per definition in GetAliasInstance.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Alias.Entities;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Tools.Design.CodeGeneration;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using System.CodeDom.Compiler;
using System.ComponentModel.Design.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Build.Screen.Alias
{
    internal abstract class ScreenAliasInstanceCodeGeneratorBase
    {
        /// <summary>
        /// When this returns false, GenerateCode adds nothing and creates no helper.
        /// </summary>
        protected abstract bool IsInstantiable(object codeObject);

        public void GenerateCode(ICompileUnitGenerator codeGenerator, IDesignerSerializationManager manager, IServiceProvider serviceProvider)
        {
            if (!IsInstantiable(codeGenerator.CodeObject))
            {
                return;
            }

            // ToList materializes the definitions once, because both
            // GenerateBackingFieldsAndProperties and GenerateGetInstanceMethod enumerate them.
            var aliasDefinitions = GetAliasDefinitions(serviceProvider).ToList();

            IAliasConfiguration aliasConfiguration = GetAliasConfiguration(serviceProvider);
            // The one helper is shared by all three steps, so every generated member lands on the
            // same target.
            ICodeGenerationHelper codeGenerationHelper = codeGenerator.CreateCodeGenerationHelper();

            GenerateBackingFieldsAndProperties(codeGenerationHelper, aliasDefinitions);

            GenerateGetAllInstancesMethod(codeGenerationHelper, aliasConfiguration, manager);

            GenerateGetInstanceMethod(codeGenerationHelper, aliasDefinitions);
        }

        /// <summary>
        /// Each call resolves the configuration again through the designer host, so GenerateCode
        /// performs two lookups.
        /// </summary>
        private static IEnumerable<AliasDefinition> GetAliasDefinitions(IServiceProvider serviceProvider)
        {
            // helper method to seperate the retrieval of alias definitons from excessive method call
            return GetAliasConfiguration(serviceProvider).Definitions;
        }

        private static IAliasConfiguration GetAliasConfiguration(IServiceProvider serviceProvider)
        {
            // The explicit cast throws InvalidCastException when the root designer's component is
            // a non-null object other than a Screen.
            Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen container = (Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen)serviceProvider.GetService<IPeldevioDesignerHost>().RootDesigner.Component;

            return container.AliasConfiguration;
        }

        private void GenerateBackingFieldsAndProperties(ICodeGenerationHelper helper, IEnumerable<AliasDefinition> defintions)
        {
            foreach (var aliasDefinition in defintions)
            {
                GenerateBackingFieldPropertyPair(helper, aliasDefinition);
            }
        }

        /// <summary>
        /// The generated method declares a list sized to the instance count, adds one
        /// get_&lt;Name&gt; method per instance that serializes to statements, appends a
        /// list.Add(this.get_&lt;Name&gt;()) call for each, then stores list.ToArray() in a new
        /// AliasInstancesCF and returns it. For example, with three instances of which one has no
        /// serializer, the list is created with capacity 3, and two get_ methods and two Add calls
        /// are emitted, so the returned array has length 2.
        /// </summary>
        private static void GenerateGetAllInstancesMethod(ICodeGenerationHelper helper,
                                                          IAliasConfiguration aliasConfiguration,
                                                          IDesignerSerializationManager manager)
        {
            const string methodName = "GetAllAliasInstances";
            CodeMemberMethod method = helper.AddMethod(typeof(AliasInstancesCF), methodName);

            method.Attributes = MemberAttributes.Public;

            // The capacity counts every configured instance, including any that are later skipped.
            var allInstances = aliasConfiguration.GetAllInstances();
            CodeVariableDeclarationStatement listInstanceVariableDClrtn =
                new CodeVariableDeclarationStatement(typeof(System.Collections.Generic.List<AliasInstanceCF>), "list") {
                    InitExpression = new CodeObjectCreateExpression(typeof(System.Collections.Generic.List<AliasInstanceCF>),
                            new CodePrimitiveExpression(allInstances.Length))
                };

            method.Statements.Add(listInstanceVariableDClrtn);

            for (int count = 0; count < allInstances.Length; ++count)
            {
                AliasInstance instance = allInstances[count];

                CodeStatementCollection statements = GenerateInstanceStatements(instance.CreateAliasInstanceCF(), manager);

                // A null collection means no CodeDomSerializer was found or the serializer
                // produced nothing, so the instance gets no method and is left out of the list.
                if (statements != null)
                {
                    CodeMemberMethod aliasInstanceMethod = helper.AddMethod(typeof(AliasInstanceCF), "get_" + instance.Name);
                    aliasInstanceMethod.Attributes = MemberAttributes.Public;

                    aliasInstanceMethod.Statements.AddRange(statements);

                    CodeMethodInvokeExpression getAliasInstanceInvkExpr =
                        new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodeThisReferenceExpression(),
                                                                                         aliasInstanceMethod.Name),
                                                       new CodeExpression[0]);

                    CodeMethodInvokeExpression addInvkExpr =
                        new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("list"), "Add", getAliasInstanceInvkExpr);

                    method.Statements.Add(addInvkExpr);
                }
            }

            // These statements are added after the loop, so in the generated method the list is
            // complete before it is copied into Instances.
            CodeVariableDeclarationStatement aliasInstancesVarDeclStmt =
                new CodeVariableDeclarationStatement(typeof(AliasInstancesCF), "aliasInstances"){
                    InitExpression = new CodeObjectCreateExpression(typeof(AliasInstancesCF))
                };

            method.Statements.Add(aliasInstancesVarDeclStmt);

            CodeAssignStatement aliasInstInitAssgnStmt =
                new CodeAssignStatement(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("aliasInstances"),
                                                                            "Instances"),
                                        new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("list"), "ToArray"));

            method.Statements.Add(aliasInstInitAssgnStmt);

            CodeMethodReturnStatement returnStatement = new CodeMethodReturnStatement(new CodeVariableReferenceExpression("aliasInstances"));
            method.Statements.Add(returnStatement);
        }

        /// <summary>
        /// The generated void method holds one invocation per definition, in definition order, each
        /// built by the subclass.
        /// </summary>
        private void GenerateGetInstanceMethod(ICodeGenerationHelper helper, IEnumerable<AliasDefinition> defintions)
        {
            const string methodName = "GetAliasInstance";

            CodeMemberMethod method = helper.AddMethod(typeof(void), methodName);
            method.Attributes = MemberAttributes.Public;

            foreach (var aliasDefinition in defintions)
            {
                CodeMethodInvokeExpression invkExpr = GenerateIfInvokeExpression(helper, aliasDefinition);
                method.Statements.Add(invkExpr);
            }
        }

        /// <summary>
        /// Turns a design-time instance into the body of its get_ method, using the serializer the
        /// manager supplies for the instance's runtime type.
        /// </summary>
        private static CodeStatementCollection GenerateInstanceStatements(AliasInstanceCF instance, IDesignerSerializationManager manager)
        {
            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(instance.GetType(), typeof(CodeDomSerializer));

            if (serializer == null)
            {
                return null;
            }

            // The explicit cast throws if the serializer returns a non-null object that is not a
            // CodeStatementCollection.
            CodeStatementCollection statements = (CodeStatementCollection)serializer.Serialize(manager, instance);

            if (statements != null)
            {
                // The serialized code is expected to begin by declaring a local for the instance;
                // returning that local makes the get_ method yield the built object. If the first
                // statement is something else, no return is appended.
                CodeVariableDeclarationStatement variableStatement = statements[0] as CodeVariableDeclarationStatement;
                if (variableStatement != null)
                {
                    //Create return statement here so it will always add the proper return type.
                    string fieldName = variableStatement.Name;
                    statements.Add(new CodeMethodReturnStatement(new CodeVariableReferenceExpression(fieldName)));
                }
            }

            return statements;
        }

        /// <summary>
        /// Called once per alias definition to add that alias's member to the generated class.
        /// </summary>
        protected abstract void GenerateBackingFieldPropertyPair(ICodeGenerationHelper helper, AliasDefinition defintion);

        /// <summary>
        /// The returned expression is added as a statement to the body of GetAliasInstance.
        /// </summary>
        protected abstract CodeMethodInvokeExpression GenerateIfInvokeExpression(ICodeGenerationHelper helper,
                                                                                 AliasDefinition aliasDefinition);
    }
}
