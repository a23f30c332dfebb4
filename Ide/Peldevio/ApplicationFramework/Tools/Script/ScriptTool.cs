/*
 * Exports a script tool for MEF composition that registers a script parser service and turns on
 * two script feature toggles. RegisterServices creates the parser instance that Init later
 * subscribes to events, so registration has to run before Init.
 */
using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Script;
using Peldevio.ApplicationFramework.Tools.ScriptModule.Features;

namespace Peldevio.ApplicationFramework.Tools.Script
{
    /// <summary>
    /// Script Tool class.
    /// </summary>
    [Export(typeof(Core.Api.Tools.ITool))]
    public class ScriptTool : ToolBaseIde
    {
        /// <summary>
        /// Created in RegisterServices and then used by Init; it stays null until RegisterServices
        /// runs.
        /// </summary>
        private ScriptEditorParserService scriptEditorParserService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptTool" /> class.
        /// </summary>
        public ScriptTool()
        {
            Name = @"Script";
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        protected override void RegisterServices()
        {
            scriptEditorParserService = new ScriptEditorParserService();
            base.RegisterServices();
            // Registered under its interface after the base services, as the same instance that
            // Init subscribes.
            this.RegisterService<IScriptEditorParserService>(scriptEditorParserService);
        }

        /// <summary>
        /// Registers the ToolFeatures.
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new ExecuteScriptActionVisiblityFeature(true));
            RegisterFeatureAccess(new ScriptModulePaneVisiblityFeature(true));
        }

        /// <summary>
        /// Initializes the tool.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            scriptEditorParserService.SubscribeForEvents();
            // Sets the name again after base.Init, so it reads Script whatever base initialization
            // left.
            Name = @"Script";
        }
    }
}
