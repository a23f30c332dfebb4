/*
 * Code-behind for the system requirements property page. Validate and Apply pass the property
 * sheet's calls to the SystemRequirementsPropertyPageViewModel found in DataContext, and otherwise
 * defer to PropertyPage.
 */
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// SystemRequirementsPropertyPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class SystemRequirementsPropertyPageView : PropertyPage
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SystemRequirementsPropertyPageView()
        {
            this.InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// 各入力値をModelに書く
        /// </summary>
        public override bool Validate()
        {
            if (this.DataContext is SystemRequirementsPropertyPageViewModel model)
            {
                // Called before HasErrors is read, so any change it makes to the view model is in
                // place for that check.
                model.NotifySaveCompleted();

                if (!model.HasErrors)
                {
                    model.OnSave();
                    return true;
                }
            }

            // Reached when DataContext is not the view model or the view model reports errors;
            // OnSave has not run, and the base result decides.
            return base.Validate();
        }

        /// <summary>
        /// ViewModelの適用を行います。
        /// </summary>
        public override void Apply()
        {
            if (this.DataContext is SystemRequirementsPropertyPageViewModel viewModel)
            {
                // In this class Apply does not call OnSave; only Validate saves.
                viewModel.NotifySaveCompleted();
            }

            base.Apply();
        }

        #endregion
    }
}
