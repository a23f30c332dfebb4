/*
 * Builds CodeDOM fragments that supply the recipe field name argument for three recipe actions
 * during code generation. IsRecipeFieldNameParameterRequired tells callers which actions need the
 * argument. AddRecipeFieldNameCode returns a string literal taken from the action's first stored
 * parameter when there is one. Otherwise it appends statements that fetch the name at run time,
 * return from the generated method if that name is null or empty, and add the variable to the
 * argument list. GetDialogKind chooses the DialogKind for that run-time call and throws for any
 * other action name.
 */
namespace Peldevio.ApplicationFramework.Tools.Design;

using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;

/// <summary>
/// Helper methods for generating recipe-related action arguments in generated code.
/// </summary>
public static class RecipeCodeGenerationHelperExtensions
{
	/// <summary>
	/// Name of the local variable in the generated code; it is also used to detect an earlier
	/// declaration in the same statement collection.
	/// </summary>
	private const string RecipeFieldNameVariableName = "recipeFieldName";

	/// <summary>
	/// Checks if the recipe field name is a required parameter for recipe actions.
	/// </summary>
	public static bool IsRecipeFieldNameParameterRequired(IAction action)
	{
		return action.Name == RecipeAction.GeneralDelete ||
				action.Name == RecipeAction.SetValue ||
				action.Name == RecipeAction.SetValueList;
	}

	/// <summary>
	/// Helper method to generate code for getting Recipe Field Name.
	/// </summary>
	public static CodeExpression AddRecipeFieldNameCode(IAction action,
		CodeStatementCollection codeStatementCollection,
		CodeExpression actionObjectReferenceExpression,
		List<CodeExpression> actionParameters)
	{
		// The literal path adds nothing to codeStatementCollection or actionParameters, so the
		// caller must place the returned expression itself.
		if (action.ActionMethodInfo.ActionParameterInfo.Any())
		{
			return new CodePrimitiveExpression((string) action.ActionMethodInfo.ActionParameterInfo[0].Value);
		}

		// The generated call passes a DialogKind field reference, such as DialogKind.List for
		// SetValueList, to ConvertRecipeFieldNameToName on the action object.
		var dialogKindTypeReference = new CodeTypeReferenceExpression(typeof(DialogKind));
		var getRecipeFieldNameExpression = new CodeMethodInvokeExpression(actionObjectReferenceExpression,
			"ConvertRecipeFieldNameToName",
			new CodeFieldReferenceExpression(dialogKindTypeReference, GetDialogKind(action).ToString()));

		// When the variable is already declared among the top-level statements, a plain assignment
		// is emitted so that repeated calls do not produce a duplicate declaration in the
		// generated method.
		if (codeStatementCollection.OfType<CodeVariableDeclarationStatement>()
			.Any(statement => statement.Name == RecipeFieldNameVariableName))
		{
			codeStatementCollection.Add(new CodeAssignStatement(
				new CodeVariableReferenceExpression(RecipeFieldNameVariableName), getRecipeFieldNameExpression));
		}
		else
		{
			codeStatementCollection.Add(new CodeVariableDeclarationStatement(typeof(string),
				RecipeFieldNameVariableName, getRecipeFieldNameExpression));
		}

		var recipeFieldNameReference = new CodeVariableReferenceExpression(RecipeFieldNameVariableName);

		// Leave the generated method when no recipe field name was obtained.
		var isEmptyCheck = new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(string)),
			"IsNullOrEmpty", recipeFieldNameReference);
		codeStatementCollection.Add(new CodeConditionStatement(isEmptyCheck, new CodeMethodReturnStatement()));

		// The variable reference is appended to actionParameters only on this run-time path.
		actionParameters.Add(recipeFieldNameReference);
		return recipeFieldNameReference;
	}

	/// <summary>
	/// Only GeneralDelete, SetValue and SetValueList are mapped, the same set
	/// IsRecipeFieldNameParameterRequired accepts; any other name throws ArgumentException.
	/// </summary>
	private static DialogKind GetDialogKind(IAction action)
	{
		switch (action.Name)
		{
			case RecipeAction.GeneralDelete:
			{
				return DialogKind.Recipe;
			}
			case RecipeAction.SetValue:
			{
				return DialogKind.Dynamic;
			}
			case RecipeAction.SetValueList:
			{
				return DialogKind.List;
			}

			default:
			{
				throw new ArgumentException("invalid recipe designer action", nameof(action));
			}
		}
	}
}
