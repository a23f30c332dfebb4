/*
 * Reshapes the CodeDOM that the base type serializer builds for a GlobalController. Unless a
 * registry value under the current user's application key is present, Serialize first handles tags
 * that LightweightTagCreator can convert. It retypes their fields to LightweightTag, replaces
 * their creation expressions, and removes or redirects their ControllerOperationInitializeTag
 * calls. It then turns DefaultValue assignments into Assign calls and hands the
 * InitializeStructObjectTree methods to the structured-tag helper, which resolves field type names
 * through this class. Last, each of those methods is cut into chained chunks of at most 100
 * statements, using a backward pass that records which local variables each chunk must receive as
 * parameters.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using Core.CodeGenerationUtilities;
using Core.Component.Api.CodeGeneration;
using log4net;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Model;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.CodeDOM
{
   /// <summary>
   /// Post-processes the declaration returned by CustomTypeCodeDomSerializer and also serves as the
   /// ITypeNameResolver handed to StructuredTagCodeGenerationHelper.
   /// </summary>
   public class GlobalControllerCodeTypeSerializer : CustomTypeCodeDomSerializer, ITypeNameResolver
   {
      #region Types and Constants

      private static readonly ILog log = LogManager.GetLogger(typeof(GlobalControllerCodeTypeSerializer));
      /// <summary>
      /// Prefix that selects the tree-initialization methods; split methods are named by appending
      /// _Split and a number, so they carry the same prefix.
      /// </summary>
      private const string InitializeMethodName = "InitializeStructObjectTree";

      /// <summary>
      /// Holds the local variable names that the statements from Index to the end of the method
      /// reference but do not declare within that range; a split method starting at Index needs
      /// exactly these as parameters.
      /// </summary>
      private class StatementDependencyInfo
      {
         /// <summary>
         /// Used for the method's last statement, which starts with an empty set.
         /// </summary>
         public StatementDependencyInfo(int index) : this(index, new string[0])
         {
            Index = index;
         }

         private StatementDependencyInfo(int index, IEnumerable<string> dependencies)
         {
            Index = index;
            Dependencies = new HashSet<string>();
            dependencies.Each(AddInitialDependency);
         }

         public int Index { get; }

         public ISet<string> Dependencies { get; }

         public void AddDependency(string name)
         {
            if (!Dependencies.Contains(name))
            {
               Dependencies.Add(name);
            }
         }

         public void RemoveDependency(string name)
         {
            if (Dependencies.Contains(name))
            {
               Dependencies.Remove(name);
            }
         }

         /// <summary>
         /// Builds the entry for the preceding statement: the set is copied into a fresh HashSet,
         /// so changes to the new entry leave this one untouched, and Index drops by one to match
         /// the backward walk in CreateDependencies.
         /// </summary>
         public StatementDependencyInfo Next()
         {
            return new StatementDependencyInfo(Index - 1, Dependencies);
         }

         private void AddInitialDependency(string name)
         {
            Dependencies.Add(name);
         }
      }

      /// <summary>
      /// Inclusive range StartIndex..EndIndex of the original method's statements that becomes one
      /// split method, plus the variables that method takes as parameters.
      /// </summary>
      private class SplitInfo
      {
         public SplitInfo(int start, int end, string[] dependencies)
         {
            StartIndex = start;
            EndIndex = end;
            Dependencies = dependencies;
         }

         public int StartIndex { get; }

         public int EndIndex { get; }

         public string[] Dependencies { get; }
      }

      #endregion

      #region CustomTypeCodeDomSerializer Implementation

      public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, ICollection members)
      {
         CodeTypeDeclaration codeDom = null;

         // A root that is not a GlobalController makes this cast throw InvalidCastException.
         var globalController = (GlobalController)root;
         codeDom = base.Serialize(manager, globalController, members);

         SerializeDependenciesForTreeInitialization(manager, codeDom, globalController);
         ReplaceStructuredTagCodeType(globalController, codeDom);
         // Splitting runs last, on the statements as the rewrites above leave them, so removed
         // calls do not count toward the 100-statement windows.
         SplitInitializeTagsMethod(codeDom);

         return codeDom;
      }

      private static bool IsEnvironmentLaunchedByDesigner()
      {
         // The key is opened under HKEY_CURRENT_USER; the result is true only when the key exists
         // and holds the EnableStructuredTagSerializationOptimization value, whatever its data.
         using (var navDesigner = Registry.CurrentUser.OpenSubKey(PeldevioApplicationDT.ApplicationRegistryKeyPath))
         {
            return (navDesigner != null) && (navDesigner.GetValue("EnableStructuredTagSerializationOptimization") != null);
         }
      }

      private void SerializeDependenciesForTreeInitialization(IDesignerSerializationManager manager, CodeTypeDeclaration codeDom, GlobalController globalController)
      {
         // When that value is present, tag fields and statements keep the form the base serializer
         // produced.
         if (IsEnvironmentLaunchedByDesigner())
         {
            return;
         }

         IDictionary<string, LightweightTag> lightweightTags = GetLightweightTags(globalController);
         FixTagFieldDeclarations(codeDom, lightweightTags);
         FixInitializationOfStructuredTags(manager, codeDom, lightweightTags);
         RemoveInitializeTagCalls(codeDom, lightweightTags);
         RemoveSetTagCalls(codeDom, lightweightTags);
      }

      private static IDictionary<string, LightweightTag> GetLightweightTags(GlobalController globalController)
      {
         var creator = new LightweightTagCreator();
         // Items for which CreateFrom returns null are dropped; the rest are keyed by Name, and
         // two items with the same name make ToDictionary throw ArgumentException.
         return globalController.GlobalDataItems.Select(creator.CreateFrom).Where(tag => tag != null).ToDictionary(tag => tag.Name, tag => tag);
      }

      private static void FixTagFieldDeclarations(CodeTypeDeclaration classDef, IDictionary<string, LightweightTag> lightweightTags)
      {
         // Only fields whose name equals a key of lightweightTags are retyped; every other field
         // keeps its declared type.
         var instanceTypeFields = classDef.Members.OfType<CodeMemberField>().Where(field => lightweightTags.ContainsKey(field.Name));

         Type lightweightTagType = typeof (LightweightTag);

         foreach (var instanceTypeField in instanceTypeFields)
         {
            instanceTypeField.Type = new CodeTypeReference(lightweightTagType);
         }
      }

      private void FixInitializationOfStructuredTags(IDesignerSerializationManager manager, CodeTypeDeclaration classDef, IDictionary<string, LightweightTag> lightweightTags)
      {
         foreach (var initMethod in GetInitializeTreeMethods(classDef))
         {
            // A CodeAssignStatement whose left side is not a field reference makes LeftSide null,
            // and such statements are skipped.
            var initCreationStatements = initMethod.Statements.OfType<CodeAssignStatement>().Select(statement => new { Statement = statement, LeftSide = statement.Left as CodeFieldReferenceExpression }).Where(info => info.LeftSide != null && lightweightTags.ContainsKey(info.LeftSide.FieldName));

            foreach (var info in initCreationStatements.Select(rightInfo => rightInfo.Statement))
            {
               LightweightTag tag = lightweightTags[((CodeFieldReferenceExpression)info.Left).FieldName];
               bool overriden;

               // The out flag is not consulted; whatever expression SerializeCreationExpression
               // returns replaces the field's original creation expression.
               info.Right = SerializeCreationExpression(manager, tag, out overriden);
            }
         }
      }

      private static void RemoveInitializeTagCalls(CodeTypeDeclaration classDef, IDictionary<string, LightweightTag> lightweightTags)
      {
         const string initializeMethodName = "Initialize";

         foreach (var initMethod in GetInitializeTagsMethods(classDef))
         {
            var initializeExpressions = initMethod.Statements.OfType<CodeExpressionStatement>().Where(IsInitializeInvokeStatement);
            // A statement qualifies when it calls ControllerOperationInitializeTag through an
            // Initialize property of a field that names a lightweight tag. ToArray materializes
            // the query before removal, because removing from Statements while the lazy query
            // still enumerates it would throw InvalidOperationException.
            var statements = (from statement in initializeExpressions
               let methodInvoke = statement.Expression as CodeMethodInvokeExpression
               let targetProperty = methodInvoke.Method.TargetObject as CodePropertyReferenceExpression
               let targetField = targetProperty.TargetObject as CodeFieldReferenceExpression
               where targetProperty.PropertyName.Equals(initializeMethodName)
               where targetField != null
               where lightweightTags.ContainsKey(targetField.FieldName)
               select statement).ToArray();

            foreach (var statement in statements)
            {
               initMethod.Statements.Remove(statement);
            }
         }
      }

      #region Remove Calls to SetTag

      /// <summary>
      /// Redirects ControllerOperationInitializeTag calls made through a SetTag property rather
      /// than removing them. When exactly one argument is a field reference and it names a
      /// lightweight tag, the call is rebuilt on the owner's _ControllerComponent property with
      /// that field as its only argument. For example,
      /// x.SetTag.ControllerOperationInitializeTag(..., t) becomes
      /// x._ControllerComponent.ControllerOperationInitializeTag(t).
      /// </summary>
      private static void RemoveSetTagCalls(CodeTypeDeclaration classDef, IDictionary<string, LightweightTag> lightweightTags)
      {
         const string setTagMethodName = "SetTag";

         foreach (var initMethod in GetInitializeTagsMethods(classDef))
         {
            var expressions = initMethod.Statements.OfType<CodeExpressionStatement>().Where(IsInitializeInvokeStatement);

            foreach (var statement in expressions)
            {
               var methodInvoke = statement.Expression as CodeMethodInvokeExpression;

               if (methodInvoke != null)
               {
                  var targetProperty = methodInvoke.Method.TargetObject as CodePropertyReferenceExpression;

                  if (targetProperty != null)
                  {
                     if (targetProperty.PropertyName.Equals(setTagMethodName))
                     {
                        var targetField = methodInvoke.Parameters.OfType<CodeFieldReferenceExpression>().SingleOrDefault();

                        if (targetField != null)
                        {
                           if (lightweightTags.ContainsKey(targetField.FieldName))
                           {
                              var newTargetProperty = new CodePropertyReferenceExpression(targetProperty.TargetObject, "_ControllerComponent");
                              var newInvokeExpression = new CodeMethodInvokeExpression(newTargetProperty, methodInvoke.Method.MethodName, targetField);

                              // Only the statement's Expression is swapped, so the collection
                              // being enumerated is not modified.
                              statement.Expression = newInvokeExpression;
                           }
                        }
                     }
                  }
               }
            }
         }
      }

      #endregion

      /// <summary>
      /// Walks the statements from last to first so that each entry inherits the set of the
      /// statement after it. Example: for 0: var a = ...; 1: a.X = b; 2: this.F(a), index 2 holds
      /// {a}, index 1 adds b to give {a, b}, and index 0 removes a because it declares it, leaving
      /// {b}. The list comes back in descending Index order, which the split code relies on.
      /// </summary>
      private IList<StatementDependencyInfo> CreateDependencies(CodeMemberMethod codeMethod)
      {
         var dependencies = new List<StatementDependencyInfo>();

         // Iterate through all statements in the initialize tag method.
         for (int index = codeMethod.Statements.Count - 1; index >= 0; index--)
         {
            // Create dependnecy information for each statement.
            var current = dependencies.Count == 0 ? new StatementDependencyInfo(index) : dependencies.Last().Next();

            // Inspect statement to determine it's depenencies.
            var codeStatement = codeMethod.Statements[index];

            // Every statement other than a declaration adds the locals it references, so a split
            // does not separate a use from its declaration.
            if (!IsVariableDeclStatement(codeStatement))
            {
               GetVariableReferences(codeStatement).Each(current.AddDependency);
            }
            else
            {
               string variableName = ((CodeVariableDeclarationStatement)codeStatement).Name;
               current.RemoveDependency(variableName);
            }

            dependencies.Add(current);
         }

         return dependencies;
      }

      /// <summary>
      /// Produces ranges from the end of the method toward its start. Each window covers at most
      /// maxSplitElements statements ending at the current split index, the chosen statement
      /// becomes StartIndex, and the next window ends just before it. Example with 250 statements
      /// and a limit of 100: the first window is 150..249; if 180 is chosen, the range is 180..249
      /// and the next window is 80..179.
      /// </summary>
      private IEnumerable<SplitInfo> CreateSplitInformation(IList<StatementDependencyInfo> dependencies, int maxSplitElements)
      {
         var splitMethodInfo = new List<SplitInfo>();

         if (!dependencies.Any())
         {
            return splitMethodInfo;
         }

         // Because the list is in descending order, its first entry is the method's last
         // statement.
         var splitMethodIndex = dependencies.First().Index;

         StatementDependencyInfo mostRestrictive;

         while (true)
         {
            // Calculate all statements that depend on the split index or any index above it.
            // These statements must stay within the initialization method.
            var above = dependencies.Where(info => info.Index > splitMethodIndex - maxSplitElements && info.Index <= splitMethodIndex).ToArray();

            // Determine the most restrictive dependency so that it won't be split between methods.
            mostRestrictive = FindMostRestrictiveStatement(above);

            // Create split information.
            var splitInfo = new SplitInfo(mostRestrictive.Index, splitMethodIndex, mostRestrictive.Dependencies.ToArray());

            // Add split information.
            splitMethodInfo.Add(splitInfo);

            // Move the split index to the beginning of the next split.
            splitMethodIndex = splitInfo.StartIndex - 1;

            // The chosen start always lies inside the window, at or below the split index, so each
            // pass moves down by at least one statement, and the loop ends once a range starts at
            // index 0.
            if (mostRestrictive.Index <= 0)
            {
               break;
            }
         }

         return splitMethodInfo;
      }

      /// <summary>
      /// Chooses where a window starts: the statement needing the fewest variables passed in,
      /// taking the lowest index among those with that count, so the chunk is as long as possible
      /// while its parameter list stays short.
      /// </summary>
      private StatementDependencyInfo FindMostRestrictiveStatement(IEnumerable<StatementDependencyInfo> above)
      {
         StatementDependencyInfo[] aboveArr = above.ToArray();

         var restrictions = new Dictionary<int, int>();

         // restrictions maps a dependency count to the lowest index seen with that count. Entries
         // arrive in descending Index order, so a repeated count always finds a larger stored
         // index and overwrites it; the Add branch runs only for a count seen for the first time.
         foreach (var info in aboveArr)
         {
            if (restrictions.ContainsKey(info.Dependencies.Count) && restrictions[info.Dependencies.Count] > info.Index)
            {
               restrictions[info.Dependencies.Count] = info.Index;
            }
            else
            {
               restrictions.Add(info.Dependencies.Count, info.Index);
            }
         }

         // The starting choice is the lowest index among the entries with the smallest dependency
         // count.
         int restrictiveIndex = restrictions.OrderBy(pair => pair.Key).First().Value;

         if (restrictions.Count > 1)
         {
            int index = 0;
            int jump = 0;

            foreach (var pair in restrictions)
            {
               index = pair.Value;
               jump = restrictiveIndex - index;

               if (jump <= 0)
               {
                  continue;
               }

               if (((double)jump / (aboveArr.Length * 2)) > 0.7)
               {
                  restrictiveIndex = index;
               }
            }
         }

         // Indexes within a window are distinct, so Single finds exactly the chosen entry.
         return aboveArr.Single(arrInfo => arrInfo.Index == restrictiveIndex);
      }

      private static bool IsVariableDeclStatement(CodeStatement statement)
      {
         return statement is CodeVariableDeclarationStatement;
      }

      /// <summary>
      /// Matches expression statements that invoke a method named ControllerOperationInitializeTag,
      /// whatever its target object or arguments.
      /// </summary>
      private static bool IsInitializeInvokeStatement(CodeStatement statement)
      {
         var expressionStatement = statement as CodeExpressionStatement;

         if (expressionStatement != null)
         {
            var methodInvoke = expressionStatement.Expression as CodeMethodInvokeExpression;
            if (methodInvoke != null)
            {
               return methodInvoke.Method.MethodName.Equals("ControllerOperationInitializeTag");
            }
         }

         return false;
      }

      /// <summary>
      /// Collects the local names a statement touches. For a method call, these are the root
      /// variable of its target plus any arguments that are plain variable references. For an
      /// assignment, they are the root variables of both sides. Other statement kinds and variables
      /// nested deeper inside arguments add nothing.
      /// </summary>
      private IEnumerable<string> GetVariableReferences(CodeStatement statement)
      {
         IList<string> references = new List<string>();

         var expressionStatement = statement as CodeExpressionStatement;

         if (expressionStatement != null)
         {
            var methodInvoke = expressionStatement.Expression as CodeMethodInvokeExpression;

            if (methodInvoke != null)
            {
               var methodExpression = methodInvoke.Method.TargetObject;
               string reference = GetReferenceName(methodExpression);

               if (!string.IsNullOrEmpty(reference))
               {
                  references.Add(reference);
               }

               methodInvoke.Parameters.OfType<CodeVariableReferenceExpression>().Each(expr => references.Add(expr.VariableName));
            }
         }

         var assignStatement = statement as CodeAssignStatement;

         if (assignStatement != null)
         {
            string leftReference = GetReferenceName(assignStatement.Left);

            if (!string.IsNullOrEmpty(leftReference))
            {
               references.Add(leftReference);
            }

            string rightReference = GetReferenceName(assignStatement.Right);

            if (!string.IsNullOrEmpty(rightReference))
            {
               references.Add(rightReference);
            }
         }

         return references;
      }

      /// <summary>
      /// Follows a chain of property references down to a variable, so x.A.B yields x; fields, this
      /// and any other expression yield an empty string, which callers skip.
      /// </summary>
      private string GetReferenceName(CodeExpression expression)
      {
         var variableRef = expression as CodeVariableReferenceExpression;

         if (variableRef != null)
         {
            return variableRef.VariableName;
         }

         var propertyRef = expression as CodePropertyReferenceExpression;

         if (propertyRef != null)
         {
            return GetReferenceName(propertyRef.TargetObject);
         }

         return string.Empty;
      }

      /// <summary>
      /// Single throws unless the statements declare the name exactly once. The declared type name
      /// is joined with the assembly of StructuredTagInstanceMapping into an assembly-qualified
      /// name, so only types from that assembly resolve.
      /// </summary>
      private Type GetVariableDefinitionType(string variableName, CodeStatementCollection statements)
      {
         var varDecl = statements.OfType<CodeVariableDeclarationStatement>().Single(decl => decl.Name == variableName);
         return Type.GetType("{0}, {1}".CurrentCultureFormat(new object[] { varDecl.Type.BaseType, typeof(StructuredTagInstanceMapping).Assembly.ToString() }));
      }

      /// <summary>
      /// The methods are snapshotted with ToArray because SplitMethod adds members to
      /// classDef.Members. The snapshot also keeps the new _Split methods, which share the prefix,
      /// from being split again. Each method is cut into windows of at most 100 statements.
      /// </summary>
      private void SplitInitializeTagsMethod(CodeTypeDeclaration classDef)
      {
         IList<StatementDependencyInfo> dependencies = default(IList<StatementDependencyInfo>);
         SplitInfo[] splitInfos = default(SplitInfo[]);

         var initTreeMethods = classDef.Members.OfType<CodeMemberMethod>().Where(codeMethod => codeMethod.Name.StartsWith(InitializeMethodName)).ToArray();
         for (int index = 0; index < initTreeMethods.Length; index++)
         {
            var codeMethod = initTreeMethods[index];

            // We will only split those which are entirely generated methods.
            dependencies = CreateDependencies(codeMethod);

            // Get the split information for this method.
            splitInfos = CreateSplitInformation(dependencies, 100).ToArray();

            // Split it up.
            SplitMethod(classDef, codeMethod, splitInfos);
         }
      }

      /// <summary>
      /// splitInfos arrive ordered from the method's end to its start. Each range becomes a method
      /// named after the original plus _Split and its position counted from the start. Each new
      /// method ends with a call to the one built just before it, which holds the following
      /// statements. Example with ranges 180..249, 80..179 and 0..79: _Split3 holds 180..249,
      /// _Split2 holds 80..179 and calls _Split3, and the range starting at 0 calls _Split2.
      /// </summary>
      private void SplitMethod(CodeTypeDeclaration classDef, CodeMemberMethod codeMethod, SplitInfo[] splitInfos)
      {
         if (!splitInfos.Any())
         {
            return;
         }

         var newMethods = new List<CodeMemberMethod>();
         CodeMemberMethod previousMethod = null;
         SplitInfo previousSplit = null;

         // Iterate through each split point.
         for (int index = 0; index < splitInfos.Length; index++)
         {
            var splitInfo = splitInfos[index];
            CodeMemberMethod splitMethod = null;
            int numberOfMethods;
            Type instanceType = null;
            string parameterName;

            // Each SplitInfo is a distinct object, so IndexOf returns the loop index; the first
            // entry, the method's tail, gets the highest number.
            numberOfMethods = splitInfos.Length - Array.IndexOf(splitInfos, splitInfo);

            string methodName = codeMethod.Name + "_Split" + numberOfMethods.ToString();

            // Create a new method for the split.
            splitMethod = new CodeMemberMethod
            {
               Name = methodName
            };

            int i = 0;
            // Each dependency becomes a parameter typed by its declaration in the original method,
            // which still holds all its statements because they are cleared only after this loop.
            for (; i < splitInfo.Dependencies.Length; i++)
            {
               // Add method params.
               parameterName = splitInfo.Dependencies[i];

               // Determine the type of the StructuredTagInstance we need to declare.
               instanceType = GetVariableDefinitionType(parameterName, codeMethod.Statements);

               splitMethod.Parameters.Add(new CodeParameterDeclarationExpression(instanceType, parameterName));
            }

            // Add the statements to the method.
            var statements = codeMethod.Statements.Cast<CodeStatement>().Where((statement, statementIndex) => statementIndex >= splitInfo.StartIndex && statementIndex <= splitInfo.EndIndex).ToArray();

            // AddRange adds the same statement objects, so they sit both here and in codeMethod
            // until its statements are cleared below.
            splitMethod.Statements.AddRange(statements);

            // Stash methods so that we can insert them later.
            newMethods.Add(splitMethod);

            // Invoke the previous split method from the new method.
            AddNewMethodCall(previousMethod, previousSplit, splitMethod);

            previousMethod = splitMethod;
            previousSplit = splitInfo;
         }

         // The last entry is the range starting at index 0. Its statements, including its call to
         // the next chunk, become the original method's body, while the method object itself and
         // its parameter list are discarded.
         var lastMethod = newMethods.Last();

         // The original method keeps its name and signature, so its existing callers run the whole
         // chain.
         codeMethod.Statements.Clear();
         codeMethod.Statements.AddRange(lastMethod.Statements);

         // Add the methods.
         newMethods.Where(meth => meth != lastMethod).Reverse().Each(meth => classDef.Members.Add(meth));
      }

      /// <summary>
      /// Appends to splitMethod a call on this to previousMethod, passing each of previousSplit's
      /// dependency names as a variable reference; those names are declared in or passed into
      /// splitMethod. The first range built has no predecessor and gets no call.
      /// </summary>
      private static void AddNewMethodCall(CodeMemberMethod previousMethod, SplitInfo previousSplit, CodeMemberMethod splitMethod)
      {
         if (previousMethod == null)
         {
            return;
         }

         var methodInvoke = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), previousMethod.Name, previousSplit.Dependencies.Select(name => new CodeVariableReferenceExpression(name)).ToArray());

         splitMethod.Statements.Add(new CodeExpressionStatement(methodInvoke));
      }

      /// <summary>
      /// Replaces each statement of the form x.DefaultValue = v, where v is a plain variable
      /// reference, with the call x.Assign(v); replacement is in place by index, so the loop bound
      /// stays valid.
      /// </summary>
      private static void RemoveStructuredTagValueAssignments(CodeTypeDeclaration classDef)
      {
         const string defaultValueProperty = "DefaultValue";
         const string assignMethodName = "Assign";

         var initTreeMethods = GetInitializeTagsMethods(classDef);
         foreach (var codeMethod in initTreeMethods)
         {
            for (int i = 0; i < codeMethod.Statements.Count; i++)
            {
               if (codeMethod.Statements[i] is CodeAssignStatement)
               {
                  var statement = (CodeAssignStatement)codeMethod.Statements[i];

                  var leftPropExpr = statement.Left as CodePropertyReferenceExpression;

                  if (leftPropExpr != null)
                  {
                     var rightVarExpr = statement.Right as CodeVariableReferenceExpression;

                     if (leftPropExpr.PropertyName == defaultValueProperty)
                     {
                        if (rightVarExpr != null)
                        {
                           codeMethod.Statements[i] = new CodeExpressionStatement(new CodeMethodInvokeExpression(leftPropExpr.TargetObject, assignMethodName, rightVarExpr));
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Selection is lazy, so the sequence reflects classDef.Members when it is enumerated,
      /// including methods added later with the same prefix.
      /// </summary>
      private static IEnumerable<CodeMemberMethod> GetInitializeTreeMethods(CodeTypeDeclaration classDef)
      {
         return classDef.Members.OfType<CodeMemberMethod>().Where(codeMethod => codeMethod.Name.StartsWith(InitializeMethodName));
      }

      private static IEnumerable<CodeMemberMethod> GetInitializeTagsMethods(CodeTypeDeclaration classDef)
      {
         return classDef.Members.OfType<CodeMemberMethod>().Where(codeMethod => codeMethod.Name.StartsWith(InitializeMethodName));
      }

      private void ReplaceStructuredTagCodeType(GlobalController controller, CodeTypeDeclaration classDef)
      {
         var typeToLook = typeof (StructuredTagInstance);

         // DefaultValue assignments are converted before the helper walks the tree methods, so it
         // sees Assign calls instead of property assignments.
         RemoveStructuredTagValueAssignments(classDef);

         // Passing this lets the helper resolve field type names through GetFieldCodeTypeName.
         StructuredTagCodeGenerationHelper.ModiftyCodeGenerationForStructuredTag(classDef, typeToLook, this, GetInitializeTreeMethods(classDef), controller.GlobalStructuredTags);

         CodeGenerationHelper.ChangeVariableTargetType(typeof (GlobalDataItemMapping), typeof (GlobalDataItemMappingCF), GetInitializeTagsMethods(classDef));
      }

      #endregion

      #region ITypeNameResolver Implementation

      string ITypeNameResolver.GetFieldCodeTypeName(IEnumerable<ITag> tags, string fieldName)
      {
         // A tag matches when its name equals fieldName or equals it once
         // StructuredTagTag.StructuredTagsTagPrefix is prepended; First throws when none matches,
         // and the cast throws when the match is not a StructuredTagInstance.
         return ((StructuredTagInstance)tags.First(tag => (tag.Name == fieldName) || ((StructuredTagTag.StructuredTagsTagPrefix + tag.Name) == fieldName))).TypeName;
      }

      #endregion
   }
}
