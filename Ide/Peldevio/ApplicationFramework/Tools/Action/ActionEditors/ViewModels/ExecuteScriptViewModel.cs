/*
 * Backs an editor for an action that runs a function from a script module. It lists script modules
 * from the global reference service, parses the chosen module's script text with a regex into
 * callable functions, and writes the chosen module name, function name and parameter list into the
 * action's method info. Choosing a module clears the chosen function and rebuilds the function
 * list; choosing a function may replace the stored parameters and open a parameter dialog.
 * InitActionParameterValues restores both selections from the stored action state, and a
 * thread-local flag stops the parameter command from running while its dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Core.Api.Actions.Interfaces;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Action.ActionEditors;
using Peldevio.ApplicationFramework.Controls.Action.ActionEditors.Dialogs;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ScriptModule;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels
{
    public class ExecuteScriptViewModel : ActionEditorViewModelBase
    {
        #region Fields

        /// <summary>
        /// Captures a letters-and-digits name after "function", skips to the first "(", and
        /// captures the text up to ")" without any "(" inside, then consumes text up to "{"; for
        /// "function Run(int a, string b) {" it yields Run and "int a, string b".
        /// </summary>
        private static readonly Regex FunctionExtractorRegex = new Regex(@"function\s+(?<functionName>[a-zA-Z0-9]+)[^\(]*\((?<functionParameters>[^\(]*)\)[^{]*", RegexOptions.Compiled);

        private readonly ObservableCollection<ScriptModule.ScriptModule> scriptModules;
        private readonly ObservableCollection<ScriptTextItemInfo> scriptMethods;
        private readonly DelegateCommand openSelectParametersDialogCommand;

        private ScriptModule.ScriptModule selectedScriptModule;
        private ScriptTextItemInfo selectedScriptMethod;
        /// <summary>
        /// True on this thread only while OpenSelectParametersDialog shows its dialog;
        /// CanOpenSelectParametersDialog returns false while it is set.
        /// </summary>
        private static readonly ThreadLocal<bool> hideParametersWarnption = new ThreadLocal<bool>(() => false);
        private ICommand selectScriptModuleCommand;
        private ICommand selectScriptMethodCommand;

        #endregion

        #region Properties


        public ICommand SelectScriptModuleCommand
        {
            get => selectScriptModuleCommand;
            private set => selectScriptModuleCommand = value;
        }

        public ICommand SelectScriptMethodCommand
        {
            get => selectScriptMethodCommand;
            private set => selectScriptMethodCommand = value;
        }

        public ICommand OpenSelectParametersDialogCommand => openSelectParametersDialogCommand;

        public ObservableCollection<ScriptModule.ScriptModule> ScriptModules => scriptModules;

        public ObservableCollection<ScriptTextItemInfo> ScriptMethods => scriptMethods;

        public ScriptModule.ScriptModule SelectedScriptModule
        {
            get => selectedScriptModule;
            set
            {
                // Assigning the same reference raises no change notification.
                if (selectedScriptModule == value) return;
                selectedScriptModule = value;
                FirePropertyChanged(() => SelectedScriptModule);
            }
        }

        /// <summary>
        /// Only a module whose name differs from the stored ObjectName resets the function and
        /// refills the list, so choosing the current module again keeps the chosen function.
        /// </summary>
        private void SelectScriptModule(ScriptModule.ScriptModule obj)
        {
            if (obj is null) return;

            if (Action.ActionMethodInfo.ObjectName != obj.Name)
            {
                Action.ActionMethodInfo.ObjectName = obj.Name;
                // Cleared before FillMethods because the old function belongs to the previous
                // module's script.
                SelectedScriptMethod = null;
                FillMethods(obj);
            }
        }

        public ScriptTextItemInfo SelectedScriptMethod
        {
            get => selectedScriptMethod;
            set
            {
                if (selectedScriptMethod == value) return;

                selectedScriptMethod = value;
                FirePropertyChanged(() => SelectedScriptMethod);

                // The command's CanExecute reads SelectedScriptMethod, so it is re-queried on
                // every change.
                openSelectParametersDialogCommand.RaiseCanExecuteChanged();
            }
        }

        private void SelectScriptMethod(ScriptTextItemInfo obj)
        {
            if (obj is null) return;

            // Decided before the stored parameters can be replaced: opens only if the function has
            // parameters and no stored parameter has a tag name or a non-empty value; stored [a:
            // no tag, null value] still opens it, [a: value 5] does not.
            bool openParametersDialog = obj.ParameterInfos.IsNotNullOrEmpty() &&
                (Action.ActionMethodInfo.ActionParameterInfo.IsNullOrEmpty() || !Action.ActionMethodInfo.ActionParameterInfo.Any(v => v.TagName.IsNotNullOrEmpty() || (v.Value != null && v.Value.ToString().IsNotNullOrEmpty())));

            using (SuppressActionChangedScope suppressActionChangedScope = new(Action))
            {
                Action.ActionMethodInfo.Name = obj.Name;
                // Stored parameters with the same count and the same types in order are kept with
                // their values; an empty or differing list is replaced by the parsed one.
                if (Action.ActionMethodInfo.ActionParameterInfo.IsNullOrEmpty() || !CheckParameterMatching(obj.ParameterInfos, Action.ActionMethodInfo.ActionParameterInfo))
                {
                    Action.ActionMethodInfo.ActionParameterInfo = obj.ParameterInfos;
                }
            }

            if (openParametersDialog && CanOpenSelectParametersDialog())
            {
                OpenSelectParametersDialog();
            }
            openSelectParametersDialogCommand.RaiseCanExecuteChanged();
        }

        private void FillScriptModules()
        {
            // Cleared first, so the list stays empty when the service or its result is missing.
            ScriptModules.Clear();
            var globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();
            if (globalReferenceService is null) return;
            var scriptModules = globalReferenceService.GetObjects<ScriptModule.ScriptModule>(false);
            if (scriptModules is null) return;
            scriptModules.Each(AddScriptModule);
        }

        private void FillMethods(ScriptModule.ScriptModule scriptModule)
        {
            ScriptMethods.Clear();
            var projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder is null) return;
            // Only project items implementing IScriptOwner supply script text; anything else
            // leaves the function list empty.
            if (!(projectItemFinder.GetProjectItem(scriptModule) is IScriptOwner sd)) return;

            var match = FunctionExtractorRegex.Match(sd.ScriptText);

            while (match.Success)
            {
                bool hasParameterMatch = true;
                ActionParameterInfoList actionParameterInfos = new ActionParameterInfoList();

                string[] parameterTexts = match.Groups["functionParameters"].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < parameterTexts.Length; i++)
                {
                    // A null separator splits on whitespace: "unsigned int count" gives name
                    // "count" and type "unsigned int", while a lone "x" becomes both name and type
                    // string.
                    string[] parts = parameterTexts[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    ActionParameterInfo parameter = new ActionParameterInfo();
                    parameter.ParameterName = parts[parts.Length - 1];
                    parameter.ParameterTypeString = parts.Length > 1 ? string.Join(" ", parts, 0, parts.Length - 1) : parts[0];
                    // One parameter with a null ParameterType drops the whole function from the
                    // list.
                    if (parameter.ParameterType is null)
                    {
                        hasParameterMatch = false;
                    }
                    else
                    {
                        actionParameterInfos.Add(parameter);
                    }
                }

                if (hasParameterMatch)
                {
                    // The display text leaves out IScriptObject parameters, but the stored
                    // parameter list still holds them.
                    string displayName = string.Join(", ", FilterUnsupportedValues(actionParameterInfos)
                        .Select(x => $"{x.ParameterTypeAlias} {x.ParameterName}"));
                    scriptMethods.Add(new ScriptTextItemInfo(match.Groups["functionName"].Value,
                        displayName, actionParameterInfos));
                }

                match = match.NextMatch();
            }
        }

        private IEnumerable<IActionParameterInfo> FilterUnsupportedValues(IEnumerable<IActionParameterInfo> parameterInfos)
        {
            // Drops parameters whose type is IScriptObject or can be assigned to it.
            return parameterInfos.Where(x => !typeof(IScriptObject).IsAssignableFrom(x.ParameterType));
        }

        private void OpenSelectParametersDialog()
        {
            // The flag is set before ShowDialog and cleared after it returns, so the command stays
            // disabled while the dialog is up.
            hideParametersWarnption.Value = true;
            SelectParametersDialog selectParametersDialog = new SelectParametersDialog(FilterUnsupportedValues(Action.ActionMethodInfo.ActionParameterInfo));
            selectParametersDialog.ShowDialog();
            hideParametersWarnption.Value = false;
        }

        public bool CanOpenSelectParametersDialog()
        {
            // True only with a chosen function, at least one parameter left after filtering, and
            // no dialog open on this thread.
            if (SelectedScriptMethod is not null && FilterUnsupportedValues(Action.ActionMethodInfo.ActionParameterInfo).Count() != 0)
            {
                return !hideParametersWarnption.Value;
            }
            return false;
        }
        #endregion

        #region Construction

        public ExecuteScriptViewModel()
        {
            scriptModules= new ObservableCollection<ScriptModule.ScriptModule>();
            scriptMethods= new ObservableCollection<ScriptTextItemInfo>();
            SelectScriptModuleCommand = new DelegateCommand<ScriptModule.ScriptModule>(SelectScriptModule);
            SelectScriptMethodCommand = new DelegateCommand<ScriptTextItemInfo>(SelectScriptMethod);
            // CanOpenSelectParametersDialog serves as the command's CanExecute check.
            openSelectParametersDialogCommand = new DelegateCommand(OpenSelectParametersDialog,CanOpenSelectParametersDialog);
            // Only modules are loaded here; the function list is filled when a module is chosen or
            // when stored values are restored.
            FillScriptModules();
        }

        #endregion

        #region Inherited Methods

        private void AddScriptModule(ScriptModule.ScriptModule scriptModule)
        {
            scriptModules.Add(scriptModule);
        }

        protected override void InitActionParameterValues()
        {
            // Restores nothing when no module name is stored or it does not resolve to a module.
            if (string.IsNullOrWhiteSpace(Action.ActionMethodInfo.ObjectName)) return;
            var globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();
            if (globalReferenceService is null) return;
            ScriptModule.ScriptModule scriptModule = globalReferenceService.GetObject<ScriptModule.ScriptModule>(Action.ActionMethodInfo.ObjectName);
            if (scriptModule is null) return;
            SelectedScriptModule = scriptModule;
            if (!string.IsNullOrWhiteSpace(Action.ActionMethodInfo.Name))
            {
                IActionMethodInfo method = Action.ActionMethodInfo;

                if(!string.IsNullOrWhiteSpace(method.Name))
                {
                    FillMethods(SelectedScriptModule);

                    // Picks the first parsed function with the stored name and matching parameter
                    // types; if none matches, the selection becomes null.
                    SelectedScriptMethod = scriptMethods
                        .FirstOrDefault(opMethod => opMethod.Name==method.Name && CheckParameterMatching(opMethod.ParameterInfos, method.ActionParameterInfo));
                }
                else
                {
                    SelectedScriptMethod = null;
                }

            }
            // Reached only when the stored module name resolves, since the returns above skip the
            // base call.
            base.InitActionParameterValues();
        }

        #endregion

        #region Utils

        /// <summary>
        /// Compares two parameter lists position by position on ParameterType; lists of different
        /// length never match and two empty lists do, while [int, string] against [int, object]
        /// fails at index 1.
        /// </summary>
        private bool CheckParameterMatching(IList<IActionParameterInfo> parameterInfo1, IList<IActionParameterInfo> parameterInfo2)
        {
            if (parameterInfo1.Count == parameterInfo2.Count)
            {
                return !parameterInfo1.Where((_, i) => _.ParameterType != parameterInfo2[i].ParameterType).Any();
            }
            return false;
        }

        #endregion
    }
}
