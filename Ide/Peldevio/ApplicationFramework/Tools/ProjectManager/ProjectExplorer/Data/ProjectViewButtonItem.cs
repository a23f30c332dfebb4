using System;
using log4net;
using Peldevio.ApplicationFramework.Common.Graphics;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Drawing.Image;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    /// <summary>
    /// Представляет кнопку в представлении проекта.
    /// </summary>
    public class ProjectViewButtonItem : ProjectViewItem, IProjectViewButtonItem
    {
        /// <summary>
        /// Журнал.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BitmapHelper));

        /// <summary>
        /// Определяет делегат для создания изображения.
        /// </summary>
        public delegate Image ThumbnailCreator(int width, bool updateifneeded);

        /// <summary>
        /// Хранит фабрику для создания изображения.
        /// </summary>
        private ThumbnailCreator _imageCreator;

        /// <summary>
        /// Хранит ширину миниатюр.
        /// </summary>
        private int _thumbnailSize;

        /// <summary>
        /// Хранит иконку.
        /// </summary>
        private string _fontIcon;

        /// <summary>
        /// Хранит семейство шрифтов.
        /// </summary>
        private FontFamily _fontFamily;

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public ProjectViewButtonItem()
        {
            // Starting thumbnail width in pixels; it is passed to the image factory as its width
            // argument on every refresh.
            _thumbnailSize = 131;
        }

        /// <summary>
        /// Получает или задает ширину миниатюр.
        /// </summary>
        public int ThumbnailSize
        {
            get { return _thumbnailSize; }

            set
            {
                // Only stores the value; an already built image keeps its old width until
                // UpdateImage runs again.
                if (_thumbnailSize == value) return;

                _thumbnailSize = value;
            }
        }

        /// <summary>
        /// Получает или задает иконку.
        /// </summary>
        public string FontIcon
        {
            get { return _fontIcon; }

            set
            {
                if (_fontIcon == value) return;

                _fontIcon = value;
            }
        }

        /// <summary>
        /// Получает или задает семейство шрифтов.
        /// </summary>
        public FontFamily FontFamily
        {
            get { return _fontFamily; }

            set
            {
                // Compares by reference, so an equal but separate FontFamily instance still
                // replaces the stored one.
                if (ReferenceEquals(_fontFamily, value)) return;

                _fontFamily = value;
            }
        }

        /// <summary>
        /// Получает или задает фабрику для создания изображения.
        /// </summary>
        public ThumbnailCreator ImageCreator
        {
            get { return _imageCreator; }

            set
            {
                // Delegate equality compares target and method, so assigning an equivalent
                // delegate is a no-op.
                if (_imageCreator == value) return;

                _imageCreator = value;
            }
        }

        #region IProjectViewButtonItem Members

        /// <summary>
        /// Обновить изображение.
        /// </summary>
        public void UpdateImage()
        {
            // Without a factory the current image stays as it is and no change is raised.
            if (_imageCreator != null)
            {
                try
                {
                    // Извлечение текущего изображения.
                    Image previousImage = Image;

                    // Создание нового изображения.
                    Image = _imageCreator(ThumbnailSize, false);

                    // Освобождение ресурсов изображения.
                    if (previousImage != null && !ReferenceEquals(previousImage, Image))
                    {
                        // The old image is disposed only after the new one is assigned, and only
                        // when the factory returned a different object; disposing a reused
                        // instance would leave the item showing a disposed image.
                        previousImage.Dispose();
                    }

                    // Image itself raises no notification, so this call is what makes bindings
                    // pick up the new thumbnail.
                    FirePropertyChanged(() => Image);
                }
                catch (Exception ex)
                {
                    // Any failure from the factory or from disposal is only logged at debug level,
                    // and the item keeps whichever image was assigned before the throw.
                    _logger.Debug(ex.Message);
                }
            }
        }

        #endregion
    }
}
