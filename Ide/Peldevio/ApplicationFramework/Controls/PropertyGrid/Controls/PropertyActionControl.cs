using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.Actions;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Tools.Action.PropertyPages;

namespace Peldevio.ApplicationFramework.Controls.PropertyGrid.Controls
{
    /// <summary>
    /// Edits the actions of every action event of <see cref="Component"/>: one tab per event, each a
    /// <see cref="MultiActionControl"/>. The edits are written by <see cref="Apply"/>; when
    /// <see cref="IsAppliedAutomatically"/> is set they are also written when the control unloads.
    /// Disposing it disposes the editors of the events.
    /// </summary>
    public class PropertyActionControl : DisposableUserControl
    {
        private readonly List<MultiActionControl> actionControls = new List<MultiActionControl>();
        private object component;

        public PropertyActionControl()
        {
            IsAppliedAutomatically = true;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Whether the edits are written when the control unloads, without a call to <see cref="Apply"/>.
        /// </summary>
        public bool IsAppliedAutomatically { get; set; }

        /// <summary>
        /// The object whose event actions are edited; setting it builds one tab per action event.
        /// </summary>
        public object Component
        {
            get => component;
            set
            {
                component = value;
                BuildTabs();
            }
        }

        /// <summary>
        /// Writes the actions of every event back to <see cref="Component"/>.
        /// </summary>
        public void Apply()
        {
            foreach (MultiActionControl actionControl in actionControls)
            {
                actionControl.Apply();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeActionControls();
            }

            base.Dispose(disposing);
        }

        private void DisposeActionControls()
        {
            foreach (MultiActionControl actionControl in actionControls)
            {
                actionControl.Dispose();
            }
            actionControls.Clear();
        }

        private void BuildTabs()
        {
            DisposeActionControls();

            var tabControl = new TabControl();
            foreach (KeyValuePair<string, string> actionEvent in ActionEventsHelper.GetActionEvents(component))
            {
                var actionControl = new MultiActionControl(component, actionEvent.Key, actionEvent.Value);
                actionControls.Add(actionControl);
                tabControl.Items.Add(new TabItem { Header = actionEvent.Value, Content = actionControl });
            }

            Content = tabControl;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (IsAppliedAutomatically)
            {
                Apply();
            }
        }
    }
}
