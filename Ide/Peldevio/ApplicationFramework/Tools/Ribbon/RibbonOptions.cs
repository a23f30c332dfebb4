/*
 * Holds the user-configurable ribbon settings: which strategy picks the tab after a selection
 * changes, and the quick access toolbar layout.
 */
namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
    public class RibbonOptions : Common.Data.NotifyPropertyChanged
    {
        public enum RibbonStrategyType
        {
            [System.ComponentModel.Description("Holds currently selected tab if possible")]
            SimpleRibbonStrategy,

            [System.ComponentModel.Description("Returns to default ribbon tab")]
            GotoDefaultRibbonStrategy
        }

        public RibbonOptions() => _ribbonStrategy = RibbonStrategyType.SimpleRibbonStrategy;
        public override string ToString() => Peldevio.ApplicationFramework.Resources.Texts.TextsIde.RibbonOptions_RibbonOptions;

        private RibbonStrategyType _ribbonStrategy;
        [System.ComponentModel.Description("Select ribbon strategy")]
        public RibbonStrategyType RibbonStrategy
        {
            get => _ribbonStrategy;

            set
            {
                // Setting the value it already has raises no PropertyChanged, so
                // RibbonContextManager rebuilds its strategy only on a real change.
                if (_ribbonStrategy == value)
                    return;

                _ribbonStrategy = value;
                FirePropertyChanged(() => RibbonStrategy);
            }
        }

        /// <summary>
        /// Semicolon-separated element names, read by RibbonContextManager when it is constructed;
        /// the setter raises no change notification.
        /// </summary>
        private string _quickAccessToolbarLayout = "Save;New;Open;Undo;Relay";
        [System.ComponentModel.Browsable(false)]
        public string QuickAccessToolbarLayout
        {
            get => _quickAccessToolbarLayout;
            set => _quickAccessToolbarLayout = value;
        }

        /// <summary>
        /// Browsable(false) hides it from property grids, and it always reads false.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool EnableQuickAccessToolbarPlacement => false;
    }
}
