/*
 * Supplies design-time support for structured types and tags: a root designer, a CodeDOM
 * serializer that reshapes the class generated for a structured type, tables of default tag
 * property values, and two IDE tools that register the related services. Serialize lets the base
 * serializer build the class declaration, swaps in the structured type's own base type when one is
 * set, then edits that one declaration in four fixed steps. StructuredTypesToolIde creates the
 * type, tag, traverser and renamer services, and StructuredBindingSupportTool declares a
 * dependency on it and reads IStructuredTypeService back from the container.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using Core.Api.DI;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Controls.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcClient.Utilities;
using Peldevio.ApplicationFramework.Tools.StructuredTag.CodeDOM;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Misc;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Model;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Services;
using Peldevio.ApplicationFramework.Tools.StructuredType.Model;
using Peldevio.ApplicationFramework.Tools.StructuredType.Services;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Designers
{

    public class TagTypeRootDesigner : global::Peldevio.ApplicationFramework.Controls.Designer.DesignerBase
    {
	
		/// <summary>
		/// The cast throws InvalidCastException if the designed component is not a
		/// StructuredTypeRootComponent.
		/// </summary>
		public global::Peldevio.ApplicationFramework.Tools.StructuredType.Model.StructuredTypeRootComponent RootComponent => (Peldevio.ApplicationFramework.Tools.StructuredType.Model.StructuredTypeRootComponent)((global::System.ComponentModel.Design.IDesigner)(object)this).Component;

		public TagTypeRootDesigner()
			: base(typeof(Peldevio.ApplicationFramework.Tools.Controls.EmptyDesignerView))
		{
		}
	}

}


namespace Peldevio.ApplicationFramework.Tools.StructuredType.CodeDOM
{

public sealed class StructuredTypeCodeDomSerializer : TypeCodeDomSerializer
{
	/// <summary>
	/// The cast of root throws InvalidCastException when the component is not a
	/// StructuredTypeRootComponent, before any serialization happens.
	/// </summary>
	public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, ICollection members)
	{
		global::Peldevio.ApplicationFramework.Tools.StructuredType.Model.StructuredTypeRootComponent Structuredtype = (Peldevio.ApplicationFramework.Tools.StructuredType.Model.StructuredTypeRootComponent)root;
		CodeTypeDeclaration result = base.Serialize(manager, Structuredtype, members);
		// When no base type is set, the base types written by the base serializer are left as they
		// are; otherwise they are cleared and replaced by a single reference built from
		// BaseType.TypeName.
		if (Structuredtype.BaseType != null)
		{
			result.BaseTypes.Clear();
			result.BaseTypes.Add(new CodeTypeReference(Structuredtype.BaseType.TypeName));
		}
		result = Replace(Structuredtype, result);
		return result;
	}

	/// <summary>
	/// The order matters: the serialization constructor is added last, so the
	/// First&lt;CodeConstructor&gt;() lookups in the earlier steps pick up the constructor the base
	/// serializer generated and not the new one. If the declaration has no constructor, those
	/// lookups throw InvalidOperationException.
	/// </summary>
	private CodeTypeDeclaration Replace(StructuredTypeRootComponent structuredType, CodeTypeDeclaration declaration)
	{
		SetConstructorAttributes(declaration);
		AddFieldModifiers(declaration, structuredType);
		AddConstructorCode(declaration, structuredType);
		AddSerializationConstructor(declaration);
		return declaration;
	}

	private static void AddSerializationConstructor(CodeTypeDeclaration declaration)
	{
		CodeConstructor codeConstructor = new CodeConstructor();
		// A single empty snippet makes the C# generator emit ": this()", so the parameterless
		// constructor runs before base.InitializeComponent(serializationParent).
		codeConstructor.ChainedConstructorArgs.Add(new CodeSnippetExpression());
		codeConstructor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(StructuredTagInstanceMapping), "serializationParent"));
		codeConstructor.Statements.Add(new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), "InitializeComponent", new CodeSnippetExpression("serializationParent")));
		codeConstructor.Attributes = MemberAttributes.Public;
		declaration.Members.Add(codeConstructor);
	}

	private static IStructuredTypeService GetStructuredTypeService()
	{
		return ServiceContainerCF.GetService<IStructuredTypeService>();
	}

	/// <summary>
	/// Only tags that belong to child structured types are changed, not the root's direct members.
	/// Each tag is matched to its field by the component's site name, and First throws if no field
	/// has that name. The recursion always writes into the same flat declaration.
	/// </summary>
	private void AddFieldModifiers(CodeTypeDeclaration subtype, StructuredTypeRootComponent structuredType)
	{
		foreach (StructuredTypeRootComponent childType in structuredType.Members.OfType<StructuredTypeRootComponent>())
		{
			foreach (ITag memberInstance in childType.Members)
			{
				subtype.Members.OfType<CodeMemberField>().First((CodeMemberField field) => field.Name == ((IComponent)memberInstance).Site.Name).Attributes = MemberAttributes.FamilyAndAssembly;
			}
			foreach (StructuredTypeRootComponent nestedType in childType.Members.OfType<StructuredTypeRootComponent>())
			{
				AddFieldModifiers(subtype, nestedType);
			}
		}
	}

	private static void AddConstructorCode(CodeTypeDeclaration subtype, StructuredTypeRootComponent structuredType)
	{
		// The first constructor, as yielded by CreateObjectCreation, is handed to the helper
		// together with StructuredTypeReference and the type's members.
		StructuredTagCodeGenerationHelper.ModiftyCodeGenerationForStructuredTag(subtype, typeof(StructuredTypeReference), GetStructuredTypeService(), CreateObjectCreation(subtype), structuredType.Members);
	}

	/// <summary>
	/// The body runs lazily, so the constructor is looked up only when the helper enumerates the
	/// sequence, not when this method is called.
	/// </summary>
	private static IEnumerable<CodeMemberMethod> CreateObjectCreation(CodeTypeDeclaration subtype)
	{
		yield return subtype.Members.OfType<CodeConstructor>().First();
	}

	/// <summary>
	/// Makes the generated default constructor protected, so the public serialization constructor
	/// added later is the only one callers outside derived types can use.
	/// </summary>
	private static void SetConstructorAttributes(CodeTypeDeclaration structuredType)
	{
		structuredType.Members.OfType<CodeConstructor>().First().Attributes = MemberAttributes.Family;
	}
}

}


namespace Peldevio.ApplicationFramework.Tools.StructuredTag.TagsInitialization
{
	/// <summary>
	/// Values are set once in the static constructor before first use. ScaleId and DefaultValue are
	/// not readonly, so any assignment to them changes the value for every later reader.
	/// </summary>
	internal static class DefaultOPCTagPropertyValues
	{
		public static readonly double HighLimit;

		public static readonly double LowLimit;

		public static readonly bool LogToAuditTrail;

		public static readonly string OpcItemPath;

		public static readonly short OpcReadSamplingRate;

		public static int ScaleId;

		public static readonly short OpcWriteCompletionMethod;

		public static VariantValue DefaultValue;

		static DefaultOPCTagPropertyValues()
		{
			HighLimit = 100.0;
			LowLimit = 0.0;
			LogToAuditTrail = false;
			OpcItemPath = string.Empty;
			OpcReadSamplingRate = 1;
			ScaleId = 0;
			OpcWriteCompletionMethod = 0;
			DefaultValue = null;
		}

		// The values below are passed as the constructors' size, offset, gain, index register,
		// trigger name and array size (GlobalDataItem, DataItem) and as the initial value and
		// array index (GlobalDataSubItem); each holds the value those members take by default.

		public static readonly double SetToZero = 0.0;

		public static readonly double FixedValue = 1.0;

		public static readonly short DisplayFormat = 0;

		public static readonly string Engineering = string.Empty;

		public static readonly short Raw = 1;

		public static readonly VariantValue VariantValue = null;

		public static readonly int MaxLineCount = 0;

		public static readonly double Quality = 0.0;

		public static readonly double TimeStamp = 1.0;
	}
}

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.TagsInitialization
{
	internal static class HardCodedOPCUAPropertyValuesToBeReplaced
	{
		/// <summary>
		/// This value is 1, while DefaultOPCTagPropertyValues.OpcWriteCompletionMethod is 0, so the
		/// result depends on which table a caller reads.
		/// </summary>
		public static readonly short OpcWriteCompletionMethod = 1;

		/// <summary>
		/// The size a new data item and global data item take (one element).
		/// </summary>
		public static readonly short AccessRights = 1;

		public static readonly short UpdateRateMs = 1;
	}
}

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Tools
{

/// <summary>
/// The dependency on StructuredTypesToolIde matters because that tool registers the
/// IStructuredTypeService passed in below.
/// </summary>
[PeldevioTool]
[DependentUpon(new Type[] { typeof(StructuredTypesToolIde), typeof(global::Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectManager) })]
public class StructuredBindingSupportTool : Peldevio.ApplicationFramework.Common.Tools.ToolBaseIde
{
	protected override void RegisterServices()
	{
		base.RegisterServices();
		// Both services are resolved once, at registration, and the same instances are kept by the
		// binding support service.
		RegisterService<IStructuredBindingSupportService>(new StructuredBindingSupportService(ServiceContainerCF.GetService<IGlobalReferenceService>(), ServiceContainerCF.GetService<IStructuredTypeService>()));
	}
}

[PeldevioTool]
[DependentUpon(new Type[] { typeof(global::Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectManager), typeof(global::Peldevio.ApplicationFramework.Tools.OpcClient.OpcClientToolIde) })]
public class StructuredTypesToolIde : global::Peldevio.ApplicationFramework.Common.Tools.ToolBaseIde, global::Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities.IGlobalDataItemMappingFactory
{
	protected override void RegisterServices()
	{
		base.RegisterServices();
		// One StructuredTypeService instance is shared by the traverser and the registered
		// IStructuredTypeService, so both see the same type data.
		StructuredTypeService structuredTypeService = new StructuredTypeService();
		DesignTimeTagTraverser tagTraverser = new DesignTimeTagTraverser(structuredTypeService);
		base.RegisterService<IStructuredTypeService>(structuredTypeService);
		StructuredTagService structuredTagService = new StructuredTagService();
		base.RegisterService<IStructuredTagService>(structuredTagService);
		// The renamer is built only when first requested, and its inner Lazy returns the tag
		// service created above instead of resolving it from the container.
		base.RegisterServiceLazy<IStructuredTagRootRenamer>(() => new StructuredTagRootRenamer(new Lazy<IStructuredTagService>(() => structuredTagService)));
		base.RegisterService<ITagTraverser>(tagTraverser);
		// The same traverser object serves both ITagTraverser and ITagTraverserIde.
		base.RegisterService<ITagTraverserIde>(tagTraverser);
		// The tool registers itself as the mapping factory through the explicit interface
		// implementation below.
		base.RegisterService<IGlobalDataItemMappingFactory>(this);
	}

	// Each call returns a new, separate GlobalDataItemMapping.
	IGlobalDataItemMapping IGlobalDataItemMappingFactory.CreateNew()
	{
		return new GlobalDataItemMapping();
	}
}

}
