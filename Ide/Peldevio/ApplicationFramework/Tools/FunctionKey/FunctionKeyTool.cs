/*
 * Registers an IDE tool whose extender provider writes generation code for function keys. When the
 * lazily created extender-provider type service first appears, the tool adds
 * FunctionKeyExtenderProvider to it. During code generation, that provider acts only on a
 * FunctionKeyManager compile unit. It imports the SecurityGroups namespace, then emits code for
 * every global key and for every key in each local context, passing each key's security groups.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI;
using Core.Component.Api.CodeGeneration;
using Peldevio.ApplicationFramework.Tools.Build;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    [PeldevioToolAttribute]
    public class FunctionKeyTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The registration is deferred to the moment the service is created, so the provider
            // type is added to whichever instance is eventually built.
            InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>((a) => a.AddExtenderProviderType(typeof(FunctionKeyExtenderProvider)));
        }

        protected override void Init()
        {
            base.Init();
            Name = "Function Key Tool";
        }
    }

    internal sealed class FunctionKeyExtenderProvider : ICodeGeneration, IExtenderProvider
    {
        void ICodeGeneration.AddCode(ICompileUnitGenerator compileUnit, IServiceProvider serviceProvider)
        {
            // Any other code object leaves the compile unit unchanged.
            if (!(compileUnit.CodeObject is FunctionKeyManager functionKeyManager))
                return;
            var generationHelper = Peldevio.ApplicationFramework.Tools.Design.CodeGeneration.CodeGenerationHelperFactory.CreateCodeGenerationHelperForCompileUnitGenerator(compileUnit);

            var securityTypeNamespace = typeof(SecurityGroups).Namespace;

            // The import is added once before any key code is emitted, so each key's security
            // group reference can use the short type name.
            compileUnit.AddImports(securityTypeNamespace);

            foreach (var functionKey in functionKeyManager.GlobalFunctionKeys)
            {
                functionKey.GenerateCodeAsCF(generationHelper, functionKey.SecurityProperties.SecurityGroups);
            }

            // Local keys are grouped by context, so each context's keys are emitted after all the
            // global keys.
            foreach (var functionKeyContext in functionKeyManager.LocalFunctionKeys)
            {
                foreach (var functionKey in functionKeyContext.FunctionKeys)
                {
                    functionKey.GenerateCodeAsCF(generationHelper, functionKey.SecurityProperties.SecurityGroups);
                }
            }
        }

        bool IExtenderProvider.CanExtend(object obj)
        {
            // This accepts any IFunctionKeyManager, but AddCode emits nothing unless the object is
            // the concrete FunctionKeyManager.
            return obj is IFunctionKeyManager;
        }
    }
}
