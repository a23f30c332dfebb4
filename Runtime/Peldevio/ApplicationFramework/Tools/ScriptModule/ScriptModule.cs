/*
 * A designer item marked as a script, which the attributes register as a deletable item that
 * allows multiple instances, is not loaded on startup, and has a root designer and runtime
 * instantiation under the name "ScriptModule". At runtime the IStartup Init step raises the
 * Created event and Run does nothing, so Created handlers run once for each Init call. Its one
 * action, ExecuteScript, is described entirely by its Action attribute, which ties its visibility
 * to ExecuteScriptActionVisiblityFeature.
 */
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Mappings;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Tools.ScriptModule.Features;
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.ScriptModule
{
    [DesignerPresentation("ScriptModuleGroupDisplayName", "ScriptModuleFunctionDisplayName",
      "pack://application:,,,/ResourcesIde;component/Images/Designers/ScriptModule_32x32.png",
      "pack://application:,,,/ResourcesIde;component/Images/Designers/ScriptModuleNew_32x32.png",
      "\uF0DB", null, null, null, null)]
    [DesignerMetadata(typeof(Component), typeof(ScriptModule), AllowMultiple = true,
       Deletable = true, LoadOnStartup = false, Scriptable = false, DesignPaneTitle = "ScriptPaneTitleKey")]
    [DesignerIsScript]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.ScriptModule.ScriptModuleRootDesigner, ToolsIde",
       "System.ComponentModel.Design.IRootDesigner")]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, true, "ScriptModule", null)]
    public class ScriptModule : DesignerItemBase, IStartup, ISupportOnActionViewModel
    {
        #region Private Fields

        /// <summary>
        /// Backing delegate for the custom add and remove accessors of the Created event.
        /// </summary>
        private EventHandler created;

        /// <summary>
        /// Created in InitializeComponent and released in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion Private Fields

        #region C'Tor

        public ScriptModule()
            : base()
        {
            InitializeComponent();
            // Set after InitializeComponent, so every new instance starts with IsPublic false,
            // overriding any value the base constructor set.
            base.IsPublic = false;
        }

        #endregion C'Tor

        #region Event handlers

        private void OnCreated()
        {
            // With no subscribers the delegate is null, and this check avoids a
            // NullReferenceException; handlers receive a null sender rather than this module.
            if (this.created != null)
            {
                this.created(null, EventArgs.Empty);
            }
        }

        #endregion Event handlers

        #region Public Events

        /// <summary>
        /// The PeldevioMappedCFEvent attribute maps this event under the name "Created".
        /// </summary>
        [PeldevioMappedCFEvent("Created")]
        public event EventHandler Created
        {
            add
            {
                created += value;
            }
            remove
            {
                created -= value;
            }
        }

        #endregion Public Events

        #region IStartup

        /// <summary>
        /// Overriding classes that still want Created raised must call this base implementation.
        /// </summary>
        protected virtual void Init()
        {
            OnCreated();
        }

        protected virtual void Run()
        { }

        /// <summary>
        /// The explicit IStartup members only forward to the protected virtual methods, so
        /// subclasses change startup behavior by overriding Init and Run.
        /// </summary>
        void IStartup.Init()
        {
            Init();
        }

        void IStartup.Run()
        {
            Run();
        }

        #endregion IStartup

        #region Public Methods

        /// <summary>
        /// Hidden from editor browsing; the Action attribute declares it as the ExecuteScript
        /// action with its editor type, image, headless and key panel support, and links its
        /// visibility to ExecuteScriptActionVisiblityFeature.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        [Action(true, Name = "ExecuteScript", ActionName = "Execute Script",
         GroupName = "OtherActionGroup",
         EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels.ExecuteScriptViewModel, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
         Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ExecuteScript_32x32.png", ReferenceType = ReferenceType.KeyWord,
         HeadlessIsSupported = HeadlessSupport.Both, KeyPanelIsSupported = KeyPanelSupport.Visible,
         FeatureType = typeof(ExecuteScriptActionVisiblityFeature))]
        public void ExecuteScript()
        { }

        #endregion Public Methods

        #region Dispose

        /// <summary>
        /// Disposes the components container only on an explicit dispose, not on the finalizer
        /// path, and then always lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Initializing and Finalizing

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion Initializing and Finalizing

        #region ISupportOnActionViewModel

        /// <summary>
        /// Always false, so this module reports no dialog launcher support for its action view
        /// model.
        /// </summary>
        bool ISupportOnActionViewModel.SupportsDialogLauncher
        {
            get { return false; }
        }
        #endregion
    }
}
