using System;
using System.Linq;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// Manage action for rename object
    /// </summary>
    public class ActionRenamer
    {
        #region Private member

        // Flag set depending upon need update of actions for object objectName.
        private bool _updateObjectNameOnCopy;

        #endregion

        #region Public method

        /// <summary>
        /// Update the actions specified for the given Action visual as well as Sub Actions.
        /// </summary>
        /// <param name="actionObject">Action visual</param>
        /// <param name="oldName">old Object name</param>
        /// <param name="newName">New Object name</param>
        /// <param name="updateObjectNameOnCopy">flag for update actionObjectPath instead of ActionObject</param>
        /// <returns>bool true/false</returns>
        public bool UpdateObjectNameInActions(object actionObject, string oldName, string newName, bool updateObjectNameOnCopy)
        {
            // The lambda reads this field when it runs, which is during this same call, so the
            // flag set here is the one applied to every action in the walk.
            _updateObjectNameOnCopy = updateObjectNameOnCopy;
            return UpdateActions(actionObject, oldName, newName, 
                                 (action, oldActionName, newActionName) =>
                                     {
                                         // Change the object path if the objectPath stores in ActionObjectPath.
                                         if (!string.IsNullOrEmpty(action.ActionMethodInfo.ObjectParentName))
                                         {
                                             // When a parent name is set, only that field is
                                             // matched and renamed; ObjectName and the parameters
                                             // are left as they are, even if they also hold the
                                             // old name.
                                             if (string.Compare(action.ActionMethodInfo.ObjectParentName, oldActionName, true) == 0)
                                             {
                                                 action.ActionMethodInfo.ObjectParentName = newActionName;
                                                 return true;
                                             }
                                             else
                                             {
                                                 return false;
                                             }
                                         }

                                         if (string.IsNullOrEmpty(action.ActionMethodInfo.ObjectName))
                                         {
                                             return false;
                                         }

                                         // With the copy flag set and no parent name, the action
                                         // is never changed and false is returned.
                                         if (!_updateObjectNameOnCopy)
                                         {
                                             var returnValue = false;
                                             if (string.Compare(action.ActionMethodInfo.ObjectName, oldActionName, true) == 0)
                                             {
                                                 action.ActionMethodInfo.ObjectName = newActionName;
                                                 returnValue = true;
                                             }

                                             // All parameters are checked, not just the first, and
                                             // the result stays true if either the object name or
                                             // any tag name matched.
                                             foreach (ActionParameterInfo parameter in action.ActionMethodInfo.ActionParameterInfo)
                                             {
                                                 // The tag name is wrapped in the same format as the
                                                 // old name before comparing, so a bare tag name can
                                                 // be matched against a full name; the comparison
                                                 // ignores case.
                                                 if (string.Compare(string.Format(ObjectsProvider.ObsoleteUserDefinedFmt,
                                                                                  ObjectsProvider.ObsoleteScriptObjectName,
                                                                                  parameter.TagName),
                                                                    oldActionName, true) == 0)
                                                 {
                                                     // Only the part of the new name after its first five
                                                     // characters is stored, so newName must be at least
                                                     // five characters long or Substring throws.
                                                     parameter.TagName = newActionName.Substring(5);
                                                     returnValue = true;
                                                 }
                                             }

                                             return returnValue;
                                         }

                                         return false;
                                     });
        }

        /// <summary>
        /// Update the actions specified for the given Action visual as well as Sub Actions.
        /// </summary>
        /// <param name="actionObject">Action visual</param>
        /// <param name="oldName">old Object name</param>
        /// <param name="newName">New Object name</param>
        /// <returns>bool true/false</returns>
        public bool UpdateParamNameInActions(object actionObject, string oldName, string newName)
        {
            return UpdateActions(actionObject, oldName, newName, 
                                (action, oldActionName, newActionName) =>
                                    {
                                        // Actions with no object name are skipped, even if their
                                        // path holds the old name.
                                        if (string.IsNullOrEmpty(action.ActionMethodInfo.ObjectName))
                                        {
                                            return false;
                                        }

                                        // The path is matched against the old name ignoring case,
                                        // but only for actions that also have an object name.
                                        if (string.Compare(action.ActionMethodInfo.ObjectPath, oldActionName, true) != 0)
                                        {
                                            return false;
                                        }

                                        action.ActionMethodInfo.ObjectPath = newActionName;
                                        return true;
                                    });
        }

        /// <summary>
        /// Update the DB table name and connection file name.
        /// </summary>
        /// <param name="actionObject">Action visual</param>
        /// <param name="oldName">old Object name</param>
        /// <param name="newName">New Object name</param>
        /// <returns>bool true/false</returns>
        public bool UpdateTableNameAndFileNameInDatabaseActions(object actionObject, string oldName, string newName)
        {
            return UpdateActions(actionObject, oldName, newName, 
                                (action, oldActionName, newActionName) =>
                                    {
                                        // The first parameter with this name is used; any
                                        // duplicate after it is not updated.
                                        var fileNameParameter = action.ActionMethodInfo.ActionParameterInfo.FirstOrDefault(a => a.ParameterName == ObjectsProvider.FileNameParameter);
                                        if (fileNameParameter == null || string.Compare(fileNameParameter.Value.ToString(), oldActionName, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            return false;
                                        }

                                        // The table name is only looked at once the file name has
                                        // matched, so a table name equal to the old name is left
                                        // alone in an action whose file name differs.
                                        fileNameParameter.Value = newActionName;

                                        var tableNameParameter = action.ActionMethodInfo.ActionParameterInfo.FirstOrDefault(a => a.ParameterName == ObjectsProvider.TableNameParameter);
                                        if (tableNameParameter != null)
                                        {
                                            if (string.Compare(tableNameParameter.Value.ToString(), oldActionName, StringComparison.OrdinalIgnoreCase) == 0)
                                            {
                                                tableNameParameter.Value = newActionName;
                                            }
                                        }

                                        // True is returned as soon as the file name changed,
                                        // whether or not a table name parameter exists or was
                                        // renamed.
                                        return true;
                                    });
        }

        /// <summary>
        /// Update the action value.
        /// </summary>
        /// <param name="actionObject">Action visual</param>
        /// <param name="oldName">old Object name</param>
        /// <param name="newName">New Object name</param>
        /// <returns>bool true/false</returns>
        public bool UpdateParamValueInActions(object actionObject, string oldName, string newName)
        {
            return UpdateActions(actionObject, oldName, newName, 
                                (action, oldActionName, newActionName) =>
                                    {
                                        if (action.ActionMethodInfo.ActionParameterInfo.Count == 0)
                                        {
                                            return false;
                                        }

                                        // Only the first parameter is looked at; any later
                                        // parameter holding the old name stays unchanged.
                                        var parameter = action.ActionMethodInfo.ActionParameterInfo[0];
                                        // A value that is not a string becomes null through "as",
                                        // so it never equals a non-null old name and is not
                                        // replaced.
                                        if (string.Compare(parameter.Value as string, oldActionName, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            parameter.Value = newActionName;
                                            // The type is set to string because the value is now
                                            // always the new name string.
                                            parameter.ParameterType = typeof(string);
                                            return true;
                                        }

                                        return false;
                                    });
        }

        /// <summary>
        /// Update the action value.
        /// </summary>
        /// <param name="actionObject">Action visual</param>
        /// <param name="oldName">old Object name</param>
        /// <param name="newName">New Object name</param>
        /// <returns>bool true/false</returns>
        public bool UpdateReportNameInReportActions(object actionObject, string oldName, string newName)
        {
            return UpdateActions(actionObject, oldName, newName,
                                 (action, oldActionName, newActionName) =>
                                 {
                                     // The parameter name must equal "ReportName" exactly, case
                                     // included, while the stored value is compared ignoring case.
                                     var parameter = action.ActionMethodInfo.ActionParameterInfo.FirstOrDefault(a => a.ParameterName.Equals("ReportName"));
                                     if (parameter != null && string.Equals(parameter.Value.ToString(), oldActionName, StringComparison.OrdinalIgnoreCase))
                                     {
                                         parameter.Value = newActionName;
                                         return true;
                                     }

                                     return false;
                                 });
        }

        #endregion

        #region Private method

        /// <summary>
        /// Update the actions specified for the given Action visual as well as Sub Actions.
        /// </summary>
        /// <param name="actionObject">Action visual</param>
        /// <param name="oldName">Action object name</param>
        /// <param name="newName">New Object name</param>
        /// <param name="updateActionDelegate">delegate to update the actions</param>
        /// <returns>bool true/false</returns>
        private bool UpdateActions(object actionObject, string oldName, string newName, Func<IAction, string, string, bool> updateActionDelegate)
        {
            // A null object has no actions, so nothing changed.
            if (actionObject == null)
            {
                return false;
            }

            // Objects with no action list have nothing to rename and report no change.
            var actionListObject = ActionLinkHelper.GetActionList(actionObject);
            if (actionListObject == null)
            {
                return false;
            }

            var returnValue = false;
            foreach (var action in actionListObject)
            {
                // Every action is visited even after one returns true; stopping early would leave
                // later actions with the old name.
                if (this.UpdateActionObject(action, oldName, newName, updateActionDelegate))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Method to update action object with new object name, based on action list
        /// </summary>
        /// <param name="action">IAction object.</param>
        /// <param name="oldName">old Object name.</param>
        /// <param name="newName">New Object name.</param>
        /// <param name="updateActionDelegate">Delegate to update the action object</param>
        /// <returns>true if any action was updated.</returns>
        private bool UpdateActionObject(IAction action, string oldName, string newName, Func<IAction, string, string, bool> updateActionDelegate)
        {
            // Stays false unless this action or one nested in it was changed.
            var isExecutableActionModified = false;

            // For multiaction, we will go through the entire collection of Actions and if any of the actions has changed then we return true.
            var multiAction = action as IMultiAction;
            if (multiAction != null)
            {
                foreach (var execAction in multiAction.Actions)
                {
                    // Children are visited depth first before the multi-action itself, and the
                    // loop does not stop at the first hit, so every nested action gets renamed.
                    if (UpdateActionObject(execAction, oldName, newName, updateActionDelegate))
                    {
                        isExecutableActionModified = true;
                    }
                }
            }

            // The delegate also runs on the multi-action itself, so its own fields are updated as
            // well as those of its children.
            if (updateActionDelegate.Invoke(action, oldName, newName))
            {
                isExecutableActionModified = true;
            }

            return isExecutableActionModified;
        }

        #endregion
    }
}
