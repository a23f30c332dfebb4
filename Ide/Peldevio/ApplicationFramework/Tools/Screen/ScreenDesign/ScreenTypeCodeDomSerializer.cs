/*
 * Turns a designed screen into a CodeDOM partial class deriving from ScreenWindow, and reads it
 * back. Serialize lets the base build the declaration and replaces its base types. When the root
 * designer is an IScreenRootDesigner, it then adds a property and event declarations for each
 * screen element, plus alias declarations, through a CompileUnitGenerator that wraps the
 * declaration. Deserialize swaps the base type to Screen before the base reads the declaration.
 * The protected overrides shape the generated members: hosted Windows Forms controls are exposed
 * through the host's Child, a constructor takes the place of the initialize method, and no Dispose
 * method is emitted.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
	using Core.CodeGenerationUtilities;
	using Core.Component.Api.CodeGeneration;
	using Core.Component.Api.Design;
	using Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost;
	using Peldevio.ApplicationFramework.Controls.Screen;
	using Peldevio.ApplicationFramework.Tools.Build.Screen.Alias;
	using Peldevio.ApplicationFramework.Tools.Design.CodeGeneration;
	using Peldevio.ApplicationFramework.Interfaces;
	using System;
	using System.CodeDom;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;

	public class ScreenTypeCodeDomSerializer : ScreenCFTypeCodeDomSerializer
	{
		private const string NAMESPACE_ERROR = "Control";

		public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, System.Collections.ICollection members)
		{
			CodeTypeDeclaration declaration= base.Serialize(manager,  root,  members);

			// Clearing drops every base type the base serializer emitted, so ScreenWindow is the
			// only one left; being partial lets the class merge with its other parts.
			declaration.BaseTypes.Clear();
			declaration.BaseTypes.Add(typeof(ScreenWindow));
			declaration.IsPartial = true;

			IPeldevioDesignerHost host = manager.GetService<IPeldevioDesignerHost>();
			// The host is also used as an IDesignerHost to get its root component, which goes into
			// the generator along with the declaration and name.
			ICompileUnitGenerator compileUnitGenerator = new CompileUnitGenerator(declaration.Name, declaration, ((IDesignerHost)host).RootComponent);
			IScreenRootDesigner screenRootDesigner = host.RootDesigner as IScreenRootDesigner;

			if (screenRootDesigner != null)
			{
				IAdapterService adapterService = manager.GetService<IElementAdapterService>();

				ICodeGenerationHelper codeGenerationHelper = CodeGenerationHelperFactory.Create(compileUnitGenerator);
				// Without an adapter service, element properties and events are skipped, but alias
				// declarations are still generated.
				if (adapterService != null)
				{
					AddProperties(manager, screenRootDesigner, adapterService, codeGenerationHelper);
				}

				CreateAliasDeclarations(compileUnitGenerator, manager, host);
            }
			

			return declaration;
		}

		private void AddProperties(IDesignerSerializationManager manager, IScreenRootDesigner screen, IAdapterService adapterService, 
            ICodeGenerationHelper codeGenerationHelper)
		{
			foreach (var element in screen.Elements)
			{
				// The element name with its field prefix removed is used as the name for both the
				// property and the event declarations.
				string fieldName = Core.CodeGenerationUtilities.CodeGenerationHelper.RemoveFieldPrefix(element.Name);
				CreateProperty(codeGenerationHelper, adapterService, element, fieldName);
				AddEventDeclarations(manager, codeGenerationHelper, element, fieldName);
			}
		}

		private static void CreateAliasDeclarations(ICompileUnitGenerator compileUnitGenerator, IDesignerSerializationManager manager, IServiceProvider serviceProvider)
		{
			var screenAliasCodeGenerator = new ScreenAliasInstanceCodeGenerator();
			screenAliasCodeGenerator.GenerateCode(compileUnitGenerator, manager, serviceProvider);
		}

		public override object Deserialize(IDesignerSerializationManager manager, CodeTypeDeclaration declaration)
		{
			declaration.BaseTypes.Clear();
			// Undoes the ScreenWindow base set during Serialize, so the base deserializer sees
			// Screen.
			declaration.BaseTypes.Add(typeof(Screen));

			return base.Deserialize(manager, declaration);
		}

		protected override void CreateStandardProperty(ICodeGenerationHelper codeGenerationHelper, object adaptedObject, string propertyName, string fieldName)
		{
			// For a hosted control, the property is typed as the control's runtime type. For
			// example, a host holding a TextBox yields a TextBox property returning
			// (TextBox)this.field.Child.
			PeldevioWindowsFormsHost windowsFormsHost = adaptedObject as PeldevioWindowsFormsHost;
			if(windowsFormsHost != null)
			{
				Type controlType = windowsFormsHost.Control.GetType();
				CodePropertyReferenceExpression field = new CodePropertyReferenceExpression(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName), "Child");
				CodeMethodReturnStatement retStatement = new CodeMethodReturnStatement(new CodeCastExpression(controlType, field));

				codeGenerationHelper.AddProperty(controlType, propertyName, retStatement, null);
			}
			else
			{
				codeGenerationHelper.AddProperty(adaptedObject.GetType(), propertyName, fieldName);
			}
		}

		protected override CodeMemberMethod GetInitializeMethod(IDesignerSerializationManager manager, CodeTypeDeclaration declaration,
			object value)
		{
			// The generated constructor replaces the initialize method. It sets Version from the
			// AssemblyInformationalVersionAttribute on the assembly that defines the generated
			// type.
			CodeConstructor constructor = CodeGenerationHelper.CreateConstructorWithInitializeComponentCall();
			CodeThisReferenceExpression thisRef = new CodeThisReferenceExpression();
			CodeExpression assemblyVersionAttributes = new CodeCastExpression(typeof(AssemblyInformationalVersionAttribute),
				new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(Attribute)), "GetCustomAttribute",
					new CodePropertyReferenceExpression(new CodeTypeOfExpression(declaration.Name), "Assembly"),
					new CodeTypeOfExpression(typeof(AssemblyInformationalVersionAttribute))));

			CodeAssignStatement assignStatement = new CodeAssignStatement();
			assignStatement.Left = new CodePropertyReferenceExpression(thisRef, "Version");
			assignStatement.Right = new CodePropertyReferenceExpression(assemblyVersionAttributes, "InformationalVersion");

			// Inserting at index 0 puts the Version assignment ahead of every statement the helper
			// already placed in the constructor.
			constructor.Statements.Insert(0, assignStatement);

			return constructor;
		}

		/// <summary>
		/// The empty override emits no Dispose method into the generated class.
		/// </summary>
		protected override void AddDisposeMethod(ICodeGenerationHelper codeGenerationHelper)
		{
		}
	}
}
