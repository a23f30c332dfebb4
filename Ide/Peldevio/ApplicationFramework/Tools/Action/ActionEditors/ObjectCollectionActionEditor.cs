/*
 * Base for action editors whose action targets one object picked by name from a combo box. Setting
 * Action finds the root component from the active designer, points the combo box at it and
 * preselects the action's current object with the root prefix removed. Picking an item writes its
 * name, plus the root name, back into the action's method info, and reading Action always marks
 * the reference absolute.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Action;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.FunctionKey;
using Peldevio.ApplicationFramework.Controls.Commands;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public abstract class ObjectCollectionActionEditor : ActionEditor
    {
        private readonly ObjectNameComboBox _comboBox;
        private string _rootObjectName;
       
        /// <summary>
        /// Subclass overrides of UnSelectedText and ObjectType are read here, during base
        /// construction, so they must not depend on subclass fields.
        /// </summary>
        public ObjectCollectionActionEditor()
            : base()
        {
            _comboBox = new ObjectNameComboBox();
            _comboBox.UnselectedText = UnSelectedText;
            _comboBox.ObjectType = ObjectType;

            _comboBox.SelectionChanged += ComboBoxSelectionChanged;
        }

        protected abstract String UnSelectedText { get; }
        protected abstract Type ObjectType { get; }

        protected ObjectNameComboBox ObjectCollectionComboBox
        {
            get
            {
                return _comboBox;
            }
        }

        protected override IAction Action
        {
            get
            {
                var retVal = base.Action;
                // Forced on every read, so any code that gets the action through this property,
                // including the selection handler below, leaves it with an absolute reference.
                retVal.ActionMethodInfo.ReferenceType = ReferenceType.Absolute;
                return retVal;
            }
            set
            {
                base.Action = value;
                // Must run before the next line: it sets _rootObjectName, which
                // GetComboBoxActionObjectName strips from the stored name.
                UpdateRootSelectionAsync();
                _comboBox.SelectedObjectName = GetComboBoxActionObjectName(base.ActionObjectName);
                _comboBox.UpdateObjects();
            }
        }

        public override object Control
        {
            get
            {
                return _comboBox;
            }
        }

        private void UpdateRootSelectionAsync()
        {
            var designerHost = CommandFacade.Instance.ActiveDesignerHost;
            if (designerHost == null)
                return;

            // A function key designer with a selected screen uses that screen as the source;
            // otherwise, including when no screen is selected, the designer's own root component
            // is used.
            if (CommandFacade.Instance.ActiveDesignerHost.RootDesigner is FunctionKeyRootDesigner functionkeyRootDesigner)
            {
                if (functionkeyRootDesigner.SelectedScreenRootComponent != null)
                {
                    _comboBox.Source = functionkeyRootDesigner.SelectedScreenRootComponent;
                    _rootObjectName = functionkeyRootDesigner.SelectedScreenName;
                    return;
                }
            }

            _comboBox.Source = designerHost.RootComponent;
            _rootObjectName = designerHost.RootComponent.Site.Name;
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var itemInfo = _comboBox.SelectedValue as Peldevio.ApplicationFramework.Controls.ImageTextItemInfo;
            if (itemInfo == null)
                return;

            // The stored object name is relative; the root name goes separately into
            // ObjectParentName.
            this.Action.ActionMethodInfo.ObjectName = itemInfo.Name;
            this.Action.ActionMethodInfo.ObjectParentName = _rootObjectName;
        }

        private string GetComboBoxActionObjectName(string actionObjectName)
        {
            if (actionObjectName == null)
                return String.Empty;

            // For example, root Screen1 and stored name Screen1.Trend1 give Trend1; a name without
            // that prefix is returned unchanged, and null becomes an empty string.
            var removeText = $"{_rootObjectName}.";
            if (actionObjectName.StartsWith(removeText))
                return actionObjectName.Replace(removeText, String.Empty);

            return actionObjectName;
        }
    }
}
