/*
 * Holds the texts of a dialog (three title levels and the OK and Cancel captions) and turns the
 * brand service's icon into a WPF image. The parameterless constructor fetches the brand service
 * lazily from the service container and chains to the second one, which passes
 * CommandType.NoDefaultCommand to the base view model. The setters only store values and raise no
 * change notification.
 */
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.HarrisStyleDialog
{
    public class HarrisDialogViewModel : DialogBaseViewModel
    {
        protected readonly ILazy<IBrandServiceIde> BrandService;

        private string mainTitle = "Harris";
        private string subTitle = "Generic Editor";
        private string subSubTitle;

        private string _oKText = TextsIde.OK;
        private string _cancelText = TextsIde.Cancel;


        /// <summary>
        /// Gets a lazy wrapper, so the brand service is resolved only when ImageSource first reads
        /// Value.
        /// </summary>
        public HarrisDialogViewModel()
            : this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
        {
        }

        public HarrisDialogViewModel(ILazy<IBrandServiceIde> brandService)
            : base(CommandType.NoDefaultCommand)
        {
            BrandService = brandService;
        }
      
        public string MainTitle
        {
            get { return mainTitle; }
            set { mainTitle = value; }
        }

        public string SubTitle
        {
            get { return subTitle; }
            set { subTitle = value; }
        }

        public string SubSubTitle
        {
            get { return subSubTitle; }
            set { subSubTitle = value; }
        }

        public string OKText
        {
            get { return _oKText; }
            set { _oKText = value; }
        }

        public string CancelText
        {
            get { return _cancelText; }
            set { _cancelText = value; }
        }

        public System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                var icon = BrandService.Value.Icon;
                // Every read builds a new BitmapSource from the icon's handle, cropped to a
                // rectangle at 0,0 with the icon's own width and height.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new System.Windows.Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());
            }
        }
    }
}
