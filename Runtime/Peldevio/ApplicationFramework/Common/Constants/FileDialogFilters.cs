using System;
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Storage.Common;

using Core.Api.Service;

using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;

namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Constants for fileDialogFilters
    /// </summary>
    public class FileDialogFilters
    {
        /// <summary>
        /// Pdf files
        /// </summary>
        public static IEnumerable<string> PdfFilesCF = new List<string>
        {
            "*.pdf"
        };

        /// <summary>
        /// DatabaseFilesCF
        /// </summary>
        public static readonly LazyCF<IEnumerable<string>> DatabaseFilesCF = new LazyCF<IEnumerable<string>>(() => new List<string>
        {
            string.Format("*.{0}", StorageService.GetStorageProviderFileExtension(PeldevioApplication.ProjectStorageProviderSettings.DisplayName))
        });

        private static IStorageService StorageService
        {
            get { return Core.Api.Service.ServiceContainerCF.GetServiceSafe<IStorageService>(); }
        }

        /// <summary>
        /// all kind of media files
        /// </summary>
        public static readonly LazyCF<string> MediaFiles = new LazyCF<string>(() => TextsCF.MediaFiles.GetTranslation() + "(*.jpg;*.bmp;*.png;*.gif)|*.jpg;*.bmp;*.png;*.gif;*.wmv;*.wav;*.wma;*.mpg;*.mov;*.mp3;*.avi;*.m4v;*.jpeg;*.aif;*.aiff;*.m4a;*.mp4");      // first element of string is filter label, sec element is filter path

        /// <summary>
        /// Image file only
        /// </summary>
        public static readonly LazyCF<string> ImageFiles = new LazyCF<string>(() => TextsCF.ImageFiles.GetTranslation() + "(*.jpg;*.bmp;*.png;*.gif)|*.jpg;*.bmp;*.png;*.gif");

        /// <summary>
        /// Image file only - bmp
        /// </summary>
        public static readonly LazyCF<string> BmpFiles = new LazyCF<string>(() => TextsCF.ImageFiles.GetTranslation() + "(*.bmp)|*.bmp");

        /// <summary>
        /// Image file only - png
        /// </summary>
        public static readonly LazyCF<string> PngFiles = new LazyCF<string>(() => TextsCF.ImageFiles.GetTranslation() + "(*.png)|*.png");

        /// <summary>
        /// All files
        /// </summary>
        public static readonly LazyCF<string> AllFiles = new LazyCF<string>(() => TextsCF.AllFiles.GetTranslation() + "(*.*)|*.*");

        /// <summary>
        /// XML Files
        /// </summary>
        public static readonly LazyCF<string> XmlFiles = new LazyCF<string>(() => TextsCF.XMLFiles.GetTranslation() + "(*.xml)|*.xml");        

        /// <summary>
        /// CSV File
        /// </summary>
        public static readonly LazyCF<string> CSVFiles = new LazyCF<string>(() => TextsCF.CSVFiles.GetTranslation() + "(*.csv)|*.csv");

        /// <summary>
        /// PDF File
        /// </summary>
        public static readonly LazyCF<string> PdfFiles = new LazyCF<string>(() => TextsCF.PDFFiles.GetTranslation() + "(*.pdf)|*.pdf");

        /// <summary>
        /// HTML File
        /// </summary>
        public static readonly LazyCF<string> HtmlFiles = new LazyCF<string>(() => TextsCF.HTMLFiles.GetTranslation() + "(*.html;*.htm)|*.html;*.htm");

        /// <summary>
        /// Database File
        /// </summary>
        public static readonly LazyCF<string> DatabaseFiles = new LazyCF<string>(() => TextsCF.DatabaseFiles.GetTranslation() + string.Format("(*.{0})|*.{0}", StorageService.GetStorageProviderFileExtension(PeldevioApplication.ProjectStorageProviderSettings.DisplayName)));

        /// <summary>
        /// Animation Files
        /// </summary>
        public static readonly LazyCF<string> AnimationFiles = new LazyCF<string>(() => TextsCF.AnimationFiles.GetTranslation() + "(*.gif)|*.gif");

        /// <summary>
        /// Media Info File
        /// </summary>
        public static readonly string MediaInfoFilter = string.Format("{0}|{1}", MediaFiles.Value, AllFiles.Value);

        /// <summary>
        /// DLL Info File
        /// </summary>
        public static readonly LazyCF<string> ComponentInfoFilter = new LazyCF<string>(() => ImageFiles.Value + "|" + TextsCF.Components.GetTranslation() + "(*.dll)|*.dll|" + TextsCF.TextFiles.GetTranslation() + "(*.txt)|*.txt|" + TextsCF.AllFiles.GetTranslation() + "(*.*)|*.*");

        /// <summary>
        /// DLL Info File
        /// </summary>
        public static readonly LazyCF<string> ComponentsInfoFilter = new LazyCF<string>(() => TextsCF.Components.GetTranslation() + "(*.dll)|*.dll");

        /// <summary>
        /// DLL AND ALL
        /// </summary>
        public static readonly LazyCF<string> DllAndAllFiles = new LazyCF<string>(() => TextsCF.DllFiles.GetTranslation() + "(*.dll)|*.dll|" + AllFiles.Value);

        /// <summary>
        /// CPA AND ALL
        /// </summary>
        public static readonly LazyCF<string> CPAAndAllFiles = new LazyCF<string>(() => TextsCF.CPAFiles.GetTranslation() + "(*.dll)|*.dll|" + AllFiles.Value);

        /// <summary>
        /// Designer Import files
        /// </summary>
        public static string DesignerImportFiles
        {
            get
            {
                IBrandService brandService = Core.Api.Service.ServiceContainerCF.GetService<IBrandService>();
                return String.Format(String.Format("{0}, {1}(*.{{0}}, *.{{1}})|*.{{0}};*.{{1}}", TextsCF.DesignerFiles.GetTranslation(), TextsCF.ScreenFiles.GetTranslation()), brandService.FileExtension, brandService.ScreenFileExtension);
            }
        }

        /// <summary>
        /// Designer Import files but without TextsCF.ScreenFile. It is need for the database connection brose component
        /// </summary>
        public static string NonScreenDesignerImportFiles
        {
            get
            {
                IBrandService brandService = Core.Api.Service.ServiceContainerCF.GetService<IBrandService>();
                return String.Format(String.Format("{0}(*.{{0}})|*.{{0}}", TextsCF.DesignerFiles.GetTranslation()), brandService.FileExtension);
            }
        }


        /// <summary>
        /// Information designer filters
        /// </summary>
        public static string BrandedInformationDesignerFileFilters
        {
            get
            {
                return Core.Api.Service.ServiceContainerCF.GetService<IBrandService>().InformationDesignerFileFilter.GetTranslation();
            }
        }


        /// <summary>
        /// CPA Import filter
        /// </summary>
        public static readonly string ProjectFilesFilter = string.Format("{0}|{1}|{2}|{3}", MediaFiles.Value, PdfFiles.Value, HtmlFiles.Value, AllFiles.Value);

        /// <summary>
        /// Project File for Screen
        /// </summary>
        public static string ScreenFiles
        {
            get
            {
                IBrandService brandService = Core.Api.Service.ServiceContainerCF.GetService<IBrandService>();
                return string.Format(TextsCF.ProjectFiles.GetTranslation() + "(*.{0})|*.{0}|{1}", brandService.ScreenFileExtension, AllFiles.Value);
            }
        }

        /// <summary>
        /// Project File
        /// </summary>
        public static string ProjectFiles
        {
            get
            {
                IBrandService brandService = Core.Api.Service.ServiceContainerCF.GetService<IBrandService>();
                return string.Format(TextsCF.ProjectFiles.GetTranslation() + "(*.{0})|*.{0}|{1}", brandService.ProjectFileExtension, AllFiles.Value);
            }
        }

        /// <summary>
        /// Project File include compressed file
        /// </summary>
        public static string ProjectFilesIncludingCompressedFiles
        {
            get
            {
                IBrandService brandService = Core.Api.Service.ServiceContainerCF.GetService<IBrandService>();
                return string.Format(TextsCF.ProjectFiles.GetTranslation() + "(*.{0}, *.zip)|*.{0}|{1}|{2}", brandService.ProjectFileExtension, AllFiles.Value, "(*.zip)|*.zip");
            }
        }

        /// <summary>
        /// Excel Files ONLY *.xls
        /// </summary>
        public static readonly LazyCF<string> ExcelFilesOnlyXLS = new LazyCF<string>(() => TextsCF.ExcelFiles.GetTranslation() + "(*.xls)|*.xls");

        /// <summary>
        /// Excel Files ONLY *.xlsx
        /// </summary>
        public static readonly LazyCF<string> ExcelFilesOnlyXLSX = new LazyCF<string>(() => TextsCF.ExcelFiles.GetTranslation() + "(*.xlsx)|*.xlsx");
    }
}
