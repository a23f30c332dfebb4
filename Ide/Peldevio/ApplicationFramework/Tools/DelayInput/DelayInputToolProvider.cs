/*
 * Lets screens delay mouse input, for CE targets only. `DelayInputToolProvider` offers
 * `DelayInputTool` as a runtime tool for both CE and PC targets. `DelayInputToolIde` registers
 * `DelayInputCodeProviderExtender` with the extender-provider type service. During code
 * generation, the extender walks the components of each screen being generated. For every element
 * whose delay-mouse-input setting is on, it adds two calls to `InitializeComponent`: one sets the
 * flag and one sets the period. `AddCode` must store the service provider before `RootDesigner` is
 * read, because that property resolves the designer host through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Design.Serialization;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Controls.Logic;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.RuntimeControl;
using Core.Component.Api.CodeGeneration;
using Core.Api.Service;
using System.CodeDom;
using Peldevio.ApplicationFramework.Tools.DelayInput;
using System.Windows;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Design.CodeGeneration;
using Core.CodeGenerationUtilities;
using Core.Component.Api.Design;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Component.Engine.Design;

namespace Peldevio.ApplicationFramework.Tools.DelayInput
{
    /// <summary>
    /// Exported through MEF as an `IRuntimeToolProvider`, so the runtime tool list can discover
    /// this provider without a direct reference.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class DelayInputToolProvider : RuntimeToolBase
    {
        /// <summary>
        /// Returns all the supported tools for CE.
        /// </summary>
        /// <param name="a"> terminal description</param>
        /// <returns>return IEnumerable of type </returns>
        protected override IEnumerable<Type> GetCERuntimeTools(ITerminalDescription a)
        {
            // The CE tool list holds just `DelayInputTool`; the PC list below is identical.
            yield return typeof(DelayInputTool);
        }

        /// <summary>
        /// Returns all the supported tools for PC.
        /// </summary>
        /// <param name="a"> terminal description</param>
        /// <returns>return IEnumerable of type </returns>
        protected override IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription a)
        {
            yield return typeof(DelayInputTool);
        }
    }

    /// <summary>
    /// Extender Provider AddCodeFormethod and property to the generated View
    /// </summary>
    internal sealed class DelayInputCodeProviderExtender : IExtenderProvider, ICodeGeneration
    {
        // write codes into ViewName.Designer.cs
        // Users need a way to initialize DelayMouseInput
        private IServiceProvider serviceProvider;

        /// <summary>
        /// Used to check whether the object is root or not
        /// </summary>
        /// <param name="extendee">object</param>
        /// <returns>Value to show whether the object is root or not</returns>
        private bool CanExtend(object extendee)
        {
            return IsRootComponent(extendee);
        }

        /// <summary>
        /// Entry point for generation of one compile unit; it returns early, adding nothing, unless
        /// the code object is a screen and the current target is CE.
        /// </summary>
        private void AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider provider)
        {
            // Stored first because `RootDesigner`, used inside the loop, reads this field to reach
            // the designer host.
            serviceProvider = provider;
            // The `as` cast yields null for a non-component code object; `IsRootComponent(null)`
            // is false, so that case also returns without generating code.
            var screen = compileUnitGenerator.CodeObject as IComponent;
            if (!IsRootComponent(screen))
            {
                return;
            }

            // current target must be Ce
            if (!this.IsCeTarget)
            {
                // Non-CE targets get no generated initialization, even though the provider above
                // still lists the tool for PC.
                return;
            }

            string controlObjectName;
            FrameworkElement element = null;
            // Walks every component sited in the screen's design container; the screen itself may
            // appear here and is handled separately below.
            var componentEnumerator = screen.Site.Container.Components.GetEnumerator();
            while (componentEnumerator.MoveNext())
            {
                var component = (IComponent)componentEnumerator.Current;
                controlObjectName = component.Site.Name;

                // Components whose site name has no matching element in the root designer are
                // skipped silently.
                element = this.RootDesigner.FindElementByName(controlObjectName);

                // check if delay mouse input is present or its value whether to delay or not
                if (element != null)
                {
                    bool delayMouse = DelayInputEvents.GetDelayMouseInput(element);
                    if (delayMouse)
                    {
                        // The period is read only when delay is enabled, so a disabled element
                        // contributes no code at all.
                        int period = DelayInputEvents.GetDelayMouseInputPeriod(element);

                        var createMethodThis = new CodeThisReferenceExpression();
                        var createProperty = new CodePropertyReferenceExpression(createMethodThis, Texts.DelayMouseInputMethodInitialize);
                        var fieldObjectThis = new CodeFieldReferenceExpression(createMethodThis, controlObjectName);
                        var createValueTrue = new CodePrimitiveExpression(delayMouse);
                        var delayvalue = new CodePrimitiveExpression(period);
                        CodeMethodInvokeExpression codeToGenerate;
                        CodeMethodInvokeExpression codeToGenerate1;
                        // The screen passes `this` as the target argument; any other control
                        // passes a field reference. For example, a control named `button1` with
                        // period 300 yields calls taking `this.button1, true` and `this.button1,
                        // 300`.
                        if (component == screen)
                        {
                            codeToGenerate = new CodeMethodInvokeExpression(createProperty, Texts.DelayMouseInputMethodInitialize, createMethodThis, createValueTrue);
                            codeToGenerate1 = new CodeMethodInvokeExpression(createProperty, Texts.DelayMouseInputPeriodMethodInitialize, createMethodThis, delayvalue);
                        }
                        else
                        {
                            codeToGenerate = new CodeMethodInvokeExpression(createProperty, Texts.DelayMouseInputMethodInitialize, fieldObjectThis, createValueTrue);
                            codeToGenerate1 = new CodeMethodInvokeExpression(createProperty, Texts.DelayMouseInputPeriodMethodInitialize, fieldObjectThis, delayvalue);
                        }

                        // Both statements go into `InitializeComponent` in this order, flag first
                        // and then period, once per qualifying element.
                        ICodeGenerationHelper helper = CodeGenerationHelperFactory.CreateCodeGenerationHelper(compileUnitGenerator);
                        helper.AddCodeToInitializeComponent(codeToGenerate);
                        helper.AddCodeToInitializeComponent(codeToGenerate1);
                    }
                }
            }
        }

        private bool IsCeTarget
        {
            get
            {
                // Throws when no target is selected, so code generation fails instead of treating
                // an unknown target as PC.
                var runtimeTarget = ServiceContainerCF.GetService<ITargetService>();

                if (null == runtimeTarget.CurrentTarget)
                {
                    throw new InvalidOperationException(Resources.Texts.TextsIde.UnknownTarget);
                }

                // Both ids are cast to int so the target's id can be compared with the platform
                // enum value.
                return (int)runtimeTarget.CurrentTarget.Id == (int)Core.Api.Platform.TargetPlatform.CE;
            }
        }

        /// <summary>
        /// Check whether the extender is an instance of Screen
        /// </summary>
        /// <param name="extendee">object</param>
        /// <returns>Returns true if extendee is an instance of Screen</returns>
        private static bool IsRootComponent(object extendee)
        {
            // Only objects implementing `IScreen` count as root components; both `CanExtend` and
            // the guard in `AddCode` rely on this.
            if (extendee is IScreen)
            {
                return true;
            }

            return false;
        }

        private IScreenRootDesigner RootDesigner
        {
            get
            {
                // Depends on `serviceProvider` having been set by `AddCode`; read before that, the
                // field is still null.
                var designerHost = this.serviceProvider.GetService(typeof(IPeldevioDesignerHost)) as IPeldevioDesignerHost;
                return designerHost.RootDesigner as IScreenRootDesigner;
            }
        }

        /// <summary>
        /// Explicit interface members forward to the private methods, keeping them out of the
        /// class's public surface.
        /// </summary>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            return CanExtend(extendee);
        }

        void ICodeGeneration.AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider provider)
        {
            AddCode(compileUnitGenerator, provider);
        }
    }

    /// <summary>
    /// Tool for Delay Input support
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(DesignerHostTool))]
    public class DelayInputToolIde : ToolBaseIde
    {
        /// <summary>
        /// Private helper function that registers services for this tool
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Registration is deferred until the extender-provider type service is created lazily,
            // and runs after the base services are registered.
            ToolBase.InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>(
                (a1) =>
                {
                    a1.AddExtenderProviderType(typeof(DelayInputCodeProviderExtender));
                }
            );
        }
    }
}
