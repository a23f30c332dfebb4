/*
 * Converts an imported key element into a function key. The key code is built from the element's
 * KeyID and then looked up among the global keys, or, for a local key, in the function key context
 * of the parent container's screen, where a local copy of a matching global key is created if
 * needed. The key that is found becomes ConvertedObject and gets a security group from
 * SecurityLevel. A MacroActionConverter then fills in its actions through the IMacroActionHandler
 * members here. The function key manager is read once from the single FunctionKeyManager project
 * item, and that item is added if none exists.
 */
#region Usings

using System;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.FunctionKey;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Macros;
using Peldevio.ApplicationFramework.Tools.FunctionKey;

#endregion


namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("Key")]
    public class KeyConverter : ConverterBase, IMacroActionHandler
    {
        #region Private Fields

        /// <summary>
        /// The action service is read only through ActionService, which is used only when an action
        /// is added.
        /// </summary>
        private readonly ILazy<IActionService> _actionService;
        /// <summary>
        /// The FunctionKeyManager property caches this after its first successful lookup.
        /// </summary>
        private IFunctionKeyManager functionKeyManager = null;

        #endregion


        #region C'Tor / D'Tor

        /// <summary>
        /// Takes the action service from the service container; the other constructor accepts any
        /// lazy instance instead.
        /// </summary>
        public KeyConverter() : this(ServiceContainerCF.GetServiceLazy<IActionService>())
        {
            
        }

        public KeyConverter(ILazy<IActionService> actionService)
        {
            this._actionService = actionService;
        }

        #endregion


        #region Private Properties

        private IActionService ActionService
        {
            get
            {
                return this._actionService.Value;
            }
        }

        /// <summary>
        /// Both properties cast the parent converter, so a key must be converted under a
        /// KeyContainerConverter whose Convert has already set these values.
        /// </summary>
        private string RelatedScreenName => ((KeyContainerConverter)this.ParentConverter).ScreenName;
        private bool RelatedIsGlobalKey => ((KeyContainerConverter)this.ParentConverter).IsGlobalKey;

        #endregion
        #region Overrides
        
   
        /// <summary>
        /// The function key is set up before the base conversion, so the base steps see
        /// ConvertedObject already assigned when a key was found.
        /// </summary>
        protected override void DoConvert()
        {
            CreateOrAssignFunctionKey();
            base.DoConvert();
        }

        private void CreateOrAssignFunctionKey()
        {
            var functionKey = CreateOrGetFunctionKey();
            // If no key is found (no context for the screen, or no global key with this code),
            // ConvertedObject stays unset and the security and action steps are skipped.
            if (functionKey == null)
            {
                return;
            }

            this.ConvertedObject = functionKey;

            this.SetSecurityProperties(functionKey);
            // The macro converter calls back into the IMacroActionHandler members below, which act
            // on ConvertedObject, so ConvertedObject must be assigned first.
            new MacroActionConverter(this).Convert();
        }


        private IFunctionKey CreateOrGetFunctionKey()
        {
            // The key code is the placeholder format from the constants filled with the KeyID
            // number.
            var keyCode = string.Format(InformationImportConstants.ImportedFunctionKeyCodeNameWithPlaceHolder, GetValueAsInt("KeyID"));

            if (RelatedIsGlobalKey)
            {
                // Global keys are only looked up here, never created; the result is null when no
                // global key has this code.
                return FunctionKeyManager.GlobalFunctionKeys.OfType<IFunctionKey>().FirstOrDefault(x => x.FunctionKeyName == keyCode);
            }

            // The screen name match ignores case; a screen without a local context yields no key.
            var fkContext = FunctionKeyManager.LocalFunctionKeys.FirstOrDefault(x => x.ScreenName.Equals(RelatedScreenName, System.StringComparison.InvariantCultureIgnoreCase));

            if (fkContext == null)
            {
                return null;
            }

            var existingLocalKey = fkContext.FunctionKeys.FirstOrDefault(x => x.FunctionKeyName == keyCode);
            // An existing local key is reused; otherwise a new one is created, and that result may
            // still be null.
            var key = (existingLocalKey == null) ? CreateNewFunctionKey(keyCode, fkContext) : existingLocalKey;

            return key;
        }

        /// <summary>
        /// Creates a local key only when a global key with the same code exists: it copies that
        /// key's KeyCode, adds the new key to the context's list, and returns it. Otherwise it
        /// returns null.
        /// </summary>
        private IFunctionKey CreateNewFunctionKey(string keyCode, IFunctionKeyContext context)
        {
            var IFunctionKeyinfo = FunctionKeyManager.GlobalFunctionKeys.OfType<IFunctionKey>().FirstOrDefault(x => x.FunctionKeyName == keyCode);
            var existinginfo = IFunctionKeyinfo;
           

            if (existinginfo is null)
            {
                return null;
            }

            var info = new Peldevio.ApplicationFramework.Controls.FunctionKey.FunctionKey(existinginfo.KeyCode);
            context.FunctionKeys.Add(info);
            return info;
        }

        /// <summary>
        /// Sets the screen jump action from the given index and argument, then sets the key's
        /// ActionName to the jump back screen action class name.
        /// </summary>
        private void CreatePressFunctionKeys(IFunctionKey functionKey, int action, string arg)
        {
            this.SetScreenJumpAction(functionKey, action, arg);
            functionKey.ActionName = InformationImportConstants.JumpBackScreenActionClassName;
            
        }

        #endregion

        /// <summary>
        /// Return FunctionKeyManager which manages function key structure
        /// </summary>
        private IFunctionKeyManager FunctionKeyManager
        {
            // A null result is not cached, so the lookup runs again on the next access.
            get
            {
                if (this.functionKeyManager == null)
                {
                    this.functionKeyManager = GetFunctionKeyManager();
                }

                return this.functionKeyManager;
            }
        }

        /// <summary>
        /// Return FunctionScreen projectItem , if not found create a default one and return it.
        /// </summary>
        /// <returns>IProjectItem that contains function key structure</returns>
        private IProjectItem GetFunctionKeyProjectItem()
        {
            var projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();

            if (projectItemFinder.GetProjectItems(typeof(FunctionKeyManager)).FirstOrDefault() == null)
            {
                // add FunctionKeyContainer 
                this.ProjectManager.AddNewDesigner(Type.GetType(Peldevio.ApplicationFramework.Tools.FunctionKey.FunctionKeyManager.FullTypeName), true, false);
            }

            var functionKeyItems = projectItemFinder.GetProjectItems(Type.GetType(Peldevio.ApplicationFramework.Tools.FunctionKey.FunctionKeyManager.FullTypeName));

            // Zero matching items and several matching items both give null; only a single match
            // is used.
            if (functionKeyItems.Count != 1)
            {
                return null;
            }

            return functionKeyItems[0];
        }


        private IFunctionKeyManager GetFunctionKeyManager()
        {
            var projectItem = GetFunctionKeyProjectItem();
            // Returns null when the contained object is not an IFunctionKeyManager.
            return (projectItem.ContainedObject as IFunctionKeyManager);
        }

        /// <summary>
        /// Set function key security properties.
        /// </summary>
        /// <param name="functionKey">functionKey to modify.</param>
        private void SetSecurityProperties(IFunctionKey functionKey)
        {
            // A level of 0 leaves the key's security unchanged; for example, level 3 sets the
            // required groups to SG.Level=3.
            var securityLevel = this.GetValueAsInt("SecurityLevel");
            if (securityLevel == 0)
            {
                return;
            }

            functionKey.SecurityProperties.SecurityGroupsRequired = string.Format("SG.Level={0}", securityLevel);
        }

        /// <summary>
        /// These explicit interface members give the macro converter this converter plus the
        /// key-specific event names, messages and action callbacks.
        /// </summary>
        ConverterBase IMacroActionHandler.Converter
        {
            get
            {
                return this;
            }
        }

        string IMacroActionHandler.IoEvent
        {
            get
            {
                return this.GetValue("IoEvent", true);
            }
        }

        string IMacroActionHandler.PressEventName
        {
            get
            {
                return InformationImportConstants.PressEventName;
            }
        }

        string IMacroActionHandler.DownEventName
        {
            get
            {
                return InformationImportConstants.DownEventName;
            }
        }

        string IMacroActionHandler.UpEventName
        {
            get
            {
                return InformationImportConstants.UpEventName;
            }
        }

        Action<int> IMacroActionHandler.SetJumpAction
        {
            get
            {
                // Jump actions target the key held in ConvertedObject and pass the none string as
                // the argument.
                return (index) => this.CreatePressFunctionKeys(this.ConvertedObject as IFunctionKey, index, InformationImportConstants.StringNone);
            }
        }

        Action<string, string, string, object> IMacroActionHandler.CreateAndAddAction
        {
            get
            {
                return (providerName, actionClassName, userDescription, arguments) =>
                {
                    // After the action is added, the key's ActionName becomes the provider name
                    // while the key has at most one action, and becomes the execute-action macro
                    // name once it has two or more.
                    this.ConverterApiService.CreateAndAddAction(
                        this.ConvertedObject,
                        providerName,
                        actionClassName,
                        userDescription,
                        arguments);

                    (this.ConvertedObject as IFunctionKey).ActionName = this.ActionService.GetFullActionList(this.ConvertedObject)
                            .Count <= 1 ? providerName : InformationImportConstants.ExecuteActionMacroName;
                };
            }
        }
        /// <summary>
        /// Keys take no data item binding, so this handler ignores its argument.
        /// </summary>
        Action<string> IMacroActionHandler.SetDataItemBinding => (s) => { };

        string IMacroActionHandler.CouldNotResolveEventTypeErrorMsg
        {
            get
            {
                // Key-specific error texts for event and action types that could not be resolved.
                return Resources.Texts.TextsIde.CouldNotResolveKeyEventType;
            }
        }
        string IMacroActionHandler.CouldNotResolveActionErrorMsg
        {
            get
            {
                return Resources.Texts.TextsIde.CouldNotResolveKeyActionType;
            }
        }
        /// <summary>
        /// No analog input setup is provided for keys.
        /// </summary>
        System.Action IMacroActionHandler.SetupInputAnalog => null;
    }
}
