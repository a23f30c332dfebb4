/*
 * Keeps a FunctionKeyManager's global key list and its per-screen contexts in step with the
 * project. After load it subscribes to project add, remove and rename events and, if no global
 * keys exist yet, seeds them together with one context per screen inside a designer transaction.
 * Screen events then add, remove or rename contexts, found by ScreenName, and a terminal change
 * grows or trims the keys by key code and returns a message for the user. The listeners are
 * dropped again on dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using log4net;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.FunctionKey;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    internal sealed partial class FunctionKeyRootDesigner : DesignerBase, IFunctionKeyRootDesigner
    {
        public FunctionKeyRootDesigner()
            : base(typeof(FunctionKeyDesignerView))
        {
        }

        /// <summary>
        /// Listeners are attached before seeding, and seeding runs only when the global list is
        /// empty, so a loaded configuration that already has keys is left as it is.
        /// </summary>
        protected override void LoadCompleted()
        {
            RegisterListeners();

            if (FunctionKeyConfiguration.GlobalFunctionKeys.Count == 0)
            {
                AddGlobalFunctionKeys();
            }
        }

        public IScreenRootComponent SelectedScreenRootComponent
        {
            get
            {
                // The cast relies on DesignerView being a FunctionKeyDesignerView, the view type
                // handed to the base constructor.
                return ((FunctionKeyDesignerView)DesignerView).SelectedScreenRootComponent;
            }
        }

        public string SelectedScreenName
        {
            get
            {
                return ((FunctionKeyDesignerView)DesignerView).SelectedScreenName;
            }
        }

        /// <summary>
        /// Resolved from the designer's services on every access and may be null, which is why each
        /// caller checks it first.
        /// </summary>
        private IProjectManager ProjectManager
        {
            get
            {
                return GetService(typeof(IProjectManager)) as IProjectManager;
            }
        }

        private INameService NameService
        {
            get
            {
                return GetService(typeof(INameService)) as INameService;
            }
        }

        /// <summary>
        /// Builds a new list on each call and returns it empty when no IProjectItemFinder is
        /// available. The foreach casts each returned item explicitly, so every item the finder
        /// yields for the screen type must implement IScreenDesignerProjectItem or the loop throws
        /// InvalidCastException.
        /// </summary>
        private IList<string> ScreenNames
        {
            get
            {
                IList<string> result = new List<string>();
                var projectItemFinder = GetService(typeof(IProjectItemFinder)) as IProjectItemFinder;
                if (projectItemFinder != null)
                {
                    var screenType = Type.GetType(Core.Api.Toolbox.Types.ScreenRootComponent);
                    foreach (IScreenDesignerProjectItem projectItem in projectItemFinder.GetProjectItems(screenType))
                    {
                        result.Add(projectItem.Name);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Falls back to DefaultNumberOfFunctionKeys both when there is no target service and when
        /// the current terminal reports zero keys.
        /// </summary>
        private int NumberOfFunctionKeys
        {
            get
            {
                var targetService = GetService(typeof(Core.Api.ProjectTarget.ITargetService)) as Core.Api.ProjectTarget.ITargetService;
                var numberOfFunctionKeys = 0;
                if (targetService != null)
                {
                    numberOfFunctionKeys = targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().NumberOfFunctionKeys;
                }

                if (numberOfFunctionKeys == 0)
                {
                    numberOfFunctionKeys = DefaultNumberOfFunctionKeys;
                }

                return numberOfFunctionKeys;
            }
        }

        public FunctionKeyManager FunctionKeyConfiguration
        {
            get
            {
                return (FunctionKeyManager)Component;
            }
        }

        /// <summary>
        /// Called from LoadCompleted and paired with UnregisterListeners in Dispose; a service
        /// missing here is skipped silently, so the matching events are simply never handled.
        /// </summary>
        private void RegisterListeners()
        {
            if (ProjectManager != null)
            {
                ProjectManager.ProjectItemAdded += OnProjectItemAdded;
                ProjectManager.ProjectItemRemoved += OnProjectItemRemoved;
            }

            if (NameService != null)
            {
                NameService.AfterRename += OnProjectItemRenamed;
            }
        }

        private void UnregisterListeners()
        {
            if (ProjectManager != null)
            {
                ProjectManager.ProjectItemAdded -= OnProjectItemAdded;
                ProjectManager.ProjectItemRemoved -= OnProjectItemRemoved;
            }

            if (NameService != null)
            {
                NameService.AfterRename -= OnProjectItemRenamed;
            }
        }

        /// <summary>
        /// Seeds the global keys and the missing screen contexts as one undoable designer action.
        /// On an exception the failure is logged and the method returns without Commit; the finally
        /// block then disposes the transaction, and disposing an uncommitted DesignerTransaction
        /// cancels it.
        /// </summary>
        private void AddGlobalFunctionKeys()
        {
            DesignerTransaction transaction = GetDesignerHost().CreateTransaction("AddFunctionkeys");
            try
            {
                try
                {
                    AddEmptyFunctionKeys(FunctionKeyConfiguration.GlobalFunctionKeys, 0, NumberOfFunctionKeys);
                    AddLocalFunctionKeys();
                }
                catch (Exception e)
                {
                    Logger.Debug("Initilizing Function Keys failed", e);
                    return;
                }

                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    ((IDisposable)transaction).Dispose();
                }
            }
        }

        /// <summary>
        /// Creates count keys whose codes are InitialKeyCode + i for i from startIndex up to
        /// startIndex + count - 1. For example, startIndex 8 and count 4 add the codes
        /// InitialKeyCode+8 through InitialKeyCode+11 to the end of target.
        /// </summary>
        private void AddEmptyFunctionKeys(BindingList<IFunctionKey> target, int startIndex, int count)
        {
            for (int i = startIndex; i < count + startIndex; i++)
            {
                IFunctionKey functionKey = new global::Peldevio.ApplicationFramework.Controls.FunctionKey.FunctionKey((Keys)(InitialKeyCode + i));
                target.Add(functionKey);
            }
        }

        /// <summary>
        /// Only screens that have no context yet get one, so calling this again does not duplicate
        /// existing contexts.
        /// </summary>
        private void AddLocalFunctionKeys()
        {
            foreach (string screenName in ScreenNames)
            {
                if (GetFunctionKeyContext(screenName) == null)
                {
                    AddLocalFunctionKeys(screenName);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first context whose ScreenName matches exactly, or null
        /// when there is none.
        /// </summary>
        private FunctionKeyContext GetFunctionKeyContext(string screenName)
        {
            foreach (FunctionKeyContext context in FunctionKeyConfiguration.LocalFunctionKeys)
            {
                if (context.ScreenName == screenName)
                {
                    return context;
                }
            }

            return null;
        }

        /// <summary>
        /// Does not check for an existing context with the same name; the private callers check
        /// first, but OnProjectItemAdded and outside callers of this public method do not.
        /// </summary>
        public void AddLocalFunctionKeys(string screenName)
        {
            var context = new FunctionKeyContext(FunctionKeyConfiguration)
            {
                Name = screenName,
                ScreenName = screenName
            };

            FunctionKeyConfiguration.LocalFunctionKeys.Add(context);
        }

        private void OnProjectItemAdded(object sender, ProjectItemFactoryEventArgs e)
        {
            var projectItem = e.ProjectItem as IScreenDesignerProjectItem;
            if (projectItem != null)
            {
                string screenName = projectItem.Name;
                AddLocalFunctionKeys(screenName);
            }
        }

        /// <summary>
        /// A removed screen drops its own context. A removed screen group drops the context of each
        /// screen directly in its ProjectItems; anything else is ignored.
        /// </summary>
        private void OnProjectItemRemoved(object sender, ProjectItemFactoryEventArgs e)
        {
            var removedProjectItem = e.ProjectItem as IScreenDesignerProjectItem;
            if (removedProjectItem != null)
            {
                RemoveLocalFunctionKeys(removedProjectItem);
                return;
            }

            var projectGroup = e.ProjectItem as IScreenGroupProjectItem;
            if (projectGroup != null)
            {
                projectGroup.ProjectItems.OfType<IScreenDesignerProjectItem>()
                    .Each(RemoveLocalFunctionKeys);
            }
        }

        /// <summary>
        /// The context is taken out of the configuration before its keys are cleared and it is
        /// disposed, so the list never holds a disposed context.
        /// </summary>
        private void RemoveLocalFunctionKeys(IScreenDesignerProjectItem e)
        {
            string screenName = e.Name;
            FunctionKeyContext context = GetFunctionKeyContext(screenName);
            if (context != null)
            {
                FunctionKeyConfiguration.LocalFunctionKeys.Remove(context);
                context.FunctionKeys.Clear();
                context.Dispose();
            }
        }

        /// <summary>
        /// The context is found by the old name, and both Name and ScreenName are updated, because
        /// later lookups go through ScreenName.
        /// </summary>
        private void OnProjectItemRenamed(object sender, RenameEventArgs e)
        {
            if (!(e.Sender is IScreenDesignerProjectItem))
            {
                return;
            }

            FunctionKeyContext context = GetFunctionKeyContext(e.OldName);
            if (context != null)
            {
                context.Name = e.NewName;
                context.ScreenName = e.NewName;
            }
        }

        /// <summary>
        /// Keeps the first keyCount codes and removes every key above the last one kept. For
        /// example, 12 global keys with 4 to remove give keyCount 8 and lastKeyCode
        /// InitialKeyCode+7, so the codes at offsets 8 to 11 go. Matches are copied with ToArray
        /// before any removal because removing from the list while enumerating it would throw.
        /// </summary>
        private void DecreaseNumberOfFunctionKeys(int numberOfKeysToRemove)
        {
            int keyCount = FunctionKeyConfiguration.GlobalFunctionKeys.Count - numberOfKeysToRemove;
            Keys lastKeyCode = (Keys)(InitialKeyCode + keyCount - 1);

            IFunctionKey[] filteredList = FunctionKeyConfiguration.GlobalFunctionKeys.Where(a => (int)a.KeyCode > (int)lastKeyCode).ToArray();
            for (int i = 0; i < filteredList.Length; i++)
            {
                IFunctionKey functionKey = filteredList[i];
                FunctionKeyConfiguration.GlobalFunctionKeys.Remove(functionKey);
            }

            // The same cutoff applies to every screen's local keys, and a screen that has no
            // context gets one here.
            foreach (var screenName in ScreenNames)
            {
                FunctionKeyContext context = GetFunctionKeyContext(screenName);
                if (context == null)
                {
                    AddLocalFunctionKeys(screenName);
                    continue;
                }

                filteredList = context.FunctionKeys.Where(a => (int)a.KeyCode > (int)lastKeyCode).ToArray();
                for (int i = 0; i < filteredList.Length; i++)
                {
                    IFunctionKey functionKey = filteredList[i];
                    context.FunctionKeys.Remove(functionKey);
                }
            }
        }

        /// <summary>
        /// Only the global list receives new keys; existing local contexts are left as they are,
        /// and only screens without a context get one.
        /// </summary>
        private void IncreaseNumberOfFunctionKeys(int nextKeyIndex, int numberOfKeysToAdd)
        {
            AddEmptyFunctionKeys(FunctionKeyConfiguration.GlobalFunctionKeys, nextKeyIndex, numberOfKeysToAdd);
            foreach (var screenName in ScreenNames)
            {
                FunctionKeyContext context = GetFunctionKeyContext(screenName);
                if (context == null)
                {
                    AddLocalFunctionKeys(screenName);
                }
            }
        }

        /// <summary>
        /// The format arguments are, in order, the new terminal's name and key count, then the old
        /// terminal's name and key count; the added or removed sentence comes first and the
        /// target-change sentence is appended.
        /// </summary>
        string BuildTerminalChangedMessage(ITerminal oldTerminal, ITerminal currentTerminal, bool numberOfFunctionKeysDecreased, int delta)
        {
            string functionKeyString;
            object[] parameters = { currentTerminal.Name, currentTerminal.NumberOfFunctionKeys, oldTerminal.Name, oldTerminal.NumberOfFunctionKeys };
            string targetChangeMessage = string.Format(TextsIde.FunctionKeysDifferenceTargetChange, parameters);
            if (numberOfFunctionKeysDecreased)
            {
                functionKeyString = string.Format(TextsIde.FunctionKeysRemovedOnTargetChange, delta);
            }
            else
            {
                functionKeyString = string.Format(TextsIde.FunctionKeysAddedOnTargetChange, delta);
            }

            return functionKeyString + targetChangeMessage;
        }

        /// <summary>
        /// Returns an empty string and changes nothing when both terminals have the same key count.
        /// The absolute difference serves as the delta in both directions, e.g. 12 to 8 removes 4
        /// and 8 to 12 adds 4.
        /// </summary>
        string TerminalChanged(ITerminal oldValue, ITerminal newValue)
        {
            int oldValueNumberOfKeys = oldValue.NumberOfFunctionKeys;
            int newValueNumberOfKeys = newValue.NumberOfFunctionKeys;
            if (oldValueNumberOfKeys == newValueNumberOfKeys)
            {
                return string.Empty;
            }

            int numberOfKeysToAdd = Math.Abs(oldValueNumberOfKeys - newValueNumberOfKeys);
            if (oldValueNumberOfKeys > newValueNumberOfKeys)
            {
                DecreaseNumberOfFunctionKeys(numberOfKeysToAdd);
                return BuildTerminalChangedMessage(oldValue, newValue, true, numberOfKeysToAdd);
            }

            // New keys start at index oldValueNumberOfKeys, so they follow on from the existing
            // codes only when the global list holds exactly the old terminal's count.
            IncreaseNumberOfFunctionKeys(oldValueNumberOfKeys, numberOfKeysToAdd);
            return BuildTerminalChangedMessage(oldValue, newValue, false, numberOfKeysToAdd);
        }

        /// <summary>
        /// Event handlers are detached only on an explicit dispose, before base disposal, so the
        /// project and name services no longer call into this designer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterListeners();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the private TerminalChanged.
        /// </summary>
        string IFunctionKeyRootDesigner.TerminalChanged(ITerminal oldValue, ITerminal newValue)
        {
            return TerminalChanged(oldValue, newValue);
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(FunctionKeyRootDesigner));
    }
}
