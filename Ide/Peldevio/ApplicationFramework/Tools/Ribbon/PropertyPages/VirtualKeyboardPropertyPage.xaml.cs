/*
 * Leaves the editing to a view model that the XAML creates as DataContext. The constructor picks
 * that view model up, and Apply passes to its ApplyChanges after the base Apply.
 */
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Tools.Ribbon.Resources.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.PropertyPages
{
    /// <summary>
    /// VirtualKeyboardPropertyPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class VirtualKeyboardPropertyPage : PropertyPage
    {
        private readonly VirtualKeyboardPropertyPageViewModel _viewModel;
        public VirtualKeyboardPropertyPage()
        {
            InitializeComponent();
            // This read comes after InitializeComponent because the XAML sets DataContext; a
            // DataContext of another type makes this cast throw.
            _viewModel = (VirtualKeyboardPropertyPageViewModel) DataContext;
        }

        public override void Apply()
        {
            base.Apply();
            _viewModel.ApplyChanges();
        }
    }
}
