/*
 * Holds the data and look of a dialog and provides the window class that shows it.
 * JalvelinDialogViewModel exposes editable title and button texts with preset defaults, plus an
 * image built from the brand service's icon. Its parameterless constructor gets that service
 * lazily from the service container and passes it to the constructor that stores it.
 * JalvelinWindow tries to make the main window its owner when it has none, then centers itself on
 * that owner.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Core.Api.Utilities;
using Size = System.Drawing.Size;
using BitmapSizeOptions = System.Windows.Media.Imaging.BitmapSizeOptions;

namespace Peldevio.ApplicationFramework.Common.JalvelinStyleDialog
{
    public class JalvelinDialogViewModel : DialogBaseViewModel
    {
        public JalvelinDialogViewModel() 
            : this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>()) { }

        /// <summary>
        /// Lazy, so the brand service is resolved only when ImageSource is first read, not when the
        /// view model is built.
        /// </summary>
        protected readonly Core.Api.Utilities.ILazy<IBrandServiceIde> BrandService;
                #region

        private string m_mainTitle = @"Select Trigger Tag";
        public string MainTitle
        {
            get { return m_mainTitle; }
            set { m_mainTitle = value; }
        }

        private string m_subTitle = @"Переменные проекта binary";
        public string SubTitle
        {
            get { return m_subTitle; }
            set { m_subTitle = value; }
        }
        private string _subSubTitle;
        public string SubSubTitle
        {
            get { return _subSubTitle; }
            set { _subSubTitle = value; }
        }

        private string m_OKText = TextsIde.OK;
        public string OKText
        {
            get { return m_OKText; }
            set { m_OKText = value; }
        }

        private string m_CancelText = TextsIde.Cancel;
        public string CancelText
        {
            get { return m_CancelText; }
            set { m_CancelText = value; }
        }


        /// <summary>
        /// Builds a new bitmap on every read: it reads the icon from the brand service and converts
        /// its handle, copying the full area from (0,0) to the icon's width and height.
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                var iconService = BrandService.Value;
                System.Drawing.Icon icon = iconService.Icon;
                return Imaging.CreateBitmapSourceFromHIcon(
                    icon.Handle,
                    new Int32Rect(0, 0, icon.Width, icon.Height),
                    BitmapSizeOptions.FromEmptyOptions());
            }
        }
        #endregion
        /// <summary>
        /// Passes CommandType.Default to the base view model. The parameterless constructor chains
        /// here with the service from the container.
        /// </summary>
        public JalvelinDialogViewModel(ILazy<IBrandServiceIde> brandService) : base(CommandType.Default)
        {
            BrandService = brandService;
        }
    }

    public class JalvelinWindow :  Window
    {
        public JalvelinWindow()
        {
            // когда нет владельца окна
            if (Owner == null)
            {
                this.MakeMainWindowOwner();
            }
            // CenterOwner places the window relative to Owner, which is why the owner is set in
            // the branch above before the window is shown.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }

}
